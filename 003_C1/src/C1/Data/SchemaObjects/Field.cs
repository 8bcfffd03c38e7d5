namespace C1.Data.SchemaObjects
{
	using System;
	using System.Data;
	using System.Data.OleDb;
	using System.Drawing.Design;
	using System.ComponentModel;
	using C1.Util.Localization;
	using C1.Util.Xml.Serialization;
	using System.Xml;
	using System.Xml.Serialization;
	using C1.Data.Designer;
	using App.Data;
	
	/// <summary>
	/// Represents a field in a <see cref="BaseTable"/>.
	/// </summary>
	public abstract class Field
	{
		#region Private implementation

		private BaseTable ownerTable;
		private Schema ownerSchema;
		private string name = "";
		/// <summary>
		/// When refField is set, most getters read from it. allowSetRefField decides whether
		/// setters, and the calculation and constraint lookups, forward to it.
		/// </summary>
		private Field refField = null;
		private bool allowSetRefField;
		/// <summary>
		/// -1 matches the DefaultValue(-1) attribute on NativeDbType. It is not a defined
		/// OleDbType, so OleDbDataType reports it as "Variant".
		/// </summary>
		private int nativeDbType = -1;
		private string caption = "";
		private Type type = null;
		private bool allowDbNull = true;
		private bool unique = false;
		private AutoIncrementEnum autoIncrement = AutoIncrementEnum.None;
		private long autoIncrementSeed = 1;
		private long autoIncrementStep = 1;
		private string autoIncrementSequenceName = "";
		private int maxLength = 0;
		private byte precision = 0;
		private byte scale = 0;
		private object defaultValue = null;
		private bool readOnly = false;
		private bool readOnlyUnlessNew = false;
		private bool userReadOnly = false;
		private YesNoDefaultEnum convertNullToEmpty = YesNoDefaultEnum.Default;
		private YesNoDefaultEnum convertEmptyToNull = YesNoDefaultEnum.Default;
		private FieldCalculationCollection calculations = new FieldCalculationCollection();
		private App.Data.ConstraintCollection constraints = new App.Data.ConstraintCollection();

		private string description = "";
		
		/// <summary>
		/// Returns entry 0, the only calculation entry the Calculation properties use. With create
		/// false, an empty collection gives null; with create true, one blank entry is added first.
		/// When forwarding is allowed, the linked field's entry is used instead.
		/// </summary>
		private FieldCalculationInfo GetCalculationInfo(bool create)
		{
			if (allowSetRefField && refField != null)
				return refField.GetCalculationInfo(create);
			if (calculations.Count == 0)
			{
				if (create) calculations.Add(new FieldCalculationInfo());
				else return null;
			}
			return calculations[0];
		}
		/// <summary>
		/// Same rules as GetCalculationInfo, applied to the first constraint entry.
		/// </summary>
		private ConstraintInfo GetConstraintInfo(bool create)
		{
			if (allowSetRefField && refField != null)
				return refField.GetConstraintInfo(create);
			if (constraints.Count == 0)
			{
				if (create) constraints.Add(new ConstraintInfo());
				else return null;
			}
			return constraints[0];
		}
		/// <summary>
		/// Drops the entry that GetCalculationInfo(true) added once it carries nothing: a blank or
		/// whitespace-only expression and condition, and FireEvent off. Only a lone entry is
		/// removed; with two or more entries nothing is touched.
		/// </summary>
		private void RemoveEmptyCalculation()
		{
			if (calculations.Count == 1)
			{
				FieldCalculationInfo fi = calculations[0];
				if (
					(fi.Expression == null || fi.Expression.Trim().Length == 0) &&
					(fi.Condition == null || fi.Condition.Trim().Length == 0) &&
					!fi.FireEvent)
				{
					calculations.RemoveAt(0);
				}
			}
		}
		
		/// <summary>
		/// Constraint counterpart of RemoveEmptyCalculation. Here a non-blank error description,
		/// not FireEvent, keeps an otherwise blank entry.
		/// </summary>
		private void RemoveEmptyConstraint()
		{
			if (constraints.Count == 1)
			{
				ConstraintInfo fi = constraints[0];
				if (
					(fi.Expression == null || fi.Expression.Trim().Length == 0) &&
					(fi.Condition == null || fi.Condition.Trim().Length == 0) &&
					(fi.ErrorDescription == null || fi.ErrorDescription.Trim().Length == 0))
				{
					constraints.RemoveAt(0);
				}
			}
		}

		#endregion

		#region Public interface

		#region Constructors and overrides

		/// <summary>
		/// Creates a new <see cref="Field"/> object.
		/// </summary>
		protected Field(BaseTable table)
		{
			// Only the owning table is set here. ownerSchema stays null until OwnerSchema is
			// assigned, and that field is what every change notification receives.
			this.ownerTable = table;
		}

		/// <summary>
		/// Creates a new <see cref="Field"/> object.
		/// </summary>
		protected Field()
		{
		}

		/// <summary>
		/// Gets a value indicating whether the field is bound.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public abstract bool Bound
		{
			get;
		}
			
		/// <summary>
		/// Gets the <see cref="Field.Name"/> property of the field.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string ToString()
		{
			return this.name;
		}

		#endregion

		#region Xml serializable properties

		/// <summary>
		/// Indicates the name of the instance.
		/// </summary>
		[XmlAttribute]
		[Browsable(false)]
		[LocalizedDescription("Field.Name", "Gets or sets the name of the field."), LocalizedCategory("Data")]
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				// Read before any change so the notification carries the previous name. Unlike
				// most setters, the local name is written even when a linked field exists.
				string oldName = Name;

				if (allowSetRefField && refField != null) refField.Name = value;
				name = value;

				SchemaManager.NotifyFieldNameChangeComplete(this, oldName);
			}
		}

		///<summary>
		///Gets or sets the <see cref="Type"/> of data stored in this <see cref="Field"/>.
		///</summary>
		///<remarks>
		/// <para>A field can, for example, have an integer or string data type.</para>
		///</remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("Field.Type", "Gets or sets the type of field data."), LocalizedCategory("Data")]
		public Type Type
		{
			get
			{
				// Any linked field supplies the type, whatever allowSetRefField says. A write is
				// stored locally only when there is no link, so with a link but forwarding off,
				// setting Type changes nothing and marks nothing dirty.
				if (this.refField == null)
					return this.type;
				else
					return this.refField.Type;
			}
			set
			{
				if (allowSetRefField && refField != null) refField.Type = value;
				if (refField == null)
				{
					this.type = value;
					SchemaManager.NotifyDirty(ownerSchema);
				}
			}
		}

		///<summary>
		///Gets or sets the name of the type of field data.
		///</summary>
		[XmlAttribute]
		[Editor(typeof(FieldTypeEditor), typeof(UITypeEditor))]
		[LocalizedDescription("Field.Type", "Gets or sets the type of field data.")]
		[LocalizedCategory("Data")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string DataType
		{
			get
			{
				return FieldTypes.DotNetFieldTypes.GetTypeName(this.Type);
			}
			set
			{
				// An unrecognised type name gives a null Type.
				object t = FieldTypes.DotNetFieldTypes.GetTypeByName(value);
				this.Type = (t == null ? null : (Type)t);
			}
		}

		///<summary>
		///Gets or sets the field type as the name of an <see cref="OleDbType"/> value.
		///</summary>
		[Browsable(false)]
		[DefaultValue(typeof(string), "Variant")]
		[XmlAttribute]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string OleDbDataType
		{
			get
			{
				// Any number not defined in OleDbType, including the default -1, reads as
				// "Variant", matching the DefaultValue attribute. An unrecognised name written
				// back stores -1.
				if (!Enum.IsDefined(typeof(OleDbType), this.nativeDbType))
					return "Variant";
				return FieldTypes.OleDBFieldTypes.GetTypeName(Enum.ToObject(typeof(OleDbType), this.nativeDbType));
			}
			set
			{
				object t = FieldTypes.OleDBFieldTypes.GetTypeByName(value);
				this.nativeDbType = (t == null ? -1 : (int)(OleDbType)t);
			}
		}

		///<summary>
		///Gets or sets the field data type as a native data type of the underlying database.
		///</summary>
		[TypeConverter(typeof(FieldNativeDBTypeConverter))]
		[LocalizedCategory("Misc")]
		[XmlAttribute]
		[LocalizedDescription("Field.NativeDbType", "Gets or sets the field data type as a native data type of the underlying database.")]
		[DefaultValue(-1)]
		public virtual int NativeDbType
		{
			get
			{
				return this.nativeDbType;
			}
			set
			{
				this.nativeDbType = value;
			}
		}

		///<summary>
		///Gets or sets a value indicating whether an entity field is part of the table's primary key.
		///</summary>
		[XmlAttribute]
		[DefaultValue(false)]
		[LocalizedDescription("Field.PrimaryKey", "Gets or sets a value indicating whether the field belongs to the table's primary key."), LocalizedCategory("Data")]
		public virtual bool PrimaryKey
		{
			get
			{
				// This class keeps no key flag of its own. The getter is true only through a
				// linked field, and the setter only forwards. TableField overrides both to store
				// the flag.
				return (this.refField != null && this.refField.PrimaryKey);
			}
			set
			{
				if (allowSetRefField && refField != null) refField.PrimaryKey = value;
			}
		}

		///<summary>
		///Gets or sets the text caption for the field.
		///</summary>
		[Browsable(false)]
		[DefaultValue("")]
		[XmlAttribute]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Caption
		{
			get
			{
				return caption;
			}
			set
			{
				// Always stored locally and, when allowed, also on the linked field; reads use
				// only the local caption.
				if (allowSetRefField && refField != null) refField.Caption = value;
				caption = value;
				SchemaManager.NotifyDirty(ownerSchema);
			}
		}

		///<summary>
		///Gets or sets a value indicating whether a database <see cref="Table"/> <see cref="Field"/> is allowed to contain null or empty string values.
		///</summary>
		///<remarks>The default value is true.</remarks>
		[XmlAttribute]
		[DefaultValue(true)]
		[LocalizedDescription("Field.AllowDbNull", "Gets or sets a value indicating whether null or empty string values are allowed in this field."), LocalizedCategory("Data")]
		public virtual bool AllowDbNull
		{
			get
			{
				// A linked field that disallows nulls wins; otherwise the local flag decides.
				// Example: linked false with local true gives false, and linked true with local
				// false gives false.
				if (refField != null && !refField.AllowDbNull)
					return false;
				return allowDbNull;
			}
			set
			{
				if (allowSetRefField && refField != null) refField.AllowDbNull = value;
				allowDbNull = value;
				SchemaManager.NotifyDirty(ownerSchema);
			}
		}

		///<summary>
		///Gets the effective value of the <see cref="AllowDbNull"/> property at run time.
		///</summary>
		[LocalizedDescription("Field.EffectiveAllowDbNull", "Gets the effective value of the AllowDbNull property at run time."), LocalizedCategory("Misc")]
		[Browsable(false)]
		public bool EffectiveAllowDbNull
		{
			get
			{
				// Walks each link's effective value, then this.AllowDbNull. That call is virtual,
				// so an override such as TableField's primary-key rule applies.
				if (refField != null && !refField.EffectiveAllowDbNull)
					return false;
				return this.AllowDbNull;
			}
		}

		///<summary>
		///Gets or sets a value indicating whether the values of a field in each row of a <see cref="Table"/> must be unique.
		///</summary>
		[XmlAttribute]
		[DefaultValue(false)]
		[LocalizedDescription("Field.Unique", "Gets or sets a value indicating whether the values of this field in each row must be unique."), LocalizedCategory("Data")]
		public virtual bool Unique
		{
			get
			{
				// A linked field supplies the value, and the local copy is written and marked
				// dirty only when no link exists. AutoIncrement, the sequence name, MaxLength,
				// Precision and Scale follow the same pattern.
				if (refField == null)
					return unique;
				else
					return refField.Unique;
			}
			set
			{
				if (allowSetRefField && refField != null) refField.Unique = value;
				if (refField == null)
				{
					unique = value;
					SchemaManager.NotifyDirty(ownerSchema);
				}
			}
		}

		///<summary>
		///Gets or sets a value indicating whether the <see cref="Field"/> automatically receives an incremented value for a new row added to the <see cref="Table"/>.
		///</summary>
		[DefaultValue(AutoIncrementEnum.None)]
		[XmlAttribute]
		[LocalizedDescription("Field.AutoIncrement", "Gets or sets a value indicating whether the field automatically receives an incremented value for a new row added to the table."), LocalizedCategory("Data")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public virtual AutoIncrementEnum AutoIncrement
		{
			get
			{
				if (refField == null)
					return autoIncrement;
				else
					return refField.AutoIncrement;
			}
			set
			{
				if (allowSetRefField && refField != null) refField.AutoIncrement = value;
				if (refField == null)
				{
					autoIncrement = value;
					SchemaManager.NotifyDirty(ownerSchema);
				}
			}
		}

		///<summary>
		///Gets or sets the starting value for a <see cref="Field"/> with an <see cref="AutoIncrement"/> value other than None.
		///</summary>
		[DefaultValue(1L)]
		[XmlAttribute]
		[LocalizedDescription("Field.AutoIncrementSeed", "Gets or sets the starting value for a field with AutoIncrement value other than None."), LocalizedCategory("Data")]
		public virtual long AutoIncrementSeed
		{
			get
			{
				if (refField != null)
					return refField.AutoIncrementSeed;
				else
				{
					// In ClientAndServer mode the seed reads as -1 whatever was stored. The stored
					// value is kept and returns when the mode changes. Example: seed 100 reads -1
					// under ClientAndServer and 100 under None.
					if (this.autoIncrement == AutoIncrementEnum.ClientAndServer)
						return -1;
					else
						return autoIncrementSeed;
				}
			}
			set
			{
				if (allowSetRefField && refField != null) refField.AutoIncrementSeed = value;
				if (refField == null)
				{
					autoIncrementSeed = value;
					SchemaManager.NotifyDirty(ownerSchema);
				}
			}
		}

		///<summary>
		///Gets or sets the name of a sequence or generator object in the database that should be used for autoincrement values on the server.
		///</summary>
		[DefaultValue("")]
		[XmlAttribute]
		[LocalizedDescription("Field.AutoIncrementSequenceName", "Gets or sets the name of a sequence or generator database object used for autoincrement on the server."), LocalizedCategory("Data")]
		public virtual string AutoIncrementSequenceName
		{
			get
			{
				if (refField != null)
					return refField.AutoIncrementSequenceName;
				else
					return this.autoIncrementSequenceName;
			}
			set
			{
				if (allowSetRefField && refField != null) refField.AutoIncrementSequenceName = value;
				if (refField == null)
				{
					autoIncrementSequenceName = value;
					SchemaManager.NotifyDirty(ownerSchema);
				}
			}
		}

		///<summary>
		///Gets or sets the increment for an <see cref="Field"/> object that has an <see cref="AutoIncrement"/> value other than None.
		///</summary>
		[DefaultValue(1L)]
		[XmlAttribute]
		[LocalizedDescription("Field.AutoIncrementStep", "Gets or sets the increment for a field with AutoIncrement value other than None."), LocalizedCategory("Data")]
		public virtual long AutoIncrementStep
		{
			get
			{
				if (refField != null)
					return refField.AutoIncrementStep;
				else
				{
					// As with the seed, ClientAndServer makes the step read as -1 while the stored
					// step is kept.
					if (this.autoIncrement == AutoIncrementEnum.ClientAndServer)
						return -1;
					else
						return autoIncrementStep;
				}
			}
			set
			{
				if (allowSetRefField && refField != null) refField.AutoIncrementStep = value;
				if (refField == null)
				{
					autoIncrementStep = value;
					SchemaManager.NotifyDirty(ownerSchema);
				}
			}
		}

		///<summary>
		///Gets or sets the maximum length of a <see cref="Field"/> of type String, in characters.
		///</summary>
		[LocalizedDescription("Field.MaxLength", "Gets or sets the maximum length of a string field, in characters."), LocalizedCategory("Misc")]
		[DefaultValue(0)]
		[XmlAttribute]
		public virtual int MaxLength
		{
			get
			{
				if (refField == null)
					return maxLength;
				else
					return refField.MaxLength;
			}
			set
			{
				if (allowSetRefField && refField != null) refField.MaxLength = value;
				if (refField == null)
				{
					maxLength = value;
					SchemaManager.NotifyDirty(ownerSchema);
				}
			}
		}

		///<summary>
		///Gets or sets the maximum number of digits used to represent the field value.
		///</summary>
		[LocalizedDescription("Field.Precision", "Gets or sets the maximum number of digits used to represent the field value."), LocalizedCategory("Misc")]
		[DefaultValue((byte)0)]
		[XmlAttribute]
		public virtual byte Precision
		{
			get
			{
				if (refField == null)
					return precision;
				else
					return refField.Precision;
			}
			set
			{
				if (allowSetRefField && refField != null) refField.Precision = value;
				if (refField == null)
				{
					precision = value;
					SchemaManager.NotifyDirty(ownerSchema);
				}
			}
		}

		///<summary>
		///Gets or sets the number of decimal places in the field value.
		///</summary>
		[DefaultValue((byte)0)]
		[XmlAttribute]
		[LocalizedDescription("Field.Scale", "Gets or sets the number of decimal places to in the field value."), LocalizedCategory("Misc")]
		public virtual byte Scale
		{
			get
			{
				if (refField == null)
					return scale;
				else
					return refField.Scale;
			}
			set
			{
				if (allowSetRefField && refField != null) refField.Scale = value;
				if (refField == null)
				{
					scale = value;
					SchemaManager.NotifyDirty(ownerSchema);
				}
			}
		}

		///<summary>
		///Gets or sets the value assigned when you create new rows.
		///It allows you to specify the default value as a value of the specific data type.
		///</summary>
		/// <remarks>You can use the <b>DefaultValueString</b> property to set this property using the InvariantCulture.</remarks>
		[TypeConverter(typeof(StringConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("Field.DefaultValue", "Gets or sets the default value for the field when creating new rows."), LocalizedCategory("Data")]
		public object DefaultValue
		{
			get
			{
				// Reading has a side effect: the stored value is converted in place to the local
				// type with the current culture, and becomes null if no conversion works. The
				// local type field is used, not Type, so a type known only through a linked field
				// is not applied.
				if (allowSetRefField && refField != null)
					return refField.DefaultValue;
				else
				{
					SetDefaultValue(defaultValue, System.Globalization.CultureInfo.CurrentCulture);
					return defaultValue;
				}
			}
			set
			{
				if (allowSetRefField && refField != null) refField.DefaultValue = value;
				// Stored as given, without conversion; conversion happens on the next read of
				// DefaultValue or DefaultValueString.
				defaultValue = value;
				SchemaManager.NotifyDirty(ownerSchema);
			}
		}
		
		/// <summary>
		/// Stores the value, then converts it when the local type is known and differs from the
		/// value's type. A null value or a null type leaves it as given.
		/// </summary>
		private void SetDefaultValue(object value, System.Globalization.CultureInfo culture)
		{
			if (allowSetRefField && refField != null) refField.SetDefaultValue(value, culture);
			defaultValue = value;
			if (type != null && defaultValue != null && defaultValue.GetType() != type)
			{
				try
				{
					bool converted = false; // Need only typeof(TimeSpan), other .NET types ok
					// Strings are parsed to TimeSpan directly because TimeSpan does not implement
					// IConvertible, so Convert.ChangeType cannot produce it. Example: "01:30:00"
					// becomes 1 hour 30 minutes.
					if (defaultValue.GetType() == typeof(string) && type == typeof(TimeSpan))
					{
						defaultValue = TimeSpan.Parse((string)defaultValue);
						converted = true;
					}
					if (!converted)
						defaultValue = Convert.ChangeType(defaultValue, type, culture);
				}
				catch
				{
					// A failed invariant-culture conversion is retried with the current culture,
					// starting again from the original value; a failure there leaves null.
					// Example: "abc" for an int type fails both ways and ends as null.
					if (culture == System.Globalization.CultureInfo.InvariantCulture)
						SetDefaultValue(value, System.Globalization.CultureInfo.CurrentCulture);
					else
						defaultValue = null;
				}
			}
		}

		///<summary>
		///Gets or sets the default value as a string.
		///</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DefaultValue("")]
		[XmlAttribute]
		public string DefaultValueString
		{
			get
			{
				// Null gives "", matching the DefaultValue attribute. Otherwise the value is read
				// through DefaultValue, which converts it first, then formatted with the invariant
				// culture so the serialized text does not depend on the user's culture. Example:
				// the double 1.5 gives "1.5" even where a comma is the decimal separator.
				if (defaultValue == null)
					return "";
				string ret = "";
				try { ret = (string)Convert.ChangeType(DefaultValue, typeof(string), System.Globalization.CultureInfo.InvariantCulture); }
				catch { ret = defaultValue.ToString(); }
				return ret;
			}
			set
			{
				// The linked field receives the text with the invariant culture before the local
				// value is handled. Null or empty text clears the local default; other text is
				// tried with the invariant culture, then the current culture.
				if (allowSetRefField && refField != null) refField.SetDefaultValue(value, System.Globalization.CultureInfo.InvariantCulture);
				if (ValueConverter.IsNullOrEmpty(value))
					defaultValue = null;
				else
					SetDefaultValue(value, System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		#endregion

		#region Other properties implementation

		///<summary>
		///Gets the connection used by the field, or null if there is none.
		///</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public virtual Connection Connection
		{
			get
			{
				// No connection at this level; TableField overrides this for tables that have one.
				return null;
			}
		}

		///<summary>
		///Gets the table view field that corresponds to this <see cref="Field"/> object, or null if there is none.
		///</summary>
		protected internal virtual TableViewField TargetDEntityField
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Sets or gets a value indicating whether changing of entity field values is disabled.
		/// </summary>
		[DefaultValue(false)]
		[XmlAttribute]
		[LocalizedDescription("Field.ReadOnly", "Gets or sets a value indicating whether modifications to field values are allowed."), LocalizedCategory("Data")]
		public virtual bool ReadOnly
		{
			get
			{
				// Read-only on the linked field makes this field read-only; the local flag can add
				// that state but not remove it.
				if (refField != null && refField.ReadOnly)
					return true;
				else
					return readOnly;
			}
			set
			{
				if (allowSetRefField && refField != null) refField.ReadOnly = value;
				readOnly = value;
				SchemaManager.NotifyDirty(ownerSchema);
			}
		}

		///<summary>
		///Gets a value indicating whether changing of this entity field is disabled because of the <see cref="ReadOnly"/> property of this field or because the table is effectively read-only.
		///</summary>
		[LocalizedDescription("Field.EffectiveReadOnly", "Gets the effective value of the ReadOnly property at run time."), LocalizedCategory("Misc")]
		[Browsable(false)]
		public virtual bool EffectiveReadOnly
		{
			get
			{
				// Read-only when this field or its link is read-only, or when the owning table
				// effectively is.
				return (this.ReadOnly || ownerTable.EffectiveReadOnly);
			}
		}

		///<summary>
		///Gets or sets a value indicating whether a user can interactively manage entity fields using input controls.
		///</summary>
		[DefaultValue(false)]
		[XmlAttribute]
		[LocalizedDescription("Field.UserReadOnly", "Gets or sets a value indicating whether the user can change this field value using bound controls."), LocalizedCategory("Data")]
		public virtual bool UserReadOnly
		{
			get
			{
				if (refField != null && refField.UserReadOnly)
					return true;
				else
					return userReadOnly;
			}
			set
			{
				if (allowSetRefField && refField != null) refField.UserReadOnly = value;
				userReadOnly = value;
				SchemaManager.NotifyDirty(ownerSchema);
			}
		}

		///<summary>
		///Gets the effective value of the <see cref="UserReadOnly"/> property at run time.
		///</summary>
		[LocalizedDescription("Field.EffectiveUserReadOnly", "Gets the effective value of the UserReadOnly property at run time."), LocalizedCategory("Misc")]
		[Browsable(false)]
		public virtual bool EffectiveUserReadOnly
		{
			get
			{
				// Any effective read-only state also blocks user edits. The local userReadOnly
				// flag and the table's user read-only state add to it.
				return this.EffectiveReadOnly || userReadOnly || ((ownerTable == null) ? false : ownerTable.EffectiveUserReadOnly);
			}
		}

		///<summary>
		///Gets or sets a value indicating whether field values can be changed only in newly added rows.
		///</summary>
		[XmlAttribute]
		[LocalizedDescription("Field.ReadOnlyUnlessNew", "Gets or sets a value indicating whether modifications to field values are allowed only in newly added rows."), LocalizedCategory("Data")]
		[DefaultValue(false)]
		public virtual bool ReadOnlyUnlessNew
		{
			get
			{
				if (refField != null && refField.ReadOnlyUnlessNew)
					return true;
				else
					return readOnlyUnlessNew;
			}
			set
			{
				if (allowSetRefField && refField != null) refField.ReadOnlyUnlessNew = value;
				readOnlyUnlessNew = value;
				SchemaManager.NotifyDirty(ownerSchema);
			}
		}

		///<summary>
		///Gets the effective value of the <see cref="ReadOnlyUnlessNew"/> property at run time.
		///</summary>
		[LocalizedDescription("Field.EffectiveReadOnlyUnlessNew", "Gets the effective value of the ReadOnlyUnlessNew property at run time."), LocalizedCategory("Misc")]
		[Browsable(false)]
		public virtual bool EffectiveReadOnlyUnlessNew
		{
			get
			{
				// A field read-only in every row is also read-only in existing rows; the local
				// flag adds the new-rows-only rule.
				return (this.EffectiveReadOnly || readOnlyUnlessNew);
			}
		}

		///<summary>
		///Gets or sets the expression producing the result of a calculation.
		///</summary>
		[LocalizedDescription("Field.CalculationExpression", "Gets or sets the expression producing the result of a calculation."), LocalizedCategory("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue("")]
		public string CalculationExpression
		{
			get
			{
				// Reading passes create false, so a getter never adds an entry.
				if (GetCalculationInfo(false) != null)
					return GetCalculationInfo(false).Expression;
				return "";
			}
			set
			{
				if (allowSetRefField && refField != null) refField.CalculationExpression = value;
				GetCalculationInfo(true).Expression = value;
				// Clearing the expression while the condition is blank and FireEvent is off
				// removes the entry from this field's collection.
				RemoveEmptyCalculation();
				SchemaManager.NotifyDirty(ownerSchema);
			}
		}

		///<summary>
		///Gets or sets an optional boolean expression defining when the calculation applies.
		///</summary>
		[DefaultValue("")]
		[LocalizedDescription("Field.CalculationCondition", "Gets or sets an optional boolean expression defining applicability of a calculation."), LocalizedCategory("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string CalculationCondition
		{
			get
			{
				if (GetCalculationInfo(false) != null)
					return GetCalculationInfo(false).Condition;
				return "";
			}
			set
			{
				// No explicit forwarding here: GetCalculationInfo already resolves to the linked
				// field's entry when forwarding is allowed.
				GetCalculationInfo(true).Condition = value;
				RemoveEmptyCalculation();
				SchemaManager.NotifyDirty(ownerSchema);
			}
		}

		///<summary>
		///Gets or sets a value indicating whether a calculation triggers the same events as a modification of the field by the user.
		///</summary>
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("Field.CalculationFireEvent", "Gets or sets a value indicating whether calculation triggers the same events as field modification by the user."), LocalizedCategory("Data")]
		[Browsable(false)]
		public bool CalculationFireEvent
		{
			get
			{
				return (GetCalculationInfo(false) != null && GetCalculationInfo(false).FireEvent);
			}
			set
			{
				GetCalculationInfo(true).FireEvent = value;
				RemoveEmptyCalculation();
				SchemaManager.NotifyDirty(ownerSchema);
			}
		}

		///<summary>
		///Gets or sets a string containing a boolean expression used to test a constraint.
		///</summary>
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[LocalizedDescription("Field.ConstraintExpression", "Gets or sets the boolean expression used to test a constraint."), LocalizedCategory("Data")]
		public string ConstraintExpression
		{
			get
			{
				if (GetConstraintInfo(false) != null)
					return GetConstraintInfo(false).Expression;
				return "";
			}
			set
			{
				// A linked field is reached through GetConstraintInfo. An entry left with a blank
				// expression, condition and error description is removed from this field's
				// collection.
				GetConstraintInfo(true).Expression = value;
				RemoveEmptyConstraint();
				SchemaManager.NotifyDirty(ownerSchema);
			}
		}

		///<summary>
		///Gets or sets an optional boolean expression defining when the constraint applies.
		///</summary>
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[LocalizedDescription("Field.ConstraintCondition", "Gets or sets an optional boolean expression defining applicability of a constraint."), LocalizedCategory("Data")]
		public string ConstraintCondition
		{
			get
			{
				if (GetConstraintInfo(false) != null)
					return GetConstraintInfo(false).Condition;
				return "";
			}
			set
			{
				GetConstraintInfo(true).Condition = value;
				RemoveEmptyConstraint();
				SchemaManager.NotifyDirty(ownerSchema);
			}
		}

		///<summary>
		///Gets or sets a string used as the error description in the exception thrown when a constraint is not satisfied.
		///</summary>
		[DefaultValue("")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("Field.ConstraintErrorDescription", "Gets or sets the string used as the error description in the exception thrown when a constraint is not satisfied."), LocalizedCategory("Data")]
		public string ConstraintErrorDescription
		{
			get
			{
				if( GetConstraintInfo(false) != null )
					return GetConstraintInfo(false).ErrorDescription;
				return "";
			}
			set
			{
				GetConstraintInfo(true).ErrorDescription = value;
                RemoveEmptyConstraint();
				SchemaManager.NotifyDirty(ownerSchema);
			}
		}

		/// <summary>
		/// Gets the <see cref="ConstraintCollection"/> containing this field constraints.
		/// </summary>
		[LocalizedDescription("Field.Constraints", "Gets the collection of field constraints, ConstraintInfo objects."), LocalizedCategory("Data")]
		[CollectionElementType(typeof(ConstraintInfo))]
		[Editor(typeof(ConstraintCollectionEditor), typeof(UITypeEditor))]
		public App.Data.ConstraintCollection Constraints
		{
			get
			{
				// When forwarding is allowed the linked field's collection is returned, so edits
				// made through it change the linked field.
				if (allowSetRefField && refField != null)
					return refField.Constraints;
				return constraints;
			}
		}

		/// <summary>
		/// Gets the <see cref="FieldCalculationCollection"/> containing this field calculations.
		/// </summary>
		[Editor(typeof(CalculationCollectionEditor), typeof(UITypeEditor))]
		[LocalizedDescription("Field.Calculations", "Gets the collection of field calculations, FieldCalculationInfo objects."), LocalizedCategory("Data")]
		[CollectionElementType(typeof(FieldCalculationInfo))]
		public FieldCalculationCollection Calculations
		{
			get
			{
				if (allowSetRefField && refField != null)
					return refField.Calculations;
				return calculations;
			}
		}

		///<summary>
		///Gets or sets a value indicating whether DBNull values of a string field are returned as empty strings.
		///</summary>
		[DefaultValue(YesNoDefaultEnum.Default)]
		[XmlAttribute]
		[LocalizedDescription("Field.ConvertNullToEmpty", "Gets or sets a value indicating whether DbNull values of a string field are returned as empty strings."), LocalizedCategory("Data")]
		public virtual YesNoDefaultEnum ConvertNullToEmpty
		{
			get
			{
				if (allowSetRefField && refField != null)
					return refField.ConvertNullToEmpty;
				return convertNullToEmpty;
			}
			set
			{
				if (allowSetRefField && refField != null) refField.ConvertNullToEmpty = value;
				convertNullToEmpty = value;
				SchemaManager.NotifyDirty(ownerSchema);
			}
		}

		///<summary>
		///Gets or sets a value indicating whether empty strings are stored as DbNull values.
		///</summary>
		///<remarks>
		///<para>Use this property to specify whether you want empty strings stored as Null values in the database.</para>
		///</remarks>
		[XmlAttribute]
		[LocalizedDescription("Field.ConvertEmptyToNull", "Gets or sets a value indicating whether empty strings are stored as DbNull values."), LocalizedCategory("Data")]
		[DefaultValue(YesNoDefaultEnum.Default)]
		public virtual YesNoDefaultEnum ConvertEmptyToNull
		{
			get
			{
				if (allowSetRefField && refField != null)
					return refField.ConvertEmptyToNull;
				return convertEmptyToNull;
			}
			set
			{
				if (allowSetRefField && refField != null) refField.ConvertEmptyToNull = value;
				convertEmptyToNull = value;
				SchemaManager.NotifyDirty(ownerSchema);
			}
		}

		#endregion

		#region Non-visual properties

		//Non-visual properties
		internal Schema OwnerSchema
		{
			get
			{
				return ownerSchema;
			}
			set
			{
				this.ownerSchema = value;
			}
		}

		internal BaseTable OwnerTable
		{
			get
			{
				return ownerTable;
			}
			set
			{
				this.ownerTable = value;
			}
		}
		#endregion

		#region Internal constraints implementation

		/// <summary>
		/// Set by subclasses to link this field to another. Most getters read the linked value
		/// whenever a link is set; AllowSetRefField also sends writes and the calculation and
		/// constraint entries to it.
		/// </summary>
		protected Field RefField
		{
			get { return refField; }
			set { refField = value; }
		}

		protected bool AllowSetRefField
		{
			get { return allowSetRefField; }
			set { allowSetRefField = value; }
		}

		#endregion

		#region Description

		[DefaultValue("")]
		[XmlAttribute]
		[LocalizedDescription("Field.Description", "Gets or sets a description for the field.")]
		[LocalizedCategory("Misc")]
		public string Description
		{
			// Description is never forwarded to a linked field.
			get { return description; }
			set
			{
				description = value;
				SchemaManager.NotifyDirty(ownerSchema);
			}
		}

		#endregion

		#endregion
	}
}
