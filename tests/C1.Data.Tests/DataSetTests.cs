using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using App.Data;
using C1.Data.SchemaObjects;
using Mono.Data.Sqlite;
using Xunit;

namespace C1.Data.Tests
{
    /// <summary>
    /// A shop of customers and their orders in SQLite, and a schema over it: data set "Main" with the tables
    /// Customers and Orders (a calculated Total, a constraint on Qty, the relation CustOrders), the SQL-based
    /// BigOrders, the unbound Notes and the SQL-based Adapted without SQL; data set "Joined" with the composite
    /// OrderCustomer (one row per order with its customer's fields).
    /// </summary>
    sealed class Shop
    {
        public readonly TestDb Db = new TestDb(
            "CREATE TABLE Customers (CustomerID INTEGER PRIMARY KEY, Name TEXT, City TEXT);" +
            "CREATE TABLE Orders (OrderID INTEGER PRIMARY KEY, CustomerID INTEGER, Amount REAL, Qty INTEGER);" +
            "INSERT INTO Customers VALUES (1, 'Ann', 'Paris'), (2, 'Bob', 'Berlin'), (3, 'Cid', 'Rome');" +
            "INSERT INTO Orders VALUES (10, 1, 100.5, 2), (11, 1, 20, 1), (12, 2, 55, 5), (13, 3, 10, 3), (14, 3, 12, 4);");
        public readonly string Xml;

        public Shop()
        {
            var schema = new Schema();
            var sqlite = Db.Connect(schema);
            var customers = Table(schema, sqlite, "Customers", "CustomerID", "Name", "City");
            var orders = Table(schema, sqlite, "Orders", "OrderID", "CustomerID", "Amount", "Qty");
            var big = Table(schema, sqlite, "BigOrders", "Id", "Amount");
            big.DbTableName = "";
            big.DataMode = DataModeEnum.SqlBased;
            big.SelectCommandText = "SELECT OrderID AS Id, Amount FROM Orders WHERE Amount > 50";
            var adapted = Table(schema, sqlite, "Adapted", "Id", "Amount");
            adapted.DbTableName = "";
            adapted.DataMode = DataModeEnum.SqlBased;
            var notes = Table(schema, null, "Notes", "NoteID", "Text");
            notes.DataMode = DataModeEnum.Unbound;
            var relation = new SimpleRelation(schema) { Name = "CustOrders", Parent = customers, Child = orders };
            new JoinCondition(relation.Joins) { ParentField = customers.Fields["CustomerID"], ChildField = orders.Fields["CustomerID"] };

            var main = new DataSetDef(schema) { Name = "Main" };
            var customerView = View(main, customers);
            var orderView = View(main, orders);
            new TableViewField(orderView) { Name = "Total", Type = typeof(double), CalculationExpression = "Amount * Qty" };
            orderView.Fields["Qty"].ConstraintExpression = "Qty > 0";
            orderView.Fields["Qty"].ConstraintErrorDescription = "Qty must be positive";
            new ViewRelation(main, relation) { Name = "CustOrders", Parent = customerView, Child = orderView };
            View(main, big);
            View(main, adapted);
            View(main, notes);

            var joined = new CompositeTable(schema) { Name = "OrderCustomer" };
            var o = new CompositeDefView(joined.CompositeTableDef, orders) { Name = "O" };
            o.RetrieveFields();
            var c = new CompositeDefView(joined.CompositeTableDef, customers) { Name = "C" };
            c.RetrieveFields();
            new CompositeDefRelation(joined.CompositeTableDef, relation) { Name = "O-C", Parent = o, Child = c };
            foreach (var v in new[] { o, c })
                foreach (TableViewField field in v.Fields)
                    new CompositeTableField(joined, v.Name + "_" + field.Name) { TableViewField = field };
            View(new DataSetDef(schema) { Name = "Joined" }, joined);

            var stream = new MemoryStream();
            schema.Save(stream);
            Xml = Encoding.UTF8.GetString(stream.ToArray());
        }

        static DbTable Table(Schema schema, Connection connection, string name, params string[] fields)
        {
            var table = new DbTable(schema) { Name = name, DbTableName = name, Connection = connection };
            foreach (var field in fields)
            {
                var f = new DbTableField(table) { Name = field, DbFieldName = field };
                f.Type = field == "Name" || field == "City" || field == "Text" ? typeof(string) : field == "Amount" ? typeof(double) : typeof(int);
                if (field == fields[0])
                {
                    f.PrimaryKey = true;
                    f.AllowDbNull = false;
                }
            }
            return table;
        }

