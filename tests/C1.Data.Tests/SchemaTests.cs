using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using App.Data;
using C1.Data.InternalImpl;
using C1.Data.SchemaObjects;
using Mono.Data.Sqlite;
using Xunit;

namespace C1.Data.Tests
{
    /// <summary>The schema jobs: load and save, copies, model cascades, connections and dialects, pools, converters.</summary>
    public class SchemaTests
    {
        const string Script =
            "CREATE TABLE Customers (CustomerID INTEGER PRIMARY KEY, Name TEXT);" +
            "CREATE TABLE Orders (OrderID INTEGER PRIMARY KEY, CustomerID INTEGER, Amount REAL);" +
            "INSERT INTO Customers VALUES (1, 'Ann'), (2, 'Bob');" +
            "INSERT INTO Orders VALUES (10, 1, 5.5), (11, 1, 7), (12, 2, 20);";

        /// <summary>
        /// Customers -&lt; Orders; the composite table OrderCustomers (each order with its customer's name), which
        /// is also each customer's child; the data set Main with both tables related.
        /// </summary>
        static Schema Sales(TestDb db)
        {
            var schema = new Schema();
            Connection connection = db.Connect(schema);
            DbTable customers = Table(schema, connection, "Customers", "CustomerID:Int64", "Name:String");
            DbTable orders = Table(schema, connection, "Orders", "OrderID:Int64", "CustomerID:Int64", "Amount:Double");
            var custOrders = new SimpleRelation(schema) { Name = "CustOrders", Parent = customers, Child = orders };
            new JoinCondition(custOrders.Joins) { ParentField = customers.Fields["CustomerID"], ChildField = orders.Fields["CustomerID"] };

            var composite = new CompositeTable(schema) { Name = "OrderCustomers" };
            var o = new CompositeDefView(composite.CompositeTableDef, orders) { Name = "O" };
            o.RetrieveFields();
            var c = new CompositeDefView(composite.CompositeTableDef, customers) { Name = "C" };
            c.RetrieveFields();
            new CompositeDefRelation(composite.CompositeTableDef, custOrders) { Name = "O-C", Parent = o, Child = c };
            new CompositeTableField(composite, "CustomerName") { TableViewField = c.Fields["Name"] };
            new CompositeRelation(schema) { Name = "CustomerOrderRows", Parent = customers, Child = composite, SimpleRelation = custOrders, ChildTableView = o };

            var main = new DataSetDef(schema) { Name = "Main" };
            var vc = new TableView(main, customers) { Name = "Customers" };
            vc.RetrieveFields();
            var vo = new TableView(main, orders) { Name = "Orders" };
            vo.RetrieveFields();
            new ViewRelation(main, custOrders) { Name = "CustOrders", Parent = vc, Child = vo };
            return schema;
        }

        /// <summary>A bound table; the first field is the key. Fields are "Name:Type".</summary>
        static DbTable Table(Schema schema, Connection connection, string name, params string[] fields)
        {
            var table = new DbTable(schema) { Name = name, DbTableName = name, Connection = connection };
            foreach (string f in fields)
            {
                string[] p = f.Split(':');
                new DbTableField(table) { Name = p[0], DbFieldName = p[0], DataType = p[1], PrimaryKey = f == fields[0] };
            }
            return table;
        }

