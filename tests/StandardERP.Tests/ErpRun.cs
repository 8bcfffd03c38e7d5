using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace StandardERP.Tests
{
    /// <summary>
    /// One start of StandardERP in a folder of its own (through the harness, which works the login form),
    /// against a SQL Server stand-in of its own seeded with the demo install and the tests' extra catalogs.
    /// </summary>
    sealed class ErpRun : IDisposable
    {
        static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "erp-" + Guid.NewGuid().ToString("N"));
        readonly Process server;
        public readonly string Server;

        public ErpRun(string catalog = "STANDARDERP", string password = "secret")
        {
            Directory.CreateDirectory(Folder);
            foreach (var file in new[] { "StandardERP.Harness.exe", "StandardERP.exe", "ScriptingStandIn.dll" })
                File.Copy(Path.Combine(Bin, file), Path.Combine(Folder, file));

            // The stand-in's demo seed scripts come here with its project reference, beside the tests' own.
            string seed = Path.Combine(Bin, "seed"), config = new DirectoryInfo(Bin).Parent.Name;
            string standIn = Path.GetFullPath(Path.Combine(Bin, "../../../../../stubs/SqlServerStandIn/bin", config, "net10.0"));

            server = Process.Start(new ProcessStartInfo("dotnet",
                Quote(Path.Combine(standIn, "SqlServerStandIn.dll")) + " 0 " + Quote(Path.Combine(Folder, "db"))
                + " --seed " + Quote(seed) + " --log " + Quote(Path.Combine(Folder, "sql.log")))
            { UseShellExecute = false, RedirectStandardOutput = true });
            Server = "127.0.0.1," + server.StandardOutput.ReadLine().Split(':').Last();
            File.WriteAllLines(Path.Combine(Folder, "SNAME.TXT"), new[] { Server, catalog, password });
        }

        /// <summary>SQL batches the stand-in received, as "CATALOG\tsql".</summary>
        public string[] SqlLog
        {
            get { var log = Path.Combine(Folder, "sql.log"); return File.Exists(log) ? File.ReadAllLines(log) : new string[0]; }
        }

        /// <summary>Starts the program with these harness steps; returns what the harness printed and the exit code.</summary>
        public Tuple<string, int> Start(params string[] steps)
        {
            var info = new ProcessStartInfo("mono", "StandardERP.Harness.exe " + string.Join(" ", steps.Select(Quote)))
            { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Folder };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var erp = Process.Start(info))
            {
                string output = erp.StandardOutput.ReadToEnd();
                if (!erp.WaitForExit(120000)) erp.Kill();
                return Tuple.Create(output, erp.ExitCode);
            }
        }

        static string Quote(string arg)
        {
            return "\"" + arg + "\"";
        }

        public void Dispose()
        {
            if (!server.HasExited) server.Kill();
            server.WaitForExit();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
