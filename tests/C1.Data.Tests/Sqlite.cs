using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using App.Data;
using C1.Data.SchemaObjects;
using Mono.Data.Sqlite;
using Xunit;

// The data sets, the schema designer's forms and the trial's timer are process-wide: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace C1.Data.Tests
{
    /// <summary>A SQLite database file of its own, made from a script, and read back by SQL.</summary>
    sealed class TestDb
    {
        public readonly string File = Path.Combine(Path.GetTempPath(), "c1data-" + Guid.NewGuid().ToString("N") + ".db");

        public TestDb(string script)
        {
            Exec(script);
        }

        public void Exec(string sql)
        {
            using (var connection = new SqliteConnection("Data Source=" + File))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>The rows of a query, each as its values joined by '|'.</summary>
        public List<string> Query(string sql)
        {
            var rows = new List<string>();
            using (var connection = new SqliteConnection("Data Source=" + File))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                using (IDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        var values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        rows.Add(string.Join("|", values));
                    }
            }
            return rows;
        }

        /// <summary>
        /// A Custom connection of the schema to this database through Mono.Data.Sqlite; with no schema, one
        /// for a data set's DynamicConnections.
        /// </summary>
        public C1CustomConnection Connect(Schema schema, string name = "sqlite")
        {
            var connection = schema == null ? new C1CustomConnection() : new C1CustomConnection(schema);
            connection.Name = name;
            connection.CustomProviderInfo.AssemblyName = "Mono.Data.Sqlite";
            connection.CustomProviderInfo.ConnectionTypeName = "Mono.Data.Sqlite.SqliteConnection";
            connection.CustomProviderInfo.CommandTypeName = "Mono.Data.Sqlite.SqliteCommand";
            connection.CustomProviderInfo.ParameterTypeName = "Mono.Data.Sqlite.SqliteParameter";
            connection.CustomProviderInfo.DataAdapterTypeName = "Mono.Data.Sqlite.SqliteDataAdapter";
            connection.CustomProviderInfo.SqlParameterNameFormat = "@{1}";
            connection.CustomProviderInfo.ParameterNameFormat = "@{1}";
            connection.ConnectionString = "Data Source=" + File;
            connection.SqlInfo.NameQuote = SqlQuoteEnum.DoubleQuote;
            connection.SqlInfo.IdentityColumnLastValueSelect = "SELECT last_insert_rowid()";
            return connection;
        }
    }

    /// <summary>
    /// The evaluation licence refuses a fetching fill within 10 seconds of the first data set of the process:
    /// every test that fills waits that out once, as a user of the trial would.
    /// </summary>
    static class TrialStart
    {
        static bool waited;

        public static void Wait()
        {
            lock (typeof(TrialStart))
            {
                if (waited)
                    return;
                new C1DataSet().Dispose();
                Thread.Sleep(10500);
                waited = true;
            }
        }
    }
}
