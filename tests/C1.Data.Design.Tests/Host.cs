using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using App.Data;
using C1.Data.SchemaObjects;
using Xunit;

// The designers share the localizer's and the data sets' process-wide state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace C1.Data.Design.Tests
{
    /// <summary>
    /// Does Visual Studio's part: a design surface holding a form (or another root), components
    /// dropped on it as the toolbox drops them, their designers' verbs, and the property grid's
    /// drop-down service for the editors.
    /// </summary>
    sealed class Host : IDisposable, IDesignerEventService
    {
        public readonly ServiceContainer Services = new ServiceContainer();
        public readonly DesignSurface Surface;
        public readonly IDesignerHost Designer;

        public Host(Type root = null)
        {
            Services.AddService(typeof(IDesignerEventService), this);
            Surface = new DesignSurface(Services);
            Surface.BeginLoad(root ?? typeof(Form));
            Designer = (IDesignerHost)Surface.GetService(typeof(IDesignerHost));
        }

        public void Dispose()
        {
            Surface.Dispose();
        }

        /// <summary>The toolbox creates the component, then lets its designer set the defaults.</summary>
        public T Drop<T>(string name) where T : IComponent
        {
            var component = (T)Designer.CreateComponent(typeof(T), name);
            ((IComponentInitializer)Designer.GetDesigner(component)).InitializeNewComponent(null);
            return component;
        }

        public T Get<T>(string name) where T : class, IComponent
        {
            return Designer.Container.Components[name] as T;
        }

        public List<string> Verbs(IComponent component)
        {
            return Designer.GetDesigner(component).Verbs.Cast<DesignerVerb>().Select(v => v.Text).ToList();
        }

        public void Invoke(IComponent component, string verb)
        {
            Designer.GetDesigner(component).Verbs.Cast<DesignerVerb>().Single(v => v.Text == verb).Invoke();
        }

        /// <summary>The names and types of the components on the form, the root left out.</summary>
        public List<string> Components()
        {
            return Designer.Container.Components.Cast<IComponent>().Where(c => c != Designer.RootComponent)
                .Select(c => c.Site.Name + ":" + c.GetType().Name).ToList();
        }

        /// <summary>A schema definition dropped on the form, holding the shop schema.</summary>
        public C1SchemaDef SchemaDef(string name = "schemaDef1")
        {
            var def = Drop<C1SchemaDef>(name);
            def.Schema = Shop.Make();
            return def;
        }

        /// <summary>The open designers (forms) the designer event service lists; this surface alone unless set.</summary>
        public IDesignerHost[] OpenDesigners;

        DesignerCollection IDesignerEventService.Designers
        {
            get { return new DesignerCollection(OpenDesigners ?? new[] { Designer }); }
        }

        IDesignerHost IDesignerEventService.ActiveDesigner
        {
            get { return Designer; }
        }

        event ActiveDesignerEventHandler IDesignerEventService.ActiveDesignerChanged { add { } remove { } }
        event DesignerEventHandler IDesignerEventService.DesignerCreated { add { } remove { } }
        event DesignerEventHandler IDesignerEventService.DesignerDisposed { add { } remove { } }
        event EventHandler IDesignerEventService.SelectionChanged { add { } remove { } }
    }

    /// <summary>
    /// The root designer of a root that is no Windows Forms control (a web page or user control, a
    /// plain component), which the web forms designer or Visual Studio's component designer gives.
    /// </summary>
    class RootDesigner : ComponentDesigner, IRootDesigner
    {
        public ViewTechnology[] SupportedTechnologies
        {
            get { return new[] { ViewTechnology.Default }; }
        }

        public object GetView(ViewTechnology technology)
        {
            return null;
        }
    }

    [Designer(typeof(RootDesigner), typeof(IRootDesigner))]
    class Tray : Component
    {
    }

    /// <summary>
    /// The property grid editing one property of a component: it gives the editor its context and
    /// drop-down service; the drop-down shows a list box, from which Choose picks an item.
    /// </summary>
    sealed class PropertyEdit : ITypeDescriptorContext, IWindowsFormsEditorService
    {
        readonly Host host;
        readonly object instance;
        readonly PropertyDescriptor property;
        public string Choose;
        public List<string> Shown;

        public PropertyEdit(Host host, object instance, string property)
        {
            this.host = host;
            this.instance = instance;
            this.property = TypeDescriptor.GetProperties(instance)[property];
        }

        public UITypeEditor Editor
        {
            get { return (UITypeEditor)property.GetEditor(typeof(UITypeEditor)); }
        }

        public object Edit(object value)
        {
            return Editor.EditValue(this, this, value);
        }

        // The express editors drop down a control holding the list box; an item is chosen by a
        // click on it.
        void IWindowsFormsEditorService.DropDownControl(Control control)
        {
            var box = control as ListBox ?? control.Controls.OfType<ListBox>().Single();
            Shown = box.Items.Cast<object>().Select(i => i.ToString()).ToList();
            if (Choose != null)
            {
                box.SelectedItem = box.Items.Cast<object>().Single(i => i.ToString() == Choose);
                typeof(ListBox).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { EventArgs.Empty });
            }
        }

        void IWindowsFormsEditorService.CloseDropDown()
        {
        }

        DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog)
        {
            return dialog.ShowDialog();
        }

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IWindowsFormsEditorService))
                return this;
            return host.Designer.GetService(serviceType);
        }

        public IContainer Container
        {
            get { return host.Designer.Container; }
        }

        public object Instance
        {
            get { return instance; }
        }

        public PropertyDescriptor PropertyDescriptor
        {
            get { return property; }
        }

        public void OnComponentChanged()
        {
        }

        public bool OnComponentChanging()
        {
            return true;
        }
    }

    /// <summary>
    /// The shop schema: Customers and Orders, bound tables with a relation, the SQL-based Names,
    /// and the data set Shop of Customers and their Orders, all on a SQLite Custom connection (no
    /// designer opens it).
    /// </summary>
    static class Shop
    {
        public static Schema Make()
        {
            var schema = new Schema();
            var connection = new C1CustomConnection(schema);
            connection.Name = "sqlite";
            connection.CustomProviderInfo.AssemblyName = "Mono.Data.Sqlite";
            connection.CustomProviderInfo.ConnectionTypeName = "Mono.Data.Sqlite.SqliteConnection";
            connection.CustomProviderInfo.CommandTypeName = "Mono.Data.Sqlite.SqliteCommand";
            connection.CustomProviderInfo.ParameterTypeName = "Mono.Data.Sqlite.SqliteParameter";
            connection.CustomProviderInfo.DataAdapterTypeName = "Mono.Data.Sqlite.SqliteDataAdapter";
            connection.ConnectionString = "Data Source=shop.db";

            DbTable customers = Table(schema, connection, "Customers", "CustomerID", "Name");
            DbTable orders = Table(schema, connection, "Orders", "OrderID", "CustomerID");
            DbTable names = Table(schema, connection, "Names", "Name");
            names.DataMode = DataModeEnum.SqlBased;
            names.SelectCommandText = "SELECT Name FROM Customers";

            var relation = new SimpleRelation(schema);
            relation.Name = "CustOrders";
            relation.Parent = customers;
            relation.Child = orders;
            var join = new JoinCondition(relation.Joins);
            join.ParentField = customers.Fields["CustomerID"];
            join.ChildField = orders.Fields["CustomerID"];

            var shop = new DataSetDef(schema);
            shop.Name = "Shop";
            TableView customersView = View(shop, customers);
            TableView ordersView = View(shop, orders);
            var viewRelation = new ViewRelation(shop, relation);
            viewRelation.Name = "CustOrders";
            viewRelation.Parent = customersView;
            viewRelation.Child = ordersView;
            return schema;
        }

        static TableView View(DataSetDef dataSet, Table table)
        {
            var view = new TableView(dataSet, table);
            view.Name = table.Name;
            view.RetrieveFields();
            return view;
        }

        // The first field is the primary key; all are strings but the keys.
        static DbTable Table(Schema schema, Connection connection, string name, params string[] fields)
        {
            var table = new DbTable(schema);
            table.Name = name;
            table.DbTableName = name;
            table.Connection = connection;
            foreach (string fieldName in fields)
            {
                var field = new DbTableField(table);
                field.Name = fieldName;
                field.DbFieldName = fieldName;
                field.Type = fieldName.EndsWith("ID") ? typeof(long) : typeof(string);
                field.PrimaryKey = fieldName == fields[0];
            }
            return table;
        }
    }

    /// <summary>
    /// Drives a modal window: show opens it, and once the window of that name (or text) is the
    /// top one, act runs on it and closes it. A failure inside act is thrown after show returns.
    /// </summary>
    static class Dialog
    {
        public static void Run(Action show, string window, Action<Form> act)
        {
            Exception error = null;
            bool done = false;
            DateTime deadline = DateTime.Now.AddSeconds(20);
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // Mono's list of open forms is not always in the order they were shown: the
                    // window is looked for by name first.
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal && (f.Name == window || f.Text == window))
                        ?? Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                    if (top == null || done)
                        return;
                    if (top.Name != window && top.Text != window && DateTime.Now < deadline)
                        return;
                    done = true;
                    top.BeginInvoke((Action)(() =>
                    {
                        try
                        {
                            if (top.Name != window && top.Text != window)
                                throw new TimeoutException("No window " + window + "; the top one is " + top.Name);
                            act(top);
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                            top.Close();
                        }
                    }));
                };
                timer.Start();
                show();
            }
            if (error != null)
                throw error;
            Assert.True(done, "No window was shown");
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>The first control of the window's tree with that type that fits.</summary>
        public static T Find<T>(Control parent, Func<T, bool> fits) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T;
                if (found != null && fits(found))
                    return found;
                found = Find(child, fits);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
