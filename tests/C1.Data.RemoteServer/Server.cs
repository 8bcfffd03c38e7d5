using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Threading;
using App.Data;

[assembly: SchemaClass(typeof(C1.Data.RemoteServer.RemoteSchema))]
[assembly: RemoteServiceClass(typeof(C1.Data.RemoteServer.DataService))]

namespace C1.Data.RemoteServer
{
    /// <summary>The data library's schema: the schema file named by C1DATA_SCHEMA (read on both tiers).</summary>
    public class RemoteSchema
    {
        public C1SchemaDef SchemaDef = new C1SchemaDef { SchemaXml = File.ReadAllText(Environment.GetEnvironmentVariable("C1DATA_SCHEMA")) };
    }

    /// <summary>The data library's service class, as the client finds it by the library's attribute.</summary>
    public class DataService : RemoteDataService
    {
    }

    static class Server
    {
        /// <summary>
        /// Serves DataService.rem on 127.0.0.1 at a free port, prints "port N" once it may fill (the trial's
        /// first 10 seconds are waited out), and ends when its standard input closes.
        /// </summary>
        static void Main()
        {
            var channel = new HttpChannel(new Hashtable { { "port", 0 }, { "bindTo", "127.0.0.1" } }, null, null);
            ChannelServices.RegisterChannel(channel, false);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(DataService), "DataService.rem", WellKnownObjectMode.SingleCall);
            new C1DataSet().Dispose();
            Thread.Sleep(10500);
            string url = channel.GetUrlsForUri("DataService.rem")[0];
            Console.WriteLine("port " + new Uri(url).Port);
            Console.In.ReadToEnd();
        }
    }
}