        static string Text(Schema schema)
        {
            var stream = new MemoryStream();
            schema.Save(stream);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        static Schema Load(string text)
        {
            return Schema.Load(new MemoryStream(Encoding.UTF8.GetBytes(text)));
        }

        static C1DataSet DataSet(C1SchemaDef schemaDef, string dataSetDef = "Main")
        {
            var ds = new C1DataSet();
            ds.Error += (s, e) => { throw e.Error; };
            ds.SchemaDef = schemaDef;
            ds.DataSetDef = dataSetDef;
            return ds;
        }

        static string[] Column(C1DataTable table, string field)
        {
            return table.Rows.Cast<C1DataRow>().Select(r => Convert.ToString(r[field], CultureInfo.InvariantCulture)).ToArray();
        }

        [Fact]
        public void SavedSchemaLoadsBackLinkedIntoItselfAndSavesTheSameText()
        {
            string path = Path.Combine(Path.GetTempPath(), "c1schema-" + Guid.NewGuid().ToString("N") + ".xml");
            Sales(new TestDb(Script)).Save(path);
            string text = File.ReadAllText(path);
            Schema loaded = Schema.Load(path);
            File.Delete(path);

            var orders = (DbTable)loaded.Tables["Orders"];
            var custOrders = (SimpleRelation)loaded.Relations["CustOrders"];
            var composite = (CompositeTable)loaded.Tables["OrderCustomers"];
            DataSetDef main = loaded.DataSetDefs["Main"];
            Assert.Same(loaded.Connections["sqlite"], orders.Connection);
            Assert.Same(loaded.Tables["Customers"], custOrders.Parent);
            Assert.Same(orders.Fields["CustomerID"], custOrders.Joins[0].ChildField);
            Assert.Same(composite.CompositeTableDef.TableViews["C"].Fields["Name"], ((CompositeTableField)composite.Fields["CustomerName"]).TableViewField);
            Assert.Same(loaded.Tables["Customers"].Fields["Name"], composite.CompositeTableDef.TableViews["C"].Fields["Name"].TableField);
            Assert.Same(custOrders, composite.CompositeTableDef.ViewRelations["O-C"].Relation);
            var rows = (CompositeRelation)loaded.Relations["CustomerOrderRows"];
            Assert.Same(custOrders, rows.SimpleRelation);
            Assert.Same(composite, rows.Child);
            Assert.Same(composite.CompositeTableDef.TableViews["O"], rows.ChildTableView);
            Assert.Same(custOrders, main.ViewRelations["CustOrders"].Relation);
            Assert.Same(main.TableViews["Orders"], main.ViewRelations["CustOrders"].Child);
            Assert.Same(orders.Fields["Amount"], main.TableViews["Orders"].Fields["Amount"].TableField);

            // Collections are written under the short tags they are read back by.
            Assert.Contains("<Tables><dbtable ", text);
            Assert.Contains("<Relations><simple ", text);
            Assert.Contains("<complex ", text);
            Assert.Equal(text, Text(loaded));

            // The other two ways a schema travels: the converter of C1SchemaDef.Schema and binary serialization.
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(Schema));
            Assert.Equal(text, Text((Schema)converter.ConvertFrom(converter.ConvertToString(loaded))));
            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, loaded);
            stream.Position = 0;
            Assert.Equal(text, Text((Schema)formatter.Deserialize(stream)));
        }

        [Fact]
        public void LoadSkipsUnknownEmptyElementsAndReadsWhatFollows()
        {
            Schema schema = Load("<?xml version=\"1.0\"?><Schema><Extra /><Old><Item /></Old><Tables><dbtable Name=\"T\" DbTableName=\"T\" /></Tables></Schema>");

            Assert.Equal("T", schema.Tables[0].Name);
        }

        [Fact]
        public void ItemOfASchemaListIsReadAsTheTypeItsTagNamesNotAsATypeTheDocumentNames()
        {
            Schema schema = Load("<?xml version=\"1.0\"?><Schema><Tables><dbtable type=\"System.Text.StringBuilder\" Name=\"T\" DbTableName=\"T\" /></Tables></Schema>");

            Assert.Equal("T", Assert.IsType<DbTable>(schema.Tables[0]).Name);
        }

