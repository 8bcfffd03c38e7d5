using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Shared
{
    /// <summary>
    /// A SQL Server stand-in of its own (stubs/SqlServerStandIn) on a free port of 127.0.0.1, with the catalog SHOP made
    /// from seed/SHOP.sql, and SQL run against it through SqlClient to set up a test and read its results back.
    /// </summary>
    sealed class SqlServer : IDisposable
    {
        static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        readonly string folder = Path.Combine(Path.GetTempPath(), "sqlserver-" + Guid.NewGuid().ToString("N"));
        readonly Process server;
        public readonly string ConnectionString;

        public SqlServer()
        {
            string config = new DirectoryInfo(Bin).Parent.Name;
            string standIn = Path.GetFullPath(Path.Combine(Bin, "../../../../../stubs/SqlServerStandIn/bin", config, "net10.0/SqlServerStandIn.dll"));
            server = Process.Start(new ProcessStartInfo("dotnet", "\"" + standIn + "\" 0 \"" + folder + "\" --seed \"" + Path.Combine(Bin, "seed") + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            ConnectionString = "Data Source=127.0.0.1," + server.StandardOutput.ReadLine().Split(':').Last() + ";Initial Catalog=SHOP;User ID=sa;Password=x";
        }

        public void Exec(string sql)
        {
            using (var connection = new SqlConnection(ConnectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>The rows of a query, each as its values joined by '|'.</summary>
        public List<string> Query(string sql)
        {
            var rows = new List<string>();
            using (var connection = new SqlConnection(ConnectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                connection.Open();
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

        public void Dispose()
        {
            SqlConnection.ClearAllPools();
            if (!server.HasExited)
                server.Kill();
            server.WaitForExit();
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }
}
