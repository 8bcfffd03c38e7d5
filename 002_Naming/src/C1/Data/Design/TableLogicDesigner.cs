/*
 * Designs the data adapter behind a C1TableLogic or C1ExpressTable. ConfigureAdapter creates an
 * adapter of the connection's provider type, wires a select command and a connection, runs the
 * adapter's own configure verb, and copies any resulting command changes back into the schema
 * table. The helper also listens to component change events. On changes it mirrors edits of the
 * adapter's SelectCommand text or type into the schema table. On a pending change it refuses such
 * edits for a table logic while its schema designer reports an active channel.
 * C1TableLogicDesigner creates the helper in Initialize, exposes ConfigureAdapter as a verb, and
 * detaches the helper in Dispose.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Globalization;
using ADODB;
using Microsoft.Win32;
using System.Reflection;
using C1.Data.Express;
using C1.Data.SchemaObjects;
using C1.Data;
using App.Data;

namespace C1.Data.Design
{
	/// <summary>
	/// Creates and configures the data adapter of a C1TableLogic or C1ExpressTable
	/// and keeps its select command in sync with the schema.
	/// </summary>
	internal class TableAdapterDesignHelper
	{
		private IComponent m_component;
		private ComponentDesigner m_designer;
		/// <summary>
		/// May be null, in which case no change events are tracked and the command is not kept in
		/// sync.
		/// </summary>
		private IComponentChangeService m_changeService;

		internal TableAdapterDesignHelper(IComponent component, ComponentDesigner designer)
		{
			m_component = component;
			m_designer = designer;
			// The component must already be sited when the helper is constructed.
			m_changeService = (IComponentChangeService)m_component.Site.GetService(typeof(IComponentChangeService));
			if (m_changeService != null)
			{
				m_changeService.ComponentChanging += new ComponentChangingEventHandler(OnComponentChanging);
				m_changeService.ComponentChanged += new ComponentChangedEventHandler(OnComponentChanged);
			}
		}

		/// <summary>
		/// Removing the handlers stops the change service from calling into this helper after its
		/// designer is gone; the new delegates compare equal to the ones added because they share
		/// target and method.
		/// </summary>
		internal void Detach()
		{
			if (m_changeService != null)
			{
				m_changeService.ComponentChanging -= new ComponentChangingEventHandler(OnComponentChanging);
				m_changeService.ComponentChanged -= new ComponentChangedEventHandler(OnComponentChanged);
			}
		}

		internal void ConfigureAdapter()
		{
			IDbDataAdapter adapter = DataAdapter;
			// The prompt appears only when an existing adapter is a sited Component; any answer
			// but Yes, which is not the default button, leaves that adapter in place.
			if (adapter != null && adapter is Component && ((Component)adapter).Site != null &&
				MessageBox.Show(DesignStrings.AdapterExistsPrompt, PromptCaption, MessageBoxButtons.YesNo,
					MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
			{
				return;
			}

			DbTable table = SchemaTable;
			// Only tables whose data mode is SqlBased can carry an adapter; the message differs
			// for the two component kinds.
			if (table == null || table.DataMode != DataModeEnum.SqlBased)
			{
				if (m_component is C1TableLogic)
					throw new C1DataException(DesignStrings.C1TableLogicAdapterNotice);
				throw new C1DataException(DesignStrings.C1ExpressAdapterNotice);
			}

			IDesignerHost host = m_component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;

			// create the adapter of the connection's type
			Type adapterType = typeof(System.Data.OleDb.OleDbDataAdapter);
			// OleDb is the starting type; a table with a connection uses its DataAdapterType
			// instead, and a null type stops with an error naming the connection type.
			if (table != null && table.Connection != null)
			{
				adapterType = table.Connection.DataAdapterType;
				if (adapterType == null)
					throw new C1DataException(DesignStrings.AdapterTypeNotFoundMessage + table.Connection.ConnectionTypeName);
			}
			adapter = (IDbDataAdapter)host.CreateComponent(adapterType);

			if (table != null && table.Connection != null)
			{
				string commandText = table.SelectCommandText;
				CommandType commandType = table.SelectCommandType == CommandTypeEnum.StoredProcedure ?
					CommandType.StoredProcedure : CommandType.Text;
				// With empty command text, no command or connection is created, and the adapter
				// goes to its wizard bare.
				if (commandText.Length != 0)
				{
					if (adapter.SelectCommand == null)
					{
						adapter.SelectCommand = (IDbCommand)host.CreateComponent(table.Connection.CommandCompType);

						// hide the command in the component tray
						PropertyDescriptorCollection props = TypeDescriptor.GetProperties(adapter.SelectCommand);
						// Looked up by name, so command types without CommandDesignTimeVisible
						// simply stay visible.
						PropertyDescriptor prop = props.Find("CommandDesignTimeVisible", true);
						if (prop != null)
							prop.SetValue(adapter.SelectCommand, false);

						// give the command a unique name
						NameGenerator generator = new NameGenerator();
						// OnNameResolve receives m_component as user data and accepts a candidate
						// name when no component in the container has it, or when the component
						// holding it is m_component itself.
						generator.NameResolve += new NameResolveHandler(OnNameResolve);
						string name = table.Connection.NewSelectCommandName;
						ArrayList names = new ArrayList();
						names.Add(name);
						name = generator.MakeUniqueName(name, true, names, m_component);
						generator.NameResolve -= new NameResolveHandler(OnNameResolve);
						// A failed rename is ignored, and the command keeps the name the host gave
						// it.
						try
						{
							((IComponent)adapter.SelectCommand).Site.Name = name;
						}
						catch
						{
						}
					}

					// reuse a connection with the same connection string if there is one
					IDbConnection connection = null;
					Type connectionType = table.Connection.ConnectionCompType;
					// Only a component of exactly the connection's type with an identical
					// connection string is reused, and the first match wins; otherwise a new
					// connection component is created.
					foreach (IComponent comp in m_component.Site.Container.Components)
					{
						if (comp.GetType() == connectionType)
						{
							IDbConnection existing = comp as IDbConnection;
							if (existing.ConnectionString == table.Connection.ConnectionString)
							{
								connection = existing;
								break;
							}
						}
					}
					if (connection == null)
						connection = (IDbConnection)host.CreateComponent(connectionType);
					connection.ConnectionString = table.Connection.ConnectionString;

					adapter.SelectCommand.CommandType = commandType;
					adapter.SelectCommand.CommandText = commandText;
					adapter.SelectCommand.Connection = connection;
				}
			}

			if (m_component is C1TableLogic)
				((C1TableLogic)m_component).DataAdapter = adapter;
			else
				((C1ExpressTable)m_component).DataAdapter = adapter;

			// run the adapter's own configuration wizard
			IDesigner adapterDesigner = host.GetDesigner((IComponent)adapter);
			foreach (DesignerVerb verb in adapterDesigner.Verbs)
			{
				// The verb is matched by a case-insensitive prefix of its text, and only the first
				// match runs; if none matches, no wizard is shown.
				if (verb.Text.ToUpper(CultureInfo.InvariantCulture).StartsWith("CONFIGURE DATA ADAPTER"))
				{
					verb.Invoke();
					break;
				}
			}

			// take over changes made in the wizard
			if (table != null && adapter.SelectCommand != null)
			{
				bool isProcedure = adapter.SelectCommand.CommandType == CommandType.StoredProcedure;
				// For example, if the wizard changes "SELECT * FROM A" to "SELECT Id FROM A", the
				// table takes the new text and the schema XML is flagged dirty.
				if (isProcedure != (table.SelectCommandType == CommandTypeEnum.StoredProcedure) ||
					adapter.SelectCommand.CommandText != table.SelectCommandText)
				{
					table.SelectCommandType = isProcedure ? CommandTypeEnum.StoredProcedure : CommandTypeEnum.Text;
					table.SelectCommandText = adapter.SelectCommand.CommandText;
					if (SchemaDef != null)
						SchemaDef.DirtySchemaXml = true;
				}
			}

			if (m_component is C1TableLogic)
			{
				// A table logic refreshes the mappings for its whole schema definition, while an
				// express table refreshes only its own adapter against its table.
				if (SchemaDef != null)
					DesignTimeHelper.UpdateAdapterTableMappings(SchemaDef);
			}
			else if (table != null)
			{
				DesignTimeHelper.UpdateAdapterTableMappings(adapter, table);
			}
		}

		private void OnNameResolve(object sender, LoadAttemptEventArgs e)
		{
			IComponent owner = (IComponent)e.UserData;
			ISite site = owner.Site;
			IComponent existing = site.Container.Components[e.AttemptName];
			e.Handled = existing == null || existing == owner;
		}

		private void OnComponentChanging(object sender, ComponentChangingEventArgs e)
		{
			C1TableLogic logic = m_component as C1TableLogic;
			if (logic == null)
				return;

			// Only changes to the select command of this logic's own adapter are checked.
			if (logic.DataAdapter == null || e.Component == null || e.Component != (object)logic.DataAdapter.SelectCommand)
				return;

			C1SchemaDef schemaDef = logic.Schema;
			if (schemaDef == null)
				return;

			if (e.Member == null)
				return;

			// Throwing here stops a CommandText or CommandType change while the schema designer
			// reports an active channel.
			if (e.Member.Name == "CommandText" || e.Member.Name == "CommandType")
			{
				IDesignerHost host = (IDesignerHost)m_component.Site.GetService(typeof(IDesignerHost));
				SchemaDefDesigner designer = host.GetDesigner(schemaDef) as SchemaDefDesigner;
				if (designer != null && designer.IsChannelActive)
					throw new C1DataException(DesignStrings.PropertyLockedMessage);
			}
		}

		private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			// Express tables are synced only while they are SQL based.
			if (m_component is C1ExpressTable && !C1ExpressDesignTimeHelper.IsSqlBased((C1ExpressTable)m_component))
				return;

			if (DataAdapter == null || e.Component == null || e.Component != (object)DataAdapter.SelectCommand)
				return;

			// Changes with a null old or new value, or with equal string forms, are ignored; for
			// example, setting CommandText from "X" to "X" does nothing.
			if (e.Member == null ||
				(e.Member.Name != "CommandText" && e.Member.Name != "CommandType") ||
				e.NewValue == null || e.OldValue == null ||
				e.NewValue.ToString() == e.OldValue.ToString())
				return;

			DbTable table = SchemaTable;
			C1SchemaDef schemaDef = SchemaDef;
			if (table == null)
				return;

			if (e.Member.Name == "CommandText" && e.NewValue is string)
			{
				table.SelectCommandText = (string)e.NewValue;
				if (schemaDef != null)
					schemaDef.DirtySchemaXml = true;
			}
			else if (e.Member.Name == "CommandType" && e.NewValue is CommandType)
			{
				// Any command type other than StoredProcedure, such as TableDirect, is stored as
				// Text.
				table.SelectCommandType = (CommandType)e.NewValue == CommandType.StoredProcedure ?
					CommandTypeEnum.StoredProcedure : CommandTypeEnum.Text;
				if (schemaDef != null)
					schemaDef.DirtySchemaXml = true;
			}
		}

		private IDbDataAdapter DataAdapter
		{
			get
			{
				C1TableLogic logic = m_component as C1TableLogic;
				if (logic != null)
					return logic.DataAdapter;
				C1ExpressTable express = m_component as C1ExpressTable;
				if (express != null)
					return express.DataAdapter;
				return null;
			}
		}

		private string PromptCaption
		{
			get
			{
				if (m_component is C1ExpressTable)
					return DesignStrings.ProductName;
				return DesignStrings.DataObjectsTitle;
			}
		}

		private C1SchemaDef SchemaDef
		{
			get
			{
				// Express tables have no schema definition here, so callers skip schema XML flags
				// for them.
				if (m_component is C1ExpressTable)
					return null;
				return ((C1TableLogic)m_component).Schema;
			}
		}

		private DbTable SchemaTable
		{
			get
			{
				// An express table takes its table from its TableView; a table logic looks up its
				// table by name in its schema definition. A result that is not a DbTable gives
				// null.
				if (m_component is C1ExpressTable)
				{
					TableView tableView = ((C1ExpressTable)m_component).TableView;
					if (tableView == null)
						return null;
					return tableView.Table as DbTable;
				}
				if (SchemaDef == null)
					return null;
				C1.Data.SchemaObjects.Schema schema = SchemaDef.Schema;
				if (schema == null)
					return null;
				return schema.Tables[((C1TableLogic)m_component).Table] as DbTable;
			}
		}
	}

	/// <summary>
	/// Custom designer for C1TableLogic.
	/// </summary>
	public class C1TableLogicDesigner : C1DataComponentDesigner
	{
		/// <summary>
		/// Created in Initialize and detached in Dispose, so its change handlers live only as long
		/// as the designer.
		/// </summary>
		private TableAdapterDesignHelper m_helper;
		private DesignerVerb _configureDataAdapterVerb;

		public C1TableLogicDesigner()
		{
		}

		private void OnConfigureDataAdapter(object sender, EventArgs e)
		{
			m_helper.ConfigureAdapter();
		}

		public override void Initialize(IComponent component)
		{
			base.Initialize (component);

			m_helper = new TableAdapterDesignHelper(component,this);
		}

		protected override void Dispose(bool disposing)
		{
			// The helper is detached only on explicit disposal.
			if (disposing && m_helper != null)
			{
				m_helper.Detach();
				m_helper = null;
			}
			base.Dispose (disposing);
		}

		// Custom design-time actions
		public override DesignerVerbCollection Verbs 
		{
			get
			{
				DesignerVerbCollection verbs = base.Verbs;

				// add custom action for TableLogic
				if (_configureDataAdapterVerb == null)
					_configureDataAdapterVerb = new DesignerVerb(DesignStrings.CreateDataAdapterText,
						new EventHandler(OnConfigureDataAdapter));

				// Added only once, so repeated reads of Verbs return a single Create Data Adapter
				// entry.
				if (verbs.IndexOf(_configureDataAdapterVerb) == -1)
					verbs.Add(_configureDataAdapterVerb);

				return verbs;
			}
		}
	}
}