        [Fact]
        public void ClipboardAndMergeCopyObjectsThatResolveInTheTargetSchema()
        {
            Schema source = Sales(new TestDb(Script));
            var target = new Schema();
            var clipboard = new SchemaClipboard();
            clipboard.CopyConnections(new ArrayList { source.Connections["sqlite"] });
            clipboard.Paste(target, target.Connections);
            clipboard.CopyEntities(new ArrayList { source.Tables["Customers"], source.Tables["Orders"] });
            clipboard.Paste(target, target.Tables);
            clipboard.CopyRelationships(new ArrayList { source.Relations["CustOrders"] });
            clipboard.Paste(target, target.Relations);
            clipboard.CopyDiagrams(new ArrayList { source.DataSetDefs["Main"] });
            clipboard.Paste(target, target.DataSetDefs);
            clipboard.CopyEntities(new ArrayList { source.Tables["Customers"] });
            clipboard.Paste(target, target.Tables);

            Assert.Equal(new[] { "Customers", "Orders", "Customers_1" }, target.Tables.Cast<Table>().Select(t => t.Name));
            var orders = (DbTable)target.Tables["Orders"];
            var custOrders = (SimpleRelation)target.Relations["CustOrders"];
            Assert.Same(target, orders.Schema);
            Assert.Same(target.Connections["sqlite"], orders.Connection);
            Assert.Same(target.Tables["Customers"], custOrders.Parent);
            Assert.Same(orders.Fields["CustomerID"], custOrders.Joins[0].ChildField);
            Assert.Same(custOrders, target.DataSetDefs["Main"].ViewRelations["CustOrders"].Relation);
            Assert.Same(orders.Fields["Amount"], target.DataSetDefs["Main"].TableViews["Orders"].Fields["Amount"].TableField);
            Assert.Same(source.Tables["Orders"], ((SimpleRelation)source.Relations["CustOrders"]).Child);

            // Merging the source again adds renamed copies, linked among themselves.
            Schema merged = target.MergeSchema(source, null);
            var orders1 = (DbTable)merged.Tables["Orders_1"];
            var custOrders1 = (SimpleRelation)merged.Relations["CustOrders_1"];
            Assert.Same(merged.Connections["sqlite_1"], orders1.Connection);
            Assert.Same(orders1, custOrders1.Child);
            Assert.Same(merged.Tables["Customers_2"], custOrders1.Parent);
            Assert.Same(custOrders1, merged.DataSetDefs["Main_1"].ViewRelations["CustOrders"].Relation);
            Assert.Same(orders1, merged.DataSetDefs["Main_1"].TableViews["Orders"].Table);
        }

        [Fact]
        public void EditsCascadeToEveryObjectThatUsesTheChangedOne()
        {
            Schema schema = Sales(new TestDb(Script));
            Table customers = schema.Tables["Customers"], orders = schema.Tables["Orders"];
            var custOrders = (SimpleRelation)schema.Relations["CustOrders"];
            var composite = (CompositeTable)schema.Tables["OrderCustomers"];
            TableViewCollection defViews = composite.CompositeTableDef.TableViews;
            DataSetDef main = schema.DataSetDefs["Main"];
            schema.IsModified = false;

            // The composite table shows the free keys of its views: the joined key of the lookup view C is not one.
            Assert.Equal(new[] { "OrderID", "CustomerName" }, composite.Fields.Cast<TableField>().Select(f => f.Name));
            Assert.True(composite.Fields["OrderID"].PrimaryKey);

            // A new field shows in the composite table's views of its table; as a key, also in the data set's views.
            var code = new DbTableField(orders) { Name = "Code", DbFieldName = "Code", DataType = "String" };
            Assert.Same(code, defViews["O"].Fields["Code"].TableField);
            Assert.Null(main.TableViews["Orders"].Fields["Code"]);
            code.PrimaryKey = true;
            Assert.Same(code, main.TableViews["Orders"].Fields["Code"].TableField);
            Assert.Same(defViews["O"].Fields["Code"], ((CompositeTableField)composite.Fields["Code"]).TableViewField);
            Assert.True(schema.IsModified);

            // A renamed field renames the composite views' fields.
            customers.Fields["Name"].Name = "FullName";
            Assert.Same(customers.Fields["FullName"], defViews["C"].Fields["FullName"].TableField);

            // A removed field leaves the joins, the views and the composite fields built on it.
            orders.Fields.Remove(orders.Fields["Amount"]);
            Assert.Null(main.TableViews["Orders"].Fields["Amount"]);
            Assert.Null(defViews["O"].Fields["Amount"]);
            orders.Fields.Remove(orders.Fields["CustomerID"]);
            Assert.Null(custOrders.Joins[0].ChildField);

            // A removed relation takes its view relations along and leaves the composite relations built on it.
            schema.Relations.Remove(custOrders);
            Assert.Null(main.ViewRelations["CustOrders"]);
            Assert.Null(composite.CompositeTableDef.ViewRelations["O-C"]);
            Assert.Null(((CompositeRelation)schema.Relations["CustomerOrderRows"]).SimpleRelation);

            // A removed table leaves the views on it empty and the relations without that end.
            var again = new SimpleRelation(schema) { Name = "Again", Parent = customers, Child = orders };
            new JoinCondition(again.Joins) { ParentField = customers.Fields["CustomerID"], ChildField = orders.Fields["OrderID"] };
            schema.Tables.Remove(customers);
            Assert.Null(again.Parent);
            Assert.Same(orders, again.Child);
            Assert.Empty(again.Joins);
            Assert.Null(main.TableViews["Customers"].Table);
            Assert.Empty(main.TableViews["Customers"].Fields);
            Assert.Null(defViews["C"].Table);
            Assert.Null(composite.Fields["CustomerName"]);
        }

