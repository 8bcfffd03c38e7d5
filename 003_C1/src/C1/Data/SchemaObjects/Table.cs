using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using C1.Data.Design;
using C1.Data.Designer;
using C1.Util.Localization;
using App.Data;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// Describes a table.
	/// </summary>
	public abstract class Table : BaseTable
	{
		private TableFieldCollection _Fields;
		private DesignTimeInfo _DesignInfo;
		private string _name = "";
		private TableUpdateLocateModeEnum _updateLocateMode = TableUpdateLocateModeEnum.PrimaryKeyAndChangedFields;
		private TableUpdateRefreshModeEnum _updateRefreshMode = TableUpdateRefreshModeEnum.IfPossible;
		private bool _ignoreDeleteError = true;

		/// <summary>
		/// For debugging purposes
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public override string ToString()
		{
			return _name;
		}

		/// <summary>
		/// Restores the schema reference first so that each field's AfterDeserialize can reach it
		/// through this table.
		/// </summary>
		protected internal virtual void AfterDeserialize(Schema schema)
		{
			OwningSchema = schema;
			foreach (TableField col in _Fields)
				col.AfterDeserialize(this);
		}

		protected Table(Schema schema, C1DataRow userObjPrototype) : base(schema, userObjPrototype)
		{
			Init();
		}

		/// <summary>
		/// Constructor 
		/// </summary>
		protected Table(Schema schema) : base (schema)
		{
			Init();
		}
		/// <summary>
		/// For deserialization only
		/// </summary>
		protected Table()
		{
			Init();
		}
		/// <summary>
		/// Tables built with an owning schema register themselves in its Tables collection, so
		/// callers must not add them again. The deserialization constructor has no schema and does
		/// not register.
		/// </summary>
		private void Init()
		{
			_DesignInfo = new DesignTimeInfo();
			_DesignInfo.Owner = this;
			_Fields = new TableFieldCollection(this);
			if (OwningSchema != null)
				OwningSchema.Tables.Add(this);
		}
		/// <summary>
		/// Gets the schema to which the table belongs.
		/// </summary>
		[LocalizedDescription("Table.Schema", "Gets the schema to which the table belongs.")]
		[LocalizedCategory("Schema")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Schema Schema
		{
			get{return OwningSchema;}
		}

		/// <summary>
		/// Gets or sets the name of the table.
		/// </summary>
		[LocalizedDescription("Table.Name", "Gets or sets the name of the table.")]
		[LocalizedCategory("Data")]
		[XmlAttribute]
		public override string Name
		{
			// Renaming notifies through the entity name-change channel instead of NotifyDirty, so
			// the designer can update whatever refers to the name.
			set
			{
				_name = value;
				SchemaManager.NotifyEntityNameChangeComplete(this);
			}
			get{return _name;}
		}
		/// <summary>
		/// Gets the collection of table fields.
		/// </summary>
		[LocalizedDescription("Table.Fields", "Gets the collection of table fields.")]
		[LocalizedCategory("Data")]
		[Browsable(false)]
		public TableFieldCollection Fields
		{
			get{return _Fields;}
		}

		/// <summary>
		/// Gets or sets a value specifying which field values participate in locating the database record for update.
		/// </summary>
		[LocalizedDescription("Table.UpdateLocateMode", "Gets or sets a value specifying which field values participate in locating the database record for update.")]
		[LocalizedCategory("Update")]
		[XmlAttribute]
		[DefaultValue(TableUpdateLocateModeEnum.PrimaryKeyAndChangedFields)]
		public virtual TableUpdateLocateModeEnum UpdateLocateMode
		{
			set
			{
				_updateLocateMode = value;
				SchemaManager.NotifyDirty(OwningSchema);
			}
			get { return _updateLocateMode; }
		}
		/// <summary>
		/// Gets or sets a value specifying how refresh after updating the database is done.
		/// </summary>
		[LocalizedDescription("Table.UpdateRefreshMode", "Gets or sets a value specifying how refresh after updating the database is done.")]
		[LocalizedCategory("Update")]
		[XmlAttribute]
		[DefaultValue(TableUpdateRefreshModeEnum.IfPossible)]
		public virtual TableUpdateRefreshModeEnum UpdateRefreshMode
		{
			set
			{
				_updateRefreshMode = value;
				SchemaManager.NotifyDirty(OwningSchema);
			}
			get{return _updateRefreshMode;}
		}
		/// <summary>
		/// Gets or sets a value indicating whether the absence of a record to delete 
		/// in the database is interpreted as an error.
		/// </summary>
		[LocalizedDescription("Table.IgnoreDeleteError", "Gets or sets a value indicating whether the absence of a record to delete in the database is interpreted as an error.")]
		[LocalizedCategory("Update")]
		[XmlAttribute]
		[DefaultValue(true)]
		public virtual bool IgnoreDeleteError
		{
			set
			{
				_ignoreDeleteError = value;
				SchemaManager.NotifyDirty(OwningSchema);
			}
			get{return _ignoreDeleteError;}
		}

		/// <summary>
		/// Gets a comma-separated list of the names of the primary key fields.
		/// </summary>
		public override string PrimaryKey
		{
			// Fields are listed in collection order, separated by comma and space; for key fields
			// "Id" and "Code" the result is "Id, Code", and with no key fields it is empty.
			get
			{
				string result = "";
				foreach (TableField curTableField in _Fields)
				{
					if (curTableField.PrimaryKey)
					{
						if (result.Length != 0)
							result += ", ";
						result += curTableField.Name;
					}
				}
				return result;
			}
		}


		/// <summary>
		/// Don't use it
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		[Browsable(false)]
		public DesignTimeInfo DesignInfo
		{
			// Only position and size are copied, so the existing info object and its Owner link to
			// this table remain. A null value throws.
			set
			{
				_DesignInfo.Left = value.Left;
				_DesignInfo.Top = value.Top;
				_DesignInfo.Width = value.Width;
				_DesignInfo.Height = value.Height;
			}
			get{return _DesignInfo;}
		}

	}
}
