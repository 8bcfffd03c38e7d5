using System;
using System.Data;
using System.IO;
using System.Text;
using App.Data;
using C1.Data.SchemaObjects;
using Mono.Data.Sqlite;
using Xunit;

namespace C1.Data.Tests
{
    /// <summary>Writing back to SQLite: Update, GetChanges/Merge, the retry, conflict and rollback paths.</summary>
    public class UpdateTests
    {
        const string Customers = "CREATE TABLE Customers (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL UNIQUE, City TEXT);"
            + "INSERT INTO Customers (Name, City) VALUES ('Ann', 'Oslo'), ('Bob', 'Rome'), ('Cid', 'Lima');";

        /// <summary>A schema of one table view "Customers" on the table Customers, its Id the database's identity.</summary>
        internal static C1SchemaDef CustomerSchema(TestDb db, DataAccessModeEnum mode = DataAccessModeEnum.Static, bool cache = false)
        {
            var schema = new Schema();
            var connection = db.Connect(schema);
            if (mode != DataAccessModeEnum.Static)
                connection.SqlInfo.Syntax = SqlSyntaxEnum.Oracle; // SQLite has no TOP n: the reader limits a segment
            var table = new DbTable(schema) { Name = "Customers", DbTableName = "Customers", Connection = connection };
            var id = Field(table, "Id", "Int64", true);
            id.AutoIncrement = AutoIncrementEnum.ClientAndServer;
            id.AutoIncrementSeed = -1;
            id.AutoIncrementStep = -1;
            Field(table, "Name", "String", false);
            Field(table, "City", "String", false);
            var def = new DataSetDef(schema) { Name = "DS" };
            if (cache)
                def.CacheProperties.CacheMode = CacheModeEnum.Always;
            var view = new TableView(def, table) { Name = "Customers", DataAccessMode = mode, VirtualSegmentSize = 10 };
            view.RetrieveFields();
            return SchemaDef(schema);
        }

        internal static DbTableField Field(DbTable table, string name, string type, bool key)
        {
            var field = new DbTableField(table) { Name = name, DbFieldName = name, DataType = type };
            if (key)
            {
                field.PrimaryKey = true;
                field.AllowDbNull = false;
            }
            return field;
        }

        internal static C1SchemaDef SchemaDef(Schema schema)
        {
            using (var stream = new MemoryStream())
            {
                schema.Save(stream);
                return new C1SchemaDef { SchemaXml = Encoding.UTF8.GetString(stream.ToArray()) };
            }
        }

        /// <summary>A data set of the definition "DS", filled; a failing fill throws.</summary>
        internal static C1DataSet Filled(C1SchemaDef schemaDef)
        {
            var ds = new C1DataSet();
            ds.Error += (s, e) => e.Status = DataSetEventStatusEnum.ErrorsOccured;
            ds.SchemaDef = schemaDef;
            ds.DataSetDef = "DS";
            TrialStart.Wait();
            ds.Fill();
            return ds;
        }

        static C1DataRow Add(C1DataTable table, string name, string city)
        {
            var row = table.AddNew();
            row["Name"] = name;
            row["City"] = city;
            row.EndEdit();
            return row;
        }

        static void Set(C1DataRow row, string field, object value)
        {
            row[field] = value;
            row.EndEdit();
        }

        [Fact]
        public void UpdateWritesInsertsWithTheirIdentityUpdatesAndDeletes()
        {
            var db = new TestDb(Customers);
            var ds = Filled(CustomerSchema(db));
            var t = ds.TableViews["Customers"];
            Set(t.Rows[0], "City", "Bergen");
            t.Rows[2].Delete();
            var dan = Add(t, "Dan", "Kiev");
            var eve = t.AddNew();
            Set(eve, "Name", "Eve");
            Assert.True((long)dan["Id"] < 0);

            ds.Update();

            Assert.Equal(new[] { "1|Ann|Bergen", "2|Bob|Rome", "4|Dan|Kiev", "5|Eve|" }, db.Query("SELECT Id, Name, City FROM Customers ORDER BY Id"));
            Assert.Equal(4L, dan["Id"]);
            Assert.Equal(5L, eve["Id"]);
            Assert.False(ds.HasChanges());
        }

