using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing.Design;
using System.Reflection;
using System.Threading;
using System.Windows.Forms.Design;
using C1.Data;
using C1.Data.Design;
using C1.Data.Express;
using C1.Data.Express.InternalImpl;
using C1.Data.SchemaObjects;
using Interop.Msdasc;
using App.Data;


namespace C1.Data.Express.Designers
{
	internal class RedirectedDescriptorContext : ITypeDescriptorContext, IServiceProvider
	{
		private ITypeDescriptorContext originalContext;
		private IComponent redirectComponent;
		private PropertyDescriptor propertyDescriptor;
		/// <summary>
		/// Find is called with ignoreCase set to true, so the property name matches regardless of
		/// case. A property that is not found leaves PropertyDescriptor null.
		/// </summary>
		internal RedirectedDescriptorContext(ITypeDescriptorContext origCtxt, IComponent redirectComp, string propName)
		{
			this.originalContext = origCtxt;
			this.redirectComponent = redirectComp;
			this.propertyDescriptor = TypeDescriptor.GetProperties(this.redirectComponent).Find(propName, true);
		}
		IContainer ITypeDescriptorContext.Container
		{
			get
			{
				return this.originalContext.Container;
			}
		}
		object ITypeDescriptorContext.Instance
		{
			get
			{
				return this.redirectComponent;
			}
		}
		PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor
		{
			get
			{
				return this.propertyDescriptor;
			}
		}
		void ITypeDescriptorContext.OnComponentChanged()
		{
			this.originalContext.OnComponentChanged();
		}
		bool ITypeDescriptorContext.OnComponentChanging()
		{
			return this.originalContext.OnComponentChanging();
		}
		object IServiceProvider.GetService(Type serviceType)
		{
			return ((IServiceProvider)this.originalContext).GetService(serviceType);
		}
	}
	/// <summary>
	/// C1ExpressConnectionStringEditor
	/// </summary>
	public class C1ExpressConnectionStringEditor : C1ExpressDropDownEditor
	{
		private C1.Data.Express.C1ExpressConnection connection;
		private System.Windows.Forms.Design.IUIService uiService;
		private bool isEditing;
		private bool isVisualStudioHost;
		private bool hostChecked;
		private void CheckDesignHost()
		{
			if (this.hostChecked)
			{
				return;
			}
			// The host is detected by scanning the assemblies loaded in the current AppDomain for
			// EnvDTE, compared case-insensitively. The result is cached through hostChecked, so
			// the scan runs at most once per editor instance.
			Assembly[] array = Thread.GetDomain().GetAssemblies();
			Assembly assembly = null;
			for (int i = 0; i < array.Length; i++)
			{
				string name = array[i].GetName().Name;
				if (string.Compare(name, "EnvDTE", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				{
					assembly = array[i];
					break;
				}
			}
			if (null != assembly)
			{
				this.isVisualStudioHost = true;
			}
			this.hostChecked = true;
		}
		/// <summary>
		/// Opens a ui type editor
		/// </summary>
		/// <param name="context">An System.ComponentModel.ITypeDescriptorContext that can be used to
		/// gain additional context information.</param>
		/// <param name="provider">An System.IServiceProvider that this editor can use
		/// to obtain services.</param>
		/// <param name="value">The value to be edited.</param>
		/// <returns>The new value of the object. If the value of the object has not
		/// changed, this should return the same object it was passed.</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// A second call that arrives while the Data Links dialog is still open returns the
			// incoming value untouched, so two instances of the dialog never run at once.
			if (this.isEditing)
			{
				return value;
			}
			this.CheckDesignHost();
			object instance = context.Instance;
			C1.Data.Express.C1ExpressConnection c1ExpressConnection = instance as C1.Data.Express.C1ExpressConnection;
			C1.Data.Express.C1ExpressTable c1ExpressTable = instance as C1.Data.Express.C1ExpressTable;
			if (c1ExpressConnection == null)
			{
				if (c1ExpressTable == null)
				{
					// The type is matched by name through reflection, so this assembly needs no
					// reference to the web connection type.
					if (instance.GetType().Name == "C1WebExpressConnection")
					{
						// The web connection wraps an express connection exposed through its
						// InternalExpressConnection property, and that inner connection is the one
						// that gets edited.
						c1ExpressConnection = (instance.GetType().GetProperty("InternalExpressConnection").GetValue(instance, new object[0]) as C1.Data.Express.C1ExpressConnection);
					}
				}
				else
				{
					if (c1ExpressTable.ConnectionComponent != null)
					{
						// A table that uses a separate connection component returns without
						// showing an editor, because its connection string is edited on that
						// component.
						return value;
					}
					c1ExpressConnection = c1ExpressTable.ExpressConnection;
				}
			}
			if (!this.EditValueCanStart(context, provider))
			{
				return value;
			}
			this.connection = c1ExpressConnection;
			this.uiService = (System.Windows.Forms.Design.IUIService)provider.GetService(typeof(System.Windows.Forms.Design.IUIService));
			if (c1ExpressConnection.ConnectionType == C1.Data.SchemaObjects.ConnectionTypeEnum.BorlandDataProvider)
			{
				Hashtable connections = BdpServices.GetConnections("");
				IDictionaryEnumerator enumerator = connections.GetEnumerator();
				base.FillListControl();
				string text = value.ToString();
				while (enumerator.MoveNext())
				{
					object value2 = enumerator.Value;
					string connStrProperty = BdpServices.GetConnStrProperty(value2, "ConnectionString");
					string stringValue = (string)enumerator.Key;
					// When a stored connection string matches the current value, its display name
					// becomes the text preselected in the list.
					if ((string)value == connStrProperty)
					{
						text = stringValue;
					}
					this.AddItem(connStrProperty, stringValue);
				}
				// The entry with a null value is the custom item. Selecting it reaches
				// OnSelectItem with a null selection, which opens the connection editor form.
				this.AddItem(null, C1.Data.Design.DesignStrings.CustomItemText);
				return this.UpdateValue(value, text);
			}
			IComponent ownerComponent = C1ExpressDesignTimeHelper.OwnDBConnection(c1ExpressConnection);
			// The context is redirected so that the host's own editor sees the owning connection
			// component and its connection string property, while change notifications and
			// services still flow through the original context.
			RedirectedDescriptorContext origCtxt = new RedirectedDescriptorContext(context, ownerComponent, C1.Data.Design.DesignStrings.ConnectionStringProperty);
			PropertyInfo property = ownerComponent.GetType().GetProperty(C1.Data.Design.DesignStrings.ConnectionStringProperty);
			if (null != property)
			{
				// The editor declared on the owner's property is borrowed only when the EnvDTE
				// assembly is loaded. Other hosts fall through to the dropdown list with an edit
				// item.
				if (this.isVisualStudioHost)
				{
					object[] customAttributes = property.GetCustomAttributes(typeof(EditorAttribute), true);
					if (customAttributes != null && customAttributes.Length > 0)
					{
						EditorAttribute editorAttribute = customAttributes[0] as EditorAttribute;
						if (null != editorAttribute)
						{
							UITypeEditor uITypeEditor = null;
							// Type.GetType is called with throwOnError set to false, so an editor
							// type that cannot be resolved yields null.
							Type editorType = Type.GetType(editorAttribute.EditorTypeName, false);
							uITypeEditor = (null != editorType) ? (Activator.CreateInstance(editorType) as UITypeEditor) : null;
							if (null != uITypeEditor)
							{
								return uITypeEditor.EditValue(origCtxt, provider, value);
							}
						}
					}
				}
			}
			base.FillListControl();
			this.AddItem(null, C1.Data.Design.DesignStrings.EditConnectionItemText);
			return this.UpdateValue(value);
		}
		/// <summary>
		/// need to override OnSelectItem
		/// The OnSelectItem function will be called when the user select a new item in the editor's dropdown list.
		/// You can take this function to see what the the user is selecting.
		/// </summary>
		/// <param name="selection">The selection is the object that stands for the expression.Normaly it'll be a string object</param>
		/// <param name="value">The value is the raw value of the expression property, if any.</param>
		protected internal override void OnSelectItem(object selection, ref object value)
		{
			if (this.connection.ConnectionType == C1.Data.SchemaObjects.ConnectionTypeEnum.BorlandDataProvider)
			{
				if (null == selection)
				{
					BdpConnectionEditorForm bdpConnectionEditorForm = new BdpConnectionEditorForm();
					bdpConnectionEditorForm.ConnectionString = (string)this.OriginalValue;
					if (this.uiService.ShowDialog(bdpConnectionEditorForm) == System.Windows.Forms.DialogResult.OK)
					{
						value = bdpConnectionEditorForm.ConnectionString;
						return;
					}
					value = this.OriginalValue;
					return;
				}
			}
			else
			{
				if (null == selection)
				{
					if (this.isEditing)
					{
						this.uiService.ShowMessage(C1.Data.Design.DesignStrings.DataLinkAlreadyRunningMessage, C1.Data.Design.DesignStrings.ProductName, System.Windows.Forms.MessageBoxButtons.OK);
						return;
					}
					object adoConnection = null;
					IDataSourceLocator dataSourceLocator = new DataLinksClass() as IDataSourceLocator;
					try
					{
						this.isEditing = true;
						adoConnection = new ADODB.ConnectionClass();
						IConnection connection = (IConnection)adoConnection;
						string text = (string)this.OriginalValue;
						C1.Data.SchemaObjects.ConnectionTypeEnum connectionType = this.connection.ConnectionType;
						if (text.Length != 0)
						{
							// An existing string is prepared for the dialog according to the
							// connection type before the prompt opens.
							connection.ConnectionString = C1.Data.SchemaObjects.Connection.InitConnectionStringBeforeEditing(text, this.connection.ConnectionType);
						}
						else
						{
							// With an empty string, the dialog is seeded with a provider chosen by
							// connection type: Oracle and MSOracle share one provider, SqlServer
							// has its own, and every other type falls back to Jet.
							if (connectionType == C1.Data.SchemaObjects.ConnectionTypeEnum.Oracle || connectionType == C1.Data.SchemaObjects.ConnectionTypeEnum.MSOracle)
							{
								connection.ConnectionString = CommonConst.strOracleProvider;
							}
							else
							{
								if (connectionType == C1.Data.SchemaObjects.ConnectionTypeEnum.SqlServer)
								{
									connection.ConnectionString = CommonConst.strSqlServerProvider;
								}
								else
								{
									connection.ConnectionString = CommonConst.strJetProvider;
								}
							}
						}
						try
						{
							dataSourceLocator.PromptEdit(ref adoConnection);
						}
						catch
						{
							connection.ConnectionString = "";
							dataSourceLocator.PromptEdit(ref adoConnection);
						}
						// The filtered result is assigned only when the connection string is not
						// null. Otherwise the incoming value is kept.
						if (null != connection.ConnectionString)
						{
							value = C1.Data.SchemaObjects.Connection.FilterConnectionString(connection.ConnectionString, this.connection.ConnectionType);
						}
					}
					finally
					{
						// The flag is cleared in finally, so a failure inside the Data Links
						// dialog does not leave the editor stuck in the "already running" state.
						this.isEditing = false;
					}
					return;
				}
			}
			base.OnSelectItem(selection, ref value);
		}
	}
	/// <summary>
	/// C1ExpressConnectionTypeEditor
	/// </summary>
	public class C1ExpressConnectionTypeEditor : C1ExpressDropDownEditor
	{
		/// <summary>
		/// Opens a ui type editor
		/// </summary>
		/// <param name="context">An System.ComponentModel.ITypeDescriptorContext that can be used to
		/// gain additional context information.</param>
		/// <param name="provider">An System.IServiceProvider that this editor can use
		/// to obtain services.</param>
		/// <param name="value">The value to be edited.</param>
		/// <returns>The new value of the object. If the value of the object has not
		/// changed, this should return the same object it was passed.</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (!this.EditValueCanStart(context, provider))
			{
				return value;
			}
			this.FillListControl();
			return this.UpdateValue(value);
		}
		/// <summary>
		/// Fill the ListBox content
		/// </summary>
		protected internal override void FillListControl()
		{
			base.FillListControl();
			string[] names = Enum.GetNames(typeof(C1.Data.SchemaObjects.ConnectionTypeEnum));
			IList values = Enum.GetValues(typeof(C1.Data.SchemaObjects.ConnectionTypeEnum));
			for (int i = 0; i < names.Length; i++)
			{
				this.AddItem(values[i], names[i]);
			}
		}
	}
	internal class ExpressDesignActions
	{
		internal static void EditFields(C1.Data.Express.C1ExpressTable expressTable, ISite site)
		{
			if (null == site)
			{
				site = expressTable.Site;
			}
			IComponentChangeService componentChangeService = site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			string schemaAsString = C1ExpressDesignTimeHelper.SaveExpressSchemaToString(C1ExpressDesignTimeHelper.Schema(expressTable));
			FieldsEditorForm fieldsEditorForm = new FieldsEditorForm();
			fieldsEditorForm.Table = expressTable;
			if (fieldsEditorForm.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
			{
				// A cancelled dialog restores the schema from the string saved before the form
				// opened, which undoes every edit the form made to the shared schema.
				C1ExpressDesignTimeHelper.AttachToSchema(expressTable.ExpressConnection, C1ExpressDesignTimeHelper.LoadSchemaFromString(expressTable.ExpressConnection, schemaAsString));
				return;
			}
			// Raising OnComponentChanged only on OK marks the designer dirty so that the changes
			// are serialized. A cancelled dialog raises nothing.
			componentChangeService.OnComponentChanged(expressTable, null, null, null);
		}
		internal static void EditTableDesigner(C1.Data.Express.C1ExpressTable expressTable, ref object displayValue)
		{
			IComponentChangeService componentChangeService = expressTable.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			// This snapshot is taken before any fields are cleared or a composite table is
			// created, so Cancel can restore the exact prior state.
			string schemaAsString = C1ExpressDesignTimeHelper.SaveExpressSchemaToString(C1ExpressDesignTimeHelper.Schema(expressTable));
			CompositeTable compositeTable = null;
			// The names are captured up front because a cancelled designer must put both of them
			// back through ResetTableNameTo.
			string schemaTableName = expressTable.SchemaTableName;
			string tableName = expressTable.TableName;
			if (C1ExpressDesignTimeHelper.IsComposite(expressTable))
			{
				compositeTable = (CompositeTable)C1ExpressDesignTimeHelper.Schema(expressTable).Tables[expressTable.SchemaTableName];
			}
			SchemaImporter schemaImporter = new SchemaImporter(C1ExpressDesignTimeHelper.Schema(expressTable), expressTable.ConnectionType);
			// A Custom connection opens with the provider its schema connection names.
			schemaImporter.Connection = C1ExpressDesignTimeHelper.Schema(expressTable).Connections[0];
			string text = "";
			try
			{
				schemaImporter.Open(C1ExpressDesignTimeHelper.InternalConnectionString(expressTable));
			}
			catch (Exception ex)
			{
				text = ex.Message;
			}
			TableDesignerForm tableDesignerForm = new TableDesignerForm();
			tableDesignerForm.Importer = schemaImporter;
			tableDesignerForm.ConnectionError = text;
			if (null == compositeTable)
			{
				// A table that is not composite has its fields dropped and is switched to a new
				// composite table before the designer opens. If the dialog is cancelled, the saved
				// names and schema reverse this.
				expressTable.Fields.Clear();
				compositeTable = new CompositeTable(C1ExpressDesignTimeHelper.Schema(expressTable));
				// The composite table gets a name that is unique within the schema's tables, built
				// from the composite marker with an underscore separator.
				compositeTable.Name = C1.Data.SchemaObjects.Schema.GetUniqueName(C1ExpressDesignTimeHelper.Schema(expressTable).Tables, C1.Data.Design.DesignStrings.CompositeMarkerName + "_", C1.Data.Design.DesignStrings.CompositeMarkerName);
				C1ExpressDesignTimeHelper.SetCompositeTable(expressTable, compositeTable);
			}
			tableDesignerForm.ExpressTable = expressTable;
			tableDesignerForm.Table = compositeTable;
			System.Windows.Forms.DialogResult dialogResult = tableDesignerForm.ShowDialog();
			if (dialogResult == System.Windows.Forms.DialogResult.OK)
			{
				displayValue = C1.Data.Design.DesignStrings.CompositeItemText;
				componentChangeService.OnComponentChanged(expressTable, null, null, null);
				C1ExpressDesignTimeHelper.RefreshExpressFields(expressTable);
			}
			else
			{
				C1ExpressDesignTimeHelper.ResetTableNameTo(expressTable, schemaTableName, tableName);
				C1ExpressDesignTimeHelper.AttachToSchema(expressTable.ExpressConnection, C1ExpressDesignTimeHelper.LoadSchemaFromString(expressTable.ExpressConnection, schemaAsString));
			}
			// This runs after both OK and Cancel, so schema elements that are left unreferenced
			// are always pruned.
			C1ExpressServices.RemoveUnusedSchemaElements(expressTable.ExpressConnection);
		}
		internal static void EditRelations(C1.Data.Express.C1ExpressConnection connection)
		{
			IComponentChangeService componentChangeService = connection.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			string schemaAsString = C1ExpressDesignTimeHelper.SaveExpressSchemaToString(C1ExpressDesignTimeHelper.Schema(connection));
			RelationDesignerForm relationDesignerForm = new RelationDesignerForm();
			relationDesignerForm.Connection = connection;
			System.Windows.Forms.DialogResult dialogResult = relationDesignerForm.ShowDialog();
			if (dialogResult == System.Windows.Forms.DialogResult.Cancel)
			{
				C1ExpressDesignTimeHelper.AttachToSchema(connection, C1ExpressDesignTimeHelper.LoadSchemaFromString(connection, schemaAsString));
			}
			else
			{
				componentChangeService.OnComponentChanged(connection, null, null, null);
			}
			// Unused elements are pruned whichever way the dialog closes.
			C1ExpressServices.RemoveUnusedSchemaElements(connection);
		}
		internal static void ConfirmRefreshConnectionTables(C1.Data.Express.C1ExpressConnection connection)
		{
			ExpressDesignActions.RefreshConnectionTables(connection, false);
		}
		internal static void RefreshConnectionTables(C1.Data.Express.C1ExpressConnection connection, bool skipConfirmation)
		{
			foreach (C1.Data.Express.C1ExpressTable c1ExpressTable in connection.ExpressTables)
			{
				ExpressDesignActions.RefreshTable(c1ExpressTable, skipConfirmation);
			}
		}
		internal static void ConfirmRefreshTable(C1.Data.Express.C1ExpressTable expressTable)
		{
			ExpressDesignActions.RefreshTable(expressTable, false);
		}
		internal static void RefreshTable(C1.Data.Express.C1ExpressTable expressTable, bool skipConfirmation)
		{
			if (!skipConfirmation)
			{
				if (System.Windows.Forms.MessageBox.Show(C1.Data.Design.DesignStrings.DeleteFieldsConfirmA, C1.Data.Design.DesignStrings.ProductName, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.No)
				{
					return;
				}
			}
			// A table that maps nothing has no table view yet.
			TableView view = expressTable.TableView;
			C1.Data.SchemaObjects.Table table = null == view ? null : view.Table;
			if (null == table)
			{
				System.Windows.Forms.MessageBox.Show(C1.Data.Design.DesignStrings.InvalidTableNameMessage, C1.Data.Design.DesignStrings.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				return;
			}
			// Fields can only be retrieved when there is either a connection component or a
			// non-empty connection string.
			if (null == expressTable.ConnectionComponent && expressTable.ConnectionString.Length == 0)
			{
				System.Windows.Forms.MessageBox.Show(C1.Data.Design.DesignStrings.RetrieveFieldsFailedMessage, C1.Data.Design.DesignStrings.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				return;
			}
			if (C1ExpressDesignTimeHelper.IsSqlBased(expressTable))
			{
				C1ExpressServices.RefreshSqlTable(expressTable, null, true);
				C1ExpressServices.RetrieveFields(expressTable);
				C1ExpressDesignTimeHelper.RefreshExpressFields(expressTable);
			}
			else
			{
				C1.Data.Design.SchemaImporter schemaImporter = new C1.Data.Design.SchemaImporter(C1ExpressDesignTimeHelper.Schema(expressTable), expressTable.ConnectionType);
				schemaImporter.Open(C1ExpressDesignTimeHelper.InternalConnectionString(expressTable));
				if (!C1ExpressDesignTimeHelper.IsComposite(expressTable))
				{
					// A simple table is replaced by the refreshed table, and the fields are then
					// retrieved from it.
					table = C1ExpressServices.RefreshSimpleTable(C1ExpressDesignTimeHelper.Schema(expressTable), schemaImporter, expressTable.SchemaTableName);
				}
				else
				{
					CompositeTable compositeTable = table as CompositeTable;
					// Composite fields are rebuilt from scratch: every non-hidden field of each
					// refreshed view is added once.
					compositeTable.Fields.Clear();
					for (int i = 0; i < compositeTable.CompositeTableDef.TableViews.Count; i++)
					{
						TableView tableView = compositeTable.CompositeTableDef.TableViews[i];
						// A view whose underlying table cannot be refreshed (a null result)
						// contributes no fields.
						DbTable dbTable = C1ExpressServices.RefreshSimpleTable(compositeTable.Schema, schemaImporter, tableView.Table.Name);
						if (null != dbTable)
						{
							for (int j = 0; j < tableView.Fields.Count; j++)
							{
								if (!C1DataSchemaManager.IsHiddenRelatedField(tableView.Fields[j]))
								{
									bool alreadyMapped = false;
									// The search compares references, so a view field that is
									// already mapped never gets a second composite field.
									for (int k = 0; k < compositeTable.Fields.Count; k++)
									{
										CompositeTableField compositeTableField = compositeTable.Fields[k] as CompositeTableField;
										if (object.ReferenceEquals(compositeTableField.TableViewField, tableView.Fields[j]))
										{
											alreadyMapped = true;
											break;
										}
									}
									if (!alreadyMapped)
									{
										CompositeTableField compositeTableField = new CompositeTableField(compositeTable);
										// The new field gets a name that is unique within the
										// composite's fields, derived from the view field name
										// with an underscore separator.
										compositeTableField.Name = C1.Data.SchemaObjects.Schema.GetUniqueName(compositeTable.Fields, tableView.Fields[j].Name + "_", tableView.Fields[j].Name);
										compositeTableField.TableViewField = tableView.Fields[j];
									}
								}
							}
						}
					}
				}
			}
			C1ExpressServices.RetrieveFields(expressTable);
			C1ExpressDesignTimeHelper.RefreshExpressFields(expressTable);
		}
	}
	/// <summary>
	/// ListPair is a class used to maintain linked pair of value and string information.
	/// Its been used in ComboBox mainly where it maintains the representation of the ConnectionType
	/// and the string(eg for ConnectionType it stores Jet).
	/// It return the string on ToString call.
	/// </summary>
	public class ListPair
	{
		// store values
		private object itemValue;
		/// <summary>
		/// The text defaults to empty, so ToString never returns null unless null is passed in.
		/// </summary>
		private string itemText = "";

		/// <summary>
		/// Constructor takes the Value and the Text values and associate each other.
		/// </summary>
		/// <param name="value">value object</param>
		/// <param name="strVal">extra string representation</param>
		public ListPair(object value, string strVal)
		{
			itemValue = value;
			itemText = strVal;
		}

		/// <summary>
		/// Used to display the value of an item of this types isntaces in places such as a combobox.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return itemText;
		}

		/// <summary>
		/// Read only property
		/// </summary>
		public object Value { get { return itemValue; } }
		/// <summary>
		/// Read only property
		/// </summary>
		public string StringValue { get { return itemText; } }
	}
}
namespace C1.Data.Express.Designers
{
	/// <summary>
	/// C1ExpressFieldCollectionEditor
	/// </summary>
	public class C1ExpressFieldCollectionEditor : CollectionEditor
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public C1ExpressFieldCollectionEditor(Type type) : base(type)
		{
		}
		/// <summary>
		///  edit and change the value of the object or collection
		/// </summary>
		/// <param name="context">An System.ComponentModel.ITypeDescriptorContext that can be used to
		/// gain additional context information.</param>
		/// <param name="provider">An System.IServiceProvider that this editor can use
		/// to obtain services.</param>
		/// <param name="value">The value to be edited.</param>
		/// <returns>The new value of the object. If the value of the object has not
		/// changed, this should return the same object it was passed.</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			System.ComponentModel.ISite site = null;
			C1.Data.Express.C1ExpressTable c1ExpressTable = context.Instance as C1.Data.Express.C1ExpressTable;
			if (c1ExpressTable == null)
			{
				// A wrapper type is resolved through its InternalExpressTable property, and its
				// own Site is used for change notification.
				PropertyInfo property = context.Instance.GetType().GetProperty("InternalExpressTable");
				if (property != null)
				{
					c1ExpressTable = (property.GetValue(context.Instance, new object[0]) as C1.Data.Express.C1ExpressTable);
					site = (System.ComponentModel.ISite)context.Instance.GetType().GetProperty("Site").GetValue(context.Instance, new object[0]);
				}
			}
			else
			{
				site = c1ExpressTable.Site;
			}
			if (null != c1ExpressTable)
			{
				ExpressDesignActions.EditFields(c1ExpressTable, site);
				// The same collection instance is returned after editing. Any value that is not a
				// table returns null.
				return c1ExpressTable.Fields;
			}
			return null;
		}
	}
}
namespace C1.Data.Express.Designers
{
	/// <summary>
	/// C1ExpressFieldTypeEditorBase
	/// </summary>
	public abstract class C1ExpressFieldTypeEditorBase : C1ExpressDropDownEditor
	{
		/// <summary>
		/// Constructor
		/// </summary>
		protected C1ExpressFieldTypeEditorBase()
		{
		}
		/// <summary>
		/// abstrct Types
		/// </summary>
		protected abstract C1.Data.SchemaObjects.FieldTypes Types
		{
			get;
		}
		/// <summary>
		/// Fill the ListBox content
		/// </summary>
		protected internal override void FillListControl()
		{
			base.FillListControl();
			for (int i = 0; i < this.Types.Count; i++)
			{
				this.AddItem(this.Types.GetTypeNameAt(i));
			}
		}
		/// <summary>
		/// Opens a ui type editor
		/// </summary>
		/// <param name="context">An System.ComponentModel.ITypeDescriptorContext that can be used to
		/// gain additional context information.</param>
		/// <param name="provider">An System.IServiceProvider that this editor can use
		/// to obtain services.</param>
		/// <param name="value">The value to be edited.</param>
		/// <returns>The new value of the object. If the value of the object has not
		/// changed, this should return the same object it was passed.</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (!this.EditValueCanStart(context, provider))
			{
				return value;
			}
			// Fields bound to a database table keep their type, so the dropdown is shown only for
			// fields whose DbTableName is empty.
			if (((C1.Data.Express.C1ExpressField)context.Instance).DbTableName.Length != 0)
			{
				return value;
			}
			this.FillListControl();
			return this.UpdateValue(value);
		}
	}
	/// <summary>
	/// C1ExpressFieldTypeEditor
	/// </summary>
	public class C1ExpressFieldTypeEditor : C1ExpressFieldTypeEditorBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public C1ExpressFieldTypeEditor()
		{
		}
		/// <summary>
		/// Gets FieldTypes
		/// </summary>
		protected override C1.Data.SchemaObjects.FieldTypes Types
		{
			get
			{
				// This editor lists the .NET field types.
				return C1.Data.SchemaObjects.FieldTypes.DotNetFieldTypes;
			}
		}
	}
}
