using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using App.Data;
using C1.Data.SchemaObjects;
using Xunit;

namespace C1.Data.Design.Tests
{
    // The designers of the data components as the design surface creates and runs them.
    public class DesignerTests : IDisposable
    {
        /// <summary>
        /// Not readonly: a test replaces it with a host on another root.
        /// </summary>
        Host host = new Host();

        public void Dispose()
        {
            host.Dispose();
        }

        [Fact]
        public void NewSchemaDefGetsTheDataObjectsFlagsAndItsVerbs()
        {
            C1SchemaDef def = host.Drop<C1SchemaDef>("schemaDef1");

            // The flags a newly dropped definition gets.
            // SavedSchemaRegeneratesTheDataObjectsAssembly relies on both.
            Assert.Equal(DataObjectsAssemblyFlags.DataSetNamespaces | DataObjectsAssemblyFlags.StaticNameFields, def.DataObjectsAssemblyFlags);
            Assert.Equal(new[] { String.Format(DesignStrings.AboutMenuText, "C1SchemaDef"), DesignStrings.SchemaDesignerTitle, DesignStrings.CreateBusinessLogicComponentsText, DesignStrings.BusinessLogicEventsTitle, DesignStrings.ConversionWizardMenuText },
                host.Verbs(def));
        }

        [Fact]
        public void DataSetIsBoundToTheFormAndHasTheAboutVerb()
        {
            C1DataSet dataSet = host.Drop<C1DataSet>("dataSet1");
            string about = String.Format(DesignStrings.AboutMenuText, "C1DataSet");

            // The dropped data set binds to the form it was dropped on.
            Assert.Same(host.Designer.RootComponent, dataSet.BindingContextCtrl);
            Assert.Equal(new[] { about, DesignStrings.SaveXmlSchemaMenuText }, host.Verbs(dataSet));
            // The About box is closed through its accept button.
            Dialog.Run(() => host.Invoke(dataSet, about), "About C1DataSet", f => f.AcceptButton.PerformClick());
        }

        [Fact]
        public void WebUserControlBecomesTheDataSetsContainerAndPagesDoNot()
        {
            using (var userControl = new Host(typeof(ShopUserControl)))
            using (var page = new Host(typeof(ShopPage)))
            {
                Assert.Same(userControl.Designer.RootComponent, userControl.Drop<C1DataSet>("dataSet1").ContainerWebControl);
                Assert.Null(page.Drop<C1DataSet>("dataSet1").ContainerWebControl);
            }
        }

        /// <summary>
        /// Each class gets a root designer so a host can be made on it.
        /// </summary>
        [Designer(typeof(RootDesigner), typeof(IRootDesigner))]
        class ShopUserControl : System.Web.UI.UserControl
        {
        }

        [Designer(typeof(RootDesigner), typeof(IRootDesigner))]
        class ShopPage : System.Web.UI.Page
        {
        }