        [Fact]
        public void UpdateThroughASqlServerConnectionWritesWithParametersAndReadsTheIdentityBack()
        {
            using (var server = new Shared.SqlServer())
            {
                var schema = new Schema();
                var connection = new C1SqlServerConnection(schema) { Name = "shop", ConnectionString = server.ConnectionString };
                var customers = new DbTable(schema) { Name = "Customers", DbTableName = "Customers", Connection = connection };
                Field(customers, "CustomerID", "Int32", true);
                Field(customers, "Name", "String", false);
                var orders = new DbTable(schema) { Name = "Orders", DbTableName = "Orders", Connection = connection };
                var id = Field(orders, "OrderID", "Int32", true);
                id.AutoIncrement = AutoIncrementEnum.ClientAndServer;
                id.AutoIncrementSeed = -1;
                id.AutoIncrementStep = -1;
                Field(orders, "CustomerID", "Int32", false);
                Field(orders, "Amount", "Double", false);
                var def = new DataSetDef(schema) { Name = "DS" };
                new TableView(def, customers) { Name = "Customers" }.RetrieveFields();
                new TableView(def, orders) { Name = "Orders" }.RetrieveFields();
                var ds = Filled(SchemaDef(schema));
                Assert.Equal(3, ds.TableViews["Customers"].Rows.Count);
                var t = ds.TableViews["Orders"];
                Assert.Equal(4, t.Rows.Count);
                Set(t.Rows[1], "Amount", 25.0);
                t.Rows[3].Delete();
                var added = t.AddNew();
                added["CustomerID"] = 2;
                Set(added, "Amount", 7.5);

                ds.Update();

                Assert.Equal(5, added["OrderID"]);
                Assert.Equal(new[] { "1|1|100.5", "2|1|25", "3|2|55", "5|2|7.5" }, server.Query("SELECT OrderID, CustomerID, Amount FROM Orders ORDER BY OrderID"));
            }
        }

        [Fact]
        public void ChangesTakenByGetChangesAreUpdatedAndMergedBack()
        {
            var db = new TestDb(Customers);
            var ds = Filled(CustomerSchema(db));
            var t = ds.TableViews["Customers"];
            Assert.False(ds.HasChanges());
            Set(t.Rows[0], "City", "Bergen");
            Add(t, "Dan", "Kiev");
            Assert.True(ds.HasChanges(DataRowStateEnum.Added));
            Assert.False(ds.HasChanges(DataRowStateEnum.Deleted));

            var changes = ds.GetChanges();
            var sent = changes.Tables["Customers"];
            Assert.Equal(2, sent.Rows.Count);
            Assert.Equal(-1L, sent.Rows[1]["Id"]);
            changes.Update();
            Assert.Equal(new[] { "1|Ann|Bergen", "2|Bob|Rome", "3|Cid|Lima", "4|Dan|Kiev" }, db.Query("SELECT Id, Name, City FROM Customers ORDER BY Id"));

            ds.Merge(changes);
            Assert.Equal(4, t.Rows.Count);
            Assert.Equal(4L, t.Rows[3]["Id"]);
            ds.AcceptChanges();
            Assert.False(ds.HasChanges());
            Assert.Null(ds.GetChanges());
        }

        [Fact]
        public void UpdateErrorHandlerMendsTheRowAndTheUpdateIsRetried()
        {
            var db = new TestDb(Customers);
            var ds = Filled(CustomerSchema(db));
            var t = ds.TableViews["Customers"];
            var dup = Add(t, "Ann", "Oslo");
            int calls = 0;
            Exception error = null;
            ds.UpdateError += (s, e) =>
            {
                calls++;
                error = e.Error;
                Set(dup, "Name", "Ann2");
                e.Status = DataSetEventStatusEnum.Continue;
            };

            ds.Update();

            Assert.Equal(1, calls);
            Assert.NotNull(error);
            Assert.Equal(new[] { "1|Ann|Oslo", "2|Bob|Rome", "3|Cid|Lima", "4|Ann2|Oslo" }, db.Query("SELECT Id, Name, City FROM Customers ORDER BY Id"));
            Assert.Equal(4L, dup["Id"]);
            Assert.False(ds.HasChanges());
        }

        [Fact]
        public void FailedUpdateRollsBackWhatItWroteAndKeepsTheChanges()
        {
            var db = new TestDb(Customers);
            var ds = Filled(CustomerSchema(db));
            var t = ds.TableViews["Customers"];
            Set(t.Rows[0], "City", "Bergen");
            Add(t, "Bob", "Rome");

            Assert.Throws<OperationFailureException>(() => ds.Update());

            Assert.Equal(new[] { "1|Ann|Oslo", "2|Bob|Rome", "3|Cid|Lima" }, db.Query("SELECT Id, Name, City FROM Customers ORDER BY Id"));
            Assert.True(ds.HasChanges());
            Assert.Equal("Bergen", t.Rows[0]["City"]);
        }

        [Fact]
        public void RowChangedBehindTheDataSetsBackIsAConflict()
        {
            var db = new TestDb(Customers);
            var ds = Filled(CustomerSchema(db));
            var t = ds.TableViews["Customers"];
            db.Exec("UPDATE Customers SET City = 'Other' WHERE Id = 2");
            Set(t.Rows[1], "City", "Mine");

            Assert.Throws<OperationFailureException>(() => ds.Update());

            Assert.NotEmpty(t.Rows[1].RowError);
            Assert.Equal(new[] { "Other" }, db.Query("SELECT City FROM Customers WHERE Id = 2"));
            Assert.True(ds.HasChanges());
        }

