using System;
using System.ComponentModel;
using System.Xml.Serialization;
using C1.Util.Localization;
using System.Drawing.Design;
using App.Data;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// Specifies how two tables are connected in the database.
	/// </summary>
	public class ViewRelation
	{
		private Diagram _diagram;
		private Relation _relation;
		private TableView _parent;
		private TableView _child;
		private string _name = "";
		private string _relDefName = "";
		private string _parentName = "";
		private string _childName = "";
		private bool _getRowsEvent;
		private bool _oneWay;
		private bool _exposedInBinding = true;
		private bool _outerJoinInManyToOne = true;
		string _description = "";

		/// <summary>
		/// For deserialization use only.
		/// </summary>
		public ViewRelation()
		{
		}
		/// <summary>
		/// After deserialization call this..
		/// </summary>
		protected internal virtual void AfterDeserialize(Diagram diagram)
		{
			// The diagram is stored first because the Parent and Child setters below use it to
			// reorder table views and notify the schema.
			_diagram = diagram;
			// A missing schema or an unknown relation name leaves the relation null rather than
			// throwing, so a stale name loads as an unbound view relation.
			if(_diagram.Schema != null 
				&& _diagram.Schema.Relations.IndexOf(_relDefName) != -1)
				_relation = _diagram.Schema.Relations[_relDefName];
			// Assigning through Parent and Child rather than the fields runs their notifications
			// and table view ordering, the same as an edit in the designer.
			if(_diagram.TableViews.IndexOf(_parentName) != -1)
				Parent = _diagram.TableViews[_parentName];
			if(_diagram.TableViews.IndexOf(_childName) != -1)
				Child = _diagram.TableViews[_childName];
		}
		/// <summary>
		/// Constructor 
		/// </summary>
		public ViewRelation(Diagram diagram, Relation relation)
		{
			// Adding itself to the diagram here means that constructing one with a non-null
			// diagram is enough to register it; calling ViewRelations.Add again would list it
			// twice.
			_diagram = diagram;
			_relation = relation;
			if (_diagram != null)
				_diagram.ViewRelations.Add(this);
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
		/// Returns join conditions oriented from this view's parent to its child. When the view's
		/// parent is the relation's child, a copy with parent and child fields swapped is built,
		/// and the relation's own joins are left unchanged.
		/// </summary>
		internal JoinConditionCollection GetJoinConditionsForView()
		{
			var simpleRelation = _relation as SimpleRelation;
			// Relations that are not SimpleRelation have no field joins here, so an empty
			// collection with no owner relation is returned.
			if (simpleRelation == null)
				return new JoinConditionCollection(null);
			if (_parent.Table == simpleRelation.Parent)
				return simpleRelation.Joins;
			// inverted
			var joins = new JoinConditionCollection(simpleRelation, /*isInternal:*/ true);
			foreach (JoinCondition simpleJoin in simpleRelation.Joins)
			{
				// Creating the condition with the collection as its argument is what puts it into
				// the result; nothing is added explicitly.
				JoinCondition newJoin = new JoinCondition(joins);
				newJoin.ParentField = simpleJoin.ChildField;
				newJoin.ChildField = simpleJoin.ParentField;
			}
			return joins;
		}

		internal Schema OwnerSchema
		{
			get
			{
				if (_diagram == null)
					return null;
				else
					return _diagram.Schema;
			}
		}

		/// <summary>
		/// Gets the diagram this view relation belongs to.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("ViewRelation.Diagram", "Gets the diagram this view relation belongs to.")]
		[LocalizedCategory("Schema")]
		[Browsable(false)]
		public Diagram Diagram
		{
			get{return _diagram;}
		}
		/// <summary>
		/// Gets or sets the relation between tables this view relation is based on.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("ViewRelation.Relation", "Gets or sets the relation between tables this view relation is based on.")]
		[LocalizedCategory("Schema")]
		[Editor(typeof(C1.Data.Designer.RelationshipEditor), typeof(UITypeEditor))]
		public Relation Relation
		{
			// Changing the relation leaves the stored Parent and Child unchanged, so Cardinality
			// and the join orientation are evaluated again against the new relation.
			set
			{
				_relation = value;
				SchemaManager.NotifyViewRelationRelationChangeComplete(this);
			}
			get{return _relation;}
		}
		/// <summary>
		/// For serialization only
		/// </summary>
		[XmlAttribute]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public string RelDefName
		{
			// Only the name is stored; it becomes the relation during AfterDeserialize. Until then
			// the getter returns the current relation's name, or an empty string.
			set
			{
				_relDefName = value;
				if (_diagram != null)
					SchemaManager.NotifyDirty(_diagram.Schema);
			}
			get
			{
				if (_relation != null)
					return _relation.Name;
				else
					return "";
			}
		}
		/// <summary>
		/// Gets or sets the name of the view relation.
		/// </summary>
		[XmlAttribute, DefaultValue(""),
		LocalizedDescription("ViewRelation.Name", "Gets or sets the name of the view relation.")]
		[LocalizedCategory("Schema")]
		public string Name
		{
			set
			{
				_name = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
			get{return _name;}
		}
		/// <summary>
		/// Gets or sets the parent table view.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		LocalizedDescription("ViewRelation.Parent", "Gets or sets the parent table view."),
		LocalizedCategory("Schema")]
		public TableView Parent
		{
			set
			{
				// The diagram's table view order is made unique before listeners are told, so they
				// see the new order.
				_parent = value;
				if (_diagram != null)
					_diagram.EnsureUniqueTableViewOrder();
				SchemaManager.NotifyViewRelationParentChangeComplete(this);
				if (_diagram != null)
					SchemaManager.NotifyDirty(_diagram.Schema);
			}
			get{return _parent;}
		}
		/// <summary>
		/// For serialization only
		/// </summary>
		[XmlAttribute]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		[DefaultValue("")]
		[Browsable(false)]
		public string ParentName
		{
			// The name is resolved to a view only in AfterDeserialize, while the getter reflects
			// the current view, so a set is not read back until then.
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
		/// Gets or sets the child table view.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		LocalizedDescription("ViewRelation.Child", "Gets or sets the child table view."),
		LocalizedCategory("Schema")]
		public TableView Child
		{
			set
			{
				// Like Parent, this setter marks the schema dirty after notifying.
				_child = value;
				if (_diagram != null)
					_diagram.EnsureUniqueTableViewOrder();
				SchemaManager.NotifyViewRelationChildChangeComplete(this);
				if (_diagram != null)
					SchemaManager.NotifyDirty(_diagram.Schema);
			}
			get{return _child;}
		}
		/// <summary>
		/// For serialization only
		/// </summary>
		[XmlAttribute]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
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
		/// Gets or sets a value indicating whether to use outer join in generated SQL, 
		/// if Cardinality=ManyToOne.
		/// </summary>
		[XmlAttribute]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DefaultValue(true)]
		public virtual bool OuterJoinInManyToOne
		{
			set
			{
				_outerJoinInManyToOne = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
			get{return _outerJoinInManyToOne;}
		}
		/// <summary>
		/// Gets view relation cardinality, which is determined by the relation cardinality 
		/// with possible inversion.
		/// </summary>
		[LocalizedCategory("Data")]
		[LocalizedDescription("ViewRelation.Cardinality", "Gets view relation cardinality, which is determined by the relation cardinality with possible inversion.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RelationCardinalityEnum Cardinality
		{
			get
			{
				// While any end or the relation is unset, OneToMany is reported as a neutral
				// default.
				if (_parent == null || _child == null || _relation == null)
					return RelationCardinalityEnum.OneToMany;
				if (_parent.Table == _relation.Parent)
					return _relation.Cardinality;
				// inverted
				if (_relation.Cardinality == RelationCardinalityEnum.OneToMany)
					return RelationCardinalityEnum.ManyToOne;
				return RelationCardinalityEnum.OneToMany;
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether relation is specified in code in GetChildRows and GetParentRow event
		/// (and not based on a Relation between tables).
		/// </summary>
		[XmlAttribute]
		[DefaultValue(false)]
		[LocalizedCategory("Misc")]
		[LocalizedDescription("ViewRelation.GetRowsEvent", "Gets or sets a value indicating whether relation is specified in code in GetChildRows and GetParentRow event (and not based on a Relation between tables).")]
		public virtual bool GetRowsEvent
		{
			set
			{
				_getRowsEvent = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
			get { return _getRowsEvent; }
		}
		/// <summary>
		/// For a relation specified in code in GetChildRows event, indicates whether GetParentRow is not available.
		/// </summary>
		[XmlAttribute]
		[DefaultValue(false)]
		[LocalizedCategory("Misc")]
		[LocalizedDescription("ViewRelation.OneWay", "For a relation specified in code in GetChildRows event, indicates whether GetParentRow is not available.")]
		public virtual bool OneWay
		{
			set
			{
				_oneWay = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
			get { return _oneWay; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether relation is used for data binding (shown in the DataMember property of bound controls). 
		/// </summary>
		[XmlAttribute]
		[LocalizedCategory("Misc")]
		[LocalizedDescription("ViewRelation.ExposedInBinding", "Gets or sets a value indicating whether relation is used for data binding (shown in the DataMember property of bound controls).")]
		[DefaultValue(true)]
		public virtual bool ExposedInBinding
		{
			set
			{
				_exposedInBinding = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
			get { return _exposedInBinding; }
		}

		/// <summary>
		/// Gets or sets a description for the view relation.
		/// </summary>
		[DefaultValue("")]
		[LocalizedDescription("ViewRelation.Description", "Gets or sets a description for the view relation.")]
		[LocalizedCategory("Misc")]
		[XmlAttribute]
		public string Description
		{
			get { return _description; }
			set
			{
				_description = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}
	}

	/// <summary>
	/// ViewRelation that is created in a composite table def.
	/// </summary>
	public class CompositeDefRelation : ViewRelation
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public CompositeDefRelation(Diagram diagram, Relation relation)
			: base(diagram, relation)
		{
		}

		/// <summary>
		/// For deserialization use only (this constructor is required for it).
		/// </summary>
		public CompositeDefRelation()
		{
		}

		/// <summary>
		/// Gets or sets a value indicating whether to use outer join in generated SQL, if Cardinality=ManyToOne.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Always)]
		[Browsable(true)]
		[XmlAttribute]
		[DefaultValue(true)]
		[LocalizedDescription("CompositeDefRelation.OuterJoinInManyToOne", "Gets or sets a value indicating whether to use outer join in generated SQL, if Cardinality=ManyToOne.")]
		[LocalizedCategory("Data")]
		public override bool OuterJoinInManyToOne
		{
			set { base.OuterJoinInManyToOne = value; }
			get { return base.OuterJoinInManyToOne; }
		}
		/// <summary>
		/// For compatibility
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override bool GetRowsEvent
		{
			set { base.GetRowsEvent = value; }
			get { return base.GetRowsEvent; }
		}
		/// <summary>
		/// For compatibility
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override bool OneWay
		{
			set { base.OneWay = value; }
			get { return base.OneWay; }
		}

		/// <summary>
		/// For compatibility
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override bool ExposedInBinding
		{
			set { base.ExposedInBinding = value; }
			get { return base.ExposedInBinding; }
		}
	}
}
