namespace C1.Data.SchemaObjects
{
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Xml.Serialization;
	using C1.Data.Designer;
	using C1.Util.Localization;

	/// <summary>
	/// Represents a field of a <see cref="CompositeTable"/>, based on a field of one of the table
	/// views in its <see cref="CompositeTableDef"/>.
	/// </summary>
	public class CompositeTableField : TableField
	{
		private string _tableViewName = "";
		private string _tableViewFieldName = "";

		/// <summary>
		/// For deserialization use only.
		/// </summary>
		public CompositeTableField()
		{
		}

		/// <summary>
		/// Creates a new <see cref="CompositeTableField"/> object. A non-null table gets the field
		/// added to its Fields, so callers must not add it again.
		/// </summary>
		public CompositeTableField(CompositeTable table) : base(table)
		{
		}

		/// <summary>
		/// Creates a new <see cref="CompositeTableField"/> object with the given name; the name is
		/// set before the field is added to the table.
		/// </summary>
		public CompositeTableField(CompositeTable table, string name) : base(table, name)
		{
		}

		/// <summary>
		/// Resolves the stored view and field names in the composite table definition, which the
		/// composite table restores before its fields. Unknown names leave the view field as it
		/// was.
		/// </summary>
		protected internal override void AfterDeserialize(Table entity)
		{
			base.AfterDeserialize(entity);
			CompositeTable table = entity as CompositeTable;
			if (table == null || table.CompositeTableDef == null
				|| table.CompositeTableDef.TableViews.IndexOf(_tableViewName) == -1)
				return;
			TableView tableView = table.CompositeTableDef.TableViews[_tableViewName];
			if (tableView.Fields.IndexOf(_tableViewFieldName) != -1)
				RefField = tableView.Fields[_tableViewFieldName];
		}

		/// <summary>
		/// A field is bound when it is based on a table view field.
		/// </summary>
		public override bool Bound
		{
			get
			{
				return TableViewField != null;
			}
		}

		///<summary>
		///Gets or sets a value indicating whether the field belongs to the table's primary key.
		///</summary>
		///<remarks>A field based on a primary key field of its table view is a key field as well.</remarks>
		[DefaultValue(false)]
		[XmlAttribute]
		public override bool PrimaryKey
		{
			get
			{
				return base.PrimaryKey || (TableViewField != null && TableViewField.PrimaryKey);
			}
			set
			{
				base.PrimaryKey = value;
			}
		}

		/// <summary>
		/// Gets or sets the table view field on which this field is based.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("CompositeTableField.TableViewField", "Gets or sets the table view field on which this field is based.")]
		[LocalizedCategory("Data")]
		[Editor(typeof(DiagramFieldEditor), typeof(UITypeEditor))]
		public TableViewField TableViewField
		{
			get
			{
				return (TableViewField)RefField;
			}
			set
			{
				// The view field becomes the linked field, so type and constraints are read
				// through it. Notified after storing, so data set views can add the field when it
				// is a key.
				RefField = value;
				SchemaManager.NotifyComplexEntityFieldDiagramEntityFieldChangeComplete(this);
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
		public string TableViewName
		{
			set
			{
				_tableViewName = value;
			}
			get
			{
				if (TableViewField != null && TableViewField.TableView != null)
					return TableViewField.TableView.Name;
				else
					return "";
			}
		}

		/// <summary>
		/// For serialization only
		/// </summary>
		[XmlAttribute]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue("")]
		[Browsable(false)]
		public string TableViewFieldName
		{
			set
			{
				_tableViewFieldName = value;
			}
			get
			{
				if (TableViewField != null)
					return TableViewField.Name;
				else
					return "";
			}
		}
	}
}