        [Fact]
        public void DeleteOfARowGoneFromTheDatabaseIsIgnoredWhereTheTableSaysSo()
        {
            var db = new TestDb(Customers);
            var schemaDef = CustomerSchema(db);
            schemaDef.Schema.Tables["Customers"].IgnoreDeleteError = true;
            var ds = Filled(schemaDef);
            db.Exec("DELETE FROM Customers WHERE Id = 2");
            ds.TableViews["Customers"].Rows[1].Delete();

            ds.Update();

            Assert.False(ds.HasChanges());
        }

        [Fact]
        public void ParentAndChildEditedInOneUpdateKeepTheirRows()
        {
            var db = new TestDb("CREATE TABLE Customers (CustomerID INTEGER PRIMARY KEY, Name TEXT);"
                + "CREATE TABLE Orders (OrderID INTEGER PRIMARY KEY, CustomerID INTEGER, Note TEXT);"
                + "CREATE TABLE Lines (OrderID INTEGER, LineNo INTEGER, Qty INTEGER, PRIMARY KEY (OrderID, LineNo));"
                + "INSERT INTO Customers VALUES (1, 'Ann'), (2, 'Bob');"
                + "INSERT INTO Orders VALUES (10, 1, 'first'), (11, 2, 'second'), (12, 1, 'third');"
                + "INSERT INTO Lines VALUES (10, 1, 5), (10, 2, 6), (11, 1, 7);");
            var schema = new Schema();
            var connection = db.Connect(schema);
            var customers = new DbTable(schema) { Name = "Customers", DbTableName = "Customers", Connection = connection };
            Field(customers, "CustomerID", "Int32", true);
            Field(customers, "Name", "String", false);
            var orders = new DbTable(schema) { Name = "Orders", DbTableName = "Orders", Connection = connection };
            Field(orders, "OrderID", "Int32", true);
            Field(orders, "CustomerID", "Int32", false);
            Field(orders, "Note", "String", false);
            var lines = new DbTable(schema) { Name = "Lines", DbTableName = "Lines", Connection = connection };
            Field(lines, "OrderID", "Int32", true);
            Field(lines, "LineNo", "Int32", true);
            Field(lines, "Qty", "Int32", false);
            Relate(schema, "CustOrders", customers, orders, "CustomerID");
            Relate(schema, "OrderLines", orders, lines, "OrderID");
            var def = new DataSetDef(schema) { Name = "DS" };
            foreach (var table in new[] { customers, orders, lines })
                new TableView(def, table) { Name = table.Name }.RetrieveFields();
            var ds = Filled(SchemaDef(schema));
            Set(ds.TableViews["Customers"].Rows[0], "Name", "Annie");
            Set(ds.TableViews["Lines"].Rows[1], "Qty", 60);

            ds.Update();

            Assert.Equal(new[] { "1|Annie", "2|Bob" }, db.Query("SELECT CustomerID, Name FROM Customers ORDER BY CustomerID"));
            Assert.Equal(new[] { "10|1|5", "10|2|60", "11|1|7" }, db.Query("SELECT OrderID, LineNo, Qty FROM Lines ORDER BY OrderID, LineNo"));
            Assert.Equal(3, ds.TableViews["Orders"].Rows.Count);
            Assert.Equal(3, ds.TableViews["Lines"].Rows.Count);
            Assert.False(ds.HasChanges());
        }

        [Fact]
        public void RowSkippedByTheDataSetLogicStaysSkippedThroughATableLogicWithoutThatHandler()
        {
            var db = new TestDb(Customers);
            var schemaDef = CustomerSchema(db);
            var dataSetLogic = new C1DataSetLogic { DataSetDef = "DS", SchemaComponent = schemaDef };
            dataSetLogic.BeforeUpdateRow += (s, e) => e.Status = RowEventStatusEnum.SkipCurrentRow;
            new C1TableLogic { Table = "Customers", SchemaComponent = schemaDef };
            var ds = Filled(schemaDef);
            Set(ds.TableViews["Customers"].Rows[0], "City", "Bergen");

            ds.Update();

            Assert.Equal(new[] { "Oslo" }, db.Query("SELECT City FROM Customers WHERE Id = 1"));
        }

        [Fact]
        public void UpdateInsertsARowWhoseFieldIsWrittenOnlyIfChanged()
        {
            var db = new TestDb(Customers);
            var schemaDef = CustomerSchema(db);
            ((DbTableField)schemaDef.Schema.Tables["Customers"].Fields["City"]).UpdateSet = FieldUpdateSetModeEnum.IfChanged;
            var ds = Filled(schemaDef);
            Add(ds.TableViews["Customers"], "Dan", "Kiev");

            ds.Update();

            Assert.Equal(new[] { "4|Dan|Kiev" }, db.Query("SELECT Id, Name, City FROM Customers WHERE Id = 4"));
        }