        [Fact]
        public void ExportWritesTheDataSetsTablesAndRelationWithTheirSchema()
        {
            string file = Path.Combine(Path.GetTempPath(), "c1data-export-" + Guid.NewGuid().ToString("N") + ".xml");
            C1DataSet dataSet = host.Drop<C1DataSet>("dataSet1");
            // Bound to a schema and its data set Shop, so the export has tables to write.
            dataSet.SchemaDef = host.SchemaDef();
            dataSet.DataSetDef = "Shop";

            Dialog.Run(() => host.Invoke(dataSet, DesignStrings.SaveXmlSchemaMenuText), DesignStrings.SaveSchemaToFileText, f =>
            {
                // The file name box is the editable drop-down of the save dialog.
                Dialog.Find<ComboBox>(f, c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                Dialog.Find<Button>(f, b => b.Text == "Save").PerformClick();
            });

            var exported = new DataSet();
            // ReadXml takes the inline schema, giving table names, column types and the relation.
            exported.ReadXml(file);
            File.Delete(file);
            Assert.Equal("Shop", exported.DataSetName);
            Assert.Equal(new[] { "Customers", "Orders" }, exported.Tables.Cast<DataTable>().Select(t => t.TableName));
            Assert.Equal(typeof(long), exported.Tables["Orders"].Columns["CustomerID"].DataType);
            Assert.Equal("CustOrders", exported.Relations[0].RelationName);
        }

        [Fact]
        public void NewLogicComponentsTakeUniqueStandardNames()
        {
            host.Drop<C1SchemaDef>("schemaDef1");
            host.Drop<C1TableLogic>("c1TableLogic1");
            host.Drop<C1TableLogic>("c1TableLogic2");
            host.Drop<C1DataSetLogic>("c1DataSetLogic1");

            // The drop names are replaced. Unbound logic takes the bare prefix, then numbers from
            // 1: table_, table_1.
            Assert.Equal(new[] { "schemaDef1:C1SchemaDef", "table_:C1TableLogic", "table_1:C1TableLogic", "dataset_:C1DataSetLogic" }, host.Components());
        }

        // The adapter, its select command and connection are made in the form; a second table on the
        // same connection shares the connection and gets the next command name. An edit of the
        // command in the property grid goes back to the table.
        [Fact]
        public void CreateDataAdapterMakesTheAdapterAndKeepsItsCommandInStepWithTheTable()
        {
            C1SchemaDef def = host.SchemaDef();
            var customers = (DbTable)def.Schema.Tables["Customers"];
            // Customers gets a select command of its own, so a second adapter can be made.
            customers.DataMode = DataModeEnum.SqlBased;
            customers.SelectCommandText = "SELECT * FROM Customers";
            host.Invoke(def, DesignStrings.CreateBusinessLogicComponentsText);
            var names = host.Get<C1TableLogic>("table_Names");

            // Names first, so its command is selectCommand1 and Customers' is selectCommand2.
            host.Invoke(names, DesignStrings.CreateDataAdapterText);
            host.Invoke(host.Get<C1TableLogic>("table_Customers"), DesignStrings.CreateDataAdapterText);

            var adapter = (Mono.Data.Sqlite.SqliteDataAdapter)names.DataAdapter;
            IDbCommand command = adapter.SelectCommand;
            Assert.Equal("SELECT Name FROM Customers", command.CommandText);
            Assert.Equal("Data Source=shop.db", command.Connection.ConnectionString);
            Assert.Equal(new[] { "selectCommand1", "selectCommand2" }, host.Designer.Container.Components.OfType<Mono.Data.Sqlite.SqliteCommand>().Select(c => c.Site.Name));
            // Both tables use the same connection string, so one connection component serves both.
            Assert.Single(host.Designer.Container.Components.OfType<Mono.Data.Sqlite.SqliteConnection>());
            Assert.Same(host.Designer.Container, adapter.Site.Container);
            // "Table" is the source name that data adapters map by default.
            Assert.Equal("Names", adapter.TableMappings["Table"].DataSetTable);

            // Cleared so the check below shows the command edit dirtied the schema.
            def.DirtySchemaXml = false;
            // Set through TypeDescriptor, as the property grid does, so the designer is notified
            // of the change.
            TypeDescriptor.GetProperties(command)["CommandText"].SetValue(command, "SELECT Name FROM Customers ORDER BY Name");
            var table = (DbTable)def.Schema.Tables["Names"];
            Assert.Equal("SELECT Name FROM Customers ORDER BY Name", table.SelectCommandText);
            Assert.True(def.DirtySchemaXml);
        }

        [Fact]
        public void CreateDataAdapterRefusesABoundTable()
        {
            C1SchemaDef def = host.SchemaDef();
            host.Invoke(def, DesignStrings.CreateBusinessLogicComponentsText);

            // Refused with the notice, and no adapter is left behind.
            var error = Assert.Throws<C1DataException>(() => host.Invoke(host.Get<C1TableLogic>("table_Orders"), DesignStrings.CreateDataAdapterText));
            Assert.Equal(DesignStrings.C1TableLogicAdapterNotice, error.Message);
            Assert.Null(host.Get<C1TableLogic>("table_Orders").DataAdapter);
        }

        [Fact]
        public void CreateBusinessLogicComponentsMakesOneLogicPerTableAndDataSet()
        {
            C1SchemaDef def = host.SchemaDef();

            host.Invoke(def, DesignStrings.CreateBusinessLogicComponentsText);

            // One logic per table in schema order, then one per data set, named from the table or
            // data set.
            Assert.Equal(new[] { "schemaDef1:C1SchemaDef", "table_Customers:C1TableLogic", "table_Orders:C1TableLogic", "table_Names:C1TableLogic", "dataset_Shop:C1DataSetLogic" },
                host.Components());
            Assert.Equal("Orders", host.Get<C1TableLogic>("table_Orders").Table);
            Assert.Same(def, host.Get<C1TableLogic>("table_Orders").Schema);
            Assert.Equal("Shop", host.Get<C1DataSetLogic>("dataset_Shop").DataSetDef);
        }

        // A second run keeps the logic of tables still in the schema, removes that of a vanished
        // table and the logic bound to no schema, and leaves another schema's logic alone.
        [Fact]
        public void CreateBusinessLogicComponentsAgainFollowsTheSchema()
        {
            C1SchemaDef def = host.SchemaDef();
            // Its logic takes the names already used, plus 1.
            C1SchemaDef other = host.SchemaDef("schemaDef2");
            host.Invoke(def, DesignStrings.CreateBusinessLogicComponentsText);
            host.Invoke(other, DesignStrings.CreateBusinessLogicComponentsText);
            // Unbound logic, named table_; the next run removes it.
            host.Drop<C1TableLogic>("c1TableLogic1");
            Schema schema = Shop.Make();
            // Names is removed from def's schema only, so table_Names goes but other's
            // table_Names1 stays.
            schema.Tables.RemoveAt(schema.Tables.IndexOf("Names"));
            def.Schema = schema;

            host.Invoke(def, DesignStrings.CreateBusinessLogicComponentsText);

            Assert.Equal(new[] { "schemaDef1:C1SchemaDef", "schemaDef2:C1SchemaDef", "table_Customers:C1TableLogic", "table_Orders:C1TableLogic", "dataset_Shop:C1DataSetLogic",
                "table_Customers1:C1TableLogic", "table_Orders1:C1TableLogic", "table_Names1:C1TableLogic", "dataset_Shop1:C1DataSetLogic" }, host.Components());
            Assert.Same(other, host.Get<C1TableLogic>("table_Names1").Schema);
        }

        // Mono's form designer takes every selected component for a control, so the selection is
        // made on a component root.
        [Fact]
        public void BusinessLogicEventsWindowSelectsTheLogicOfTheChosenTableOrDataSet()
        {
            // Replaced, not added: the host from the constructor is disposed first.
            host.Dispose();
            host = new Host(typeof(Tray));
            C1SchemaDef def = host.SchemaDef();
            host.Invoke(def, DesignStrings.CreateBusinessLogicComponentsText);
            var selection = (ISelectionService)host.Designer.GetService(typeof(ISelectionService));

            host.Invoke(def, DesignStrings.BusinessLogicEventsTitle);

            // Set while the window is open, null again once it is closed.
            BusinessLogicForm window = ((SchemaDefDesigner)host.Designer.GetDesigner(def)).LogicForm;
            var tables = Dialog.Find<ListBox>(window, "entitiesListBox");
            Assert.Equal("schemaDef1" + DesignStrings.BusinessLogicEventsSuffix, window.Text);
            // Listed sorted, not in schema order.
            Assert.Equal(new[] { "Customers", "Names", "Orders" }, tables.Items.Cast<string>());
            tables.SelectedItem = "Orders";
            Assert.Same(host.Get<C1TableLogic>("table_Orders"), selection.PrimarySelection);
            Dialog.Find<ListBox>(window, "diagramsListBox").SelectedItem = "Shop";
            Assert.Same(host.Get<C1DataSetLogic>("dataset_Shop"), selection.PrimarySelection);
            window.Close();
            Assert.Null(((SchemaDefDesigner)host.Designer.GetDesigner(def)).LogicForm);
        }

        [Fact]
        public void NameDropDownsListTheSchemasNamesSorted()
        {
            C1SchemaDef def = host.SchemaDef();
            host.SchemaDef("schemaDef2");
            host.Invoke(def, DesignStrings.CreateBusinessLogicComponentsText);
            C1DataSet dataSet = host.Drop<C1DataSet>("dataSet1");
            dataSet.SchemaDef = def;
            dataSet.DataSetDef = "Shop";
            C1DataView view = host.Drop<C1DataView>("dataView1");
            view.DataSet = dataSet;

            // Choose picks Names from the drop-down; Shown records what was offered.
            var table = new PropertyEdit(host, host.Get<C1TableLogic>("table_Orders"), "Table") { Choose = "Names" };
            Assert.Equal("Names", table.Edit("Orders"));
            Assert.Equal(new[] { "Customers", "Names", "Orders" }, table.Shown);
            Assert.Equal(new[] { "Shop" }, Shown(host.Get<C1DataSetLogic>("dataset_Shop"), "DataSetDef"));
            Assert.Equal(new[] { "Shop" }, Shown(dataSet, "DataSetDef"));
            Assert.Equal(new[] { "Customers", "Orders" }, Shown(view, "TableViewName"));
            Assert.Equal(new[] { "schemaDef1", "schemaDef2" }, Shown(host.Drop<C1SchemaRef>("schemaRef1"), "SchemaDef"));
        }

        // The list the property's editor drops down; nothing chosen keeps the value.
        List<string> Shown(object instance, string property)
        {
            var grid = new PropertyEdit(host, instance, property);
            // Nothing chosen, so the value passed in comes back.
            Assert.Equal("old", grid.Edit("old"));
            return grid.Shown;
        }

        [Fact]
        public void SelectStatementIsEditedInTheDialogAndStoredProceduresDropDown()
        {
            var table = (DbTable)Shop.Make().Tables["Names"];
            var grid = new PropertyEdit(host, table, "SelectCommandText");
            object edited = null;

            // A text command opens the SQL dialog; a stored procedure is picked from a drop-down.
            Assert.Equal(UITypeEditorEditStyle.Modal, grid.Editor.GetEditStyle(grid));
            Dialog.Run(() => edited = grid.Edit(table.SelectCommandText), "SelectSqlEditorForm", f =>
            {
                Assert.Equal("SELECT Name FROM Customers", Dialog.Find<TextBox>(f, "textSql").Text);
                Dialog.Find<TextBox>(f, "textSql").Text = "SELECT Name FROM Customers ORDER BY Name";
                f.AcceptButton.PerformClick();
            });
            Assert.Equal("SELECT Name FROM Customers ORDER BY Name", edited);
            Dialog.Run(() => edited = grid.Edit(table.SelectCommandText), "SelectSqlEditorForm", f =>
            {
                Dialog.Find<TextBox>(f, "textSql").Text = "DELETE FROM Customers";
                f.CancelButton.PerformClick();
            });
            // Cancel returns the value passed in, not the edited text.
            Assert.Equal("SELECT Name FROM Customers", edited);
            table.SelectCommandType = CommandTypeEnum.StoredProcedure;
            Assert.Equal(UITypeEditorEditStyle.DropDown, grid.Editor.GetEditStyle(grid));
        }

        // Visual Studio's code generator asks the serialization manager for the schema
        // definition's serializer, which the definition names in this assembly. (Writing the
        // schema into the resources needs .NET's CodeDomSerializerBase.SerializeResource, which
        // Mono leaves unimplemented.)
        [Fact]
        public void SchemaDefIsSerializedByThisAssemblysSerializer()
        {
            var manager = new DesignerSerializationManager(host.Designer);
            object serializer;
            // Asking the manager for a serializer needs an open session.
            using (manager.CreateSession())
                serializer = ((IDesignerSerializationManager)manager).GetSerializer(typeof(C1SchemaDef), typeof(CodeDomSerializer));
            Assert.Equal("C1.Data.Design.SchemaDefCodeDomSerializer", serializer.GetType().FullName);
            Assert.Same(typeof(SchemaDefDesigner).Assembly, serializer.GetType().Assembly);
        }

        [Fact]
        public void DesignerWindowsShowTheJapaneseStringsOfTheDesigners()
        {
            C1SchemaDef def = host.SchemaDef();
            string verb = DesignStrings.BusinessLogicEventsTitle;
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            // The window's strings are loaded when it is created, so the culture is switched only
            // around the verb. The finally restores it for the rest of the thread's tests.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("ja-JP");
            try
            {
                host.Invoke(def, verb);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }

            BusinessLogicForm window = ((SchemaDefDesigner)host.Designer.GetDesigner(def)).LogicForm;
            // The labels keep the Japanese text after the culture is restored.
            Assert.Equal("テーブル：", Dialog.Find<Label>(window, "entitiesLabel").Text);
            Assert.Equal("データセット：", Dialog.Find<Label>(window, "diagramsLabel").Text);
            window.Close();
        }
    }
}
