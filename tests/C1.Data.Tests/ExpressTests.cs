using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using App.Data;
using C1.Data.Design;
using C1.Data.Express;
using C1.Data.Express.InternalImpl;
using C1.Data.SchemaObjects;
using Xunit;

namespace C1.Data.Tests
{
    /// <summary>The express components: a connection, tables and relations on SQLite through a Custom connection.</summary>
    public class ExpressTests
    {
        readonly TestDb db = new TestDb(
            "CREATE TABLE Customers (CustomerID INTEGER PRIMARY KEY, Name TEXT, City TEXT);" +
            "CREATE TABLE Orders (OrderID INTEGER PRIMARY KEY, CustomerID INTEGER, Amount REAL, Qty INTEGER);" +
            "INSERT INTO Customers VALUES (1, 'Ann', 'Paris'), (2, 'Bob', 'Berlin'), (3, 'Cid', 'Rome');" +
            "INSERT INTO Orders VALUES (10, 1, 100.5, 2), (11, 1, 20, 1), (12, 2, 55, 5), (13, 3, 10, 3), (14, 3, 12, 4);");

        /// <summary>An express connection to the database through Mono.Data.Sqlite; a failing fill throws.</summary>
        C1ExpressConnection Connect()
        {
            var connection = new C1ExpressConnection { ConnectionType = ConnectionTypeEnum.Custom, ConnectionString = "Data Source=" + db.File };
            var sqlite = (C1CustomConnection)connection.Schema.Connections[0];
            // The Custom connection takes the provider of the test database.
            sqlite.CustomProviderInfo = db.Connect(null).CustomProviderInfo;
            // SQLite quotes identifiers with double quotes.
            sqlite.SqlInfo.NameQuote = SqlQuoteEnum.DoubleQuote;
            // Marking errors as occurred makes a failing fill throw.
            connection.DataSet.Error += (s, e) => e.Status = DataSetEventStatusEnum.ErrorsOccured;
            return connection;
        }

        [Fact]
        public void TablesOfAConnectionFillBindMasterDetailToGridsAndUpdate()
        {
            var connection = Connect();
            var customers = new C1ExpressTable { ExpressConnection = connection, TableName = "Customers" };
            var orders = new C1ExpressTable { ExpressConnection = connection, TableName = "Orders" };
            var relation = new C1ExpressRelation(connection) { ParentTable = customers, ChildTable = orders, SchemaRelationName = "CustOrders" };
            relation.Joins.Add("CustomerID", "CustomerID");
            TrialStart.Wait();
            using (var form = new Form())
            {
                var master = new DataGridView { Dock = DockStyle.Top };
                var detail = new DataGridView { Dock = DockStyle.Fill };
                // Docking works from the last added control back, so the master is added last to
                // take the top and the detail fills what is left.
                form.Controls.Add(detail);
                form.Controls.Add(master);
                master.DataSource = customers;
                // The detail grid binds to the same source as the master, with the relation as its
                // member, so it shares the master's currency manager and follows its position.
                detail.DataSource = customers;
                detail.DataMember = "CustOrders";
                form.Show();
                // Lets the form create its handles and the grids bind before their rows are read.
                Application.DoEvents();
                // These keys match the grids' source and member, so these are the managers the
                // grids use.
                var customerRows = (CurrencyManager)form.BindingContext[customers];
                var orderRows = (CurrencyManager)form.BindingContext[customers, "CustOrders"];
                var shown = new List<string>();
                for (int position = 0; position < 3; position++)
                {
                    customerRows.Position = position;
                    Application.DoEvents();
                    shown.Add(Cells(detail, "OrderID"));
                }
                // Customers 1, 2 and 3 own orders 10 and 11, then 12, then 13 and 14.
                Assert.Equal(new[] { "10 11", "12", "13 14" }, shown);
                Assert.Equal("Ann Bob Cid", Cells(master, "Name"));

                customerRows.Position = 1;
                customerRows.GetItemProperties()["Name"].SetValue(customerRows.Current, "Bobby");
                // Commits Bob's new name before the edit moves to the order rows.
                customerRows.EndCurrentEdit();
                // No CustomerID is set on the new order; the relation under Bob supplies 2, which
                // the last assertion reads back.
                orderRows.AddNew();
                PropertyDescriptorCollection fields = orderRows.GetItemProperties();
                fields["OrderID"].SetValue(orderRows.Current, 40);
                fields["Qty"].SetValue(orderRows.Current, 2);
                orderRows.EndCurrentEdit();
                Application.DoEvents();
                Assert.Equal("12 40", Cells(detail, "OrderID"));
                // A single update writes both the renamed customer and the new order.
                connection.DataSet.Update();
            }
            Assert.Equal(new[] { "2|Bobby" }, db.Query("SELECT CustomerID, Name FROM Customers WHERE CustomerID = 2"));
            Assert.Equal(new[] { "12|2", "40|2" }, db.Query("SELECT OrderID, CustomerID FROM Orders WHERE CustomerID = 2 ORDER BY OrderID"));
        }

