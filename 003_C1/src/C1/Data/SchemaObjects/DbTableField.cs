namespace C1.Data.SchemaObjects
{
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Xml.Serialization;
	using C1.Data.Designer;
	using C1.Util.Localization;

	/// <summary>
	/// Represents a field of a <see cref="DbTable"/>, bound to a database field through
	/// <see cref="DbFieldName"/>.
	/// </summary>
	public class DbTableField : TableField
	{
		private string _dbFieldName = "";
		private bool _dataSourceReadOnly = false;
		private bool _updateIgnore = false;
		private bool _updateLocate = true;
		private bool _updateRefresh = true;
		private FieldUpdateSetModeEnum _updateSet = FieldUpdateSetModeEnum.Always;

		/// <summary>
		/// For deserialization use only.
		/// </summary>
		public DbTableField()
		{
		}

		/// <summary>
		/// Creates a new <see cref="DbTableField"/> object. A non-null table gets the field added to
		/// its Fields, so callers must not add it again.
		/// </summary>
		public DbTableField(Table table) : base(table)
		{
		}

		/// <summary>
		/// A field without a database field name is unbound: it is neither fetched nor written.
		/// </summary>
		public override bool Bound
		{
			get
			{
				return _dbFieldName.Length != 0;
			}
		}

		/// <summary>
		/// Gets or sets the name of the database field on which this field is based.
		/// </summary>
		[XmlAttribute]
		[DefaultValue("")]
		[Editor(typeof(DBFieldNameEditor), typeof(UITypeEditor))]
		[LocalizedDescription("DbTableField.DbFieldName", "Gets or sets the name of the database field on which this field is based.")]
		[LocalizedCategory("Data")]
		public string DbFieldName
		{
			get
			{
				return _dbFieldName;
			}
			set
			{
				_dbFieldName = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the field value is read-only in the database.
		/// </summary>
		[XmlAttribute]
		[DefaultValue(false)]
		[LocalizedDescription("DbTableField.DataSourceReadOnly", "Gets or sets a value indicating whether the field value is read-only in the database.")]
		[LocalizedCategory("Update")]
		public bool DataSourceReadOnly
		{
			get
			{
				return _dataSourceReadOnly;
			}
			set
			{
				_dataSourceReadOnly = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the field value is left out of what is sent to
		/// the database (server) on update.
		/// </summary>
		[XmlAttribute]
		[DefaultValue(false)]
		[LocalizedDescription("DbTableField.UpdateIgnore", "Gets or sets a value indicating whether the field value is left out of what is sent to the database (server) on update.")]
		[LocalizedCategory("Update")]
		public bool UpdateIgnore
		{
			get
			{
				return _updateIgnore;
			}
			set
			{
				_updateIgnore = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this field value is used to locate the database
		/// record being updated.
		/// </summary>
		[XmlAttribute]
		[DefaultValue(true)]
		[LocalizedDescription("DbTableField.UpdateLocate", "Gets or sets a value indicating whether this field value is used to locate the database record being updated.")]
		[LocalizedCategory("Update")]
		public bool UpdateLocate
		{
			get
			{
				return _updateLocate;
			}
			set
			{
				_updateLocate = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the field value is fetched again from the
		/// database after the database record is updated.
		/// </summary>
		[XmlAttribute]
		[DefaultValue(true)]
		[LocalizedDescription("DbTableField.UpdateRefresh", "Gets or sets a value indicating whether the field value is fetched again from the database after the database record is updated.")]
		[LocalizedCategory("Update")]
		public bool UpdateRefresh
		{
			get
			{
				return _updateRefresh;
			}
			set
			{
				_updateRefresh = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the field value is set in the database record.
		/// </summary>
		[XmlAttribute]
		[DefaultValue(FieldUpdateSetModeEnum.Always)]
		[LocalizedDescription("DbTableField.UpdateSet", "Gets or sets a value indicating whether the field value is set in the database record.")]
		[LocalizedCategory("Update")]
		public FieldUpdateSetModeEnum UpdateSet
		{
			get
			{
				return _updateSet;
			}
			set
			{
				_updateSet = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}
	}
}
