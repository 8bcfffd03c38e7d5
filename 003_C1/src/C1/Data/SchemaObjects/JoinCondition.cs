using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using C1.Data.Designer;
using C1.Util.Localization;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// One join of a <see cref="SimpleRelation"/>: a field of the parent table equal to a field of
	/// the child table.
	/// </summary>
	public class JoinCondition
	{
		private JoinConditionCollection _owner;
		private TableField _parentField;
		private TableField _childField;
		private string _parentFieldName = "";
		private string _childFieldName = "";

		/// <summary>
		/// For deserialization use only.
		/// </summary>
		public JoinCondition()
		{
		}
		/// <summary>
		/// Constructor. The join adds itself to owner, so callers must not add it again.
		/// </summary>
		public JoinCondition(JoinConditionCollection owner)
		{
			if (owner != null)
				owner.Add(this);
		}
		/// <summary>
		/// Resolves the stored field names in the relation's tables. The fields are assigned
		/// directly, without the change notifications, because the schema is still being restored.
		/// </summary>
		internal void AfterDeserialize(SimpleRelation relation)
		{
			if (relation.Parent != null && relation.Parent.Fields.IndexOf(_parentFieldName) != -1)
				_parentField = relation.Parent.Fields[_parentFieldName];
			if (relation.Child != null && relation.Child.Fields.IndexOf(_childFieldName) != -1)
				_childField = relation.Child.Fields[_childFieldName];
		}
		/// <summary>
		/// For debugging purposes
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string ToString()
		{
			// Qualified field names, for example "Orders.Id = Details.OrderId".
			return (_parentField != null ? _parentField.ToString() : "") + " = "
				+ (_childField != null ? _childField.ToString() : "");
		}

		/// <summary>
		/// The schema of the owning relation, or null while the join belongs to no relation of a
		/// schema or to a temporary copy of joins.
		/// </summary>
		internal Schema OwnerSchema
		{
			get
			{
				if (_owner == null)
					return null;
				return _owner.OwnerSchema;
			}
		}

		/// <summary>
		/// Gets the collection the join belongs to.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("JoinCondition.Owner", "Gets the collection the join belongs to.")]
		[LocalizedCategory("Schema")]
		[Browsable(false)]
		public JoinConditionCollection Owner
		{
			get{return _owner;}
			internal set{_owner = value;}
		}
		/// <summary>
		/// Gets or sets the parent field of the join condition.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("JoinCondition.ParentField", "Gets or sets the parent field of the join condition.")]
		[LocalizedCategory("Data")]
		[Editor(typeof(EntityFieldEditor), typeof(UITypeEditor))]
		[LookupSource("Parent")]
		public TableField ParentField
		{
			set
			{
				_parentField = value;
				// Only a join of a relation in a schema is reported: the schema manager looks the
				// composite tables up in that schema.
				if (OwnerSchema != null)
					SchemaManager.NotifyRelationshipJoinParentFieldChangeComplete(this);
				SchemaManager.NotifyDirty(OwnerSchema);
			}
			get{return _parentField;}
		}
		/// <summary>
		/// For serialization only
		/// </summary>
		[XmlAttribute]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue("")]
		[Browsable(false)]
		public string ParentFieldName
		{
			// Resolved to the field in AfterDeserialize; the getter reports the current field.
			set{_parentFieldName = value;}
			get
			{
				if (_parentField != null)
					return _parentField.Name;
				else
					return "";
			}
		}
		/// <summary>
		/// Gets or sets the child field of the join condition.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("JoinCondition.ChildField", "Gets or sets the child field of the join condition.")]
		[LocalizedCategory("Data")]
		[Editor(typeof(EntityFieldEditor), typeof(UITypeEditor))]
		[LookupSource("Child")]
		public TableField ChildField
		{
			set
			{
				_childField = value;
				if (OwnerSchema != null)
					SchemaManager.NotifyRelationshipJoinChildFieldChangeComplete(this);
				SchemaManager.NotifyDirty(OwnerSchema);
			}
			get{return _childField;}
		}
		/// <summary>
		/// For serialization only
		/// </summary>
		[XmlAttribute]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue("")]
		[Browsable(false)]
		public string ChildFieldName
		{
			set{_childFieldName = value;}
			get
			{
				if (_childField != null)
					return _childField.Name;
				else
					return "";
			}
		}
	}
}
