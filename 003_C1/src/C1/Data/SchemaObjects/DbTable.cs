using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Data;
using C1.Util.Localization;
using C1.Data.Design;
using System.Drawing.Design;
using C1.Data.Designer;
using System.Linq;
using App.Data;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// Specifies the table that is readable and also writable. Has an associated Connection object and database table name (DbTableName).
	/// </summary>
	public class DbTable : SimpleTable
	{
		private Connection _connection;
		IDbDataAdapter _adapter;
		private string _dbTableName = "";
		private string _connectionName = "";
		private DataModeEnum _dataMode = DataModeEnum.Bound;
		string _selectCommandText = "";
		private CommandTypeEnum _selectCommandType = CommandTypeEnum.Text;

		/// <summary>
		/// For deserialization use only.
		/// </summary>
		public DbTable(Schema schema, C1DataRow userObjPrototype) : base(schema, userObjPrototype)
		{
		}
		/// <summary>
		/// Constructor 
		/// </summary>
		public DbTable(Schema schema) : base(schema)
		{
		}
		/// <summary>
		/// For deserialization only
		/// </summary>
		public DbTable() : base()
		{
		}
		protected internal override void AfterDeserialize(Schema schema)
		{
			// The base restores the owning schema first, and that schema is needed to look up the
			// connection name.
			base.AfterDeserialize(schema);
			// An unknown or empty connection name leaves the connection null instead of failing.
			if(OwningSchema != null && OwningSchema.Connections.IndexOf(_connectionName) != -1)
				_connection = OwningSchema.Connections[_connectionName];
		}

		/// <summary>
		/// Retrieves fields from database, ignores names of existing fields, 
		/// sets IsPrimaryKey to False for all existing fields if needed 
		/// and Clears all data stored in existing fields. 
		/// If the field already exists, then the old data type and ReadOnly is discarded.
		/// </summary>
		public void RetrieveFields()
		{
			// Without a connection nothing is retrieved and the fields stay as they are.
			if (Connection == null)
				return;
			C1.Data.Design.SchemaImporter.RetrieveFields(this, true);
		}

		/// <summary>
		/// Gets or sets the Connection object used for the table.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("DbTable.Connection", "Gets or sets the Connection object used for the table.")]
		[Editor(typeof(ConnectionEditor), typeof(UITypeEditor))]
		[LocalizedCategory("Data")]
		public Connection Connection
		{
			set
			{
				_connection = value;
				SchemaManager.NotifyDirty(Schema);
			}
			get{return _connection;}
		}
		/// <summary>
		/// For serialization only
		/// </summary>
		[XmlAttribute]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		[Browsable(false)]
		public string ConnectionName
		{
			// The name is only resolved in AfterDeserialize, so setting it later does not change
			// Connection.
			set{_connectionName = value;}
			get
			{
				if (_connection != null)
					return _connection.Name;
				else
					return "";
			}
		}
		/// <summary>
		/// Gets or sets the name of a database table on which the table is based.
		/// </summary>
		[XmlAttribute]
		[LocalizedDescription("DbTable.DbTableName", "Gets or sets the name of a database table on which the table is based.")]
		[Editor(typeof(DBTableNameEditor), typeof(UITypeEditor))]
		[LocalizedCategory("Data")]
		public string DbTableName
		{
			set
			{
				_dbTableName = value;
				SchemaManager.NotifyDirty(Schema);
			}
			get{return _dbTableName;}
		}
		/// <summary>
		/// Gets or sets the table data mode.
		/// </summary>
		[LocalizedCategory("Data")]
		[XmlAttribute]
		[DefaultValue(DataModeEnum.Bound)]
		[LocalizedDescription("DbTable.DataMode", "Gets or sets the table data mode.")]
		public DataModeEnum DataMode
		{
			set
			{
				_dataMode = value;
				SchemaManager.NotifyDirty(Schema);
			}
			get { return _dataMode; }
		}

		/// <summary>
		/// Gets or sets the command text for fetching data used in DataMode = SqlBased.
		/// </summary>
		[LocalizedCategory("Data")]
		[XmlAttribute]
		[Editor("C1.Data.Design.SelectSqlEditor, C1.Data.Design", typeof(UITypeEditor))]
		[DefaultValue("")]
		[LocalizedDescription("DbTable.SelectCommandText", "Gets or sets the command text for fetching data used in DataMode = SqlBased.")]
		public string SelectCommandText
		{
			set
			{
				_selectCommandText = value;
				SchemaManager.NotifyDirty(Schema);
			}
			get
			{
				return _selectCommandText;
			}
		}
		/// <summary>
		/// How to interpret SelectCommandText in DataMode = SqlBased.
		/// </summary>
		[LocalizedCategory("Data")]
		[XmlAttribute]
		[DefaultValue(CommandTypeEnum.Text)]
		[LocalizedDescription("DbTable.SelectCommandType", "How to interpret SelectCommandText in DataMode = SqlBased.")]
		public CommandTypeEnum SelectCommandType
		{
			set
			{
				_selectCommandType = value;
				SchemaManager.NotifyDirty(Schema);
			}
			get { return _selectCommandType; }
		}
		/// <summary>
		/// DataAdapter used in this table.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public IDbDataAdapter DataAdapter
		{
			// The adapter is not serialized and does not mark the schema dirty.
			set{_adapter = value;}
			get{return _adapter;}
		}
	}
}
