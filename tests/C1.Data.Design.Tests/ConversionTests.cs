using System;
using System.ComponentModel.Design;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Data;
using C1.Data.Design.ConversionWizard;
using C1.Data.Express;
using C1.Data.SchemaObjects;
using Mono.Data.Sqlite;
using Xunit;

namespace C1.Data.Design.Tests
{
    // The schema definition's "Conversion Wizard..." verb, and the data objects assembly its designer
    // writes when the schema designer hands a schema back.
    public class ConversionTests : IDisposable
    {
        Host host = new Host();
        /// <summary>
        /// Each test gets a new instance and so a folder of its own, named with a GUID's 32 hex
        /// digits; generated files never collide between tests.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "c1data-conversion-" + Guid.NewGuid().ToString("N"));

        public ConversionTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            host.Dispose();
            // Recursive, so the XSD, the generated source and the DLL go with it. The DLLs are
            // loaded from bytes, so no file is held open when this runs.
            Directory.Delete(folder, true);
        }

        /// <summary>The data set Shop: Customers and their Orders, keyed, with the relation CustOrders.</summary>
        static DataSet ShopData(DataSet data)
        {
            data.DataSetName = "Shop";
            DataTable customers = data.Tables.Add("Customers");
            customers.PrimaryKey = new[] { customers.Columns.Add("CustomerID", typeof(long)) };
            customers.Columns.Add("Name", typeof(string));
            DataTable orders = data.Tables.Add("Orders");
            orders.PrimaryKey = new[] { orders.Columns.Add("OrderID", typeof(long)) };
            orders.Columns.Add("CustomerID", typeof(long));
            data.Relations.Add("CustOrders", customers.Columns["CustomerID"], orders.Columns["CustomerID"]);
            return data;
        }

        string ShopXsd()
        {
            string file = Path.Combine(folder, "shop.xsd");
            // The XSD carries the keys and the relation, which the wizard reads back as fields,
            // primary keys and CustOrders.
            ShopData(new DataSet()).WriteXmlSchema(file);
            return file;
        }

        // Runs the wizard from the verb; drive gets the wizard and ends on its last page.
        void Wizard(C1SchemaDef def, Action<ConversionForm> drive)
        {
            // The pages are driven from the callback while the wizard is open; everything read
            // afterwards comes from def.
            Dialog.Run(() => host.Invoke(def, DesignStrings.ConversionWizardMenuText), "ConversionForm", f => drive((ConversionForm)f));
        }

        static void Next(ConversionForm wizard)
        {
            // A click rather than a page switch, so each page's checks on Next run; Told depends
            // on that.
            wizard.buttonNext.PerformClick();
        }

        // Next on a page that asks or refuses: the message it shows, answered with the button given.
        static string Told(ConversionForm wizard, string button = "OK")
        {
            string message = null;
            // The wizard's prompts and refusals carry this title; any other window is not answered
            // here.
            Dialog.Run(() => Next(wizard), DesignStrings.DataObjectsTitle, box =>
            {
                // The box's text sits in a non-public field read by reflection. If the field is
                // renamed, GetField returns null and this throws NullReferenceException.
                message = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
                // The button decides the outcome: OK lets Next go on, Cancel keeps the current
                // page.
                Dialog.Find<Button>(box, b => b.Text == button).PerformClick();
            });
            return message;
        }

        static string Counts(ConversionForm wizard)
        {
            FinishDbImportCtrl finish = wizard.finishPage;
            // Read off the finish page, in the order connections, tables, relations, data sets.
            // For example, "1 2 1 1" is one connection, two tables, one relation and one data set.
            return string.Join(" ", finish.countConnections.Text, finish.countTables.Text, finish.countRelations.Text, finish.countDataSets.Text);
        }

        static string Joins(Relation relation)
        {
            // Only simple relations are expected; any other kind fails the cast. Two joins would
            // read "A=A,B=B".
            return string.Join(",", ((SimpleRelation)relation).Joins.Cast<JoinCondition>().Select(j => j.ParentField.Name + "=" + j.ChildField.Name));
        }

