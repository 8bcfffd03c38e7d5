namespace C1.Data.SchemaObjects
{
	using System.ComponentModel;
	using System.Xml.Serialization;

	using C1.Data.Design;

	/// <summary>
	/// Describes the SQL dialect.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class SqlDialectInfo
	{
		/// <summary>
		/// Runtime flag read through IsChanged; set by every property setter and cleared by
		/// ResetDefaults.
		/// </summary>
		private bool _changedByUser = false;
		private bool _addAsToTableAlias = false;
		private bool _defaultInInsertValues = false;
		private SqlSyntaxEnum _syntax = SqlSyntaxEnum.SQL2;
		private SqlQuoteEnum _nameQuote = SqlQuoteEnum.Brackets;
		private string _identityColumnLastValueSelect = "";
		private bool _alwaysEscapeNames = false;
		/// <summary>
		/// Holds only the value received from XML; it reaches _changedByUser in AfterDeserialize.
		/// </summary>
		private bool _changedByUserPersist = false;
		private IdentityColumnRetrieveModeEnum _identityColumnRetrieveMode = IdentityColumnRetrieveModeEnum.AfterInsertCommand;
		private bool _isLimitTopSupported = true;
		private bool _unicodeSupported = true;

		private Connection _connection;


		/// <summary>
		/// Initializes a new instance of the C1.Data.SchemaObjects.SqlDialectInfo class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SqlDialectInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the C1.Data.SchemaObjects.SqlDialectInfo class.
		/// </summary>
		/// <param name="connection">
		/// The C1.Data.SchemaObjects.Connection object to which this object belongs.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SqlDialectInfo(Connection connection)
		{
			// A null connection leaves OwnerSchema null, so setters then pass null to
			// SchemaManager.NotifyDirty.
			_connection = connection;
		}

		/// <summary>
		/// This method is for internal use only. 
		/// </summary>
		/// <remarks> 
		/// It is called after deserealization on a newly created SqlDialectInfo instance in the scope of C1.Data.SchemaObjects.Connection
		/// object initialization. The IsChanged property is set not in the constructor, but later in the initialization code.
		/// </remarks>
		/// <param name="connection">
		/// The C1.Data.SchemaObjects.Connection object, that started initializing the SqlDialectInfo object.
		/// </param>
		protected internal void AfterDeserialize(Connection connection)
		{
			// The serializer uses the parameterless constructor, so the owning connection is
			// attached only here.
			_connection = connection;
			// ChangedByUserPersist may be set in any order during deserialization, so the stored
			// flag is copied to the live flag here, after all attributes are read.
			_changedByUser = _changedByUserPersist;
		}

		/// <summary>
		/// Restores the field initializer values and clears the changed flag; AlwaysEscapeNames and
		/// IdentityColumnRetrieveMode keep their current values.
		/// </summary>
		internal void ResetDefaults()
		{
			_changedByUser = false;
			_syntax = SqlSyntaxEnum.SQL2;
			_nameQuote = SqlQuoteEnum.Brackets;
			_addAsToTableAlias = false;
			_defaultInInsertValues = false;
			_identityColumnLastValueSelect = "";
		}

		//==========================================================
		internal Schema OwnerSchema
		{
			get
			{
				if (_connection == null)
					return null;
				else
					return _connection.Schema;
			}
		}

		//------------------------------------------------

		/// <summary>
		/// Gets the C1.Data.SchemaObjects.Connection object to which this object belongs.
		/// </summary>
		[Browsable(false)]
        [C1.Util.Localization.LocalizedDescription("SqlDialectInfo.Connection", "Gets the Connection object to which this object belongs.")]
        [C1.Util.Localization.LocalizedCategory("Schema")]
        public Connection Connection
		{
			get{ return _connection;}
		}

		/// <summary>
		/// True once any dialect property has been assigned through its setter, even with an
		/// unchanged value.
		/// </summary>
		internal bool IsChanged
		{
			get{ return _changedByUser;}
			set{ _changedByUser = value;}
		}

		/// <summary>
		/// False where the connection type turns off limiting a SELECT with TOP n. Set by the
		/// connection itself; not persisted and not marked as a user change.
		/// </summary>
		internal bool IsLimitTopSupported
		{
			get{ return _isLimitTopSupported;}
			set{ _isLimitTopSupported = value;}
		}

		/// <summary>
		/// False where the provider has no Unicode (national) character parameters. Set by the
		/// connection itself; not persisted and not marked as a user change.
		/// </summary>
		internal bool UnicodeSupported
		{
			get{ return _unicodeSupported;}
			set{ _unicodeSupported = value;}
		}

		/// <summary>
		/// Serialization bridge: the getter writes the live flag, while the setter stores into a
		/// separate field so that a deserialized value takes effect only in AfterDeserialize.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ChangedByUserPersist
		{
			get{ return _changedByUser;}
			set{ _changedByUserPersist = value;}
		}

		// Syntax ---------------------------------------
		/// <summary>
		/// Gets or sets one of the C1.Data.SchemaObjects.SqlSyntaxEnum values specifying the SQL dialect syntax.
		/// </summary>
		[XmlAttribute]
        [C1.Util.Localization.LocalizedDescription("SqlDialectInfo.Syntax", "Gets or sets one of the SqlSyntaxEnum values specifying the SQL dialect syntax.")]
        [C1.Util.Localization.LocalizedCategory("Data")]
        [DefaultValue(SqlSyntaxEnum.SQL2)]
		public SqlSyntaxEnum Syntax
		{
			get{ return _syntax;}
			set
			{
				// Every setter follows the same order: store, mark changed, then notify the owning
				// schema so it is treated as dirty.
				_syntax = value;
				IsChanged = true;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}

		// NameQuote ---------------------------------------
		/// <summary>
		/// Gets or sets one of the C1.Data.SchemaObjects.SqlQuoteEnum values specifying the quotation rule for names.
		/// </summary>
		[XmlAttribute]
        [C1.Util.Localization.LocalizedDescription("SqlDialectInfo.NameQuote", "Gets or sets one of the SqlQuoteEnum values specifying the quotation rule for names.")]
        [C1.Util.Localization.LocalizedCategory("Data")]
        [DefaultValue(SqlQuoteEnum.Brackets)]
		public SqlQuoteEnum NameQuote
		{
			get{ return _nameQuote;}
			set
			{
				_nameQuote = value;
				IsChanged = true;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}

		

		// AddAsToTableAlias --------------------------
		/// <summary>
		/// Gets or sets a value indicating whether to add \"AS\" between table name and table alias.
		/// </summary>
		[XmlAttribute]
        [C1.Util.Localization.LocalizedDescription("SqlDialectInfo.AddAsToTableAlias", "Gets or sets a value indicating whether to add \"AS\" between table name and table alias.")]
        [C1.Util.Localization.LocalizedCategory("Data")]
        [DefaultValue(false)]
		public bool AddAsToTableAlias
		{
			get{ return _addAsToTableAlias;}
			set
			{
				_addAsToTableAlias = value;
				IsChanged = true;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}

		// DefaultInInsertValues --------------------------
		/// <summary>
		/// Gets or sets a value indicating whether DEFAULT keyword is supported in the VALUES() list in INSERT statement.
		/// </summary>
		[XmlAttribute]
        [C1.Util.Localization.LocalizedDescription("SqlDialectInfo.DefaultInInsertValues", "Gets or sets a value indicating whether DEFAULT keyword is supported in the VALUES() list in INSERT statement.")]
        [C1.Util.Localization.LocalizedCategory("Data")]
        [DefaultValue(false)]
		public bool DefaultInInsertValues
		{
			get{ return _defaultInInsertValues;}
			set
			{
				_defaultInInsertValues = value;
				IsChanged = true;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}

		// IdentityColumnLastValueSelect --------------------------
		/// <summary>
		/// Gets or sets a string representing the SELECT command returning the last assigned identity (autoincrement) value in the current database connection.
		/// </summary>
		[XmlAttribute]
        [C1.Util.Localization.LocalizedDescription("SqlDialectInfo.IdentityColumnLastValueSelect", "Gets or sets a string representing the SELECT command returning the last assigned identity (autoincrement) value in the current database connection.")]
        [C1.Util.Localization.LocalizedCategory("Data")]
        [Editor("C1.Data.Design.SelectSqlEditor, C1.Data.Design", typeof(System.Drawing.Design.UITypeEditor))]
        [DefaultValue(typeof(string), "")]
		public string IdentityColumnLastValueSelect
		{
			get{ return _identityColumnLastValueSelect;}
			set
			{
				// Stored as given; null is accepted and replaces the empty default.
				_identityColumnLastValueSelect = value;
				IsChanged = true;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}

		// IdentityColumnRetrieveMode --------------------------
		/// <summary>
		/// Gets or sets a value indicating how autoincrement key value is retrieved for inserted row: before, after or in the same scope with the INSERT command. 
		/// </summary>
		[XmlAttribute]
        [C1.Util.Localization.LocalizedDescription("SqlDialectInfo.IdentityColumnRetrieveModeEnum", "Gets or sets a value indicating how autoincrement key value is retrieved for inserted row: before, after or in the same scope with the INSERT command.")]
        [C1.Util.Localization.LocalizedCategory("Data")]
        [DefaultValue(IdentityColumnRetrieveModeEnum.AfterInsertCommand)]
		public IdentityColumnRetrieveModeEnum IdentityColumnRetrieveMode
		{
			get{ return _identityColumnRetrieveMode;}
			set
			{
				_identityColumnRetrieveMode = value;
				IsChanged = true;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}

		// AlwaysEscapeNames --------------------------
		/// <summary>
		/// Gets or sets a value indicating whether every table and column name must be quoted to avoid collision with reserved keywords.
		/// </summary>
        [C1.Util.Localization.LocalizedDescription("SqlDialectInfo.AlwaysEscapeNames", "Gets or sets a value indicating whether every table and column name must be quoted to avoid collision with reserved keywords.")]
        [C1.Util.Localization.LocalizedCategory("Data")]
        [DefaultValue(false)]
		public bool AlwaysEscapeNames
		{
			get{ return _alwaysEscapeNames;}
			set
			{
				_alwaysEscapeNames = value;
				IsChanged = true;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}

		/// <summary>
		/// Gets the left column or table name quotation mark for current C1.Data.SchemaObjects.SqlDialectInfo.NameQuote value. 
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public string LeftNameQuotationMark
		{
			get
			{
				// Any NameQuote value outside the three listed yields an empty mark, so names are
				// emitted unquoted.
				switch (_nameQuote)
				{
					case SqlQuoteEnum.Brackets:		
						return	"[";
					case SqlQuoteEnum.DoubleQuote:	
						return	"\"";
					case SqlQuoteEnum.SingleQuote:	
						return	"\'";
					default:
						return	"";
				}				
			}
		}

		/// <summary>
		/// Gets the right column or table name quotation mark for current C1.Data.SchemaObjects.SqlDialectInfo.NameQuote value. 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public string RightNameQuotationMark
		{
			get
			{
				// Must stay paired with LeftNameQuotationMark; brackets are the only asymmetric
				// pair, for example [Order].
				switch (_nameQuote)
				{
					case SqlQuoteEnum.Brackets:		
						return	"]";
					case SqlQuoteEnum.DoubleQuote:	
						return	"\"";
					case SqlQuoteEnum.SingleQuote:	
						return	"\'";
					default:
						return	"";
				}				
			}
		}
	} // class 
} // namespace C1.Data.SchemaObjects