        static TableView View(DataSetDef def, Table table)
        {
            var view = new TableView(def, table) { Name = table.Name };
            view.RetrieveFields();
            return view;
        }

        /// <summary>A schema component loaded from the schema's XML.</summary>
        public C1SchemaDef SchemaDef()
        {
            return new C1SchemaDef { SchemaXml = Xml };
        }

        /// <summary>A data set of the schema whose errors are thrown, not shown in a message box.</summary>
        public static C1DataSet DataSet(C1SchemaDef schemaDef, string dataSetDef = "Main")
        {
            var ds = new C1DataSet();
            ds.Error += (s, e) => e.Status = DataSetEventStatusEnum.ErrorsOccured;
            ds.SchemaDef = schemaDef;
            ds.DataSetDef = dataSetDef;
            return ds;
        }

        /// <summary>A data set of a fresh schema component, filled.</summary>
        public C1DataSet Filled(string dataSetDef = "Main")
        {
            TrialStart.Wait();
            var ds = DataSet(SchemaDef(), dataSetDef);
            ds.Fill();
            return ds;
        }

        /// <summary>The rows of a table, each as the named fields' values joined by '|'.</summary>
        public static List<string> Rows(IEnumerable<C1DataRow> rows, params string[] fields)
        {
            return rows.Select(r => string.Join("|", fields.Select(f => r[f]))).ToList();
        }

        public static List<string> Rows(C1DataTable table, params string[] fields)
        {
            return Rows(table.Rows.Cast<C1DataRow>(), fields);
        }
    }

    public class DataSetTests
    {
        readonly Shop shop = new Shop();

        [Fact]
        public void SchemaXmlLoadsAndATableLogicHandsItsAdapterToItsTable()
        {
            var schemaDef = shop.SchemaDef();
            Assert.Equal(new[] { "Customers", "Orders", "BigOrders", "Adapted", "Notes", "OrderCustomer" },
                schemaDef.Schema.Tables.Cast<Table>().Select(t => t.Name));
            var main = schemaDef.Schema.DataSetDefs["Main"];
            Assert.Equal("Amount * Qty", main.TableViews["Orders"].Fields["Total"].CalculationExpression);
            Assert.Equal("Customers", main.ViewRelations["CustOrders"].Parent.Name);

            var adapter = new SqliteDataAdapter("SELECT OrderID AS Id, Amount FROM Orders WHERE Qty >= 4", (SqliteConnection)null);
            new C1TableLogic { Table = "Adapted", DataAdapter = adapter, SchemaComponent = schemaDef };
            TrialStart.Wait();
            var ds = Shop.DataSet(schemaDef);
            ds.Fill();
            Assert.Equal(new[] { "12|55", "14|12" }, Shop.Rows(ds.TableViews["Adapted"], "Id", "Amount"));

            // an adapter drives only a SQL-based table
            var other = shop.SchemaDef();
            new C1TableLogic { Table = "Customers", DataAdapter = adapter, SchemaComponent = other };
            Assert.Throws<SchemaException>(() => Shop.DataSet(other).Fill());
        }

        [Fact]
        public void FillReadsBoundSqlBasedAndFilteredTables()
        {
            var ds = shop.Filled();
            Assert.Equal(new[] { "1|Ann|Paris", "2|Bob|Berlin", "3|Cid|Rome" }, Shop.Rows(ds.TableViews["Customers"], "CustomerID", "Name", "City"));
            Assert.Equal(new[] { "10|1|100.5|2", "11|1|20|1", "12|2|55|5", "13|3|10|3", "14|3|12|4" },
                Shop.Rows(ds.TableViews["Orders"], "OrderID", "CustomerID", "Amount", "Qty"));
            Assert.Equal(new[] { "10|100.5", "12|55" }, Shop.Rows(ds.TableViews["BigOrders"], "Id", "Amount"));

            var filters = new FilterConditions();
            filters.Add(new FilterCondition(ds, "Orders", "[Amount] > 15 AND [CustomerID] = 1"));
            ds.Fill(filters, false);
            Assert.Equal(new[] { "10", "11" }, Shop.Rows(ds.TableViews["Orders"], "OrderID"));
            Assert.Equal(3, ds.TableViews["Customers"].Rows.Count);
        }

