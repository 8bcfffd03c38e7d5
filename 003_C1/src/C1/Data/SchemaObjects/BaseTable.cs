using System;
using System.Xml.Serialization;
using System.Windows.Forms.Design;
using System.ComponentModel;
using App.Data;
using C1.Util;
using C1.Util.Localization;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// BaseTable is a base class for table definitions. There are two parts to
	/// table definition: abstract and concrete, the latter suffixed with 'Def'.
	/// <para>The abstract part loosely corresponds to the database structure
	/// (without taking into account views, triggers, access permissions):</para>
	/// <para><see cref="Table"/> (table or view in database)<br/>
	/// <see cref="SchemaObjects.CompositeTable"/> (composition of tables on the same level)
	/// </para>
	/// <para>The concrete part describes how the table is used by applications:
	/// </para>
	/// <para><see cref="TableDef"/> (table or view in database used by applications
	/// as separate dataset and or join partner)<br/>
	/// <see cref="TableView"/> (table or view in database used as part of join or
	/// composition of tables)<br/>
	/// <see cref="CompositeTableDef"/> (composition of tables on the same level
	/// used by application as separate dataset and / or join partner)<br/>
    /// <see cref="CompositeView"/> (Table view that participate in composite table definitions)<br/>
    /// <see cref="JoinView"/> (Table view that participate in join definitions)
	/// </para>
	/// </summary>
	public abstract class BaseTable
	{
		#region Data Members
		private Schema _schema;
		private const bool ALLOW_ADD_NEW_DEFAULT = true;
		private const bool ALLOW_DELETE_DEFAULT = true;
        private const string DESCRIPTION_DEFAULT = "";
		/// <summary>
		/// Both constraint collections exist from construction and are exposed read-only, so
		/// callers edit their contents rather than replace them.
		/// </summary>
		private ConstraintCollection _constraintsRecordLevel = new ConstraintCollection();
		private ConstraintCollection _constraintsFieldLevel = new ConstraintCollection();
        private string _description = DESCRIPTION_DEFAULT;

		private Type _rowType = null;

		private CreatorHandle _rowCreator = null;

        /// <summary>
        /// When supplied, this object's attributes are copied at initialization per the
        /// constructor's documentation.
        /// </summary>
        C1DataRow _userObjPrototype; // prototype of object used to create user rows 
        bool _readOnly;
        bool _userReadOnly;
		#endregion Data Members

		#region Constructors
		
		/// <summary>
		/// Default constructor for serialization
		/// </summary>
		protected BaseTable()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseTable"/> class.
		/// </summary>
		/// <param name="schema">Schema object the BaseTable will belong to.</param>
		protected BaseTable( Schema schema )
		{
			this._schema = schema;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseTable"/> class.
		/// </summary>
		/// <param name="schema">Schema object the BaseTable will belong to.</param>
		/// <param name="userObjPrototype">
		/// Preinitialized user object the table will create new rows of. Note that the object's
		/// attributes are copied at BaseTable initialization and do not change after that. Thus
		/// this parameter should be used only to specify other attributes of the object.
		/// Assign the user object type to the <see cref="RowType"/> attribute
		/// to have a user object of that type instantiated and assigned automatically to the
		/// default user object prototype.
		/// </param>
		protected BaseTable( Schema schema, C1DataRow userObjPrototype )
		{
			this._schema = schema;
			this._userObjPrototype = userObjPrototype;
		}
		#endregion Constructors

		#region Attributes
		/// <summary>
		/// Gets or sets a value indicating whether modifying table data is allowed.
		/// </summary>
		[XmlAttribute, DefaultValue( false ), LocalizedDescription( "BaseTable.ReadOnly", "Gets or sets a value indicating whether modifying table data is allowed." ), LocalizedCategory( "Data" )]
		public bool ReadOnly
		{
			get { return _readOnly; }
			set 
            { 
                _readOnly = value;
                // Every editable option marks the owning schema dirty after storing the new value.
                SchemaManager.NotifyDirty( _schema );
            }
		}

		/// <summary>
		/// Gets the effective value of the ReadOnly property at run time.
		/// </summary>
		[ Browsable( false ), LocalizedCategory( "Misc" ), LocalizedDescription( "BaseTable.EffectiveReadOnly", "Gets the effective value of the ReadOnly property at run time." ) ]
		public virtual bool EffectiveReadOnly
		{
			get
			{
				return this.ReadOnly;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether modifying table data in bould controls is allowed.
		/// </summary>
		[XmlAttribute, DefaultValue( false ), LocalizedDescription( "BaseTable.UserReadOnly", "Gets or sets a value indicating whether modifying table data in bould controls is allowed." ), LocalizedCategory( "Data" )]
		public bool UserReadOnly
		{
			get { return _userReadOnly; }
			set 
            { 
                _userReadOnly = value;
                SchemaManager.NotifyDirty( _schema );
            }
		}

		/// <summary>
		/// Gets the effective value of the UserReadOnly property at run time.
		/// </summary>
		[ Browsable( false ), LocalizedDescription( "BaseTable.EffectiveUserReadOnly", "Gets the effective value of the UserReadOnly property at run time." ), LocalizedCategory( "Misc" ) ]
		public virtual bool EffectiveUserReadOnly
		{
			get
			{
				// Read-only implies user read-only: either flag makes bound controls read-only.
				return ( this.UserReadOnly || this.ReadOnly );
			}
		}


		/// <summary>
		/// Gets or sets a value indicating whether adding new rows to the table is allowed.
		/// </summary>
		[XmlAttribute, LocalizedCategory( "Data" ), LocalizedDescription( "BaseTable.AllowAddNew", "Gets or sets a value indicating whether adding new rows to the table is allowed." ), DefaultValue( true )]
		public virtual bool AllowAddNew
		{
			get { return _allowAddNew; }
			set 
            { 
                _allowAddNew = value;
                SchemaManager.NotifyDirty( _schema );
            }
		} bool _allowAddNew = ALLOW_ADD_NEW_DEFAULT;

		/// <summary>
		/// Gets the effective value of the AllowAddNew property at run time.
		/// </summary>
		[ Browsable( false ), LocalizedDescription( "BaseTable.EffectiveAllowAddNew", "Gets the effective value of the AllowAddNew property at run time." ), LocalizedCategory( "Misc" ) ]
		public virtual bool EffectiveAllowAddNew
		{
			get
			{
				// Adding is allowed only when permitted and the table is not effectively
				// read-only; overrides of EffectiveReadOnly feed in here.
				return this.AllowAddNew && !this.EffectiveReadOnly;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether deleting rows from the table is allowed.
		/// </summary>
		[ DefaultValue( true ), XmlAttribute, LocalizedDescription( "BaseTable.AllowDelete", "Gets or sets a value indicating whether deleting rows from the table is allowed." ), LocalizedCategory( "Data" ) ]
		public virtual bool AllowDelete
		{
			get { return _allowDelete; }
			set 
            { 
                _allowDelete = value;
                SchemaManager.NotifyDirty( _schema );
            }
		} bool _allowDelete = ALLOW_DELETE_DEFAULT;

		/// <summary>
		/// Gets the effective value of the AllowDelete property at run time.
		/// </summary>
		[ Browsable( false ), LocalizedDescription( "BaseTable.EffectiveAllowDelete", "Gets the effective value of the AllowDelete property at run time." ), LocalizedCategory( "Misc" ) ]
		public virtual bool EffectiveAllowDelete
		{
			get
			{
				// Deleting follows the same rule as adding: permission and not effectively
				// read-only.
				return this.AllowDelete && !this.EffectiveReadOnly;
			}
		}

		/// <summary>
		/// Gets the collection of record level constraints.
		/// </summary>
		[ LocalizedDescription( "BaseTable.ConstraintsRecordLevel", "Gets the collection of record level constraints." ), LocalizedCategory( "Data" ) ]
		[ Editor( typeof( C1.Data.Designer.ConstraintCollectionEditor ), typeof( System.Drawing.Design.UITypeEditor ) ) ]
		[ C1.Util.Xml.Serialization.CollectionElementType( typeof( ConstraintInfo ) ) ]
		public virtual ConstraintCollection ConstraintsRecordLevel
		{
			get { return _constraintsRecordLevel; }
		}

		/// <summary>
		/// Gets the collection of field level constraints.
		/// </summary>
		[ LocalizedDescription( "BaseTable.ConstraintsFieldLevel", "Gets the collection of field level constraints." ), LocalizedCategory( "Data" ) ]
		[ Editor( typeof( C1.Data.Designer.ConstraintCollectionEditor ), typeof( System.Drawing.Design.UITypeEditor ) ) ]
		[ C1.Util.Xml.Serialization.CollectionElementType( typeof( ConstraintInfo ) ) ]
		public virtual ConstraintCollection ConstraintsFieldLevel
		{
			get { return _constraintsFieldLevel; }
		}

		internal Schema OwningSchema
		{
			get { return _schema; }
			set { _schema = value; }
		}

		internal C1DataRow CreateRow()
		{
			Type rowType = RowType;
			// The plain row type is constructed directly, skipping the creator cache.
			if ( rowType.Equals( typeof( C1DataRow ) ) )
				return new C1DataRow();
			// The lock makes only one thread build the creator; the created creator is then reused
			// for every row.
			lock( this )
			{
				if( _rowCreator == null )
					_rowCreator = ObjectCreatorFactory.Instance.GetCreator( rowType );
			}
			return (C1DataRow) _rowCreator.Create();
		}

		/// <summary>
		/// Gets or sets a class representing rows of this table or view.
		/// </summary>
		[ Browsable( false ), LocalizedDescription( "BaseTable.RowType", "Gets or sets a class representing rows of this table or view." ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ) ]
		public virtual Type RowType
		{
			get
			{
				// Unset means the default row type, so the getter never returns null.
				if( _rowType == null )
					return DefaultRowType;
				else
					return _rowType;
			}
			set
			{
				if( _rowType != value )
				{
					// Null is accepted and restores the default; any other type must derive from
					// C1DataRow or an ArgumentException is thrown.
					if( value != null && !( typeof( C1DataRow ).IsAssignableFrom( value ) ) )
						throw new ArgumentException( DataObjectsResources.InvalidRowTypeMessage );
					this._rowType = value;
					// The cached creator belongs to the old type, so it is dropped and rebuilt on
					// the next CreateRow.
					_rowCreator = null;
				}
			}
		}

		/// <summary>
		/// Do not use.
		/// </summary>
		protected static Type DefaultRowType 
		{
			get { return _defaultRowType; }
		}

		private static Type _defaultRowType = typeof( C1DataRow );

		/// <summary>
		/// Do not use.
		/// </summary>
		protected internal virtual bool EffectiveAutoEndAddNew
		{
			// Base tables never end add-new automatically; derived types may override.
			get		{ return false; }
		}
	
		/// <summary>
		/// Gets or sets the table name.
		/// </summary>
		[ LocalizedDescription( "BaseTable.Name", "Gets or sets the table name." ), LocalizedCategory( "Data" ) ]
		[ XmlAttribute ]
		public abstract string Name{ get; set; }

		/// <summary>
		/// Gets the name(s) of the table primary key field(s).
		/// </summary>
		[ LocalizedCategory( "Data" ), LocalizedDescription( "BaseTable.PrimaryKey", "Gets the name(s) of the table primary key field(s)." ) ]
		public abstract string PrimaryKey{ get; }

        /// <summary>
        /// Gets or sets a description for the table.
        /// </summary>
        [LocalizedCategory("Misc")]
        [XmlAttribute]
        [DefaultValue(DESCRIPTION_DEFAULT)]
        [LocalizedDescription("BaseTable.Description", "Gets or sets a description for the table.")]
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                // Same rule as the other options: stored, then the schema is marked dirty.
                SchemaManager.NotifyDirty(_schema);
            }
        }

		#endregion Attributes		
	}
}
