using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using C1.Util.Localization;
using C1.Util.Xml.Serialization;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// Relation between two simple tables, defined by join conditions pairing a parent field with a
	/// child field.
	/// </summary>
	public class SimpleRelation : Relation
	{
		private JoinConditionCollection _joins;
		/// <summary>
		/// The defaults are those of an ADO.NET foreign key: enforced, cascading on update and on
		/// delete.
		/// </summary>
		private bool _enforceConstraints = true;
		private ReferentialIntegrityRuleEnum _deleteCascadeRule = ReferentialIntegrityRuleEnum.Cascade;
		private ReferentialIntegrityRuleEnum _updateCascadeRule = ReferentialIntegrityRuleEnum.Cascade;
		private bool _updateCascadeServer;
		private bool _overridable;

		/// <summary>
		/// For deserialization use only.
		/// </summary>
		public SimpleRelation()
		{
			_joins = new JoinConditionCollection(this);
		}
		/// <summary>
		/// Constructor. A non-null schema gets the relation added to its Relations, so callers
		/// must not add it again.
		/// </summary>
		public SimpleRelation(Schema schema) : base(schema)
		{
			_joins = new JoinConditionCollection(this);
			if (schema != null)
				schema.Relations.Add(this);
		}
		/// <summary>
		/// The base resolves Parent and Child first; the joins then find their fields by name in
		/// those tables.
		/// </summary>
		protected internal override void AfterDeserialize(Schema schema)
		{
			base.AfterDeserialize(schema);
			foreach (JoinCondition join in _joins)
				join.AfterDeserialize(this);
		}

		/// <summary>
		/// Gets the collection of joins of the relation.
		/// </summary>
		[LocalizedDescription("SimpleRelation.Joins", "Gets the collection of joins of the relation.")]
		[LocalizedCategory("Data")]
		[CollectionElementType(typeof(JoinCondition))]
		[Editor(typeof(C1.Data.Designer.ConditionCollectionEditor), typeof(UITypeEditor))]
		public JoinConditionCollection Joins
		{
			get{return _joins;}
		}
		/// <summary>
		/// Gets or sets a value indicating whether the rule prohibiting child rows without a parent
		/// is enforced.
		/// </summary>
		[XmlAttribute]
		[DefaultValue(true)]
		[LocalizedDescription("SimpleRelation.EnforceConstraints", "Gets or sets a value indicating whether the rule prohibiting child rows without a parent is enforced.")]
		[LocalizedCategory("Data")]
		public bool EnforceConstraints
		{
			set
			{
				_enforceConstraints = value;
				SchemaManager.NotifyDirty(Schema);
			}
			get{return _enforceConstraints;}
		}
		/// <summary>
		/// Gets or sets a value specifying the action applied to child rows when a parent key is
		/// deleted.
		/// </summary>
		[XmlAttribute]
		[DefaultValue(ReferentialIntegrityRuleEnum.Cascade)]
		[LocalizedDescription("SimpleRelation.DeleteCascadeRule", "Gets or sets a value specifying the action applied to child rows when a parent key is deleted.")]
		[LocalizedCategory("Data")]
		public ReferentialIntegrityRuleEnum DeleteCascadeRule
		{
			set
			{
				_deleteCascadeRule = value;
				SchemaManager.NotifyDirty(Schema);
			}
			get{return _deleteCascadeRule;}
		}
		/// <summary>
		/// Gets or sets a value specifying the action applied to child rows when a parent key is
		/// modified.
		/// </summary>
		[XmlAttribute]
		[DefaultValue(ReferentialIntegrityRuleEnum.Cascade)]
		[LocalizedDescription("SimpleRelation.UpdateCascadeRule", "Gets or sets a value specifying the action applied to child rows when a parent key is modified.")]
		[LocalizedCategory("Data")]
		public ReferentialIntegrityRuleEnum UpdateCascadeRule
		{
			set
			{
				_updateCascadeRule = value;
				SchemaManager.NotifyDirty(Schema);
			}
			get{return _updateCascadeRule;}
		}
		/// <summary>
		/// Gets or sets a value indicating whether the database itself updates the child key values
		/// when a parent key value is modified.
		/// </summary>
		[XmlAttribute]
		[DefaultValue(false)]
		[LocalizedDescription("SimpleRelation.UpdateCascadeServer", "Gets or sets a value indicating whether the database itself updates the child key values when a parent key value is modified.")]
		[LocalizedCategory("Update")]
		public bool UpdateCascadeServer
		{
			set
			{
				_updateCascadeServer = value;
				SchemaManager.NotifyDirty(Schema);
			}
			get{return _updateCascadeServer;}
		}
		/// <summary>
		/// When another relation on the same columns exists, an overridable relation takes over its
		/// settings instead of conflicting with them.
		/// </summary>
		[XmlAttribute]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DefaultValue(false)]
		public bool Overridable
		{
			set
			{
				_overridable = value;
				SchemaManager.NotifyDirty(Schema);
			}
			get{return _overridable;}
		}
	}
}
