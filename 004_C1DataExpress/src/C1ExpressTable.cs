using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Resources;
using App.Data;
using C1.Data.Design;
using C1.Data.SchemaObjects;
using C1.Data.Express.InternalImpl;

namespace C1.Data.Express
{
	/// <summary>
	/// A table of an express connection, bindable like the tables of a data set: its rows are those
	/// of a table view of the connection's data set definition, its fields the fields of that
	/// view, and the relations to other express tables are offered as lists of child rows.
	/// </summary>
	/// <remarks>
	/// The table maps a database table (<see cref="TableName"/>), a SQL statement
	/// (<see cref="SelectCommandText"/>) or a composite table. A table with no
	/// <see cref="ExpressConnection"/> has a connection of its own.
	/// </remarks>
	[ToolboxBitmap(typeof(C1ExpressTable))]
	[LicenseProvider(typeof(C1.Win.ProviderInfo))]
	[Designer("C1.Data.Express.Designers.C1ExpressTableComponentDesigner, C1.Data.Design")]
	[DesignerSerializer("C1.Data.Design.SchemaDefCodeDomSerializer, C1.Data.Design", typeof(CodeDomSerializer))]
	public class C1ExpressTable : BaseDataTableSource, IExpressTable, ITypedList, ISupportInitialize
	{
		#region fields

		/// <summary>
		/// The name of a new field, before it is made unique.
		/// </summary>
		public const string ExpressNewFieldPrefix = "ExpressField";

		/// <summary>
		/// The table name the table name editor gives a table mapped to a composite table.
		/// </summary>
		private const string CompositeTableName = "<Composite...>";

		/// <summary>
		/// Result of license validation in the constructor; disposed and cleared in Dispose.
		/// </summary>
		private License _license = null;

		/// <summary>
		/// The connection the table was given; while it is null the table uses _ownConnection,
		/// made on first use.
		/// </summary>
		private C1ExpressConnection _connection;
		private C1ExpressConnection _ownConnection;

		private C1ExpressFieldCollection _fields;
		private string _tableName = "";
		private string _tableViewName = "";
		private CommandTypeEnum _selectCommandType = CommandTypeEnum.Text;
		private IDbConnection _connectionComponent;
		private IDbDataAdapter _dataAdapter;

		/// <summary>
		/// Set between BeginInit and EndInit, while the code of the form sets the properties:
		/// the schema comes from the resources then, so nothing is read from the database.
		/// </summary>
		private bool _initializing;

		#endregion fields

		#region constructor and Dispose

		/// <summary>
		/// Initializes a new instance of the <see cref="C1ExpressTable"/> class.
		/// </summary>
		public C1ExpressTable()
		{
			_license = LicenseManager.Validate(typeof(C1ExpressTable), this);
			_fields = new C1ExpressFieldCollection(this);

			// Binding waits for the first request of a bound control, when the table is set up;
			// the data set is filled then.
			InitBegin();
		}

		/// <summary>
		/// Leaves the connection and releases the table's own connection and the license.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (JoinedConnection != null)
					JoinedConnection.ExpressTables.Remove(this);
				if (_ownConnection != null)
					_ownConnection.Dispose();
				_ownConnection = null;