        static int Execute(Connection connection, string sql)
        {
            return Convert.ToInt32(connection.CreateCommand(CommandTypeEnum.Text, sql, true).ExecuteScalar());
        }

        [Fact]
        public void InsertedTableViewTakesItsPositionInTheFetchOrder()
        {
            var schema = new Schema();
            var table = new DbTable(schema) { Name = "T", DbTableName = "T" };
            var main = new DataSetDef(schema) { Name = "Main" };
            new TableView(main, table) { Name = "A" };
            new TableView(main, table) { Name = "B" };

            main.TableViews.Insert(1, new TableView { Name = "N" });

            Assert.Equal(new[] { "A=0", "N=1", "B=2" }, main.TableViews.Cast<TableView>().Select(v => v.Name + "=" + v.FetchIndex).ToArray());
        }

        [Fact]
        public void CustomConnectionRunsCommandsInTransactionsOfTheNamedProvider()
        {
            var db = new TestDb("CREATE TABLE T (Id INTEGER PRIMARY KEY, Name TEXT);");
            var connection = db.Connect(new Schema());
            // The data adapter type may stay unnamed.
            connection.CustomProviderInfo.DataAdapterTypeName = "";

            // As the data set's update does: a transaction's end also ends the connection's use.
            connection.Open();
            Assert.Equal("Mono.Data.Sqlite.SqliteConnection", connection.DbConnection.GetType().FullName);
            connection.BeginTransaction();
            Execute(connection, "INSERT INTO T VALUES (1, 'rolled back')");
            connection.RollbackTransaction();
            connection.Open();
            connection.BeginTransaction();
            Execute(connection, "INSERT INTO T VALUES (2, 'kept')");
            connection.CommitTransaction();
            connection.Open();
            Assert.Equal(1, Execute(connection, "SELECT COUNT(*) FROM T"));

            // Each thread has a database connection of its own.
            IDbConnection theirs = null;
            var other = new Thread(() => { connection.Open(); theirs = connection.DbConnection; connection.Close(); });
            other.Start();
            other.Join();
            Assert.NotNull(theirs);
            Assert.NotSame(connection.DbConnection, theirs);
            connection.Close();
            Assert.Null(connection.DbConnection);
            Assert.Throws<DbAccessException>(() => connection.CreateCommand(CommandTypeEnum.Text, "SELECT 1", true));

            // A connection and a transaction of the caller's are used as given and left to the caller.
            using (var own = new SqliteConnection("Data Source=" + db.File))
            {
                own.Open();
                IDbTransaction transaction = own.BeginTransaction();
                connection.DbConnection = own;
                connection.DbTransaction = transaction;
                connection.Open();
                Execute(connection, "INSERT INTO T VALUES (3, 'theirs')");
                connection.Close();
                Assert.Equal(ConnectionState.Open, own.State);
                transaction.Rollback();
            }
            Assert.Equal(new[] { "2|kept" }, db.Query("SELECT Id, Name FROM T"));

            // A provider that is not there is named in the error.
            var missing = (C1CustomConnection)db.Connect(new Schema());
            missing.CustomProviderInfo.AssemblyName = "No.Such.Provider";
            Assert.Contains("No.Such.Provider", Assert.Throws<DbAccessException>(() => missing.Open()).Message);
        }

