using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using App.Data;
using Xunit;

namespace C1.Data.Tests
{
    /// <summary>
    /// The data library C1.Data.RemoteServer served over HTTP remoting by a process of its own on 127.0.0.1
    /// (at the port it picks), its schema a SQLite database of its own.
    /// </summary>
    public sealed class RemoteServer : IDisposable
    {
        internal readonly TestDb Db = new TestDb("CREATE TABLE Customers (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL UNIQUE, City TEXT);"
            + "INSERT INTO Customers (Name, City) VALUES ('Ann', 'Oslo'), ('Bob', 'Rome'), ('Cid', 'Lima');");
        readonly Process server;
        internal readonly string Url;

        public RemoteServer()
        {
            // The schema file sits beside the database file and reaches the server process through
            // C1DATA_SCHEMA, which the process inherits when it starts.
            string schema = Path.ChangeExtension(Db.File, ".xml");
            File.WriteAllText(schema, UpdateTests.CustomerSchema(Db).SchemaXml);
            Environment.SetEnvironmentVariable("C1DATA_SCHEMA", schema); // both tiers load the library's schema class
            // Standard input is redirected so that Dispose can close it. The process then gets
            // five seconds to exit before it is killed.
            server = Process.Start(new ProcessStartInfo("mono", "C1.Data.RemoteServer.exe")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            });
            TrialStart.Wait();
            // This blocks until the server writes its first line. The port is that line's second
            // space-separated word.
            Url = "http://127.0.0.1:" + server.StandardOutput.ReadLine().Split(' ')[1] + "/DataService.rem";
        }

        internal C1DataSet Filled()
        {
            var ds = new C1DataSet { DataLibrary = "C1.Data.RemoteServer", SchemaClassName = "C1.Data.RemoteServer.RemoteSchema", DataLibraryUrl = Url, DataSetDef = "DS" };
            ds.Error += (s, e) => e.Status = DataSetEventStatusEnum.ErrorsOccured;
            ds.Fill();
            return ds;
        }

        public void Dispose()
        {
            server.StandardInput.Close();
            if (!server.WaitForExit(5000))
                server.Kill();
        }
    }

    public class RemoteTests : IClassFixture<RemoteServer>
    {
        readonly RemoteServer server;

        public RemoteTests(RemoteServer server)
        {
            this.server = server;
        }

        [Fact]
        public void ThreeTierClientFillsAndUpdatesThroughTheServer()
        {
            var ds = server.Filled();
            // A transparent proxy shows that the fill went through the remoting channel rather
            // than an in-process service.
            Assert.True(RemotingServices.IsTransparentProxy(ds.RemoteDataService));
            var t = ds.TableViews["Customers"];
            Assert.Equal("Ann|Bob|Cid", string.Join("|", new[] { t.Rows[0]["Name"], t.Rows[1]["Name"], t.Rows[2]["Name"] }));
            t.Rows[0]["City"] = "Bergen";
            t.Rows[0].EndEdit();
            var dan = t.AddNew();
            dan["Name"] = "Dan";
            dan.EndEdit();

            ds.Update();

            Assert.Equal(new[] { "Bergen" }, server.Db.Query("SELECT City FROM Customers WHERE Id = 1"));
            // The server's AUTOINCREMENT assigns the new row's Id, and that Id must come back into
            // the client row.
            Assert.Equal(server.Db.Query("SELECT Id FROM Customers WHERE Name = 'Dan'"), new[] { dan["Id"].ToString() });
            Assert.False(ds.HasChanges());
        }

        [Fact]
        public void ServerSideUpdateErrorReachesTheClientAndTheRetryWorks()
        {
            var ds = server.Filled();
            var dup = ds.TableViews["Customers"].AddNew();
            // Bob already exists and Name is UNIQUE, so the insert fails on the server.
            dup["Name"] = "Bob";
            dup.EndEdit();
            Exception error = null;
            ds.UpdateError += (s, e) =>
            {
                error = e.Error;
                // Renaming the row and answering Continue lets the update go on with the corrected
                // row, which is then stored as Bob2.
                dup["Name"] = "Bob2";
                dup.EndEdit();
                e.Status = DataSetEventStatusEnum.Continue;
            };

            ds.Update();

            // The server's failure reaches the client's handler as a DbAccessException.
            Assert.IsType<DbAccessException>(error);
            Assert.Equal(server.Db.Query("SELECT Id FROM Customers WHERE Name = 'Bob2'"), new[] { dup["Id"].ToString() });
            Assert.False(ds.HasChanges());
        }
    }
}