        [Fact]
        public void FillBetweenBeginInitAndEndInitIsRefusedAndFillsAfterEndInit()
        {
            TrialStart.Wait();
            var ds = new C1DataSet();
            ds.BeginInit();
            ds.SchemaDef = shop.SchemaDef();
            ds.DataSetDef = "Main";
            Assert.Throws<DisabledOperationException>(() => ds.Fill());

            ds.EndInit();
            ds.Fill();

            Assert.Equal(3, ds.TableViews["Customers"].Rows.Count);
        }

        [Fact]
        public void EditsRaiseFieldEventsAndKeepCalculatedFieldsAndConstraints()
        {
            var schemaDef = shop.SchemaDef();
            var log = new List<string>();
            var logic = new C1TableLogic { Table = "Orders" };
            logic.BeforeFieldChange += (s, e) => log.Add("before " + e.Field.Name + " " + e.Row[e.Field.Name] + ">" + e.NewValue);
            logic.AfterFieldChange += (s, e) => log.Add("after " + e.Field.Name + " " + e.OldValue + ">" + e.Row[e.Field.Name]);
            logic.BeforeAddNew += (s, e) => log.Add("addnew");
            logic.BeforeDelete += (s, e) => log.Add("delete " + e.Row["OrderID"]);
            logic.SchemaComponent = schemaDef;
            TrialStart.Wait();
            var ds = Shop.DataSet(schemaDef);
            ds.Fill();
            var orders = ds.TableViews["Orders"];

            orders.Rows[0]["Qty"] = 3;
            Assert.Equal(301.5, orders.Rows[0]["Total"]);
            Assert.Equal(DataRowStateEnum.Modified, orders.Rows[0].RowState);
            var e1 = Assert.Throws<App.Data.ConstraintException>(() => orders.Rows[1]["Qty"] = -1);
            Assert.Equal("Qty must be positive", e1.Message);
            Assert.Equal(1, orders.Rows[1]["Qty"]);
            Assert.Equal(DataRowStateEnum.Unchanged, orders.Rows[1].RowState);

            var added = orders.AddNew();
            added["OrderID"] = 20;
            added["CustomerID"] = 2;
            added["Amount"] = 4.0;
            added["Qty"] = 2;
            added.EndEdit();
            Assert.Equal(8.0, added["Total"]);
            Assert.Equal(DataRowStateEnum.Added, added.RowState);
            orders.Rows[3].Delete();
            Assert.Equal(new[] { "10|3", "11|1", "12|5", "14|4", "20|2" }, Shop.Rows(orders, "OrderID", "Qty"));
            Assert.Equal(new[] { "before Qty 2>3", "after Qty 2>3", "addnew", "before OrderID >20", "after OrderID >20",
                "before CustomerID >2", "after CustomerID >2", "before Amount >4", "after Amount >4", "before Qty >2", "after Qty >2", "delete 13" }, log);

            // a customer's orders go with it
            ds.TableViews["Customers"].Rows[0].Delete();
            Assert.Equal(new[] { "12", "14", "20" }, Shop.Rows(orders, "OrderID"));
        }

        [Fact]
        public void NullClearsAStringField()
        {
            var customer = shop.Filled().TableViews["Customers"].Rows[0];

            customer["City"] = null;

            Assert.True(customer.IsNull("City"));
        }

        [Fact]
        public void AcceptAndRejectChangesOfTheDataSetAndOfARow()
        {
            var schemaDef = shop.SchemaDef();
            var log = new List<string>();
            var logic = new C1TableLogic { Table = "Orders" };
            logic.ChangesAccepted += (s, e) => log.Add("accepted " + e.Row["OrderID"]);
            logic.ChangesRejected += (s, e) => log.Add("rejected " + e.Row["OrderID"]);
            logic.SchemaComponent = schemaDef;
            TrialStart.Wait();
            var ds = Shop.DataSet(schemaDef);
            ds.Fill();
            var orders = ds.TableViews["Orders"];
            var before = Shop.Rows(orders, "OrderID", "CustomerID", "Amount", "Qty", "Total");

            orders.Rows[0]["Qty"] = 7;
            var added = orders.AddNew();
            added["OrderID"] = 20;
            added["Qty"] = 1;
            added.EndEdit();
            orders.Rows[2].Delete();
            Assert.True(ds.HasChanges());
            ds.RejectChanges();
            Assert.False(ds.HasChanges());
            Assert.Equal(before, Shop.Rows(orders, "OrderID", "CustomerID", "Amount", "Qty", "Total"));

            orders.Rows[1]["Qty"] = 8;
            orders.Rows[1].RejectChanges();
            orders.Rows[2]["Qty"] = 6;
            orders.Rows[2].AcceptChanges();
            Assert.Equal(new[] { "11|1", "12|6" }, Shop.Rows(orders, "OrderID", "Qty").Skip(1).Take(2));
            Assert.False(ds.HasChanges());
            Assert.Equal(new[] { "rejected 11", "accepted 12" }, log);

            orders.Rows[0]["Qty"] = 9;
            ds.AcceptChanges();
            Assert.False(ds.HasChanges());
            Assert.Equal(9, orders.Rows[0]["Qty"]);
            Assert.Equal(DataRowStateEnum.Unchanged, orders.Rows[0].RowState);
        }