        [Fact]
        public void XsdFileWithTwoRelatedTablesBecomesTablesARelationAndADataSet()
        {
            C1SchemaDef def = host.Drop<C1SchemaDef>("schemaDef1");
            string counts = null;

            Wizard(def, wizard =>
            {
                wizard.welcomePage.radioXsd.Checked = true;
                Next(wizard);
                wizard.xsdPage.textFile.Text = ShopXsd();
                Next(wizard);
                // With an XSD source the form's data sets are not offered.
                Assert.False(wizard.adoNetPage.listDataSets.Visible);
                wizard.adoNetPage.comboConnection.SelectedItem = "Custom";
                wizard.adoNetPage.textConnectionString.Text = "Data Source=shop.db";
                Next(wizard);
                // Tables are offered in the file's order.
                Assert.Equal(new[] { "Customers", "Orders" }, wizard.tablesPage.listAvailable.Items.Cast<ListViewItem>().Select(i => i.Text));
                wizard.tablesPage.buttonAddAll.PerformClick();
                Next(wizard);
                // Taken before the last Next, which closes the wizard.
                counts = Counts(wizard);
                Next(wizard);
            });

            Schema schema = def.Schema;
            Assert.Equal("1 2 1 1", counts);
            var customers = (DbTable)schema.Tables["Customers"];
            Assert.Equal(new[] { "CustomerID", "Name" }, customers.Fields.Cast<TableField>().Select(f => f.Name));
            Assert.True(customers.Fields["CustomerID"].PrimaryKey);
            Assert.Equal(typeof(long), schema.Tables["Orders"].Fields["CustomerID"].Type);
            Assert.Equal("Data Source=shop.db", customers.Connection.ConnectionString);
            Assert.Equal(ConnectionTypeEnum.Custom, customers.Connection.ConnectionType);
            Relation relation = schema.Relations[0];
            Assert.Equal("Customers Orders CustomerID=CustomerID", relation.Parent.Name + " " + relation.Child.Name + " " + Joins(relation));
            DataSetDef shop = schema.DataSetDefs["Shop"];
            Assert.Equal(new[] { "Customers", "Orders" }, shop.TableViews.Cast<TableView>().Select(v => v.Name));
            Assert.Same(relation, shop.ViewRelations[0].Relation);
        }

        // The file names the tables only: a SQL Server connection reads their columns, keys, identity and
        // foreign keys from the catalog, and offers no table the file does not name.
        [Fact]
        public void XsdTablesAreReadFromASqlServerCatalog()
        {
            // Tables only, with no columns, keys or relations, so everything asserted below must
            // come from the server.
            string xsd = Path.Combine(folder, "names.xsd");
            var names = new DataSet("Shop");
            names.Tables.Add("Customers");
            names.Tables.Add("Orders");
            names.WriteXmlSchema(xsd);
            C1SchemaDef def = host.Drop<C1SchemaDef>("schemaDef1");

            using (var server = new Shared.SqlServer())
            {
                // Items is in the catalog but not in the file. It is never offered, and its
                // foreign key to Orders makes no relation.
                server.Exec("CREATE TABLE Items (ItemID int NOT NULL PRIMARY KEY, OrderID int REFERENCES Orders (OrderID))");
                Wizard(def, wizard =>
                {
                    wizard.welcomePage.radioXsd.Checked = true;
                    Next(wizard);
                    wizard.xsdPage.textFile.Text = xsd;
                    Next(wizard);
                    wizard.adoNetPage.comboConnection.SelectedItem = "SqlServer";
                    wizard.adoNetPage.textConnectionString.Text = server.ConnectionString;
                    Next(wizard);
                    Assert.Equal(new[] { "Customers", "Orders" }, wizard.tablesPage.listAvailable.Items.Cast<ListViewItem>().Select(i => i.Text));
                    wizard.tablesPage.buttonAddAll.PerformClick();
                    Next(wizard);
                    Next(wizard);
                });
            }

            Schema schema = def.Schema;
            // One relation only, since Items was not imported.
            Assert.Equal("Customers - Orders: CustomerID=CustomerID", string.Join(", ", schema.Relations.Cast<Relation>().Select(r => r.Parent.Name + " - " + r.Child.Name + ": " + Joins(r))));
            var orders = (DbTable)schema.Tables["Orders"];
            // Amount and, below, City are in neither the file nor ShopData, so the field lists
            // come from the catalog.
            Assert.Equal(new[] { "OrderID", "CustomerID", "Amount" }, orders.Fields.Cast<TableField>().Select(f => f.Name));
            DbTableField id = (DbTableField)orders.Fields["OrderID"];
            Assert.True(id.PrimaryKey);
            // The file names no columns, so the key and its auto-increment mode are read from the
            // catalog.
            Assert.Equal(AutoIncrementEnum.ClientAndServer, id.AutoIncrement);
            Assert.Equal(typeof(double), orders.Fields["Amount"].Type);
            Assert.Equal(ConnectionTypeEnum.SqlServer, orders.Connection.ConnectionType);
            Assert.Equal(new[] { "CustomerID", "Name", "City" }, schema.Tables["Customers"].Fields.Cast<TableField>().Select(f => f.Name));
            Assert.Equal(new[] { "Customers", "Orders" }, schema.DataSetDefs["Shop"].TableViews.Cast<TableView>().Select(v => v.Name));
            Assert.Single(schema.DataSetDefs["Shop"].ViewRelations);
        }

