using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using C1.Util.Localization;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// Base class for a relation between two tables of a schema: a <see cref="SimpleRelation"/>
	/// joins fields of two simple tables, a <see cref="CompositeRelation"/> involves a composite
	/// table on at least one side.
	/// </summary>
	public abstract class Relation
	{
		private Schema _schema;
		private string _name = "";
		private Table _parent;
		private Table _child;
		private string _parentName = "";
		private string _childName = "";
		private RelationCardinalityEnum _cardinality = RelationCardinalityEnum.OneToMany;
		private string _description = "";

		/// <summary>
		/// For deserialization use only.
		/// </summary>
		protected Relation()
		{
		}
		/// <summary>
		/// Stores the schema only. Each derived constructor adds the relation to Schema.Relations
		/// once it is complete, so the insert notification never sees a half-built relation.
		/// </summary>
		protected Relation(Schema schema)
		{
			_schema = schema;
		}
		/// <summary>
		/// Restores the schema and resolves the stored table names. An unknown or empty name
		/// leaves the end as it was instead of failing.
		/// </summary>
		protected internal virtual void AfterDeserialize(Schema schema)
		{
			_schema = schema;
			if (_schema == null)
				return;
			if (_schema.Tables.IndexOf(_parentName) != -1)
				_parent = _schema.Tables[_parentName];
			if (_schema.Tables.IndexOf(_childName) != -1)
				_child = _schema.Tables[_childName];
		}
		/// <summary>
		/// For debugging purposes
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string ToString()
		{
			return _name;
		}

		/// <summary>
		/// Gets the schema to which the relation belongs.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("Relation.Schema", "Gets the schema to which the relation belongs.")]
		[LocalizedCategory("Schema")]
		[Browsable(false)]
		public Schema Schema
		{
			get{return _schema;}
		}
		/// <summary>
		/// Gets or sets the name of the relation.
		/// </summary>
		[XmlAttribute]
		[LocalizedDescription("Relation.Name", "Gets or sets the name of the relation.")]
		[LocalizedCategory("Schema")]
		public string Name
		{
			// Like table and connection names, a rename is reported through its own channel
			// instead of NotifyDirty.
			set
			{
				_name = value;
				SchemaManager.NotifyRelationshipNameChangeComplete(this);
			}
			get{return _name;}
		}
		/// <summary>
		/// Gets or sets the parent table of the relation.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("Relation.Parent", "Gets or sets the parent table of the relation.")]
		[LocalizedCategory("Schema")]
		[Editor(typeof(C1.Data.Designer.EntityEditor), typeof(UITypeEditor))]
		public Table Parent
		{
			set
			{
				_parent = value;
				SchemaManager.NotifyRelationshipParentChangeComplete(this);
				SchemaManager.NotifyDirty(_schema);
			}
			get{return _parent;}
		}
		/// <summary>
		/// For serialization only
		/// </summary>
		[XmlAttribute]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue("")]
		[Browsable(false)]
		public string ParentName
		{
			// Only the name is stored; it becomes the table in AfterDeserialize. The getter
			// reports the current table.
			set{_parentName = value;}
			get
			{
				if (_parent != null)
					return _parent.Name;
				else
					return "";
			}
		}
		/// <summary>
		/// Gets or sets the child table of the relation.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("Relation.Child", "Gets or sets the child table of the relation.")]
		[LocalizedCategory("Schema")]
		[Editor(typeof(C1.Data.Designer.EntityEditor), typeof(UITypeEditor))]
		public Table Child
		{
			set
			{
				_child = value;
				SchemaManager.NotifyRelationshipChildChangeComplete(this);
				SchemaManager.NotifyDirty(_schema);
			}
			get{return _child;}
		}
		/// <summary>
		/// For serialization only
		/// </summary>
		[XmlAttribute]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue("")]
		[Browsable(false)]
		public string ChildName
		{
			set{_childName = value;}
			get
			{
				if (_child != null)
					return _child.Name;
				else
					return "";
			}
		}
		/// <summary>
		/// Gets or sets one of the RelationCardinalityEnum values.
		/// </summary>
		[XmlAttribute]
		[DefaultValue(RelationCardinalityEnum.OneToMany)]
		[LocalizedDescription("Relation.Cardinality", "Gets or sets one of the RelationCardinalityEnum values.")]
		[LocalizedCategory("Data")]
		public RelationCardinalityEnum Cardinality
		{
			set
			{
				_cardinality = value;
				SchemaManager.NotifyDirty(_schema);
			}
			get{return _cardinality;}
		}
		/// <summary>
		/// Gets or sets a description for the relation.
		/// </summary>
		[DefaultValue("")]
		[LocalizedDescription("Relation.Description", "Gets or sets a description for the relation.")]
		[LocalizedCategory("Misc")]
		[XmlAttribute]
		public string Description
		{
			get { return _description; }
			set
			{
				_description = value;
				SchemaManager.NotifyDirty(_schema);
			}
		}
	}
}
