using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Resources;
using App.Data;
using C1.Data.SchemaObjects;

namespace C1.Data.Express
{
	/// <summary>
	/// Connects express tables to a database. It holds the express schema: one connection, one
	/// data set definition with a table view for each express table, and the relations between
	/// the tables; the data of the tables lives in its <see cref="C1DataSet"/>.
	/// </summary>
	[ToolboxBitmap(typeof(C1ExpressConnection))]
	[LicenseProvider(typeof(C1.Win.ProviderInfo))]
	[Designer("C1.Data.Express.Designers.C1ExpressConnectionComponentDesigner, C1.Data.Design")]
	[DesignerSerializer("C1.Data.Design.SchemaDefCodeDomSerializer, C1.Data.Design", typeof(CodeDomSerializer))]
	public class C1ExpressConnection : BaseComponent
	{
		#region fields

		internal const string ConnectionName = "ExpressConnection";
		internal const string DataSetDefName = "ExpressDataSet";

		/// <summary>
		/// Result of license validation in the constructor; disposed and cleared in Dispose.
		/// </summary>
		private License _license = null;

		private Schema _schema;
		private C1SchemaDef _schemaDef;
		private C1DataSet _dataSet;
		private C1ExpressRelationCollection _relations;
		private ArrayList _expressTables = new ArrayList();

		#endregion fields

		#region constructor and Dispose

		/// <summary>
		/// Initializes a new instance of the <see cref="C1ExpressConnection"/> class.
		/// </summary>
		public C1ExpressConnection() : this(null)
		{
		}

		/// <summary>
		/// The schema definition and the data set are owned by owner (the express table of its own
		/// connection), or else by the connection: the designer of the owner puts them in design mode.
		/// </summary>
		internal C1ExpressConnection(IComponent owner)
		{
			_license = LicenseManager.Validate(typeof(C1ExpressConnection), this);

			if (owner == null)
				owner = this;
			_relations = new C1ExpressRelationCollection(this);
			_schemaDef = new C1SchemaDef(owner);
			_dataSet = new C1DataSet(owner);
			_dataSet.SchemaDef = _schemaDef;
			_dataSet.DataSetDef = DataSetDefName;

			Schema schema = new Schema();
			Connection.CreateConnection(schema, ConnectionTypeEnum.OleDb).Name = ConnectionName;
			new DataSetDef(schema).Name = DataSetDefName;
			AttachSchema(schema);
		}

		/// <summary>
		/// Releases the data set, the schema definition and the license.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_dataSet.Dispose();
				_schemaDef.Dispose();

				if (_license != null)
					_license.Dispose();
				_license = null;
			}
			base.Dispose(disposing);
		}

		#endregion constructor and Dispose

		#region methods

		/// <summary>
		/// Makes schema the express schema: the data set reads it from now on, and the express
		/// fields and the relations are read back from it.
		/// </summary>
		internal void AttachSchema(Schema schema)
		{
			schema.IsExpress = true;
			_schema = schema;
			_schemaDef.SetSchema(schema);
			_dataSet.DetachDiagramSession();

			foreach (C1ExpressTable table in _expressTables)
				table.RefreshExpressFields();
			_relations.ReadFromSchema();
		}

		/// <summary>
		/// Reads the schema stored in the resources of the form.
		/// </summary>
		/// <param name="resources">Form's ResourceManager.</param>
		/// <param name="siteName">The name of the component on the form.</param>
		/// <param name="container">The form.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string GetSchemaFromResources(ResourceManager resources, string siteName, object container)
		{
			// ResourceManager.GetObject returns null when no entry has this name.
			return (string)resources.GetObject(siteName + ".SerializedSchemaXML");
		}

		#endregion methods

		#region properties

		/// <summary>
		/// Gets the express schema.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Schema Schema
		{
			get { return _schema; }
		}

		/// <summary>
		/// Gets the relations between the express tables of the connection. The schema holds
		/// them, so they are stored with it.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Editor("C1.Data.Express.Designers.C1ExpressRelationsEditor, C1.Data.Design", typeof(UITypeEditor))]
		public C1ExpressRelationCollection Relations
		{
			get { return _relations; }
		}

		/// <summary>
		/// Gets the express tables connected to the connection.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IList ExpressTables
		{
			get { return _expressTables; }
		}

		/// <summary>
		/// Gets or sets the type of the database connection. A new type replaces the connection
		/// of the schema; its tables follow, and the connection string is kept.
		/// </summary>
		[DefaultValue(ConnectionTypeEnum.OleDb)]
		[Editor("C1.Data.Express.Designers.C1ExpressConnectionTypeEditor, C1.Data.Design", typeof(UITypeEditor))]
		public ConnectionTypeEnum ConnectionType
		{
			get { return SchemaConnection.ConnectionType; }
			set
			{
				Connection old = SchemaConnection;
				if (old.ConnectionType == value)
					return;

				Connection connection = Connection.CreateConnection(_schema, value);
				connection.Name = old.Name;
				connection.ConnectionString = old.ConnectionString;
				foreach (Table table in _schema.Tables)
				{
					DbTable dbTable = table as DbTable;
					if (dbTable != null && dbTable.Connection == old)
						dbTable.Connection = connection;
				}
				_schema.Connections.Remove(old);
			}
		}

		/// <summary>
		/// Gets or sets the string used to open the database.
		/// </summary>
		[DefaultValue("")]
		[RecommendedAsConfigurable(true)]
		[Editor("C1.Data.Express.Designers.C1ExpressConnectionStringEditor, C1.Data.Design", typeof(UITypeEditor))]
		public string ConnectionString
		{
			get { return SchemaConnection.ConnectionString; }
			set { SchemaConnection.ConnectionString = value; }
		}

		/// <summary>
		/// Gets the data set holding the data of the express tables.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public C1DataSet DataSet
		{
			get { return _dataSet; }
		}

		/// <summary>
		/// Property exists only for the internal purposes: the schema as XML, as it is stored in
		/// the resources of the form.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SerializedSchemaXML
		{
			get { return C1ExpressDesignTimeHelper.SaveExpressSchemaToString(_schema); }
			set
			{
				// An empty value, a resource that was not found, keeps the schema.
				if (value != null && value.Length != 0)
					AttachSchema(C1ExpressDesignTimeHelper.LoadSchemaFromString(this, value));
			}
		}

		/// <summary>
		/// The one connection of the schema.
		/// </summary>
		private Connection SchemaConnection
		{
			get { return _schema.Connections[0]; }
		}

		#endregion properties
	}
}
