using System;
using System.Collections.Generic;
using System.Text;
#if !XAMARIN
using System.Windows.Forms;
#endif
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Globalization;
using C1.Data;
using C1.Data.SchemaObjects;
using C1.Data.Design;
using C1.Data.Express.InternalImpl;

namespace C1.Data.Express
{
	/// <summary>
	/// Represents a simple field of <see cref="C1ExpressTable"/>.
	/// </summary>
	public class C1ExpressField : Field
	{
		private C1ExpressTable _table;

		private string _dbTableName = "";
		private string _dbFieldName = "";
		private string _name = "";

		/// <summary>
		/// Initializes a new instance of the <see cref="C1ExpressField"/> class.
		/// </summary>
		public C1ExpressField() : base()
		{
			base.AllowSetRefField = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="C1ExpressField"/> class that is contained by the specified <see cref="C1ExpressTable"/>.
		/// </summary>
		/// <param name="table"><see cref="C1ExpressTable"/> that contains this instance.</param>
		public C1ExpressField(C1ExpressTable table)
		{
			base.AllowSetRefField = true;
			this._table = table;

			this._table.Fields.Add(this);
		}

		/// <summary>
		/// Gets the name of the <see cref="C1ExpressField"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> containing the <see cref="Name"/> 
		/// of the <see cref="C1ExpressField"/>, or String.Empty if not set.
		/// </returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string ToString()
		{
			if (this.Name != null)
				return this.Name;

			return "";
		}

		internal void SetTable(C1ExpressTable table)
		{
			this._table = table;
		}

		internal void CreateInvisibleTableViewField()
		{
			if (this.RefField == null)
			{
				this.RefField = new TableViewField(this._table.TableView);
				this.RefField.Name = Schema.GetUniqueName(_table.TableView.Fields, C1ExpressTable.ExpressNewFieldPrefix + "_", C1ExpressTable.ExpressNewFieldPrefix);
				this._name = this.RefField.Name;
			}
		}

		internal void DestroyInvisibleTableViewField()
		{
			C1ExpressServices.RemoveField(this.RefField);
		}

		internal void SetTableViewField(TableViewField value)
		{
			DestroyInvisibleTableViewField();

			this.RefField = value;
			this._name = value.Name;

			if (value.TableField is CompositeTableField)
			{
				TableViewField tableViewField = (value.TableField as CompositeTableField).TableViewField;
				this._dbTableName = tableViewField.TableView.Name;
				this._dbFieldName = tableViewField.TableField.Name;
			}
			else if (value.TableField != null)
			{
				this._dbTableName = "";
				this._dbFieldName = value.TableField.Name;
			}
		}

		internal DbTableField SetDbFieldName(string dbTableName, string dbFieldName)
		{
			DbTableField oldDbField = DbTableField;

			RefField.TableField = null;

			DbTable table = _table.OwnerSchema.Tables[dbTableName] as DbTable;
			TableField tableFieldNew = table.Fields[dbFieldName];

			if (tableFieldNew == null && oldDbField != null)
			{
				bool b = C1DataSchemaManager.IsFieldInUse(oldDbField);

				if (b || oldDbField.Table != table)
				{
					// make a copy of the table field
					tableFieldNew = Design.DesignTimeHelper.CopyTableFieldTo(oldDbField, table);

					// set the db field name
					DbTableField dbTableField = tableFieldNew as DbTableField;
					dbTableField.DbFieldName = dbFieldName;
					dbTableField.Name = dbFieldName;
				}
				else if (oldDbField.Table == table)
				{
					oldDbField.Name = dbFieldName;
					oldDbField.DbFieldName = dbFieldName;
					tableFieldNew = oldDbField;
				}
				else
				{
					oldDbField.Table.Fields.Remove(oldDbField);

					tableFieldNew = C1ExpressServices.RefreshSimpleTable(_table.OwnerSchema, dbTableName, dbFieldName);
				}

			}
			else if (tableFieldNew == null)
			{
				tableFieldNew = C1ExpressServices.RefreshSimpleTable(_table.OwnerSchema, dbTableName, dbFieldName);
			}
			else if (oldDbField != null && !C1DataSchemaManager.IsFieldInUse(oldDbField))
			{
				oldDbField.Table.Fields.Remove(oldDbField);
			}

			return tableFieldNew as DbTableField;

		}

		internal DbTableField DbTableField
		{
			get
			{
				DbTableField dbField = null;

				if (RefField.TableField is CompositeTableField)
				{
					CompositeTableField compositeField = RefField.TableField as CompositeTableField;

					if (compositeField.TableViewField != null)
						dbField = compositeField.TableViewField.TableField as DbTableField;
				}
				else if (RefField.TableField is DbTableField)
				{
					dbField = RefField.TableField as DbTableField;
				}

				return dbField;
			}
		}

		/// <summary>
		/// Gets a reference to the <see cref="C1ExpressTable"/> to which this <see cref="C1ExpressField"/> instance belongs to.
		/// </summary>
		/// <value>
		/// The reference to the <see cref="C1ExpressTable"/> to which this <see cref="C1ExpressField"/> instance belongs to.
		/// </value>
		[
		Browsable(false),
		]
		public C1ExpressTable Table
		{
			get
			{
				return this._table;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the field has an underlying database field.
		/// </summary>
		/// <value>
		/// true if the field has an underlying database field; otherwise, false.
		/// </value>
		public override bool Bound
		{
			get
			{
				return true;
			}
		}

		internal TableViewField RefField
		{
			get
			{
				return (TableViewField)base.RefField;
			}
			set
			{
				base.RefField = value;
			}
		}

		/// <summary>
		/// Gets or sets the underlying table name of a field.
		/// </summary>
		/// <value>
		/// The underlying table name of a field.
		/// </value>
		[Browsable(false)]
		public string DbTableName
		{
			get
			{
				if (this._table.IsComposite)
				{
					return this._dbTableName;
				}
				else
				{
					if (this.DbFieldName.Trim().Length == 0)
						return "";
					else
						return this._table.DbTableName;
				}
			}
			set
			{
				if (this._table.IsComposite)
				{
					bool isFound = false;

					CompositeTable compositeTable = (CompositeTable)this._table.TableView.Table;

					for (int i = 0; i < compositeTable.CompositeTableDef.TableViews.Count; i++)
					{
						if (compositeTable.CompositeTableDef.TableViews[i].Name == value)
						{
							if (value != this._dbTableName)
							{
								this._dbTableName = value;
								this._dbFieldName = "";
								this.RefField.TableField = null;
							}

							isFound = true;
							break;
						}
					}

					if (!isFound)
					{
						if (!ExpressUtil.IsValidTableName(value))
							throw new Exception(ExpressStrings.InvalidDbTableNameMessage);

						this._dbTableName = value;
						this._dbFieldName = "";

						TableField oldTableField = this.RefField.TableField;
						this.RefField.TableField = null;

						if (oldTableField != null)
						{
							if (!C1DataSchemaManager.IsFieldInUse(oldTableField))
							{
								oldTableField.Table.Fields.Remove(oldTableField);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the underlying column name of a field.
		/// </summary>
		[Browsable(false)]
		public string DbFieldName
		{
			get
			{
				return this._dbFieldName;
			}
			set
			{
				if (value == this._dbFieldName)
					return;

				if (value.Length == 0)
				{
					if (this._table.IsComposite)
					{
						// blank out the DbTableName
						this.DbTableName = null;
					}
					else
					{
						// invalidate TableField
						TableField tableField = RefField.TableField;
						RefField.TableField = null;

						if (!C1DataSchemaManager.IsFieldInUse(tableField))
						{
							tableField.Table.Fields.Remove(tableField);
						}
					}

					this._dbFieldName = value;

					return;
				}

				if (this._table.IsComposite)
				{
					// setting in multi tableview
					CompositeTable compositeTable = (CompositeTable)this._table.OwnerSchema.Tables[this._table.SchemaTableName];

					if (compositeTable == null)
						return;	// not yet setup

					TableView tableView = compositeTable.CompositeTableDef.TableViews[this._dbTableName];

					if (tableView == null)
						throw new Exception(ExpressStrings.UnknownDbTableMessage);

					if (tableView.Fields[value] != null && C1DataSchemaManager.IsHiddenRelatedField(tableView.Fields[value]))
						throw new Exception(ExpressStrings.DbFieldNameConflictMessage);

					string tableName = (tableView.Table as DbTable).DbTableName;

					CompositeTableField oldCompositeField = RefField.TableField as CompositeTableField;
					RefField.TableField = null;

					if (oldCompositeField != null)
					{
						if (!C1DataSchemaManager.IsFieldInUse(oldCompositeField))
						{
							oldCompositeField.Table.Fields.Remove(oldCompositeField);
						}
					}

					// restore old value
					RefField.TableField = oldCompositeField;

					DbTableField tableFieldNew = this.SetDbFieldName(tableName, value);

					foreach (CompositeTableField field in compositeTable.Fields)
					{
						if (field.TableViewField != null)
						{
							TableViewField tvf = field.TableViewField;

							if (tvf.TableField == tableFieldNew && tvf.TableView.Name == this._dbTableName)
							{
								this.RefField.TableField = field;
								break;
							}
						}
					}

					if (this._dbTableName.Length > 0 && RefField.TableField == null)
					{
						// add a new composite field
						CompositeTableField newCompositeField = new CompositeTableField(compositeTable);
						newCompositeField.Name = 
							Schema.GetUniqueName(compositeTable.Fields, tableView.Fields[value].Name + "_", tableView.Fields[value].Name);
						newCompositeField.TableViewField = tableView.Fields[value];
						RefField.TableField = newCompositeField;
					}

					if (RefField.TableField == null && !ExpressUtil.IsValidTableName(value))
					{
						throw new Exception(ExpressStrings.DbFieldNameConflictMessage);
					}
				}
				else
				{
					// setting in single tableview
					RefField.TableField = this.SetDbFieldName(this._table.SchemaTableName, value);
				}

				this._dbFieldName = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the column.
		/// </summary>
		/// <value>
		/// The name by which the <b>C1ExpressField</b> is identified in the collection <see cref="C1ExpressFieldCollection"/>.
		/// </value>
		[Browsable(true)]
		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				if (this._table == null)
					return;	// not yet setup

				if (value.Trim().Length == 0)
				{
					throw new Exception(ExpressStrings.EmptyNameMessage);
				}

				for (int i = 0; i < this._table.Fields.Count; i++)
				{
					if (string.Compare(this._table.Fields[i].Name, value.Trim(), true, CultureInfo.InvariantCulture) == 0 && this._table.Fields[i] != this)
					{
						throw new Exception(ExpressStrings.NameConflictMessage);
					}
				}

				this._name = value;
				this.RefField.Name = value;
			}
		}

		/// <summary>
		/// Gets whether this field can contain a null value.
		/// </summary>
		/// <value>
		/// The allow null setting of a field.
		/// </value>
		public override bool AllowDbNull
		{
			get
			{
				DbTableField dbTableField = DbTableField;

				if (dbTableField != null)
					return dbTableField.AllowDbNull;
				else
					return RefField.AllowDbNull;
			}
			set
			{
				DbTableField dbTableField = DbTableField;

				if (dbTableField != null)
					dbTableField.AllowDbNull = value;

				RefField.AllowDbNull = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this field is a primary key field.
		/// </summary>
		/// <value>
		/// A value indicating whether this field is a primary key field.
		/// </value>
		public override bool PrimaryKey
		{
			get
			{
				return base.PrimaryKey;
			}
			set
			{
				if (this.RefField.TableField != null)
					this.RefField.TableField.PrimaryKey = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the field is read-only.
		/// </summary>
		/// <value>
		/// A value indicating whether the field is read-only.
		/// </value>
		[DefaultValue(false)]
		public override bool ReadOnly
		{
			get
			{
				return base.ReadOnly;
			}
			set
			{
				base.ReadOnly = value;

				if (this.RefField.TableField != null)
					this.RefField.TableField.ReadOnly = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the field is read-only unless it has been
		/// added to the database as a new record using AddNew.
		/// </summary>
		/// <value>
		/// A value indicating whether the field is unless read-only if it
		/// hasn't been added as a new record.
		/// </value>
		[DefaultValue(false)]
		public override bool ReadOnlyUnlessNew
		{
			get
			{
				return base.ReadOnlyUnlessNew;
			}
			set
			{
				base.ReadOnlyUnlessNew = value;

				if (this.RefField.TableField != null)
					this.RefField.TableField.ReadOnlyUnlessNew = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the data in the field is read-only in the underlying
		/// data source.
		/// </summary>
		/// <value>
		/// A value indicating whether the field is read-only in the underlying data source.
		/// </value>
		[DefaultValue(false)]
		public bool DataSourceReadOnly
		{
			get
			{
				DbTableField dbTableField = DbTableField;
				return dbTableField != null && dbTableField.DataSourceReadOnly;
			}
			set
			{
				DbTableField dbTableField = DbTableField;

				if (dbTableField != null)
					dbTableField.DataSourceReadOnly = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the field is read-only by the end-user.
		/// </summary>
		/// <value>
		/// A value indicating whether the field is read-only by the end-user.
		/// </value>
		[DefaultValue(false)]
		public override bool UserReadOnly
		{
			get
			{
				return base.UserReadOnly;
			}
			set
			{
				base.UserReadOnly = value;

				if (this.RefField.TableField != null)
					this.RefField.TableField.UserReadOnly = value;
			}
		}

		/// <summary>
		/// Gets or sets the auto increment behavior of the underlying database.
		/// </summary>
		/// <value>
		/// Valid values for this property are:
		/// <b>AllowAutoIncrement</b>: the database provider behaviour accordingly;
		/// <b>AllowUpdateIncrement</b>: the database perform automatically increment only during update;
		/// <b>AllowInsertIncrement</b>: the database perform automatically increment only during insert.
		/// </value>
		public override AutoIncrementEnum AutoIncrement
		{
			get
			{
				return this.RefField.AutoIncrement;
			}
			set
			{
				DbTableField dbTableField = DbTableField;

				if (dbTableField != null)
					dbTableField.AutoIncrement = value;
			}
		}

		/// <summary>
		/// Gets or sets the starting value autoincrement on the underlying database.
		/// </summary>
		/// <value>
		/// The starting value autoincrement on the underlying database.
		/// </value>
		public override long AutoIncrementSeed
		{
			get
			{
				return this.RefField.AutoIncrementSeed;
			}
			set
			{
				DbTableField dbTableField = DbTableField;

				if (dbTableField != null)
					dbTableField.AutoIncrementSeed = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of a new underlying database sequence object to be used
		/// for auto-incrementing a field.
		/// </summary>
		/// <value>
		/// The name of a new underlying database sequence object to be used
		/// for auto-incrementing a field.
		/// </value>
		public override string AutoIncrementSequenceName
		{
			get
			{
				return this.RefField.AutoIncrementSequenceName;
			}
			set
			{
				DbTableField dbTableField = DbTableField;

				if (dbTableField != null)
					dbTableField.AutoIncrementSequenceName = value;
			}
		}

		/// <summary>
		/// Gets or sets the increment on the underlying database.
		/// </summary>
		public override long AutoIncrementStep
		{
			get
			{
				return this.RefField.AutoIncrementStep;
			}
			set
			{
				DbTableField dbTableField = DbTableField;

				if (dbTableField != null)
					dbTableField.AutoIncrementStep = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the underlying data source requires a unique value.
		/// </summary>
		public override bool Unique
		{
			get
			{
				return this.RefField.Unique;
			}
			set
			{
				DbTableField dbTableField = DbTableField;

				if (dbTableField != null)
					dbTableField.Unique = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum length of the field.
		/// </summary>
		/// <value>
		/// The maximum length of a field. The length is state in bytes for binary fields, 
		/// number of characters for string fields, and number of digits for numeric fields.
		/// </value>
		public override int MaxLength
		{
			get
			{
				return this.RefField.MaxLength;
			}
			set
			{
				DbTableField dbTableField = DbTableField;

				if (dbTableField != null)
					dbTableField.MaxLength = value;
			}
		}

		/// <summary>
		/// Gets or sets the total number of digits of number type fields.
		/// </summary>
		public override byte Precision
		{
			get
			{
				return this.RefField.Precision;
			}
			set
			{
				DbTableField dbTableField = DbTableField;

				if (dbTableField != null)
					dbTableField.Precision = value;
			}
		}

		/// <summary>
		/// Gets or sets the total number of digits to the right of the decimal point of number type fields.
		/// </summary>
		public override byte Scale
		{
			get
			{
				return this.RefField.Scale;
			}
			set
			{
				DbTableField dbTableField = DbTableField;

				if (dbTableField != null)
					dbTableField.Scale = value;
			}
		}

		/// <summary>
		/// Gets or sets the underlying data source type of the field.
		/// </summary>
		[TypeConverter(typeof(C1.Data.Designer.FieldNativeDBTypeConverter))]
		public override int NativeDbType
		{
			get
			{
				DbTableField dbTableField = DbTableField;

				if (dbTableField != null)
					return dbTableField.NativeDbType;
				else
					return RefField.NativeDbType;
			}
			set
			{
				DbTableField dbTableField = DbTableField;

				if (dbTableField != null)
				{
					dbTableField.NativeDbType = value;
				}
				else
				{
					RefField.NativeDbType = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether to exclude this general expression field from insert and update queries.
		/// </summary>
		[DefaultValue(false)]
		public bool UpdateIgnore
		{
			get
			{
				DbTableField dbTableField = DbTableField;
				return dbTableField != null && dbTableField.UpdateIgnore;
			}
			set
			{
				DbTableField dbTableField = DbTableField;

				if (dbTableField != null)
					dbTableField.UpdateIgnore = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates whether an identity column can be specified in an update query.
		/// </summary>
		[DefaultValue(true)]
		public bool UpdateLocate
		{
			get
			{
				DbTableField dbTableField = DbTableField;
				return dbTableField == null || dbTableField.UpdateLocate;
			}
			set
			{
				DbTableField dbTableField = DbTableField;

				if (dbTableField != null)
					dbTableField.UpdateLocate = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates if the GetInserted or GetUpdated methods of the Connection object
		/// should return the inserted or updated values that were returned from the column in the database.
		/// </summary>
		[DefaultValue(true)]
		public bool UpdateRefresh
		{
			get
			{
				DbTableField dbTableField = DbTableField;
				return dbTableField != null && dbTableField.UpdateRefresh;
			}
			set
			{
				DbTableField dbTableField = DbTableField;

				if (dbTableField != null)
					dbTableField.UpdateRefresh = value;
			}
		}

		/// <summary>
		/// Gets or sets how or if to retrieve the field generated by the server.
		/// </summary>
		[DefaultValue(FieldUpdateSetModeEnum.Always)]
		public FieldUpdateSetModeEnum UpdateSet
		{
			get
			{
				DbTableField dbTableField = DbTableField;

				if (dbTableField != null)
					return dbTableField.UpdateSet;

				return FieldUpdateSetModeEnum.Always;
			}
			set
			{
				DbTableField dbTableField = DbTableField;

				if (dbTableField != null)
					dbTableField.UpdateSet = value;
			}
		}

		/// <summary>
		/// Gets or sets the data type of the field. This setting overrides the NativeDbType setting.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Editor("C1.Data.Express.Designers.C1ExpressFieldTypeEditor, C1.Data.Design", typeof(UITypeEditor))]
		public new string DataType
		{
			get
			{
				return base.DataType;
			}
			set
			{
				base.DataType = value;
			}
		}

		/// <summary>
		/// Gets a reference to the <see cref="C1.Data.SchemaObjects.Connection"/> object to which the field belongs.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public Connection Connection
		{
			get
			{
				if (RefField.TableField == null)
					return null;

				if (_table.IsComposite && RefField.TableField is CompositeTableField)
					return (RefField.TableField as CompositeTableField).TableViewField.TableField.Connection;

				return RefField.TableField.Connection;
			}
		}
	}

	/// <summary>
	/// Represents a collection of zero or more <see cref="C1ExpressField"/> values.
	/// </summary>
	public class C1ExpressFieldCollection : System.Collections.CollectionBase
	{
		private C1ExpressTable _table;

		internal C1ExpressFieldCollection(C1ExpressTable table)
		{
			this._table = table;
		}

		/// <summary>
		/// Adds the specified <see cref="C1ExpressField"/> value to the collection.
		/// </summary>
		/// <param name="field">The <see cref="C1ExpressField"/> value to add.</param>
		public void Add(C1ExpressField field)
		{
			this.List.Add(field);
		}

		/// <summary>
		/// Inserts the specified <see cref="C1ExpressField"/> value to the collection.
		/// </summary>
		/// <param name="index">The zero-based index to insert.</param>
		/// <param name="field">The <see cref="C1ExpressField"/> value to insert.</param>
		public void Insert(int index, C1ExpressField field)
		{
			this.List.Insert(index, field);
		}

		/// <summary>
		/// Returns the index of the specified <see cref="C1ExpressField"/>.
		/// </summary>
		/// <param name="field"><see cref="C1ExpressField"/> to search for.</param>
		/// <returns>The retrieved index, or -1 if not found.</returns>
		public int IndexOf(C1ExpressField field)
		{
			return this.List.IndexOf(field);
		}

		/// <summary>
		/// Returns the index of the<see cref="C1ExpressField"/> with the specified name.
		/// </summary>
		/// <param name="name">Name of the <see cref="C1ExpressField"/> to search for.</param>
		/// <returns>The retrieved index, or -1 if not found.</returns>
		public int IndexOf(string name)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (string.Compare(this[i].Name, name, true, CultureInfo.InvariantCulture) == 0)
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Removes the <see cref="C1ExpressField"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the <see cref="C1ExpressField"/> value to remove.</param>
		public new void RemoveAt(int index)
		{
			if (C1ExpressServices.IsTheOnlyPrimary(this[index]))
				throw new Exception(ExpressStrings.OnlyPrimaryKeyMessage);

			this.List.RemoveAt(index);
		}

		internal void RemoveAtInternal(int index)
		{
			this.List.RemoveAt(index);
		}

		/// <summary>
		/// Removes the specified <see cref="C1ExpressField"/> value from the collection.
		/// </summary>
		/// <param name="field">The <see cref="C1ExpressField"/> value to remove.</param>
		public void Remove(C1ExpressField field)
		{
			if (C1ExpressServices.IsTheOnlyPrimary(field))
				throw new Exception(ExpressStrings.OnlyPrimaryKeyMessage);

			this.List.Remove(field);
		}

		/// <summary>
		/// Copies the <see cref="C1ExpressField"/> values to a one-dimensional Array instance at the specified index.
		/// </summary>
		/// <param name="array">The one-dimensional System.Array that is the destination of the values copied from <see cref="C1ExpressField"/>.</param>
		/// <param name="index">The index in array where copying begins.</param>
		public void CopyTo(C1ExpressField[] array, int index)
		{
			((System.Collections.ICollection)this.List).CopyTo(array, index);
		}

		/// <summary>
		/// Returns the index of the specified <see cref="C1ExpressField"/>.
		/// </summary>
		/// <param name="field"><see cref="C1ExpressField"/> to search for.</param>
		/// <returns>true if the retrieved index is greater than or equal to zero; otherwise, false.</returns>
		public bool Contains(C1ExpressField field)
		{
			return IndexOf(field) >= 0;
		}

		/// <summary>
		/// Performs additional custom processes after inserting a new element into the collection.
		/// </summary>
		/// <param name="index">The zero-based index at which value can be found.</param>
		/// <param name="value">The new value of the element at index.</param>
		protected override void OnInsertComplete(int index, object value)
		{
			C1ExpressField field = (C1ExpressField)value;

			field.SetTable(this._table);
			field.CreateInvisibleTableViewField();

			string name = C1ExpressTable.ExpressNewFieldPrefix;

			if (field.Name.Length != 0)
				name = field.Name;

			field.Name = Schema.GetUniqueName(this, name + "_", name, field);
		}

		/// <summary>
		/// Performs additional custom processes after removing an element from the collection.
		/// </summary>
		/// <param name="index">The zero-based index at which value can be found.</param>
		/// <param name="value">The value of the element to remove at index.</param>
		protected override void OnRemoveComplete(int index, object value)
		{
			C1ExpressField field = (C1ExpressField)value;
			field.DestroyInvisibleTableViewField();
		}

		/// <summary>
		/// Performs additional custom processes when clearing the contents of the C1ExpressFieldCollection.
		/// </summary>
		protected override void OnClear()
		{
			for (int i = 0; i < this._table.Fields.Count; i++)
			{
				this._table.Fields[i].DestroyInvisibleTableViewField();
			}
		}

		internal void ClearInternal()
		{
            // mimic setting List to a new declared List<C1ExpressField>, 
            // we should not destroy invisible tableviewfield
            // since it's already destroyed by the calling coude
            this.InnerList.Clear();
        }

		/// <summary>
		/// Swap the position of the specified C1ExpressFields.
		/// </summary>
		/// <param name="idx1">The first C1ExpressField's index.</param>
		/// <param name="idx2">The next C1ExpressField's index.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Swap(int idx1, int idx2)
		{
			object tmp = this.InnerList[idx1];
			this.InnerList[idx1] = this.InnerList[idx2];
			this.InnerList[idx2] = tmp;

			this.Table.TableView.Fields.Swap(idx1, idx2);
		}

		/// <summary>
		/// Gets the <see cref="C1ExpressField"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the <see cref="C1ExpressField"/> value to get or set.</param>
		/// <value>The <see cref="C1ExpressField"/> value at index.</value>
		public C1ExpressField this[int index]
		{
			get
			{
				return (C1ExpressField)this.List[index];
			}
		}

		/// <summary>
		/// Gets the <see cref="C1ExpressField"/> with the specified name.
		/// </summary>
		/// <param name="name">The name of the <see cref="C1ExpressField"/> to get.</param>
		/// <value>
		/// The <see cref="C1ExpressField"/> with the specified name, or null if not found.
		/// </value>
		public C1ExpressField this[string name]
		{
			get
			{
				int i = IndexOf(name);

				if (i == -1)
				{
					return null;
				}

				return this[i];
			}
		}

		/// <summary>
		/// Gets the reference to the parent <see cref="C1.Data.Express.C1ExpressTable"/> of this collection.
		/// </summary>
		public C1ExpressTable Table
		{
			get
			{
				return this._table;
			}
		}
	}

}