        [Fact]
        public void FieldsMapSchemaFieldsUnderUniqueNamesAndTheOnlyKeyStays()
        {
            var customers = new C1ExpressTable { ExpressConnection = Connect(), TableName = "Customers" };
            var table = (DbTable)customers.OwnerSchema.Tables["Customers"];
            Assert.Equal(new[] { "CustomerID", "Name", "City" }, Names(customers));
            Assert.True(customers.Fields["CustomerID"].PrimaryKey);

            var town = new C1ExpressField(customers);
            // A new field starts with this default name.
            Assert.Equal("ExpressField", town.Name);
            town.DbFieldName = "City";
            Assert.Same(table.Fields["City"], town.RefField.TableField);
            Assert.Equal("Customers", town.DbTableName);
            // a column the schema table lacks: a copy of the field in use becomes it
            town.DbFieldName = "Country";
            // The new schema field keeps the column name given.
            Assert.Equal("Country", ((DbTableField)table.Fields["Country"]).DbFieldName);
            // The customers' own City field still points at the original schema field.
            Assert.Same(table.Fields["City"], customers.Fields["City"].RefField.TableField);

            // A name differing only in case from City is taken, and a blank name is refused.
            Assert.Throws<Exception>(() => town.Name = "city");
            Assert.Throws<Exception>(() => town.Name = " ");
            town.Name = "Town";
            Assert.NotNull(customers.TableView.Fields["Town"]);

            // The table's only key field cannot be removed, either by reference or by index.
            Assert.Throws<Exception>(() => customers.Fields.Remove(customers.Fields["CustomerID"]));
            Assert.Throws<Exception>(() => customers.Fields.RemoveAt(0));
            Assert.Equal(new[] { "CustomerID", "Name", "City", "Town" }, Names(customers));
            // Removing the field also removes its view field and the Country schema field it
            // brought in.
            customers.Fields.Remove(town);
            Assert.Null(customers.TableView.Fields["Town"]);
            Assert.Null(table.Fields["Country"]);
        }

