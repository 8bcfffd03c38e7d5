namespace C1.Data.SchemaObjects
{
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Xml.Serialization;
	using C1.Data.Designer;
	using C1.Util.Localization;

	/// <summary>
	/// Represents a field of a <see cref="TableView"/>. A bound field shows a field of the view's
	/// table, and reads its type and constraints through it.
	/// </summary>
	public class TableViewField : Field
	{
		private string _tableFieldName = "";

		/// <summary>
		/// For deserialization use only.
		/// </summary>
		public TableViewField()
		{
		}

		/// <summary>
		/// Creates a new <see cref="TableViewField"/> object. A non-null table view gets the field
		/// added to its Fields, so callers must not add it again.
		/// </summary>
		public TableViewField(TableView tableView) : base(tableView)
		{
			AttachToView(tableView);
		}

		/// <summary>
		/// Makes tableView the owner of the field and adds the field to its Fields.
		/// </summary>
		internal void AttachToView(TableView tableView)
		{
			OwnerTable = tableView;
			if (tableView != null)
			{
				OwnerSchema = tableView.OwnerSchema;
				tableView.Fields.Add(this);
			}
		}

		/// <summary>
		/// Restores the owner links without adding to Fields and resolves the stored table field
		/// name in the view's table. An unknown name leaves the table field as it was.
		/// </summary>
		protected internal virtual void AfterDeserialize(TableView tableView)
		{
			OwnerTable = tableView;
			if (tableView == null)
				return;
			OwnerSchema = tableView.OwnerSchema;
			if (tableView.Table != null && tableView.Table.Fields.IndexOf(_tableFieldName) != -1)
				RefField = tableView.Table.Fields[_tableFieldName];
		}

		/// <summary>
		/// A field is bound when it shows a table field.
		/// </summary>
		public override bool Bound
		{
			get
			{
				return TableField != null;
			}
		}

		/// <summary>
		/// The field of the view the data comes from: for a field shown through a composite table,
		/// the view field in the composite table definition, otherwise the field itself.
		/// </summary>
		protected internal override TableViewField TargetDEntityField
		{
			get
			{
				CompositeTableField compositeField = TableField as CompositeTableField;
				if (compositeField != null)
					return compositeField.TableViewField;
				return this;
			}
		}

		/// <summary>
		/// Gets the table view the field belongs to.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("TableViewField.TableView", "Gets the table view the field belongs to.")]
		[LocalizedCategory("Schema")]
		[Browsable(false)]
		public TableView TableView
		{
			get
			{
				return OwnerTable as TableView;
			}
		}

		/// <summary>
		/// Gets or sets the table field the field is based on.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("TableViewField.TableField", "Gets or sets the table field the field is based on.")]
		[LocalizedCategory("Data")]
		[Editor(typeof(EntityFieldEditor), typeof(UITypeEditor))]
		[LookupSource("Table")]
		public TableField TableField
		{
			get
			{
				return (TableField)RefField;
			}
			set
			{
				// The table field becomes the linked field, so type, key and other settings are
				// read through it; writes to this field are not passed on to it.
				RefField = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}

		/// <summary>
		/// For serialization only
		/// </summary>
		[XmlAttribute]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue("")]
		[Browsable(false)]
		public string TableFieldName
		{
			// Resolved to the field in AfterDeserialize; the getter reports the current field.
			set
			{
				_tableFieldName = value;
			}
			get
			{
				if (TableField != null)
					return TableField.Name;
				else
					return "";
			}
		}
	}
}