        [Fact]
        public void DataViewFiltersSortsAndShowsTheChildrenOfARow()
        {
            var ds = shop.Filled();
            var view = new C1DataView { DataSet = ds, TableViewName = "Orders" };
            Assert.Equal(5, view.Count);
            view.RowFilter = "Amount > 15";
            Assert.Equal(new[] { "10", "11", "12" }, Shop.Rows(Items(view), "OrderID"));
            view.Sort = "Amount DESC";
            Assert.Equal(new[] { "10", "12", "11" }, Shop.Rows(Items(view), "OrderID"));
            view.RowFilter = "";
            view.Sort = "Qty";
            Assert.Equal(new[] { "11", "10", "13", "14", "12" }, Shop.Rows(Items(view), "OrderID"));
            ds.TableViews["Orders"].Rows[4]["Qty"] = 1;
            view.Refresh();
            Assert.Equal(new[] { "11", "14", "10", "13", "12" }, Shop.Rows(Items(view), "OrderID"));

            var children = C1DataView.CreateChildView(ds, "CustOrders", ds.TableViews["Customers"].Rows[2]);
            Assert.Equal(new[] { "13", "14" }, Shop.Rows(Items(children), "OrderID"));
            var added = children.AddNew();
            added["OrderID"] = 30;
            added["Qty"] = 1;
            added.EndEdit();
            Assert.Equal(new[] { "13|3", "14|3", "30|3" }, Shop.Rows(Items(children), "OrderID", "CustomerID"));
        }

        [Fact]
        public void DataViewOfDeletedRowsShowsEachDeletedRowOnce()
        {
            var ds = shop.Filled();
            var orders = ds.TableViews["Orders"];
            var deleted = new C1DataView { DataSet = ds, TableName = "Orders", RowStateFilter = DataViewRowStateEnum.Deleted };
            Assert.Equal(0, deleted.Count);
            orders.Rows[3].Delete();
            Assert.Equal(1, deleted.Count);
            orders.Rows[3].Delete();
            Assert.Equal(2, deleted.Count);
        }

        [Fact]
        public void CompositeTableHasOneRowPerJoinAndWritesEditsToItsTables()
        {
            var ds = shop.Filled("Joined");
            var rows = ds.TableViews["OrderCustomer"];
            Assert.Equal(new[] { "10|100.5|Ann", "11|20|Ann", "12|55|Bob", "13|10|Cid", "14|12|Cid" }, Shop.Rows(rows, "O_OrderID", "O_Amount", "C_Name"));

            rows.Rows[2]["O_Qty"] = 6;
            rows.Rows[2].EndEdit();
            rows.Rows[3]["C_City"] = "Milan";
            rows.Rows[3].EndEdit();
            Assert.Equal("Milan", rows.Rows[4]["C_City"]);
            ds.Update();
            Assert.False(ds.HasChanges());
            Assert.Equal(new[] { "12|6" }, shop.Db.Query("SELECT OrderID, Qty FROM Orders WHERE OrderID = 12"));
            Assert.Equal(new[] { "1|Paris", "2|Berlin", "3|Milan" }, shop.Db.Query("SELECT CustomerID, City FROM Customers ORDER BY CustomerID"));
        }