        [Fact]
        public void CompositeTableFieldsComeFromItsViewsAndShowTheJoinedRows()
        {
            var connection = Connect();
            new C1ExpressTable { ExpressConnection = connection, TableName = "Customers" };
            new C1ExpressTable { ExpressConnection = connection, TableName = "Orders" };
            var schema = connection.Schema;
            var composite = new CompositeTable(schema) { Name = "OrderCustomer" };
            var o = new CompositeDefView(composite.CompositeTableDef, schema.Tables["Orders"]) { Name = "O" };
            o.RetrieveFields();
            var c = new CompositeDefView(composite.CompositeTableDef, schema.Tables["Customers"]) { Name = "C" };
            c.RetrieveFields();
            var relation = new SimpleRelation(schema) { Name = "CO", Parent = schema.Tables["Customers"], Child = schema.Tables["Orders"] };
            new JoinCondition(relation.Joins) { ParentField = schema.Tables["Customers"].Fields["CustomerID"], ChildField = schema.Tables["Orders"].Fields["CustomerID"] };
            // Each order in view O joins its one customer in view C through CO.
            new CompositeDefRelation(composite.CompositeTableDef, relation) { Name = "O-C", Parent = o, Child = c };
            var joined = new C1ExpressTable { ExpressConnection = connection };
            C1ExpressDesignTimeHelper.SetCompositeTable(joined, composite);

            // DbTableName names a view of the composite table, not a schema table, and is set
            // before DbFieldName.
            var order = new C1ExpressField(joined) { Name = "Order", DbTableName = "O" };
            order.DbFieldName = "OrderID";
            var customer = new C1ExpressField(joined) { Name = "Customer", DbTableName = "C" };
            customer.DbFieldName = "Name";
            Assert.Same(c.Fields["Name"], ((CompositeTableField)customer.RefField.TableField).TableViewField);
            Assert.Equal("C", customer.DbTableName);

            // Orders is a schema table, not one of the composite table's views.
            Assert.Throws<Exception>(() => customer.DbTableName = "Orders");
            var wrong = new C1ExpressField(joined);
            Assert.Throws<Exception>(() => wrong.DbFieldName = "City");
            // the customer's key is the join field the composite table hides
            wrong.DbTableName = "C";
            Assert.Throws<Exception>(() => wrong.DbFieldName = "CustomerID");
            joined.Fields.Remove(wrong);

            // as at run time, the schema comes from its stored text
            connection.SerializedSchemaXML = connection.SerializedSchemaXML;
            // The fields survive the round trip through the stored schema.
            Assert.Equal(new[] { "Order", "Customer" }, Names(joined));
            TrialStart.Wait();
            connection.DataSet.Fill();
            // There is one row per order, each with its customer's name.
            Assert.Equal(new[] { "10|Ann", "11|Ann", "12|Bob", "13|Cid", "14|Cid" },
                Shop.Rows(connection.DataSet.TableViews[joined.TableViewName], "Order", "Customer"));
        }

        [Fact]
        public void ServicesRefreshATableFromAnImporterCopyAViewAndRemoveWhatNoTableUses()
        {
            var connection = Connect();
            var customers = new C1ExpressTable { ExpressConnection = connection, TableName = "Customers" };
            var schema = connection.Schema;
            var catalog = new DataSet();
            var products = catalog.Tables.Add("Products");
            products.Columns.Add("ProductID", typeof(int));
            products.Columns.Add("Title", typeof(string));
            products.PrimaryKey = new[] { products.Columns[0] };
            // The importer reads the columns from this in-memory DataSet instead of the database.
            var importer = new SchemaImporter(schema, ConnectionTypeEnum.Custom) { InternalDataSet = catalog };
            var table = C1ExpressServices.RefreshSimpleTable(schema, importer, "Products");
            // Each entry is name, type and key flag; the key comes from the DataTable's
            // PrimaryKey.
            Assert.Equal(new[] { "ProductID|System.Int32|True", "Title|System.String|False" },
                table.Fields.Cast<TableField>().Select(f => f.Name + "|" + f.Type + "|" + f.PrimaryKey));
            Assert.Same(schema.Connections[0], table.Connection);
            products.Columns.Remove("Title");
            // Refreshing again updates the same table object, so the dropped Title column goes
            // from it.
            C1ExpressServices.RefreshSimpleTable(schema, importer, "Products");
            Assert.Equal(new[] { "ProductID" }, table.Fields.Cast<TableField>().Select(f => f.Name));

            var copy = new TableView(schema.DataSetDefs[0], null) { Name = "Copy" };
            C1ExpressServices.CopyTableView(customers.TableView, copy);
            Assert.Equal(Names(customers), copy.Fields.Cast<TableViewField>().Select(f => f.Name));
            // The copy shares the schema fields and does not get copies of them.
            Assert.Same(customers.TableView.Fields["City"].TableField, copy.Fields["City"].TableField);

            // a relation with no child has nothing in the schema and goes
            new C1ExpressRelation(connection) { ParentTable = customers };
            // Products, which no express table uses, the Copy view and the relation with no child
            // are all removed.
            C1ExpressServices.RemoveUnusedSchemaElements(connection);
            Assert.Equal(new[] { "Customers" }, schema.Tables.Cast<Table>().Select(t => t.Name));
            Assert.Equal(new[] { customers.TableViewName }, schema.DataSetDefs[0].TableViews.Cast<TableView>().Select(v => v.Name));
            Assert.Equal(0, connection.Relations.Count);
        }

