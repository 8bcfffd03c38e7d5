using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Data;
using C1.Data.Express;
using C1.Data.Express.Designers;
using C1.Data.SchemaObjects;
using Mono.Data.Sqlite;
using Xunit;

namespace C1.Data.Design.Tests
{
    // The designers and editors of the express components as the design surface runs them, on a
    // SQLite database through a Custom connection, or, where they read the catalog, on the SQL
    // Server stand-in.
    public class ExpressDesignerTests : IDisposable
    {
        readonly Host host = new Host();
        readonly string db = Path.Combine(Path.GetTempPath(), "c1express-" + Guid.NewGuid().ToString("N") + ".db");

        public ExpressDesignerTests()
        {
            Exec("CREATE TABLE Customers (CustomerID INTEGER PRIMARY KEY, Name TEXT, City TEXT);" +
                "CREATE TABLE Orders (OrderID INTEGER PRIMARY KEY, CustomerID INTEGER, Amount REAL);" +
                "CREATE TABLE Items (ItemID INTEGER PRIMARY KEY, OrderID INTEGER, Qty INTEGER);");
        }

        public void Dispose()
        {
            host.Dispose();
            File.Delete(db);
        }

        // A table with no fields opens the editor at once, which lists the tables of the SQL Server
        // catalog, Items made by the test among them.
        [Fact]
        public void CompositeTableEditorJoinsTheCatalogsTablesKeepsThemOnOkAndPutsTheSchemaBackOnCancel()
        {
            using (var server = new Shared.SqlServer())
            {
                server.Exec("CREATE TABLE Items (ItemID int NOT NULL PRIMARY KEY, OrderID int, Qty int)");
                C1ExpressConnection connection = SqlServerConnection(server);
                C1ExpressTable orders = Table(connection, "orders", "");

                Dialog.Run(() => host.Invoke(orders, DesignStrings.CompositeTableEditorMenuText), "TableDesignerForm", f =>
                {
                    var tree = Dialog.Find<TreeView>(f, "tvTables");
                    AddTable(f, "Orders", null);
                    tree.SelectedNode = tree.Nodes[0];
                    AddTable(f, "Customers", false);
                    // a relation without joins is refused, and the editor stays open
                    Dialog.Run(() => Dialog.Find<Button>(f, "MeBtOK").PerformClick(), DesignStrings.ProductName, box => box.AcceptButton.PerformClick());
                    Assert.True(f.Visible);
                    AddJoin(f, "btnAddJoin", "CustomerID", "CustomerID");
                    tree.SelectedNode = tree.Nodes[0];
                    AddTable(f, "Items", true);
                    AddJoin(f, "btnAddJoin", "OrderID", "OrderID");
                    Dialog.Find<Button>(f, "MeBtOK").PerformClick();
                });

                var composite = (CompositeTable)connection.Schema.Tables[orders.SchemaTableName];
                Assert.Equal(DesignStrings.CompositeItemText, orders.TableName);
                Assert.Equal(new[] { "Orders", "Customers", "Items" }, composite.CompositeTableDef.TableViews.Cast<TableView>().Select(v => v.Name));
                Assert.Equal(new[] { "Customers-Orders:CustomerID=CustomerID", "Orders-Items:OrderID=OrderID" }, composite.CompositeTableDef.ViewRelations.Cast<ViewRelation>()
                    .Select(r => (SimpleRelation)r.Relation).Select(r => r.Parent.Name + "-" + r.Child.Name + ":" + r.Joins[0].ParentField.Name + "=" + r.Joins[0].ChildField.Name));
                Assert.Equal(new[] { "OrderID", "ItemID" }, orders.Fields.Cast<C1ExpressField>().Select(x => x.Name));

                Dialog.Run(() => host.Invoke(orders, DesignStrings.CompositeTableEditorMenuText), "TableDesignerForm", f =>
                {
                    var tree = Dialog.Find<TreeView>(f, "tvTables");
                    Assert.Equal(new[] { "Customers", "Items" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
                    tree.SelectedNode = tree.Nodes[0].Nodes[1];
                    Dialog.Find<Button>(f, "btnDeleteTable").PerformClick();
                    Dialog.Find<Button>(f, "btnCancel").PerformClick();
                });
                composite = (CompositeTable)connection.Schema.Tables[orders.SchemaTableName];
                Assert.Equal(3, composite.CompositeTableDef.TableViews.Count);
                Assert.Equal(2, composite.CompositeTableDef.ViewRelations.Count);
            }
        }

        // The table of the selected node relates to the added one: one-to-many adds it as the
        // relation's child, many-to-one as its parent. Null: the first table, with no choice.
        static void AddTable(Form editor, string table, bool? oneToMany)
        {
            Dialog.Run(() => Dialog.Find<Button>(editor, "btnAddTable").PerformClick(), "AddTableForm", f =>
            {
                var add = (AddTableForm)f;
                Assert.Equal(oneToMany != null, add.rbAsParent.Enabled);
                add.cboDataSources.SelectedItem = table;
                add.rbAsChild.Checked = oneToMany == false;
                add.rbAsParent.Checked = oneToMany != false;
                f.AcceptButton.PerformClick();
            });
        }

        static void AddJoin(Form editor, string button, string left, string right)
        {
            Dialog.Run(() => Dialog.Find<Button>(editor, button).PerformClick(), "AddJoinForm", f =>
            {
                var join = (AddJoinForm)f;
                join.cboSourceLeft.SelectedItem = left;
                join.cboSourceRight.SelectedItem = right;
                f.AcceptButton.PerformClick();
            });
        }

        [Fact]
        public void RelationEditorRefusesARelationWithoutJoinsThenKeepsItsTablesJoinAndRules()
        {
            C1ExpressConnection connection = Connection();
            C1ExpressTable customers = Table(connection, "customers", "Customers");
            C1ExpressTable orders = Table(connection, "orders", "Orders");

            Dialog.Run(() => host.Invoke(connection, DesignStrings.EditRelationsMenuText), "RelationDesignerForm", f =>
            {
                Dialog.Find<Button>(f, "addRelationButton").PerformClick();
                Dialog.Find<ComboBox>(f, "parentTableComboBox").SelectedItem = "Customers";
                Dialog.Find<ComboBox>(f, "childTableComboBox").SelectedItem = "Orders";
                Dialog.Run(() => Dialog.Find<Button>(f, "okButton").PerformClick(), DesignStrings.ProductName, box => box.AcceptButton.PerformClick());
                Assert.True(f.Visible);
                AddJoin(f, "addJoinButton", "CustomerID", "CustomerID");
                Dialog.Find<ComboBox>(f, "deleteRuleComboBox").SelectedItem = "SetNull";
                Dialog.Find<CheckBox>(f, "masterDetailCheckBox").Checked = false;
                Dialog.Find<Button>(f, "okButton").PerformClick();
            });

            C1ExpressRelation relation = connection.Relations.Cast<C1ExpressRelation>().Single();
            Assert.Same(customers, relation.ParentTable);
            Assert.Same(orders, relation.ChildTable);
            Assert.Equal("CustomerID=CustomerID", relation.Joins[0].ParentFieldName + "=" + relation.Joins[0].ChildFieldName);
            Assert.Equal(ReferentialIntegrityRuleEnum.SetNull, relation.DeleteRule);
            Assert.False(relation.MasterDetail);
            var schemaRelation = (SimpleRelation)connection.Schema.Relations[relation.SchemaRelationName];
            Assert.Equal("Customers-Orders", schemaRelation.Parent.Name + "-" + schemaRelation.Child.Name);
            Assert.Equal(ReferentialIntegrityRuleEnum.SetNull, schemaRelation.DeleteCascadeRule);
        }

        // The order of the relations is kept with the schema; a cancelled edit leaves the
        // relations as they were.
        [Fact]
        public void RelationEditorMovesRelationsAndCancelKeepsThem()
        {
            C1ExpressConnection connection = Connection();
            C1ExpressTable customers = Table(connection, "customers", "Customers");
            C1ExpressTable orders = Table(connection, "orders", "Orders");
            C1ExpressTable items = Table(connection, "items", "Items");
            new C1ExpressRelation(connection) { ParentTable = customers, ChildTable = orders, SchemaRelationName = "CustOrders" }.Joins.Add("CustomerID", "CustomerID");
            new C1ExpressRelation(connection) { ParentTable = orders, ChildTable = items, SchemaRelationName = "OrderItems" }.Joins.Add("OrderID", "OrderID");

            Dialog.Run(() => host.Invoke(connection, DesignStrings.EditRelationsMenuText), "RelationDesignerForm", f =>
            {
                Dialog.Find<ListView>(f, "relationsListView").Items[1].Selected = true;
                Dialog.Find<Button>(f, "button2").PerformClick();
                Dialog.Find<Button>(f, "okButton").PerformClick();
            });
            Assert.Equal(new[] { "OrderItems", "CustOrders" }, Relations(connection));
            using (var reloaded = new C1ExpressConnection { SerializedSchemaXML = connection.SerializedSchemaXML })
                Assert.Equal(new[] { "OrderItems", "CustOrders" }, Relations(reloaded));

            Dialog.Run(() => host.Invoke(connection, DesignStrings.EditRelationsMenuText), "RelationDesignerForm", f =>
            {
                Dialog.Find<Button>(f, "deleteRelationButton").PerformClick();
                Dialog.Find<Button>(f, "cancelButton").PerformClick();
            });
            Assert.Equal(new[] { "OrderItems", "CustOrders" }, Relations(connection));
            Assert.Same(customers, connection.Relations[1].ParentTable);
        }

        static IEnumerable<string> Relations(C1ExpressConnection connection)
        {
            return connection.Relations.Cast<C1ExpressRelation>().Select(r => r.SchemaRelationName).ToList();
        }

        // The Data Link dialog behind "<Edit connection...>" is Windows COM: only the list is
        // shown here.
        [Fact]
        public void ConnectionStringDropsDownTheEditItemAndTheTypeIsPickedFromTheConnectionTypes()
        {
            C1ExpressConnection connection = Connection();

            var connectionString = new PropertyEdit(host, connection, "ConnectionString");
            Assert.Equal("Data Source=" + db, connectionString.Edit(connection.ConnectionString));
            Assert.Equal(new[] { DesignStrings.EditConnectionItemText }, connectionString.Shown);

            var type = new PropertyEdit(host, connection, "ConnectionType") { Choose = "SqlServer" };
            Assert.Equal(ConnectionTypeEnum.SqlServer, type.Edit(ConnectionTypeEnum.Custom));
            Assert.Equal(Enum.GetNames(typeof(ConnectionTypeEnum)), type.Shown);
        }

        // The drop-down lists the SQL Server catalog's tables between none and the composite table; a
        // table chosen brings its columns, none unmaps it.
        [Fact]
        public void TableNamePickerOffersTheCatalogsTablesAndNoneUnmapsTheTable()
        {
            using (var server = new Shared.SqlServer())
            {
                C1ExpressTable table = Table(SqlServerConnection(server), "table1", "");

                var tableName = new PropertyEdit(host, table, "TableName") { Choose = "Orders" };
                table.TableName = (string)tableName.Edit(table.TableName);
                Assert.Equal(new[] { DesignStrings.NoneItemText, "Customers", "Orders", DesignStrings.CompositeItemText }, tableName.Shown);
                Assert.Equal(new[] { "OrderID", "CustomerID", "Amount" }, table.Fields.Cast<C1ExpressField>().Select(x => x.Name));
                Assert.True(table.OwnerSchema.Tables["Orders"].Fields["OrderID"].PrimaryKey);

                tableName.Choose = DesignStrings.NoneItemText;
                table.TableName = (string)tableName.Edit(table.TableName);
                Assert.Equal("", table.TableName);
                Assert.Empty(table.Fields);
            }
        }

        // Tables selected together give the editor the selection, which holds no express table of its own.
        [Fact]
        public void TableNamePickerOfTablesSelectedTogetherKeepsTheName()
        {
            var tables = new object[] { Table(Connection(), "orders", "Orders"), Table(Connection("connection2"), "customers", "Orders") };
            var grid = new PropertyEdit(host, tables, "Length");

            Assert.Equal("Orders", new C1ExpressTableTableNameEditor().EditValue(grid, grid, "Orders"));
            Assert.Null(grid.Shown);
        }

        [Fact]
        public void FieldsEditorRemovesAddsAndMovesFieldsAndKeepsTheOnlyKey()
        {
            C1ExpressTable customers = Table(Connection(), "customers", "Customers");

            Dialog.Run(() => host.Invoke(customers, DesignStrings.EditFieldsMenuText), "FieldsEditorForm", f =>
            {
                var fields = Dialog.Find<ListBox>(f, "fieldsListBox");
                Dialog.Run(() => Dialog.Find<Button>(f, "removeButton").PerformClick(), DesignStrings.ProductName, box => box.AcceptButton.PerformClick());
                fields.SelectedIndex = 2;
                Dialog.Find<Button>(f, "removeButton").PerformClick();
                Dialog.Find<Button>(f, "addCalculatedFieldButton").PerformClick();
                Dialog.Find<Button>(f, "moveUpButton").PerformClick();
                Dialog.Run(() => Dialog.Find<Button>(f, "addDbFieldButton").PerformClick(), "AddFieldsForm", a =>
                {
                    var list = ((AddFieldsForm)a).fieldsListView;
                    Assert.Equal(new[] { "City String" }, list.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text));
                    list.Items[0].Selected = true;
                    a.AcceptButton.PerformClick();
                });
                Assert.Equal(new[] { "CustomerID", "ExpressField", "Name", "City" }, fields.Items.Cast<object>().Select(i => i.ToString()));
                Dialog.Find<Button>(f, "okButton").PerformClick();
            });

            Assert.Equal(new[] { "CustomerID=CustomerID", "ExpressField=", "Name=Name", "City=City" },
                customers.Fields.Cast<C1ExpressField>().Select(x => x.Name + "=" + x.DbFieldName));
            Assert.Equal(typeof(string), customers.OwnerSchema.Tables["Customers"].Fields["City"].Type);
        }

        [Fact]
        public void CalculatedFieldsPickTheirTypeAndDatabaseFieldsKeepTheirs()
        {
            C1ExpressTable customers = Table(Connection(), "customers", "Customers");
            var calculated = new C1ExpressField(customers);

            var type = new PropertyEdit(host, calculated, "DataType") { Choose = "Int32" };
            Assert.Equal("Int32", type.Edit(calculated.DataType));
            Assert.Contains("Decimal", type.Shown);
            var bound = new PropertyEdit(host, customers.Fields["Name"], "DataType") { Choose = "Int32" };
            Assert.Equal("String", bound.Edit("String"));
            Assert.Null(bound.Shown);
        }

        // A table mapped by name through the catalog, and one by a statement.
        [Fact]
        public void RetrieveFieldsReadsTheColumnsOfTheSqlServerTableAndStatementAgain()
        {
            using (var server = new Shared.SqlServer())
            {
                C1ExpressConnection connection = SqlServerConnection(server);
                C1ExpressTable customers = Table(connection, "customers", "Customers");
                C1ExpressTable names = Table(connection, "names", "");
                names.SelectCommandText = "SELECT * FROM Customers";
                server.Exec("ALTER TABLE Customers ADD Phone nvarchar(20)");

                foreach (C1ExpressTable table in new[] { customers, names })
                {
                    Dialog.Run(() => host.Invoke(table, DesignStrings.RetrieveFieldsText), DesignStrings.ProductName, box => Dialog.Find<Button>(box, b => b.Text == "Yes").PerformClick());
                    Assert.Equal(new[] { "CustomerID", "Name", "City", "Phone" }, table.Fields.Cast<C1ExpressField>().Select(x => x.Name));
                }
            }
        }

        // A table that maps nothing has no fields to retrieve: after the confirmation the user is told so.
        [Fact]
        public void RetrieveFieldsOnATableThatMapsNothingSaysTheTableNameIsInvalid()
        {
            C1ExpressTable table = Table(Connection(), "table1", "");

            Assert.Equal(new[] { DesignStrings.DeleteFieldsConfirmA, DesignStrings.InvalidTableNameMessage },
                Answer(() => host.Invoke(table, DesignStrings.RetrieveFieldsText), "Yes", "OK"));
            Assert.Empty(table.Fields);
        }

        // The message boxes that show in turn, each answered with the next button: their texts.
        static List<string> Answer(Action show, params string[] buttons)
        {
            var told = new List<string>();
            Form last = null;
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal && f.Text == DesignStrings.ProductName);
                    if (box == null || box == last || told.Count == buttons.Length)
                        return;
                    last = box;
                    told.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                    Dialog.Find<Button>(box, b => b.Text == buttons[told.Count - 1]).PerformClick();
                };
                timer.Start();
                show();
            }
            return told;
        }

        // Nothing registers the editor: no property of the components names an express table.
        [Fact]
        public void FullTableNameEditorListsTheExpressTablesOfTheOpenFormsSorted()
        {
            using (var other = new Host())
            {
                C1ExpressTable orders = Table(Connection(), "orders", "");
                Table(Connection("connection2"), "customers", "");
                other.Designer.RootComponent.Site.Name = "Form2";
                other.Drop<C1ExpressTable>("items");
                host.OpenDesigners = new[] { host.Designer, other.Designer };
                var grid = new PropertyEdit(host, orders, "TableName") { Choose = "Form2.items" };

                Assert.Equal("Form2.items", new FullTableNameEditor().EditValue(grid, grid, ""));
                Assert.Equal(new[] { "customers", "Form2.items", "orders" }, grid.Shown);
            }
        }

        /// <summary>An express connection dropped on the form, to the database through Mono.Data.Sqlite.</summary>
        C1ExpressConnection Connection(string name = "connection1")
        {
            var connection = host.Drop<C1ExpressConnection>(name);
            connection.ConnectionType = ConnectionTypeEnum.Custom;
            var sqlite = (C1CustomConnection)connection.Schema.Connections[0];
            sqlite.CustomProviderInfo.AssemblyName = "Mono.Data.Sqlite";
            sqlite.CustomProviderInfo.ConnectionTypeName = "Mono.Data.Sqlite.SqliteConnection";
            sqlite.CustomProviderInfo.CommandTypeName = "Mono.Data.Sqlite.SqliteCommand";
            sqlite.CustomProviderInfo.ParameterTypeName = "Mono.Data.Sqlite.SqliteParameter";
            sqlite.CustomProviderInfo.DataAdapterTypeName = "Mono.Data.Sqlite.SqliteDataAdapter";
            sqlite.SqlInfo.NameQuote = SqlQuoteEnum.DoubleQuote;
            connection.ConnectionString = "Data Source=" + db;
            return connection;
        }

        /// <summary>An express connection dropped on the form, to the stand-in's SQL Server catalog.</summary>
        C1ExpressConnection SqlServerConnection(Shared.SqlServer server)
        {
            var connection = host.Drop<C1ExpressConnection>("connection1");
            connection.ConnectionType = ConnectionTypeEnum.SqlServer;
            connection.ConnectionString = server.ConnectionString;
            return connection;
        }

        /// <summary>An express table dropped on the form, mapping the database table (none when empty).</summary>
        C1ExpressTable Table(C1ExpressConnection connection, string name, string tableName)
        {
            var table = host.Drop<C1ExpressTable>(name);
            table.ExpressConnection = connection;
            table.TableName = tableName;
            return table;
        }

        void Exec(string sql)
        {
            using (var connection = new SqliteConnection("Data Source=" + db))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }
    }
}