        // The data set on the form, and the ADO.NET connection beside it made a Custom connection
        // naming its provider's types.
        [Fact]
        public void DataSetComponentIsImportedWithItsFormsConnection()
        {
            C1SchemaDef def = host.Drop<C1SchemaDef>("schemaDef1");
            // Sited components, so the wizard lists the data set by its site name and finds the
            // connection on the form.
            ShopData((DataSet)host.Designer.CreateComponent(typeof(DataSet), "shopData"));
            ((SqliteConnection)host.Designer.CreateComponent(typeof(SqliteConnection), "sqliteConnection1")).ConnectionString = "Data Source=shop.db";

            Wizard(def, wizard =>
            {
                // With the welcome page's default source, unlike radioXsd, the next page lists the
                // form's data sets.
                Next(wizard);
                ListView dataSets = wizard.adoNetPage.listDataSets;
                // The third subitem holds the component's type name.
                Assert.Equal(new[] { "shopData", "DataSet" }, new[] { dataSets.Items[0].Text, dataSets.Items[0].SubItems[2].Text });
                dataSets.Items[0].Selected = true;
                // Choosing the form's connection fills in its connection string.
                wizard.adoNetPage.radioAdoNet.Checked = true;
                Assert.Equal("Data Source=shop.db", wizard.adoNetPage.textConnectionString.Text);
                Next(wizard);
                wizard.tablesPage.buttonAddAll.PerformClick();
                Next(wizard);
                Next(wizard);
            });

            var connection = (C1CustomConnection)((DbTable)def.Schema.Tables["Orders"]).Connection;
            // The provider info is made from the connection component's assembly and its
            // provider's connection, command and parameter types.
            Assert.Equal(new[] { "Mono.Data.Sqlite", "Mono.Data.Sqlite.SqliteConnection", "Mono.Data.Sqlite.SqliteCommand", "Mono.Data.Sqlite.SqliteParameter", "Data Source=shop.db" },
                new[] { connection.CustomProviderInfo.AssemblyName, connection.CustomProviderInfo.ConnectionTypeName, connection.CustomProviderInfo.CommandTypeName,
                    connection.CustomProviderInfo.ParameterTypeName, connection.ConnectionString });
            Assert.Equal(new[] { "Customers", "Orders" }, def.Schema.DataSetDefs["Shop"].TableViews.Cast<TableView>().Select(v => v.Name));
            Assert.Equal("CustomerID=CustomerID", Joins(def.Schema.Relations[0]));
        }