        [Fact]
        public void KeyFieldsRefreshOfATableFoundByItsDbTableName()
        {
            var schema = Connect().Schema;
            var catalog = new DataSet();
            // The DataTable's own name differs; it is found by its DbTableName property.
            var products = catalog.Tables.Add("dbo.Products");
            products.ExtendedProperties["DbTableName"] = "Products";
            products.PrimaryKey = new[] { products.Columns.Add("ProductID", typeof(int)) };
            var importer = new SchemaImporter(schema, ConnectionTypeEnum.Custom) { InternalDataSet = catalog };
            var table = C1ExpressServices.RefreshSimpleTable(schema, importer, "Products", true);
            Assert.Equal(new[] { "ProductID" }, table.Fields.Cast<TableField>().Select(f => f.Name));
        }

        [Fact]
        public void SchemaStoredWithTheFormLoadsBackTablesFieldsAndRelations()
        {
            var first = Connect();
            var customers = new C1ExpressTable { ExpressConnection = first, TableName = "Customers" };
            var orders = new C1ExpressTable { ExpressConnection = first, TableName = "Orders" };
            new C1ExpressRelation(first) { ParentTable = customers, ChildTable = orders, SchemaRelationName = "CustOrders" }.Joins.Add("CustomerID", "CustomerID");
            // City is removed before the schema is stored, so the loaded table has only two
            // fields.
            customers.Fields.Remove(customers.Fields["City"]);

            // as the code of a form sets them: the connection's schema first, then the tables
            var connection = new C1ExpressConnection();
            // The schema is set before any table refers to it.
            connection.SerializedSchemaXML = first.SerializedSchemaXML;
            var customers2 = Loaded(connection, "Customers");
            var orders2 = Loaded(connection, "Orders");
            Assert.Equal(new[] { "CustomerID", "Name" }, Names(customers2));
            Assert.Equal(Names(orders), Names(orders2));
            var relation = connection.Relations.Cast<C1ExpressRelation>().Single();
            Assert.Equal("CustOrders", relation.SchemaRelationName);
            Assert.Same(customers2, relation.ParentTable);
            Assert.Same(orders2, relation.ChildTable);
            Assert.Equal("CustomerID=CustomerID", relation.Joins[0].ParentFieldName + "=" + relation.Joins[0].ChildFieldName);

            TrialStart.Wait();
            // The new connection has none of the handlers from Connect, so it gets its own.
            connection.DataSet.Error += (s, e) => e.Status = DataSetEventStatusEnum.ErrorsOccured;
            connection.DataSet.Fill();
            // Row 2 is Cid, who owns orders 13 and 14.
            var children = C1DataView.CreateChildView(connection.DataSet, "CustOrders", connection.DataSet.TableViews["Customers"].Rows[2]);
            Assert.Equal(new[] { "13", "14" }, Shop.Rows(children.Cast<DataItem>().Select(i => i.UserRow), "OrderID"));
        }

        [Fact]
        public void NewConnectionTypeReplacesTheConnectionOfTheTablesAndKeepsTheString()
        {
            var connection = Connect();
            new C1ExpressTable { ExpressConnection = connection, TableName = "Customers" };
            // The type is changed after a table already uses the old connection.
            connection.ConnectionType = ConnectionTypeEnum.SqlServer;
            var schema = connection.Schema;
            Assert.IsType<C1SqlServerConnection>(schema.Connections.Cast<Connection>().Single());
            Assert.Same(schema.Connections[0], ((DbTable)schema.Tables["Customers"]).Connection);
            Assert.Equal("Data Source=" + db.File, connection.ConnectionString);
        }

        /// <summary>A table as the code of a form sets it up, its schema already in the connection.</summary>
        static C1ExpressTable Loaded(C1ExpressConnection connection, string name)
        {
            var table = new C1ExpressTable();
            // The properties are set between BeginInit and EndInit, in the order designer code
            // uses.
            table.BeginInit();
            table.ExpressConnection = connection;
            table.TableName = name;
            table.TableViewName = name;
            table.EndInit();
            return table;
        }

        static IEnumerable<string> Names(C1ExpressTable table)
        {
            // ToList takes the names as they stand when called, before later changes.
            return table.Fields.Cast<C1ExpressField>().Select(f => f.Name).ToList();
        }

        static string Cells(DataGridView grid, string column)
        {
            // The grid's placeholder row for new entries is skipped, so it adds no empty value to
            // the joined text.
            return string.Join(" ", grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells[column].Value));
        }
    }
}