        [Fact]
        public void LogicComponentsSeeTheFillAndTheRowEvents()
        {
            var schemaDef = shop.SchemaDef();
            var log = new List<string>();
            var dataSetLogic = new C1DataSetLogic { DataSetDef = "Main" };
            Func<C1.Data.SchemaObjects.TableView, bool> customers = v => v == null || v.Name == "Customers";
            dataSetLogic.BeforeGenerateSql += (s, e) =>
            {
                if (!customers(e.TableView))
                    return;
                log.Add("BeforeGenerateSql");
                e.Sql = "SELECT CustomerID, Name || '!' AS Name, City FROM Customers";
                e.Status = DataSetEventStatusEnum.Skip;
            };
            // not raised: the handler above skips the generated SQL
            dataSetLogic.AfterGenerateSql += (s, e) => { if (customers(e.TableView)) log.Add("AfterGenerateSql"); };
            dataSetLogic.BeforeFetch += (s, e) => { if (customers(e.TableView)) log.Add("BeforeFetch " + e.TableView?.Name + " " + e.Sql); };
            dataSetLogic.AfterFetch += (s, e) => { if (customers(e.TableView)) log.Add("AfterFetch " + e.TableView?.Name); };
            dataSetLogic.BeforeFieldChange += (s, e) =>
            {
                log.Add("data set logic " + e.Field.Name);
                e.NewValue = ((string)e.NewValue).ToUpperInvariant();
            };
            dataSetLogic.AfterChanges += (s, e) => log.Add("data set logic after changes");
            dataSetLogic.SchemaComponent = schemaDef;
            var tableLogic = new C1TableLogic { Table = "Customers" };
            tableLogic.BeforeFieldChange += (s, e) => log.Add("table logic " + e.Field.Name + " " + e.NewValue);
            tableLogic.SchemaComponent = schemaDef;
            TrialStart.Wait();
            var ds = Shop.DataSet(schemaDef);
            ds.BeforeFill += (s, e) => log.Add("BeforeFill");
            ds.AfterFill += (s, e) => log.Add("AfterFill");
            ds.Fill();
            var source = new C1DataTableSource { DataSet = ds, TableView = "Customers" };
            source.BeforeFieldChange += (s, e) => log.Add("source " + e.Field.Name + " " + e.NewValue);
            source.AfterChanges += (s, e) => log.Add("source after changes");
            Assert.Equal(new[] { "1|Ann!", "2|Bob!", "3|Cid!" }, Shop.Rows(ds.TableViews["Customers"], "CustomerID", "Name"));
            log.Add("--");

            var row = ds.TableViews["Customers"].Rows[1];
            row["City"] = "lyon";
            Assert.Equal("LYON", row["City"]);
            // the request's fetch events (no table view) hold those of each table view; Skip keeps the handler's SQL
            Assert.Equal(new[] { "BeforeFill", "BeforeFetch  ", "BeforeGenerateSql",
                "BeforeFetch Customers SELECT CustomerID, Name || '!' AS Name, City FROM Customers", "AfterFetch Customers",
                "AfterFetch ", "AfterFill", "--", "data set logic City", "source City LYON", "table logic City LYON",
                "data set logic after changes", "source after changes" }, log);
        }

        [Fact]
        public void UnboundTableGetsItsRowsFromTheReaderOfBeforeFetch()
        {
            var schemaDef = shop.SchemaDef();
            var notes = new DataTable();
            notes.Columns.Add("NoteID", typeof(int));
            notes.Columns.Add("Text", typeof(string));
            notes.Rows.Add(1, "first");
            notes.Rows.Add(2, "second");
            var logic = new C1DataSetLogic { DataSetDef = "Main" };
            logic.BeforeFetch += (s, e) =>
            {
                if (e.TableView != null && e.TableView.Name == "Notes")
                    e.Reader = new UnboundDataReader(notes);
            };
            logic.SchemaComponent = schemaDef;
            TrialStart.Wait();
            var ds = Shop.DataSet(schemaDef);
            ds.Fill();
            Assert.Equal(new[] { "1|first", "2|second" }, Shop.Rows(ds.TableViews["Notes"], "NoteID", "Text"));
        }

