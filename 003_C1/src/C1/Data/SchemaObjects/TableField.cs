namespace C1.Data.SchemaObjects
{
	using System;
	using C1.Util.Localization;
	using C1.Util.Xml.Serialization;
	using System.ComponentModel;
	using System.Xml.Serialization;
	using System.IO;
	using System.Xml;
	using App.Data;
	
	/// <summary>
	/// Represents a column in a <see cref="Table"/>.
	/// </summary>
	/// <remarks>
	/// <para>You can access <see cref="TableField"/> objects as a member of a <see cref="TableFieldCollection"/>.</para>
	/// </remarks>
	public abstract class TableField : Field
	{
		private Table parentTable = null;
		/// <summary>
		/// Stored here because the base PrimaryKey keeps no flag of its own.
		/// </summary>
		private bool primaryKey = false;

		/// <summary>
		/// Creates a new <see cref="TableField"/> object.
		/// </summary>
		protected TableField(Table table) : base(table)
		{
			// Attaching adds this field to the table's Fields, so constructing with a table
			// registers it; a null table leaves the field detached.
			AttachToTable(table);
		}

		/// <summary>
		/// Creates a new <see cref="TableField"/> object.
		/// </summary>
		protected TableField()
		{
		}

		/// <summary>
		/// Creates a new <see cref="TableField"/> object and sets its entity and name.
		/// </summary>
		internal TableField(Table table, string fieldName) : base(table)
		{
			Name = fieldName;
			AttachToTable(table);
		}
			
		private void AttachToTable(Table table)
		{
			parentTable = table;
			if (parentTable != null)
			{
				OwnerSchema = parentTable.Schema;
				parentTable.Fields.Add(this);
			}
		}
			
		/// <summary>
		/// Restores owner links without adding to Fields, so the caller must add the field.
		/// OwnerTable is set here as well because the parameterless constructor leaves it unset.
		/// </summary>
		internal void ReattachToTable(Table entity)
		{
			parentTable = entity;
			OwnerTable = parentTable;
			if (parentTable != null)
			{
				OwnerSchema = parentTable.Schema;
			}
		}
			
		#region Overridables
			
		protected internal virtual void AfterDeserialize(Table entity)
		{
			ReattachToTable(entity);
		}
		
		/// <summary>
		/// Copies the field by writing it to XML and reading it back as the same runtime type, so
		/// only what the serializer writes is carried over. The copy is attached to entity and
		/// added to its Fields once.
		/// </summary>
		internal TableField CloneToTable(Table entity)
		{
			MemoryStream stream = new MemoryStream();
			XmlTextWriter xtw;
			Serializer xs = new Serializer();
			xs.Serialize(stream, this, null, out xtw);

			Type t = this.GetType();

			// The stream must be rewound before reading. The writer is closed only after the read
			// because closing an XmlTextWriter also closes the stream under it.
			stream.Position = 0;
			object retField = xs.Deserialize(stream, t);
			TableField fld = (TableField)retField;
			xtw.Close();

			fld.AfterDeserialize(entity);
			entity.Fields.Add(fld);

			return fld;
		}

		/// <summary>
		/// Gets the Fully Qualified Name string.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string ToString()
		{
			// Qualified as table.field, for example "Orders.Id"; a detached field gives the bare
			// name.
			if (parentTable != null)
				return parentTable.Name + "." + Name;
			return Name;
		}

		#endregion

		#region Custom implementation
		
		#region Non-visual overridables

		/// <summary>
		/// Gets the table to which the field belongs.
		/// </summary>
		[LocalizedDescription("TableField.Table", "Gets the table to which the field belongs.")]
		[LocalizedCategory("Data")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Table Table
		{
			get
			{
				return parentTable;
			}
		}

		#endregion
		
		#region Public constraints

		///<summary>
		///Gets or sets a value indicating whether the field belongs to the table's primary key.
		///</summary>
		[DefaultValue(false)]
		[XmlAttribute]
		public override bool PrimaryKey
		{
			get
			{
				return primaryKey;
			}
			set
			{
				if (AllowSetRefField && RefField != null) RefField.PrimaryKey = value;
				primaryKey = value;
				// Notified after the flag is stored, so the notification sees the new key state.
				SchemaManager.NotifyTableFieldPrimaryKeyChangeComplete(this);
			}
		}

		///<summary>
		///Gets or sets a value indicating whether the values of the <see cref="TableField"/> must be unique.
		///</summary>
		///<remarks>A field that is the only primary key field of its table is always unique.</remarks>
		public override bool Unique
		{
			get
			{
				// A field that alone forms the key is always unique, and so is a key field with no
				// table. In a composite key, for example fields A and B, each falls back to its
				// stored Unique.
				if (PrimaryKey)
				{
					if (parentTable == null)
						return true;
					int pkCount = 0;
					TableFieldCollection fields = parentTable.Fields;
					for (int i = 0; i < fields.Count; i++)
						if (fields[i].PrimaryKey)
						{
							pkCount ++;
						}
					if (pkCount == 1)
						return true;
				}
				return base.Unique;
			}
			set
			{
				base.Unique = value;
			}
		}

		///<summary>
		///Gets or sets a value indicating whether <see cref="TableField"/> allows <see cref="DBNull.Value"/>.
		///</summary>
		///<remarks>If <see cref="PrimaryKey"/> is true, null values are not allowed.</remarks>
		[DefaultValue(true)]
		[XmlAttribute]
		public override bool AllowDbNull
		{
			get
			{
				// Key fields never allow nulls. The stored flag is kept and applies again once
				// PrimaryKey is cleared.
				if (PrimaryKey)
					return false;
				return base.AllowDbNull;
			}
			set
			{
				base.AllowDbNull = value;
			}
		}

		#endregion

		#region Non-Visual properties

		/// <summary>
		/// Gets the <see cref="Connection"/> of the database table to which the field belongs,
		/// or a null reference if the field does not belong to a database table.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Connection Connection
		{
			get
			{
				// Only a DbTable has a connection; any other table gives null.
				DbTable tbl = parentTable as DbTable;
				if (tbl != null)
					return tbl.Connection;
				return null;
			}
		}

		#endregion
		#endregion
	}
}