        [Fact]
        public void UpdateDeletesTheOrdersOfADeletedCustomerBeforeTheCustomer()
        {
            var shop = new Shop();
            shop.Db.Exec("CREATE TRIGGER KeepOrders BEFORE DELETE ON Customers WHEN EXISTS (SELECT 1 FROM Orders WHERE CustomerID = OLD.CustomerID)"
                + " BEGIN SELECT RAISE(ABORT, 'orders left'); END;");
            var ds = shop.Filled();
            ds.TableViews["Customers"].Rows[0].Delete();

            ds.Update();

            Assert.Equal(new[] { "2", "3" }, shop.Db.Query("SELECT CustomerID FROM Customers ORDER BY CustomerID"));
            Assert.Equal(new[] { "12", "13", "14" }, shop.Db.Query("SELECT OrderID FROM Orders ORDER BY OrderID"));
        }

        static void Relate(Schema schema, string name, DbTable parent, DbTable child, string field)
        {
            var relation = new SimpleRelation(schema) { Name = name, Parent = parent, Child = child };
            new JoinCondition(relation.Joins) { ParentField = parent.Fields[field], ChildField = child.Fields[field] };
        }
    }

    /// <summary>Fetching in segments (virtual mode) and the schema's data cache.</summary>
    public class FetchModeTests
    {
        [Fact]
        public void VirtualViewHoldsOneSegmentAndFetchesTheEndsOnDemand()
        {
            var db = new TestDb("CREATE TABLE Customers (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL UNIQUE, City TEXT);");
            using (var connection = new SqliteConnection("Data Source=" + db.File))
            using (var insert = new SqliteCommand("INSERT INTO Customers (Name) VALUES (@Name)", connection))
            {
                connection.Open();
                var name = insert.Parameters.Add("@Name", DbType.String);
                for (int i = 1; i <= 100; i++)
                {
                    name.Value = "Cust" + i.ToString("000");
                    insert.ExecuteNonQuery();
                }
            }
            var ds = UpdateTests.Filled(UpdateTests.CustomerSchema(db, DataAccessModeEnum.Virtual));
            var t = ds.TableViews["Customers"];
            Assert.Equal(10, t.Rows.Count);
            Assert.Equal("Cust001", t.Rows[0]["Name"]);

            var source = new C1DataTableSource { DataSet = ds, TableView = "Customers" };
            Assert.True(source.MoveLast());
            Assert.Equal("Cust100", source.CurrentRow["Name"]);
            Assert.Equal(10, t.Rows.Count);
            Assert.True(source.MoveFirst());
            Assert.Equal("Cust001", source.CurrentRow["Name"]);
        }

        [Fact]
        public void RefillOfAVirtualViewBringsBackARowDeletedBeforeIt()
        {
            var db = new TestDb("CREATE TABLE Customers (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL UNIQUE, City TEXT);"
                + "WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 100) INSERT INTO Customers (Name) SELECT printf('Cust%03d', i) FROM n;");
            var ds = UpdateTests.Filled(UpdateTests.CustomerSchema(db, DataAccessModeEnum.Virtual));
            var t = ds.TableViews["Customers"];
            t.Rows[4].Delete();

            ds.Fill(new[] { "Customers" });
            var source = new C1DataTableSource { DataSet = ds, TableView = "Customers" };
            Assert.True(source.MoveLast());
            Assert.True(source.MoveFirst());

            Assert.Equal(10, t.Rows.Count);
            Assert.Equal("Cust005", t.Rows[4]["Name"]);
        }

        [Fact]
        public void SecondFillOfACachedDefinitionIsServedFromTheCache()
        {
            var db = new TestDb("CREATE TABLE Customers (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL UNIQUE, City TEXT);"
                + "INSERT INTO Customers (Name, City) VALUES ('Ann', 'Oslo'), ('Bob', 'Rome');");
            var schemaDef = UpdateTests.CustomerSchema(db, cache: true);
            int queries = 0;
            var logic = new C1DataSetLogic { DataSetDef = "DS", SchemaPersist = schemaDef };
            logic.AfterGenerateSql += (s, e) => queries++;
            UpdateTests.Filled(schemaDef);
            Assert.Equal(1, queries);
            db.Exec("UPDATE Customers SET City = 'Bergen' WHERE Id = 1");

            var second = UpdateTests.Filled(schemaDef);

            Assert.Equal(1, queries);
            Assert.Equal("Oslo", second.TableViews["Customers"].Rows[0]["City"]);
            Assert.Equal(2, second.TableViews["Customers"].Rows.Count);
        }
    }
}