        [Fact]
        public void ExportDataSetHoldsTheTableViewsTheirRelationsAndCurrentValues()
        {
            var ds = shop.Filled();
            ds.TableViews["Customers"].Rows[0]["City"] = "Nice";
            var export = ds.GetExportDataSet(false);
            Assert.Equal(new[] { "Customers", "Orders", "BigOrders", "Adapted", "Notes" }, export.Tables.Cast<DataTable>().Select(t => t.TableName));
            var customer = export.Tables["Customers"].Rows[0];
            Assert.Equal("Nice", customer["City"]);
            Assert.Equal(DataRowState.Unchanged, customer.RowState);
            Assert.Equal(new[] { 10, 11 }, customer.GetChildRows("CustOrders").Select(r => (int)r["OrderID"]));
            Assert.Equal(201.0, export.Tables["Orders"].Rows[0]["Total"]);
            Assert.Equal(0, ds.GetExportDataSet(true).Tables["Orders"].Rows.Count);
        }

        [Fact]
        public void TrialRefusesTheFirstFetchingFillWithinTenSecondsOfTheFirstDataSet()
        {
            // the trial's clock starts with the process's first data set: a fresh process, here a script of
            // Mono's C# shell on the built assembly
            var script = shop.Db.File + ".cs";
            File.WriteAllText(script, "var schemaDef = new App.Data.C1SchemaDef(); schemaDef.SchemaXml = System.IO.File.ReadAllText(\"" + script + ".xml\");" +
                "var ds = new App.Data.C1DataSet(); ds.SchemaDef = schemaDef; ds.DataSetDef = \"Main\";" +
                "try { ds.Fill(); } catch (System.ComponentModel.LicenseException) { System.Console.Write(\"refused \"); }" +
                "ds.Fill(); System.Console.Write(ds.TableViews[\"Customers\"].Rows.Count);");
            File.WriteAllText(script + ".xml", shop.Xml);
            var start = new System.Diagnostics.ProcessStartInfo("csharp", "-r:" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "C1.Data.dll") + " " + script)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (var process = System.Diagnostics.Process.Start(start))
            {
                Assert.Equal("refused 3", process.StandardOutput.ReadToEnd());
                process.WaitForExit();
            }
        }

        [Fact]
        public void FilterExpressionsReachRelatedRowsAggregatesAndCalculatedFields()
        {
            var ds = shop.Filled();
            Func<string, string, string> filter = (table, expression) =>
                string.Join(",", Items(new C1DataView { DataSet = ds, TableViewName = table, RowFilter = expression }).Select(r => r[0]));
            Assert.Equal("2", filter("Customers", "City LIKE 'B%'"));
            Assert.Equal("1,2", filter("Customers", "Sum(Child(CustOrders).Amount) > 50"));
            Assert.Equal("1,3", filter("Customers", "Count(Child.OrderID) = 2"));
            Assert.Equal("3", filter("Customers", "Max(Child.Qty) = 4"));
            Assert.Equal("1", filter("Customers", "Min(Child.Qty) = 1"));
            Assert.Equal("13,14", filter("Orders", "Parent.City = 'Rome'"));
            Assert.Equal("10,12", filter("Orders", "Total > 100"));
            Assert.Throws<SyntaxErrorException>(() => filter("Orders", "Amount >"));
            Assert.Throws<ExpressionException>(() => filter("Orders", "Nope > 1"));

            var unknown = new FilterConditions();
            unknown.Add(new FilterCondition(ds, "Orders", "[Nope] > 1"));
            Assert.Throws<ArgumentException>(() => ds.Fill(unknown, false));
        }

        [Fact]
        public void KeyAndRelationConstraintsRefuseAChangeAndKeyChangesCascade()
        {
            var ds = shop.Filled();
            var orders = ds.TableViews["Orders"];
            Assert.Throws<System.Data.ConstraintException>(() => orders.Rows[1]["OrderID"] = 12);
            Assert.Equal(11, orders.Rows[1]["OrderID"]);
            Assert.Throws<InvalidDataOperationException>(() => { var row = orders.AddNew(); row["Qty"] = 1; row.EndEdit(); });
            ds.RejectChanges();
            Assert.Throws<InvalidConstraintException>(() => { var row = orders.AddNew(); row["OrderID"] = 40; row["CustomerID"] = 9; row.EndEdit(); });
            ds.RejectChanges();
            Assert.Equal(5, orders.Rows.Count);

            ds.TableViews["Customers"].Rows[2]["CustomerID"] = 33;
            Assert.Equal(new[] { "13|33", "14|33" }, Shop.Rows(orders, "OrderID", "CustomerID").Skip(3));
        }

        static IEnumerable<C1DataRow> Items(C1DataView view)
        {
            for (int i = 0; i < view.Count; i++)
                yield return view[i];
        }
    }
}