        // An express connection with two tables of a SQLite database and their relation; the tables
        // joined to it are not offered on their own.
        [Fact]
        public void ExpressConnectionsComponentsAreConverted()
        {
            string db = Path.Combine(folder, "express.db");
            // The tables must exist in the file, because the converted fields are read from it.
            // The using closes the file before the wizard opens it.
            using (var sqlite = new SqliteConnection("Data Source=" + db))
            using (var command = sqlite.CreateCommand())
            {
                sqlite.Open();
                command.CommandText = "CREATE TABLE Customers (CustomerID INTEGER PRIMARY KEY, Name TEXT); CREATE TABLE Orders (OrderID INTEGER PRIMARY KEY, CustomerID INTEGER);";
                command.ExecuteNonQuery();
            }
            var express = (C1ExpressConnection)host.Designer.CreateComponent(typeof(C1ExpressConnection), "expressConnection1");
            // The type is set first; the cast of Connections[0] to C1CustomConnection below relies
            // on it being Custom.
            express.ConnectionType = ConnectionTypeEnum.Custom;
            express.ConnectionString = "Data Source=" + db;
            CustomProviderInfo provider = ((C1CustomConnection)express.Schema.Connections[0]).CustomProviderInfo;
            provider.AssemblyName = "Mono.Data.Sqlite";
            provider.ConnectionTypeName = "Mono.Data.Sqlite.SqliteConnection";
            provider.CommandTypeName = "Mono.Data.Sqlite.SqliteCommand";
            provider.ParameterTypeName = "Mono.Data.Sqlite.SqliteParameter";
            var customers = (C1ExpressTable)host.Designer.CreateComponent(typeof(C1ExpressTable), "customers");
            customers.ExpressConnection = express;
            customers.TableName = "Customers";
            var orders = (C1ExpressTable)host.Designer.CreateComponent(typeof(C1ExpressTable), "orders");
            orders.ExpressConnection = express;
            orders.TableName = "Orders";
            // Made with new, not sited, so it is not one of the listed components.
            var relation = new C1ExpressRelation(express) { ParentTable = customers, ChildTable = orders, SchemaRelationName = "CustOrders" };
            relation.Joins.Add("CustomerID", "CustomerID");
            C1SchemaDef def = host.Drop<C1SchemaDef>("schemaDef1");
            string counts = null;

            Wizard(def, wizard =>
            {
                wizard.welcomePage.radioExpress.Checked = true;
                Next(wizard);
                ListView components = wizard.expressPage.listComponents;
                // Only the connection is listed; its tables come with it.
                Assert.Equal(new[] { "expressConnection1" }, components.Items.Cast<ListViewItem>().Select(i => i.Text));
                components.Items[0].Selected = true;
                Next(wizard);
                counts = Counts(wizard);
                Next(wizard);
            });

            Schema schema = def.Schema;
            Assert.Equal("1 2 1 1", counts);
            var table = (DbTable)schema.Tables["Orders"];
            Assert.Equal(new[] { "OrderID", "CustomerID" }, table.Fields.Cast<TableField>().Select(f => f.Name));
            Assert.Equal("Data Source=" + db, table.Connection.ConnectionString);
            Assert.Equal("Mono.Data.Sqlite", ((C1CustomConnection)table.Connection).CustomProviderInfo.AssemblyName);
            Assert.Equal("CustOrders CustomerID=CustomerID", schema.Relations[0].Name + " " + Joins(schema.Relations[0]));
            // Views follow the tables' order. The data set's name is not checked here.
            Assert.Equal(new[] { "Customers", "Orders" }, schema.DataSetDefs[0].TableViews.Cast<TableView>().Select(v => v.Table.Name));
        }

