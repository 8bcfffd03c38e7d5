/*
 * Provides design-time support for the data set components: a designer that adds a verb for
 * exporting the schema to an XML file and, on web forms, links the data set to its containing
 * control. It also provides a family of drop-down property editors. BaseEnumEditor opens a
 * borderless ListBox in the property grid, has the subclass fill it through FillListBox,
 * preselects the current string value and returns whichever item is selected when the drop-down
 * closes. The subclasses first ask DesignTimeHelper to find or refresh the schema definition, then
 * collect table, table view, diagram or schema component names and sort them before adding them.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using ADODB;
using Microsoft.Win32;
using System.Reflection;
using App.Data;
using C1.Data.SchemaObjects;
using System.Web.UI;

namespace C1.Data.Design
{
	/// <summary>
	/// Custom designer for C1DataSet
	/// </summary>
	public class C1DataSetDesigner : BaseFormAwareDesigner
	{
		/// <summary>
		/// Created on the first read of Verbs and then reused, so the IndexOf check below can find
		/// the same instance in the collection.
		/// </summary>
		DesignerVerb m_designerVerb = null;

		public C1DataSetDesigner() : base()
		{
		}

		// Custom design-time actions
		public override System.ComponentModel.Design.DesignerVerbCollection Verbs
		{
			get
			{
				DesignerVerbCollection verbs = base.Verbs;

				if (m_designerVerb == null)
					m_designerVerb = new DesignerVerb(DesignStrings.SaveXmlSchemaMenuText,
						new EventHandler(OnExportVerbClicked));

				// Adding only when the verb is absent keeps repeated reads of Verbs from adding
				// duplicates.
				if (verbs.IndexOf(m_designerVerb) == -1)
					verbs.Add(m_designerVerb);

				return verbs;
			}
		}

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			if (component is C1DataSet)
			{
				// bind control when opening a form at design time.
				IDesignerHost designerSvc = base.GetService(typeof(IDesignerHost)) as IDesignerHost;
				// Only a root that is a web Control but not a Page is linked; a Page root or a
				// Windows Forms root leaves ContainerWebControl untouched.
				if (designerSvc != null && !(designerSvc.RootComponent is Page) && designerSvc.RootComponent is System.Web.UI.Control)
				{
					((C1DataSet)component).ContainerWebControl = (System.Web.UI.Control)designerSvc.RootComponent;				
				}
			}
		}

		internal void OnExportVerbClicked(object sender, EventArgs e)
		{
			C1DataSetDesigner.ExportToXml((C1DataSet)base.Component);
		}
		
		// actual implementation
		internal static void ExportToXml(C1DataSet dataSet)
		{
			// The schema definition is refreshed first, so the exported DataSet reflects the
			// current schema.
			DesignTimeHelper.RefreshSchemaDef(dataSet, false);

			SaveFileDialog sd = new SaveFileDialog();
			sd.Filter = "XML files (*.xml)|*.xml|All files|*.*";
			sd.DefaultExt = "xml";
			sd.Title = DesignStrings.SaveSchemaToFileText;
			// Cancelling the dialog returns before any file is created.
			if(sd.ShowDialog() != DialogResult.OK)
				return;

			// A null encoding makes XmlTextWriter write UTF-8; the file is created here, and the
			// finally block closes it even if building or writing the DataSet throws.
			XmlTextWriter xw = new XmlTextWriter(sd.FileName,null);
			try
			{
				xw.Formatting = System.Xml.Formatting.Indented;
				DataSet ds = dataSet.GetExportDataSet(true);
				// WriteSchema puts the inline XSD ahead of the data, so the file can be read back
				// with its schema.
				ds.WriteXml(xw, XmlWriteMode.WriteSchema);
			}
			finally
			{
				xw.Close();
			}
		}
	}

	/// <summary>
	/// Summary description for BaseEnumEditor.
	/// </summary>
	public abstract class BaseEnumEditor : UITypeEditor
	{
		/// <summary>
		/// Set only while EditValue's drop-down is open, so listbox_Click can close it; it is
		/// cleared once DropDownControl returns.
		/// </summary>
		private IWindowsFormsEditorService _service;

		public abstract void FillListBox(ListBox box, ITypeDescriptorContext context);

		protected BaseEnumEditor()
		{
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// The drop-down style is offered only when the grid supplies an instance and a
			// container; otherwise the base style is used.
			if (context != null && context.Instance != null && context.Container != null)
				return UITypeEditorEditStyle.DropDown;
			return base.GetEditStyle(context);
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a container or a provider, the value comes back unchanged and no list is
			// shown.
			if (context == null || context.Container == null || provider == null)
				return value;

			_service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (_service == null)
				return value;

			ListBox box = new ListBox();
			box.Click += new EventHandler(listbox_Click);
			box.BorderStyle = BorderStyle.None;
			FillListBox(box, context);

			// select value if exist
			int index = -1;
			if (value != null)
				index = box.Items.IndexOf((string)value);
			if (index > -1)
				box.SelectedIndex = index;

			// run design mode
			_service.DropDownControl(box);

			// DropDownControl blocks until the list closes, either on a click or when the user
			// leaves it.
			_service = null;

			object o = box.SelectedItem;
			// With no selection the old value is kept. For example, if "Orders" was preselected
			// and the user just closes the list, "Orders" is still the selected item and is
			// returned.
			if (o == null)
				return value;
			return box.Items[box.SelectedIndex];
		}

		private void listbox_Click(object sender, EventArgs e)
		{
			_service.CloseDropDown();
		}
	}

	/// <summary>
	/// UITypeEditor for the "EntityName" property of the C1TableLogic component.
	/// </summary>
	public class EntityNameEditor : BaseEnumEditor
	{
		public EntityNameEditor()
		{
		}

		public override void FillListBox(ListBox box, ITypeDescriptorContext context)
		{
			C1TableLogic tlogic = context.Instance as C1TableLogic;
			if (tlogic == null)
				return;

			// If the schema is not resolved yet but the schema component is a C1SchemaRef,
			// FindSchemaDef is asked to resolve it, and Schema is checked again below.
			if (tlogic.Schema == null && tlogic.SchemaComponent != null && tlogic.SchemaComponent is C1SchemaRef)
			{
				DesignTimeHelper.FindSchemaDef((C1SchemaRef)tlogic.SchemaComponent, true);
			}

			if (tlogic.Schema == null || tlogic.Schema.Schema == null)
				return;

			// insert items from schema object
			ArrayList list = new ArrayList();
			// Every table of the schema is listed, not only the tables used in a diagram.
			foreach (Table table in tlogic.Schema.Schema.Tables)
			{
				list.Add(table.Name);
			}
			list.Sort();

			box.Items.AddRange(list.ToArray());
		}
	}

	public class ViewEntityNameEditor : BaseEnumEditor
	{
		public ViewEntityNameEditor()
		{
		}

		public override void FillListBox(ListBox box, ITypeDescriptorContext context)
		{
			C1DataView dv = context.Instance as C1DataView;
			if (dv == null || dv.DataSet == null)
				return;

			DesignTimeHelper.RefreshSchemaDef(dv.DataSet);
		
			if (dv.DataSet.Schema == null)
				return;

			// Without a diagram the list stays empty, even though a schema exists.
			if (dv.DataSet.Diagram != null)
			{
				// build list of entities used in the given diagram
				ArrayList entities = new ArrayList();
				// The same table can occur several times in the diagram; the Contains check keeps
				// one name each, and entities that are not SimpleTable are dropped.
				DesignTimeHelper.GetOccuringEntities(dv.DataSet.Diagram, entities, null);

				// collect the distinct names of simple tables
				ArrayList list = new ArrayList();
				foreach (Table table in entities)
				{
					if (table is SimpleTable && !list.Contains(table.Name))
						list.Add(table.Name);
				}

				// sort it
				list.Sort();

				// add items to editor
				box.Items.AddRange(list.ToArray());
			}
		}
	}

	/// <summary>
	/// UITypeEditor for the "Diagram" property of the C1DataSet component.
	/// </summary>
	public class DiagramNameEditor : BaseEnumEditor
	{
		public DiagramNameEditor()
		{
		}

		public override void FillListBox(ListBox box, ITypeDescriptorContext context)
		{
			// Two kinds of instance are served: a logic component whose schema resolves, or a
			// C1DataSet given directly or reached through an InternalDataSet property.
			C1DataSetLogic dsLogic = context.Instance as C1DataSetLogic;

			// for Ext
			if (dsLogic != null && 
				dsLogic.Schema == null && dsLogic.SchemaComponent != null &&
				dsLogic.SchemaComponent is C1SchemaRef)
			{
				DesignTimeHelper.FindSchemaDef((C1SchemaRef)dsLogic.SchemaComponent, true);
			}
			
			if(dsLogic != null && dsLogic.Schema != null && dsLogic.Schema.Schema != null) 
			{
				// for Ext
				ArrayList list = new ArrayList();
				foreach (Diagram diag in dsLogic.Schema.Schema.DataSetDefs)
				{
					list.Add(diag.Name);
				}
				list.Sort();
				box.Items.AddRange(list.ToArray());
			}
			else 
			{
				// for Data
				App.Data.C1DataSet ds = context.Instance as App.Data.C1DataSet;
				if (ds == null)
				{
					// Read by reflection, so the instance must expose a public InternalDataSet
					// property; a value that is not a C1DataSet leaves ds null and the list empty.
					PropertyInfo pi = context.Instance.GetType().GetProperty("InternalDataSet");
					object o = pi.GetValue(context.Instance, new object[0]);
					ds = o as C1DataSet;
				}
				if (ds != null)
				{
					DesignTimeHelper.RefreshSchemaDef(ds, false);
					if (ds.Schema != null) 
					{
						ArrayList list = new ArrayList();
						foreach (DataSetDef dsDef in ds.Schema.DataSetDefs)
						{
							list.Add(dsDef.Name);
						}
						list.Sort();
						box.Items.AddRange(list.ToArray());
					}
				}
			}
		}
	}

	/// <summary>
	/// UITypeEditor for the "EntityName" property of the C1DataSource component.
	/// </summary>
	public class DiagramEntityNameEditor : BaseEnumEditor
	{
		public DiagramEntityNameEditor()
		{
		}

		public override void FillListBox(ListBox box, ITypeDescriptorContext context)
		{
			C1DataTableSource dts = context.Instance as C1DataTableSource;
			// Names come from the table views of the data set's current diagram; without a DataSet
			// nothing is added, and without a diagram the list is empty.
			C1DataSet ds = dts.DataSet;

			if (ds != null)
			{
				DesignTimeHelper.RefreshSchemaDef(ds);

				ArrayList list = new ArrayList();

				if (ds.Diagram != null)
				{
					foreach (TableView tableView in ds.Diagram.TableViews)
					{
						list.Add(tableView.Name);
					}
				}
				list.Sort();
				box.Items.AddRange(list.ToArray());
			}
		}
	}

	/// <summary>
	/// UITypeEditor for the "DiagramEntityName" property of the /// C1DataView component.
	///	</summary>
	public class ViewDiagramEntityNameEditor : BaseEnumEditor
	{
		public ViewDiagramEntityNameEditor()
		{
		}

		public override void FillListBox(ListBox box, ITypeDescriptorContext context)
		{
			C1DataView dv = context.Instance as C1DataView;
			if (dv == null || dv.DataSet == null)
				return;

			DesignTimeHelper.RefreshSchemaDef(dv.DataSet);

			if (dv.DataSet.Schema == null)
				return;

			if (dv.DataSet.Diagram != null)
			{
				ArrayList list = new ArrayList();
				foreach (TableView tableView in dv.DataSet.Diagram.TableViews)
				{
					list.Add(tableView.Name);
				}
				list.Sort();
				box.Items.AddRange(list.ToArray());
			}
		}
	}

	public class SchemaNameEditor : BaseEnumEditor
	{
		public SchemaNameEditor()
		{
		}

		public override void FillListBox(ListBox box, ITypeDescriptorContext context)
		{
			// The edited instance must be an IComponent; an unsited component yields an empty
			// list.
			ISite site = ((IComponent)context.Instance).Site;
			if (site == null)
				return;

			// get designer host
			IDesignerEventService des = site.GetService(typeof(IDesignerEventService)) as IDesignerEventService;
			if (des == null)
				return;

			ArrayList list = new ArrayList();
			// Scans every designer host known to the event service, so schema components on other
			// open forms are listed too, each by its site name; unsited ones are skipped.
			foreach(IDesignerHost host in des.Designers)
				if (host.Container != null)
					for (int i = 0; i < host.Container.Components.Count; i++)
						if (host.Container.Components[i] is C1SchemaDef)
						{
							C1SchemaDef schd = (C1SchemaDef)host.Container.Components[i];
							if (schd.Site != null)
								list.Add(schd.Site.Name);
						}
			list.Sort();
			box.Items.AddRange(list.ToArray());
		}
	}
}