				if (_license != null)
					_license.Dispose();
				_license = null;
			}
			base.Dispose(disposing);
		}

		#endregion constructor and Dispose

		#region ISupportInitialize

		/// <summary>
		/// Starts the initialization of the table by the code of its form.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void BeginInit()
		{
			_initializing = true;
		}

		/// <summary>
		/// Ends the initialization: the fields are read from the schema the form's resources gave.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void EndInit()
		{
			_initializing = false;
			RefreshExpressFields();
			ApplyDataAdapter();
		}

		#endregion ISupportInitialize

		#region methods

		/// <summary>
		/// Reads the schema stored in the resources of the form.
		/// </summary>
		/// <param name="resources">Form's ResourceManager.</param>
		/// <param name="siteName">The name of the component on the form.</param>
		/// <param name="container">The form.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string GetSchemaFromResources(ResourceManager resources, string siteName, object container)
		{
			return (string)resources.GetObject(siteName + ".SerializedSchemaXML");
		}

		/// <summary>
		/// Makes the express fields again, one for each field of the table view.
		/// </summary>
		internal void RefreshExpressFields()
		{
			_fields.ClearInternal();
			TableView view = TableView;
			if (view == null)
				return;

			// A new field first gets a field of its own in the view, so the view's fields are
			// taken before.
			TableViewField[] viewFields = new TableViewField[view.Fields.Count];
			view.Fields.CopyTo(viewFields, 0);
			foreach (TableViewField viewField in viewFields)
				new C1ExpressField(this).SetTableViewField(viewField);
		}

		internal void SetCompositeTable(CompositeTable table)
		{
			SchemaTableName = table.Name;
			_tableName = CompositeTableName;
		}

		/// <summary>
		/// Puts back the names a cancelled designer found; the schema is put back after this.
		/// </summary>
		internal void ResetTableNameTo(string schemaTableName, string tableName)
		{
			SchemaTableName = schemaTableName;
			_tableName = tableName;
		}

		/// <summary>
		/// Maps the database table of the given name: the schema table of that name, made from the
		/// columns of the database table when the schema has none, and the fields of all its
		/// columns. An empty name removes the fields and the table view.
		/// </summary>
		private void MapTable(string dbTableName)
		{
			Schema schema = OwnerSchema;
			if (dbTableName.Length == 0)
			{
				_fields.Clear();
				if (TableView != null)
					schema.DataSetDefs[0].TableViews.Remove(TableView);
			}
			else
				MapDbTable(schema, dbTableName);

			// Relations to this table follow its view.
			foreach (C1ExpressRelation relation in ExpressConnection.Relations)
				relation.Apply();
		}

		private void MapDbTable(Schema schema, string dbTableName)
		{
			DbTable table = schema.Tables[dbTableName] as DbTable;
			if (table == null)
			{
				table = new DbTable(schema);
				table.Name = dbTableName;
				table.DbTableName = dbTableName;
				table.Connection = schema.Connections[0];
			}
			// A table that other express tables map already keeps its fields.
			if (table.Fields.Count == 0)
			{
				// The importer reads no catalog of a custom provider: its columns come from a query
				// of the table.
				if (table.Connection.ConnectionType == ConnectionTypeEnum.Custom)
				{
					string name = dbTableName;
					NameHelper.QuoteIfNeeded(ref name, table.Connection.SqlInfo.LeftNameQuotationMark,
						table.Connection.SqlInfo.RightNameQuotationMark, table.Connection.SqlInfo.AlwaysEscapeNames);
					SchemaImporter.RetrieveSqlFields(table, "SELECT * FROM " + name, CommandTypeEnum.Text);
				}
				else
					table.RetrieveFields();
			}

			if (_tableViewName.Length == 0)
				TableViewName = NewTableViewName(dbTableName);
			C1ExpressServices.RefreshTableView(this, table);
			C1ExpressServices.RetrieveFields(this);
			RefreshExpressFields();
		}

		/// <summary>
		/// A view name no view of the data set definition and no other table of the connection has:
		/// baseName, or baseName with a number.
		/// </summary>
		private string NewTableViewName(string baseName)
		{
			string name = baseName;
			for (int i = 1; IsTableViewNameUsed(name); i++)
				name = baseName + "_" + i.ToString(CultureInfo.InvariantCulture);
			return name;
		}

		private bool IsTableViewNameUsed(string name)
		{
			if (OwnerSchema.DataSetDefs[0].TableViews.IndexOf(name) != -1)
				return true;
			foreach (C1ExpressTable table in ExpressConnection.ExpressTables)
			{
				if (table != this && string.Compare(table._tableViewName, name, true, CultureInfo.InvariantCulture) == 0)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Joins the table to a connection: its rows come from the connection's data set.
		/// </summary>
		private void ConnectTo(C1ExpressConnection connection)
		{
			connection.ExpressTables.Add(this);
			DataSet = connection.DataSet;
		}

		/// <summary>
		/// Hands the data adapter to the SQL-based table of the schema, which fetches through it at
		/// run time.
		/// </summary>
		private void ApplyDataAdapter()
		{
			DbTable table = SqlTable;
			if (table == null || _dataAdapter == null || DesignMode)
				return;
			DesignTimeHelper.UpdateAdapterTableMappings(_dataAdapter, table);
			table.DataAdapter = _dataAdapter;
		}

		/// <summary>
		/// Returns data change notification info for the table.
		/// </summary>
		protected override CurrentRowChangedEventArgs
			GetCurrentRowChangedEventArgs(bool forPosChanged, ListChangedType changeType, int changeRowNo, string dataMember)
		{
			string tn = "";
			string n = "";
			TableView tv = SchemaTableView;
			if (tv != null)
			{
				tn = tv.Name;
				n = tv.TableName;
			}
			return BaseDataSourceComponent.GetCurrentRowChangedEventArgs(forPosChanged,
				changeType, changeRowNo, CurrencyManager, n, tn, "");
		}

		#endregion methods

		#region ITypedList

		/// <summary>
		/// Like a table of the data set, the rows offer their fields and, as lists, their child
		/// rows in the relations to other express tables; a detail control binds to the parent
		/// table with the relation's name as its data member.
		/// </summary>
		PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			TableView view = TableView;
			if (view == null)
				return new PropertyDescriptorCollection(new PropertyDescriptor[0]);

			// The data set is filled on the first request.
			RefreshStructure();
			if (listAccessors == null || listAccessors.Length == 0)
			{
				// The view's lists of relations are made again from the data set definition.
				view.Diagram.RefreshViews();
				return InternalView.CreateDescriptors(null, DataSet, view, null, true, null);
			}
			return DescriptorList.GetBindingProperties(null, DataSet, listAccessors, view);
		}

		string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
		{
			TableView view = TableView;
			return DescriptorList.GetBindingPath(DataSet, listAccessors, view);
		}

		#endregion ITypedList

		#region IExpressTable

		string IExpressTable.InternalConnectionString
		{
			get
			{
				if (_connectionComponent != null)
					return _connectionComponent.ConnectionString;
				return ConnectionString;
			}
		}

		CommandTypeEnum IExpressTable.CommandType
		{
			get { return SelectCommandType; }
		}

		#endregion IExpressTable

		#region properties

		/// <summary>
		/// Gets the fields of the table.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Editor("C1.Data.Express.Designers.C1ExpressFieldCollectionEditor, C1.Data.Design", typeof(UITypeEditor))]
		public C1ExpressFieldCollection Fields
		{
			get { return _fields; }
		}

		/// <summary>
		/// Gets or sets the connection of the table; with none, the table has a connection of its
		/// own. A table already mapped maps its table again in the schema of the new connection.
		/// </summary>
		[DefaultValue(null)]
		public C1ExpressConnection ExpressConnection
		{
			get
			{
				if (_connection == null && _ownConnection == null)
				{
					_ownConnection = new C1ExpressConnection(this);
					ConnectTo(_ownConnection);
				}
				return JoinedConnection;
			}
			set
			{
				if (value == _connection)
					return;
				if (JoinedConnection != null)
					JoinedConnection.ExpressTables.Remove(this);
				_connection = value;
				// The table's own connection is made, and joined, when it is first used.
				if (JoinedConnection != null)
					ConnectTo(JoinedConnection);
				if (!_initializing && _tableName.Length != 0 && !IsComposite)
					MapTable(_tableName);
			}
		}

		/// <summary>
		/// Gets or sets the type of the connection.
		/// </summary>
		[DefaultValue(ConnectionTypeEnum.OleDb)]
		[Editor("C1.Data.Express.Designers.C1ExpressConnectionTypeEditor, C1.Data.Design", typeof(UITypeEditor))]
		public ConnectionTypeEnum ConnectionType
		{
			get { return ExpressConnection.ConnectionType; }
			set { ExpressConnection.ConnectionType = value; }
		}

		/// <summary>
		/// Gets or sets the string used to open the database, the one of the connection.
		/// </summary>
		[DefaultValue("")]
		[RecommendedAsConfigurable(true)]
		[Editor("C1.Data.Express.Designers.C1ExpressConnectionStringEditor, C1.Data.Design", typeof(UITypeEditor))]
		public string ConnectionString
		{
			get { return ExpressConnection.ConnectionString; }
			set { ExpressConnection.ConnectionString = value; }
		}

		/// <summary>
		/// Gets or sets a connection component of the form whose connection string the table
		/// uses; the connection takes its string when it is set.
		/// </summary>
		[DefaultValue(null)]
		public IDbConnection ConnectionComponent
		{
			get { return _connectionComponent; }
			set
			{
				_connectionComponent = value;
				if (value != null)
					ExpressConnection.ConnectionString = value.ConnectionString;
			}
		}

		/// <summary>
		/// Gets or sets the data adapter a SQL-based table fetches its rows through.
		/// </summary>
		[DefaultValue(null)]
		public IDbDataAdapter DataAdapter
		{
			get { return _dataAdapter; }
			set
			{
				_dataAdapter = value;
				ApplyDataAdapter();
			}
		}

		/// <summary>
		/// Gets or sets the database table the table maps: all its columns become fields. An empty
		/// name maps none.
		/// </summary>
		[DefaultValue("")]
		[Editor("C1.Data.Express.Designers.C1ExpressTableTableNameEditor, C1.Data.Design", typeof(UITypeEditor))]
		public string TableName
		{
			get { return _tableName; }
			set
			{
				if (value == null)
					value = "";
				if (value == _tableName)
					return;
				// The composite table is set up by its designer before the editor gives its name.
				if (!_initializing && !(value == CompositeTableName && IsComposite))
					MapTable(value);
				_tableName = value;
			}
		}

		/// <summary>
		/// Gets or sets the SQL statement the table's rows come from; its columns become fields.
		/// </summary>
		[DefaultValue("")]
		[Editor("C1.Data.Design.SelectSqlEditor, C1.Data.Design", typeof(UITypeEditor))]
		public string SelectCommandText
		{
			get
			{
				DbTable table = SqlTable;
				return table == null ? "" : table.SelectCommandText;
			}
			set
			{
				if (value == null)
					value = "";
				// The schema loaded for the form already holds the statement.
				if (value == SelectCommandText)
					return;
				DbTable table = C1ExpressServices.RefreshSqlTable(this, null, false);
				table.SelectCommandText = value;
				_tableName = "";
				if (_initializing)
					return;
				SchemaImporter.RetrieveSqlFields(table);
				C1ExpressServices.RetrieveFields(this);
				RefreshExpressFields();
				ApplyDataAdapter();
			}
		}

		/// <summary>
		/// Gets or sets how <see cref="SelectCommandText"/> is read: as SQL text or as the name of a
		/// stored procedure.
		/// </summary>
		[DefaultValue(CommandTypeEnum.Text)]
		public CommandTypeEnum SelectCommandType
		{
			get { return _selectCommandType; }
			set
			{
				_selectCommandType = value;
				DbTable table = SqlTable;
				if (table != null)
					table.SelectCommandType = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the table view of the table in the data set definition, which
		/// is also its name in bindings. A table gets a free name when it first needs one.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string TableViewName
		{
			get
			{
				if (_tableViewName.Length == 0)
					TableViewName = NewTableViewName(Site != null ? Site.Name : "Table");
				return _tableViewName;
			}
			set
			{
				_tableViewName = value;
				DiagramEntityName = value;
			}
		}

		/// <summary>
		/// Gets the table view of the table, or null before the table maps anything.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TableView TableView
		{
			get { return OwnerSchema.DataSetDefs[0].TableViews[TableViewName]; }
		}

		/// <summary>
		/// Gets the schema of the table's connection.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Schema OwnerSchema
		{
			get { return ExpressConnection.Schema; }
		}

		/// <summary>
		/// Gets or sets the name of the schema table the table view shows.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SchemaTableName
		{
			get
			{
				TableView view = TableView;
				return view == null || view.Table == null ? "" : view.Table.Name;
			}
			set { C1ExpressServices.RefreshTableView(this, OwnerSchema.Tables[value]); }
		}

		/// <summary>
		/// Gets the name of the database table the table maps; empty for a composite table.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string DbTableName
		{
			get
			{
				TableView view = TableView;
				DbTable table = view == null ? null : view.Table as DbTable;
				return table == null ? "" : table.DbTableName;
			}
		}

		/// <summary>
		/// Property exists only for the internal purposes: the schema of the table's own connection
		/// as XML, as it is stored in the resources of the form. A table of a shared connection
		/// has none: the connection stores the schema.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SerializedSchemaXML
		{
			get { return _connection == null ? ExpressConnection.SerializedSchemaXML : ""; }
			set
			{
				if (_connection == null)
					ExpressConnection.SerializedSchemaXML = value;
			}
		}

		internal bool IsComposite
		{
			get
			{
				TableView view = TableView;
				return view != null && view.Table is CompositeTable;
			}
		}

		internal bool IsCustomSql
		{
			get { return SqlTable != null; }
		}

		/// <summary>
		/// The schema table of a table mapping a SQL statement, or null.
		/// </summary>
		private DbTable SqlTable
		{
			get
			{
				TableView view = TableView;
				DbTable table = view == null ? null : view.Table as DbTable;
				return table != null && table.DataMode == DataModeEnum.SqlBased ? table : null;
			}
		}

		/// <summary>
		/// The connection the table is joined to, or null while it has none yet.
		/// </summary>
		private C1ExpressConnection JoinedConnection
		{
			get { return _connection != null ? _connection : _ownConnection; }
		}

		private bool ShouldSerializeExpressConnection()
		{
			return _connection != null;
		}

		#endregion properties
	}
}