        // A clear before the import keeps the connections; the tables take the one chosen, and a
        // relation to a table left out is not made.
        [Fact]
        public void ClearedSchemaKeepsItsConnectionForTheChosenTables()
        {
            C1SchemaDef def = host.SchemaDef();

            Wizard(def, wizard =>
            {
                wizard.welcomePage.radioXsd.Checked = true;
                wizard.welcomePage.checkClear.Checked = true;
                // The clear asks first. Cancel leaves the wizard on the welcome page.
                Assert.Equal(DesignStrings.ClearExistingSchemaPrompt, Told(wizard, "Cancel"));
                Assert.True(wizard.welcomePage.Visible);
                // OK goes on to the file page.
                Assert.Equal(DesignStrings.ClearExistingSchemaPrompt, Told(wizard));
                wizard.xsdPage.textFile.Text = ShopXsd();
                Next(wizard);
                // Uses the connection of the existing schema, which the clear kept.
                wizard.adoNetPage.radioSchema.Checked = true;
                Next(wizard);
                // Item 1 is Orders, by the file's order.
                wizard.tablesPage.listAvailable.Items[1].Selected = true;
                wizard.tablesPage.buttonAdd.PerformClick();
                Next(wizard);
                Next(wizard);
            });

            Schema schema = def.Schema;
            Assert.Equal(new[] { "Orders" }, schema.Tables.Cast<Table>().Select(t => t.Name));
            Assert.Same(schema.Connections["sqlite"], ((DbTable)schema.Tables["Orders"]).Connection);
            // CustOrders needs Customers, which was left out.
            Assert.Empty(schema.Relations);
            // The clear removed the earlier data sets, so only the imported Shop remains.
            Assert.Equal(new[] { "Shop" }, schema.DataSetDefs.Cast<DataSetDef>().Select(d => d.Name));
        }

        // A file that is no XSD, and a database whose catalog cannot be read, are told and keep
        // their page; Cancel leaves the schema as it was.
        [Fact]
        public void UnreadableSourcesAreToldAndCancelKeepsTheSchema()
        {
            C1SchemaDef def = host.SchemaDef();
            string broken = Path.Combine(folder, "broken.xsd");
            // Cut off mid-element, so the file is not well-formed XML and loading it fails.
            File.WriteAllText(broken, "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=");

            Wizard(def, wizard =>
            {
                wizard.welcomePage.radioXsd.Checked = true;
                Next(wizard);
                wizard.xsdPage.textFile.Text = broken;
                // A fixed prefix, then the reader's own detail.
                Assert.StartsWith("Error loading schema from file. Additional information: ", Told(wizard));
                Assert.True(wizard.xsdPage.Visible);
                wizard.xsdPage.textFile.Text = ShopXsd();
                Next(wizard);
                // A connection string whose catalog cannot be read here, so Next is refused.
                wizard.adoNetPage.textConnectionString.Text = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=shop.mdb";
                Assert.StartsWith("Database connection error. Check connection string, user name and password.\n", Told(wizard));
                Assert.True(wizard.adoNetPage.Visible);
                wizard.buttonCancel.PerformClick();
            });

            // The three tables and one data set of host.SchemaDef() are untouched after Cancel.
            Assert.Equal(new[] { "Customers", "Orders", "Names" }, def.Schema.Tables.Cast<Table>().Select(t => t.Name));
            Assert.Single(def.Schema.DataSetDefs);
        }

