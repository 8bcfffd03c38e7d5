using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using C1.Data.Designer;
using C1.Util.Localization;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// Relation with a composite table on at least one side. It is based on a
	/// <see cref="SimpleRelation"/> between two simple tables; on a composite side, the table view
	/// of the composite table that shows the simple relation's table is named as well.
	/// </summary>
	public class CompositeRelation : Relation
	{
		private SimpleRelation _simpleRelation;
		private TableView _parentTableView;
		private TableView _childTableView;
		private string _simpleRelationName = "";
		private string _parentTableViewName = "";
		private string _childTableViewName = "";

		/// <summary>
		/// For deserialization use only.
		/// </summary>
		public CompositeRelation()
		{
		}
		/// <summary>
		/// Constructor. A non-null schema gets the relation added to its Relations, so callers
		/// must not add it again.
		/// </summary>
		public CompositeRelation(Schema schema) : base(schema)
		{
			if (schema != null)
				schema.Relations.Add(this);
		}
		/// <summary>
		/// Runs after the tables are restored, so the table views of composite ends are in place.
		/// A name that is not found, or a side that is not a composite table, leaves the reference
		/// as it was.
		/// </summary>
		protected internal override void AfterDeserialize(Schema schema)
		{
			base.AfterDeserialize(schema);
			if (schema != null && schema.Relations.IndexOf(_simpleRelationName) != -1)
				_simpleRelation = schema.Relations[_simpleRelationName] as SimpleRelation;
			CompositeTable parent = Parent as CompositeTable;
			if (parent != null && parent.CompositeTableDef != null
				&& parent.CompositeTableDef.TableViews.IndexOf(_parentTableViewName) != -1)
				_parentTableView = parent.CompositeTableDef.TableViews[_parentTableViewName];
			CompositeTable child = Child as CompositeTable;
			if (child != null && child.CompositeTableDef != null
				&& child.CompositeTableDef.TableViews.IndexOf(_childTableViewName) != -1)
				_childTableView = child.CompositeTableDef.TableViews[_childTableViewName];
		}

		/// <summary>
		/// Gets or sets the simple relation on which the composite relation is based.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("CompositeRelation.SimpleRelation", "Gets or sets the simple relation on which the composite relation is based.")]
		[LocalizedCategory("Schema")]
		[Editor(typeof(C1.Data.Designer.RelationshipEditor), typeof(UITypeEditor))]
		public SimpleRelation SimpleRelation
		{
			set
			{
				_simpleRelation = value;
				SchemaManager.NotifyDirty(Schema);
			}
			get{return _simpleRelation;}
		}
		/// <summary>
		/// For serialization only
		/// </summary>
		[XmlAttribute]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue("")]
		[Browsable(false)]
		public string SimpleRelationName
		{
			// Resolved to the relation in AfterDeserialize; the getter reports the current one.
			set{_simpleRelationName = value;}
			get
			{
				if (_simpleRelation != null)
					return _simpleRelation.Name;
				else
					return "";
			}
		}
		/// <summary>
		/// Gets or sets the table view in the composite table Parent that is used as the parent
		/// table of the SimpleRelation property.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("CompositeRelation.ParentTableView", "Gets or sets the table view in the composite table Parent that is used as the parent table of the SimpleRelation property.")]
		[LocalizedCategory("Schema")]
		[Editor(typeof(DiagramEntityEditor), typeof(UITypeEditor))]
		[LookupSource("Parent")]
		public TableView ParentTableView
		{
			set
			{
				_parentTableView = value;
				SchemaManager.NotifyDirty(Schema);
			}
			get{return _parentTableView;}
		}
		/// <summary>
		/// For serialization only
		/// </summary>
		[XmlAttribute]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue("")]
		[Browsable(false)]
		public string ParentTableViewName
		{
			set{_parentTableViewName = value;}
			get
			{
				if (_parentTableView != null)
					return _parentTableView.Name;
				else
					return "";
			}
		}
		/// <summary>
		/// Gets or sets the table view in the composite table Child that is used as the child table
		/// of the SimpleRelation property.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("CompositeRelation.ChildTableView", "Gets or sets the table view in the composite table Child that is used as the child table of the SimpleRelation property.")]
		[LocalizedCategory("Schema")]
		[Editor(typeof(DiagramEntityEditor), typeof(UITypeEditor))]
		[LookupSource("Child")]
		public TableView ChildTableView
		{
			set
			{
				_childTableView = value;
				SchemaManager.NotifyDirty(Schema);
			}
			get{return _childTableView;}
		}
		/// <summary>
		/// For serialization only
		/// </summary>
		[XmlAttribute]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue("")]
		[Browsable(false)]
		public string ChildTableViewName
		{
			set{_childTableViewName = value;}
			get
			{
				if (_childTableView != null)
					return _childTableView.Name;
				else
					return "";
			}
		}
	}
}