        [Fact]
        public void OpenAfterAFailedOpenOpensTheDatabase()
        {
            string folder = Path.Combine(Path.GetTempPath(), "c1data-" + Guid.NewGuid().ToString("N"));
            var connection = new TestDb("CREATE TABLE T (Id INTEGER PRIMARY KEY);").Connect(new Schema());
            connection.ConnectionString = "Data Source=" + Path.Combine(folder, "t.db");
            Assert.ThrowsAny<Exception>(() => connection.Open());

            Directory.CreateDirectory(folder);
            connection.Open();
            Assert.Equal(ConnectionState.Open, connection.DbConnection.State);
            connection.Close();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void DialectOfTheConnectionQuotesTheNamesOfReadAndWrittenSql()
        {
            var db = new TestDb("CREATE TABLE \"Order Lines\" (Id INTEGER PRIMARY KEY, \"Unit Price\" REAL);" +
                "INSERT INTO \"Order Lines\" VALUES (1, 2.5), (2, 4);");
            var schema = new Schema();
            Connection connection = db.Connect(schema);
            connection.SqlInfo.AlwaysEscapeNames = true;
            Table(schema, connection, "Order Lines", "Id:Int64", "Unit Price:Double");
            var main = new DataSetDef(schema) { Name = "Main" };
            new TableView(main, schema.Tables["Order Lines"]) { Name = "Lines" }.RetrieveFields();
            var schemaDef = new C1SchemaDef { Schema = schema };
            var logic = new C1DataSetLogic { DataSetDef = "Main", SchemaComponent = schemaDef };
            string select = null;
            logic.AfterGenerateSql += (s, e) => select = e.Sql;
            C1DataSet ds = DataSet(schemaDef);

            TrialStart.Wait();
            ds.Fill();
            C1DataTable lines = ds.TableViews["Lines"];
            lines.Rows[1]["Unit Price"] = 5.0;
            ds.Update();

            Assert.Contains("\"Unit Price\"", select);
            Assert.Contains("\"Order Lines\"", select);
            Assert.Contains("\"Id\"", select);
            Assert.Equal(new[] { "2.5", "5" }, Column(lines, "Unit Price"));
            Assert.Equal(new[] { "1|2.5", "2|5" }, db.Query("SELECT * FROM \"Order Lines\" ORDER BY Id"));
        }

        [Fact]
        public void DialectFollowsTheProviderUntilTheUserChangesIt()
        {
            var schema = new Schema();
            var jet = new C1OleDbConnection(schema) { Name = "jet", ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=a.mdb" };
            Assert.Equal("SELECT @@IDENTITY", jet.SqlInfo.IdentityColumnLastValueSelect);
            jet.ConnectionString = "Provider=MSDAORA;Data Source=ora";
            Assert.Equal(SqlSyntaxEnum.Oracle, jet.SqlInfo.Syntax);
            Assert.Equal(SqlQuoteEnum.DoubleQuote, jet.SqlInfo.NameQuote);
            jet.ConnectionString = "Provider=SQLOLEDB;Data Source=srv";
            Assert.Equal(SqlSyntaxEnum.SQL2, jet.SqlInfo.Syntax);
            Assert.Equal("SELECT SCOPE_IDENTITY()", jet.SqlInfo.IdentityColumnLastValueSelect);

            // A setting made by the user stays through new connection strings, also in the saved schema.
            jet.SqlInfo.NameQuote = SqlQuoteEnum.None;
            jet.ConnectionString = "Provider=MSDAORA;Data Source=ora";
            Assert.Equal(SqlQuoteEnum.None, jet.SqlInfo.NameQuote);
            Connection loaded = Load(Text(schema)).Connections["jet"];
            loaded.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=b.mdb";
            Assert.Equal(SqlQuoteEnum.None, loaded.SqlInfo.NameQuote);
            Assert.Equal("SELECT SCOPE_IDENTITY()", loaded.SqlInfo.IdentityColumnLastValueSelect);
        }

        [Fact]
        public void SqlBasedTableTakesItsFieldsFromTheQuery()
        {
            var db = new TestDb(Script);
            var schema = new Schema();
            var table = new DbTable(schema) { Name = "Big", Connection = db.Connect(schema), DataMode = DataModeEnum.SqlBased };
            table.SelectCommandText = "SELECT OrderID, Name, Orders.CustomerID AS Owner FROM Orders JOIN Customers USING (CustomerID)";
            new DbTableField(table) { Name = "Gone", DbFieldName = "Gone", DataType = "String" };

            table.RetrieveFields();

            Assert.Equal(new[] { "OrderID", "Name", "Owner" }, table.Fields.Cast<TableField>().Select(f => f.Name));
            Assert.Equal(new[] { typeof(long), typeof(string), typeof(long) }, table.Fields.Cast<TableField>().Select(f => f.Type));
            Assert.Null(table.Connection.DbConnection);
        }

        [Fact]
        public void ConnectionStringHelpersKeepWhatTheProviderReads()
        {
            const string text = "data source=srv;Initial Catalog=Sales;Provider=SQLOLEDB;Password='a;b';Foo=\"x;y\";User ID=me";

            // The designer's connection editors: the keys of the provider only, quoted values whole.
            Assert.Equal("Data Source=srv;Initial Catalog=Sales;Password='a;b';User ID=me",
                Connection.FilterConnectionString(text, ConnectionTypeEnum.SqlServer));
            Assert.Equal(text, Connection.FilterConnectionString(text, ConnectionTypeEnum.Custom));
            Assert.Equal("'a;b'", Connection.RemoveConnectionStringKeys(text, new[] { "Password" }, true));
            Assert.Equal("Provider=OraOLEDB.Oracle.1;Data Source=ora",
                Connection.InitConnectionStringBeforeEditing("Data Source=ora", ConnectionTypeEnum.Oracle));
            Assert.Equal(text, Connection.InitConnectionStringBeforeEditing(text, ConnectionTypeEnum.OleDb));

            // The name the designer lists a connection under shows no password.
            var sql = new C1SqlServerConnection(new Schema()) { ConnectionString = "Data Source=srv;Initial Catalog=Sales;Workstation ID=WS1;Password=pw" };
            Assert.Equal("SQL Server:WS1.Sales", sql.ConnectionStringDesc);
        }

        [Fact]
        public void PoolHandsOutAtMostPoolSizeSessionsAndReusesReturnedOnes()
        {
            var schemaDef = new C1SchemaDef { Schema = Sales(new TestDb(Script)) };
            DataSetDef main = schemaDef.Schema.DataSetDefs["Main"];
            main.CacheProperties.PoolSize = 1;
            main.CacheProperties.PoolTimeout = 1;
            DiagramSessionPools pool = schemaDef.ObjectPool;

            DiagramSession first = pool.GetDiagramSessionFromPool(null, schemaDef, main);
            Assert.True(pool.IsActivePooledObject(first));
            var error = Assert.Throws<OperationFailureException>(() => pool.GetDiagramSessionFromPool(null, schemaDef, main));
            Assert.Contains("PoolTimeout", error.Message);

            // A thread waiting for a session gets the one returned meanwhile.
            DiagramSession waited = null;
            var waiter = new Thread(() => waited = pool.GetDiagramSessionFromPool(null, schemaDef, main));
            waiter.Start();
            Thread.Sleep(200);
            pool.ReturnDiagramSessionToPool(first);
            waiter.Join();
            Assert.Same(first, waited);
            Assert.Same(main, waited.OwnerDiagram);

            // With no pool size, no request waits and no returned session is kept.
            main.CacheProperties.PoolSize = 0;
            DiagramSession other = pool.GetDiagramSessionFromPool(null, schemaDef, main);
            Assert.NotSame(waited, other);
            pool.ReturnDiagramSessionToPool(other);
            Assert.False(pool.IsActivePooledObject(other));
            Assert.NotSame(other, pool.GetDiagramSessionFromPool(null, schemaDef, main));
        }

        [Fact]
        public void DynamicConnectionReplacesTheSchemasAndTravelsWithTheDataSet()
        {
            var db = new TestDb(Script);
            var other = new TestDb(Script + "UPDATE Customers SET Name = 'Other ' || Name;");
            var schemaDef = new C1SchemaDef { Schema = Sales(db) };
            C1DataSet ds = DataSet(schemaDef);
            ds.DynamicConnections.Add(other.Connect(null));
            ds.ExtendedProperties["Sender"] = "office";

            TrialStart.Wait();
            ds.Fill();
            Assert.Equal(new[] { "Other Ann", "Other Bob" }, Column(ds.TableViews["Customers"], "Name"));

            // Written out and read into another data set, as the remote service receives them, the connection
            // still reaches the other database, for reading and for writing.
            var stream = new MemoryStream();
            ds.WriteXml(stream);
            stream.Position = 0;
            C1DataSet copy = DataSet(schemaDef);
            copy.ReadXml(stream);
            var shipped = (C1CustomConnection)copy.DynamicConnections["sqlite"];
            Assert.Equal("Mono.Data.Sqlite.SqliteConnection", shipped.CustomProviderInfo.ConnectionTypeName);
            Assert.Equal(SqlQuoteEnum.DoubleQuote, shipped.SqlInfo.NameQuote);
            copy.Fill();
            copy.TableViews["Customers"].Rows[0]["Name"] = "Anna";
            copy.Update();
            Assert.Equal(new[] { "Anna", "Other Bob" }, Column(copy.TableViews["Customers"], "Name"));
            Assert.Equal(new[] { "Anna", "Other Bob" }, other.Query("SELECT Name FROM Customers ORDER BY CustomerID"));
            Assert.Equal(new[] { "Ann", "Bob" }, db.Query("SELECT Name FROM Customers ORDER BY CustomerID"));

            // Its own output read back into the data set replaces the rows and keeps its properties.
            ds.ReadXml(new MemoryStream(stream.ToArray()));
            Assert.Equal(new[] { "Other Ann", "Other Bob" }, Column(ds.TableViews["Customers"], "Name"));
            Assert.Equal("office", ds.ExtendedProperties["Sender"]);
        }

        sealed class Context : ITypeDescriptorContext
        {
            public object Instance { get; set; }
            public PropertyDescriptor PropertyDescriptor { get; set; }
            public IContainer Container { get { return null; } }
            public object GetService(Type serviceType) { return null; }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
        }

        [Fact]
        public void FlagPropertiesOfferExclusiveValuesAndOneSubPropertyPerFlag()
        {
            var ds = new C1DataSet();
            PropertyDescriptor flags = TypeDescriptor.GetProperties(ds)["NotificationModeFlags"];
            var context = new Context { Instance = ds, PropertyDescriptor = flags };
            TypeConverter converter = flags.Converter;

            Assert.True(converter.GetStandardValuesSupported(context));
            Assert.Equal(new object[] { ListChangedFlags.None, ListChangedFlags.AdoNet }, converter.GetStandardValues(context).Cast<object>());
            PropertyDescriptorCollection subs = converter.GetProperties(context, ds.NotificationModeFlags, new Attribute[0]);
            Assert.Equal(new[] { "None", "SuppressInEditMode", "NotifyEndEdit", "NotifyAddNewTwice", "AdoNet" },
                subs.Cast<PropertyDescriptor>().Select(p => p.Name));

            // A sub-property sets or clears its flags in the host's value; None clears them all.
            subs["AdoNet"].SetValue(ds, true);
            subs["NotifyEndEdit"].SetValue(ds, false);
            Assert.Equal(ListChangedFlags.SuppressInEditMode | ListChangedFlags.NotifyAddNewTwice, ds.NotificationModeFlags);
            Assert.Equal(false, subs["AdoNet"].GetValue(ds));
            subs["None"].SetValue(ds, true);
            Assert.Equal(ListChangedFlags.None, ds.NotificationModeFlags);

            var schemaDef = new C1SchemaDef();
            PropertyDescriptor assemblyFlags = TypeDescriptor.GetProperties(schemaDef)["DataObjectsAssemblyFlags"];
            var schemaContext = new Context { Instance = schemaDef, PropertyDescriptor = assemblyFlags };
            Assert.Equal(new object[] { DataObjectsAssemblyFlags.None, DataObjectsAssemblyFlags.All }, assemblyFlags.Converter.GetStandardValues(schemaContext).Cast<object>());
        }

        public class OrderRow : C1DataRow
        {
            public double Amount { get { return Convert.ToDouble(this["Amount"]); } }
        }

        class CustomerRow : C1DataRow
        {
        }

        class CustomerViewRow : CustomerRow
        {
        }

        [Fact]
        public void RowsAreObjectsOfTheRowTypeOfTheirViewOrTable()
        {
            var schemaDef = new C1SchemaDef { Schema = Sales(new TestDb(Script)) };
            Schema schema = schemaDef.Schema;
            schema.Tables["Orders"].RowType = typeof(OrderRow);
            schema.Tables["Customers"].RowType = typeof(CustomerRow);
            schema.DataSetDefs["Main"].TableViews["Customers"].RowType = typeof(CustomerViewRow);
            Assert.Throws<ArgumentException>(() => schema.Tables["Orders"].RowType = typeof(DataRow));
            C1DataSet ds = DataSet(schemaDef);

            TrialStart.Wait();
            ds.Fill();

            Assert.Equal(new[] { 5.5, 7, 20 }, ds.TableViews["Orders"].Rows.Cast<OrderRow>().Select(r => r.Amount));
            Assert.All(ds.TableViews["Customers"].Rows.Cast<object>(), r => Assert.IsType<CustomerViewRow>(r));
            C1DataRow added = ds.TableViews["Orders"].AddNew();
            Assert.IsType<OrderRow>(added);
        }

        [Fact]
        public void LoadRefusesANewerVersionAndReadsOlderOnesAndBodiesWithoutHeader()
        {
            const string body = "<?xml version=\"1.0\"?><Schema><Tables><dbtable Name=\"T\" DbTableName=\"T\" /></Tables></Schema>";

            Assert.Throws<SchemaException>(() => Load("VERSION118:" + body));
            Assert.Equal("T", Load("VERSION100:" + body).Tables[0].Name);
            Assert.Equal("T", Load(body).Tables[0].Name);
            Assert.Empty(Schema.Load(new MemoryStream()).Tables);
        }

        [Fact]
        public void OptionsXmlReplacesTheVersionInfoTheOptionsHold()
        {
            var options = new C1.Data.Design.DataLibraryOptions { IncludeVersion = true };
            options.VersionInfo["CompanyName"] = "Shop";
            string xml = options.Xml;
            options.VersionInfo["CompanyName"] = "Other";

            options.Xml = xml;

            Assert.Equal("Shop", options.VersionInfo["CompanyName"]);
        }

        [Fact]
        public void TableOfAnUnknownConnectionLoadsWithoutItAndTheCheckerReportsIt()
        {
            // A schema file as the designer writes it, with one table naming a connection that is not there.
            const string text = "VERSION117:<?xml version=\"1.0\"?><Schema><DataSetDefs /><Tables>" +
                "<dbtable Name=\"Customers\" DbTableName=\"Customers\" ConnectionName=\"sqlite\"><Fields><dbtable Name=\"CustomerID\" DbFieldName=\"CustomerID\" PrimaryKey=\"true\" DataType=\"Int64\" /></Fields></dbtable>" +
                "<dbtable Name=\"Orders\" DbTableName=\"Orders\" ConnectionName=\"nosuch\"><Fields><dbtable Name=\"OrderID\" DbFieldName=\"OrderID\" PrimaryKey=\"true\" DataType=\"Int64\" /></Fields></dbtable>" +
                "</Tables><Relations /><Connections><custom Name=\"sqlite\"><CustomProviderInfo AssemblyName=\"Mono.Data.Sqlite\" /><ConnectionString>Data Source=x.db</ConnectionString></custom></Connections></Schema>";

            Schema schema = Load(text);

            var orders = (DbTable)schema.Tables["Orders"];
            Assert.Null(orders.Connection);
            Assert.Equal("", orders.ConnectionName);
            Assert.Same(schema.Connections["sqlite"], ((DbTable)schema.Tables["Customers"]).Connection);
            Assert.Equal(typeof(Int64), orders.Fields["OrderID"].Type);
            var checker = new SchemaChecker(schema);
            checker.Validate();
            Assert.Equal(1, checker.ErrorCount);
            int at = checker.CodeDetails.IndexOf(SchemaCodes.Code102);
            Assert.Same(orders, checker.SourceDetails[at]);
        }

        [Fact]
        public void AutoincrementedFileVersionOfTwoPartsGetsABuildAndARevision()
        {
            var options = new C1.Data.Design.DataLibraryOptions { IncludeVersion = true, AutoincrementBuild = true };
            options.VersionInfo["AssemblyFileVersion"] = "2.1";

            options.IncrementFileVersionRevision();

            Assert.Equal("2.1.0.0", options.VersionInfo["AssemblyFileVersion"]);
        }
    }
}