        // The schema designer's result applied by the designer: the schema, then the data objects
        // assembly its options name, with the version they give, read back as the designer reads it.
        [Fact]
        public void SavedSchemaRegeneratesTheDataObjectsAssembly()
        {
            C1SchemaDef def = host.SchemaDef();
            var designer = (SchemaDefDesigner)host.Designer.GetDesigner(def);
            string dll = Path.Combine(folder, "Shop.DataObjects.DLL");
            // IncludeVersion makes the VersionInfo entries part of the built assembly, where
            // LoadVersionFromFile finds them again.
            var options = new DataLibraryOptions { FullPathName = dll, IncludeVersion = true };
            options.VersionInfo["AssemblyVersion"] = "2.1.0.0";
            options.VersionInfo["AssemblyFileVersion"] = "2.1.0.7";
            options.VersionInfo["CompanyName"] = "Shop";
            // The designer gets the schema as XML, as the schema designer hands it back. The
            // method is non-public, so it is called by reflection.
            string schemaXml = def.SchemaXml;

            // A message box during the rebuild fails the test.
            NoMessage(() => typeof(SchemaDefDesigner).GetMethod("ShadowCopyToSchema", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(designer, new object[] { schemaXml, options.Xml }));

            var read = new DataLibraryOptions();
            read.LoadVersionFromFile(dll);
            Assert.Equal(new object[] { "2.1.0.0", "2.1.0.7", "Shop" }, new[] { read.VersionInfo["AssemblyVersion"], read.VersionInfo["AssemblyFileVersion"], read.VersionInfo["CompanyName"] });
            // The source is written beside the DLL under the same base name.
            Assert.True(File.Exists(Path.Combine(folder, "Shop.DataObjects.cs")));
            // Loaded from bytes, so the file stays free for deletion in Dispose.
            Assembly objects = Assembly.Load(File.ReadAllBytes(dll));
            // A fresh schema: AssignRowTypes sets the row types of its tables and views from the
            // generated classes.
            Schema schema = Shop.Make();
            objects.GetType("C1DataObjectsAssemblyManager").GetMethod("AssignRowTypes").Invoke(null, new object[] { schema });
            Type customers = schema.Tables["Customers"].RowType;
            // Table classes take the table name plus "_table", views the view name plus
            // "_tableView".
            Assert.Equal("Customers_table", customers.Name);
            Assert.Equal(typeof(long), customers.GetProperty("CustomerID").PropertyType);
            // A name constant per relation, such as CustOrdersRelation = "CustOrders", as
            // StaticNameFields makes.
            Assert.Equal("CustOrders", customers.GetField("CustOrdersRelation").GetValue(null));
            Type view = schema.DataSetDefs["Shop"].TableViews["Orders"].RowType;
            Assert.Equal("Orders_tableView", view.Name);
            // With DataSetNamespaces the view classes sit in a namespace named after their data
            // set.
            Assert.EndsWith(".DataObjects.Shop", view.Namespace);
            Assert.Equal("CustomerID", view.GetField("CustomerIDField").GetValue(null));
        }

        // Runs apply while any message box it shows is closed and recorded: there must be none.
        static void NoMessage(Action apply)
        {
            string shown = null;
            // A Windows Forms timer ticks on this thread's message loop. It runs only while apply
            // pumps messages, as a modal box does; with no box nothing ticks and shown stays null.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // The most recent visible modal form is the box shown last.
                    Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                    if (box == null)
                        return;
                    shown = box.Text;
                    // Closed after the tick handler returns, not from inside it.
                    box.BeginInvoke((Action)box.Close);
                };
                timer.Start();
                apply();
            }
            Assert.Null(shown);
        }

        // Without the flags the views' classes stand in the assembly's namespace under their data set's
        // name and no name constants are made; names that are no C# identifiers become ones.
        [Fact]
        public void FlagsAndOddNamesShapeTheClasses()
        {
            C1SchemaDef def = host.SchemaDef();
            def.DataObjectsAssemblyFlags = DataObjectsAssemblyFlags.None;
            Schema schema = def.Schema;
            // A space, a C# keyword and a leading digit, each needing its own fix.
            schema.Tables["Orders"].Name = "Order Details";
            schema.Tables["Names"].Name = "class";
            schema.DataSetDefs["Shop"].Name = "2nd Shop";

            // Called directly with default options; the namespace and file name are given here.
            new SchemaFileWriter(schema, def, "Shop.Forms.DataObjects", folder, "Shop.DataObjects.DLL", new DataLibraryOptions()).GenerateAndCompileCodeFile();

            Assembly objects = Assembly.Load(File.ReadAllBytes(Path.Combine(folder, "Shop.DataObjects.DLL")));
            // Ordinal order puts 'C' and 'O' before '_' (95) before 'c' (99). "class" stays as is,
            // since the "_table" suffix makes it legal, and "2nd Shop" becomes "_2nd_Shop".
            // Without DataSetNamespaces the data set name prefixes the view class. The Namespace
            // filter drops types in the global namespace, such as C1DataObjectsAssemblyManager.
            Assert.Equal(new[] { "Shop.Forms.DataObjects.Customers_table", "Shop.Forms.DataObjects.Order_Details_table",
                "Shop.Forms.DataObjects._2nd_Shop_Customers_tableView", "Shop.Forms.DataObjects._2nd_Shop_Orders_tableView", "Shop.Forms.DataObjects.class_table" },
                objects.GetTypes().Where(t => t.Namespace != null).Select(t => t.FullName).OrderBy(n => n, StringComparer.Ordinal));
            // Without StaticNameFields there are no public static name fields.
            Assert.Empty(objects.GetType("Shop.Forms.DataObjects.Customers_table").GetFields(BindingFlags.Static | BindingFlags.Public));
        }
    }
}
