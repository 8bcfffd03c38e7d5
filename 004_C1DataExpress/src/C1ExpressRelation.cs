using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using C1.Data.SchemaObjects;
using C1.Data.Express.InternalImpl;

namespace C1.Data.Express
{
	/// <summary>
	/// A relation between two express tables of a connection. In the schema it is a relation
	/// between their tables (a composite relation when one of them is composite) and a view
	/// relation between their table views, both of the name <see cref="SchemaRelationName"/>;
	/// they exist while both tables map a table, and follow every change of the relation.
	/// </summary>
	public class C1ExpressRelation
	{
		#region fields

		private C1ExpressConnection _connection;
		private C1ExpressJoinCollection _joins;
		private string _name = "";

		/// <summary>
		/// The tables are kept by the names of their table views, which is how the schema knows
		/// them, so a relation read from the schema finds tables connected later.
		/// </summary>
		private string _parentViewName = "";
		private string _childViewName = "";
		private string _mainParentTableName = "";
		private string _mainChildTableName = "";
		private bool _masterDetail = true;
		private bool _getRowsEvent;
		private bool _enforceConstraints = true;
		private ReferentialIntegrityRuleEnum _updateRule = ReferentialIntegrityRuleEnum.Cascade;
		private ReferentialIntegrityRuleEnum _deleteRule = ReferentialIntegrityRuleEnum.Cascade;

		/// <summary>
		/// A relation added in the relation designer takes the names of its tables until it is
		/// named; one read from the schema keeps its name.
		/// </summary>
		private bool _newlyAdded = true;

		#endregion fields

		#region constructors

		/// <summary>
		/// Initializes a new relation of the connection and adds it to the connection's relations.
		/// </summary>
		/// <param name="connection">The connection of the related tables.</param>
		public C1ExpressRelation(C1ExpressConnection connection)
		{
			_connection = connection;
			_joins = new C1ExpressJoinCollection(this);
			_name = UniqueName("Relation");
			connection.Relations.Add(this);
		}

		/// <summary>
		/// A relation read back from its view relation in the schema.
		/// </summary>
		internal C1ExpressRelation(C1ExpressConnection connection, ViewRelation viewRelation)
		{
			_connection = connection;
			_joins = new C1ExpressJoinCollection(this);
			_newlyAdded = false;
			_name = viewRelation.Name;
			_parentViewName = viewRelation.ParentName;
			_childViewName = viewRelation.ChildName;
			_masterDetail = viewRelation.ExposedInBinding;
			_getRowsEvent = viewRelation.GetRowsEvent;

			SimpleRelation simple = viewRelation.Relation as SimpleRelation;
			CompositeRelation composite = viewRelation.Relation as CompositeRelation;
			if (composite != null)
			{
				if (composite.ParentTableView != null)
					_mainParentTableName = composite.ParentTableView.Name;
				if (composite.ChildTableView != null)
					_mainChildTableName = composite.ChildTableView.Name;
				simple = composite.SimpleRelation;
			}
			if (simple == null)
				return;
			_enforceConstraints = simple.EnforceConstraints;
			_updateRule = simple.UpdateCascadeRule;
			_deleteRule = simple.DeleteCascadeRule;
			for (int i = 0; i < simple.Joins.Count; i++)
			{
				JoinCondition join = simple.Joins[i];
				if (join.ParentField != null && join.ChildField != null)
					_joins.AddInternal(join.ParentField.Name, join.ChildField.Name);
			}
		}

		#endregion constructors

		#region methods

		/// <summary>
		/// Returns the name of the relation.
		/// </summary>
		public override string ToString()
		{
			return _name;
		}

		/// <summary>
		/// Returns the relation of the schema; a relation whose tables are not both set has none
		/// yet and returns a relation with no parent and child.
		/// </summary>
		public Relation GetSchemaRelation()
		{
			Apply();
			Relation relation = _connection.Schema.Relations[_name];
			return relation != null ? relation : new SimpleRelation();
		}

		/// <summary>
		/// Makes the relation and the view relation of the schema agree with this relation.
		/// </summary>
		internal void Apply()
		{
			Schema schema = _connection.Schema;
			DataSetDef dataSetDef = schema.DataSetDefs[0];
			Relation relation = schema.Relations[_name];
			ViewRelation viewRelation = dataSetDef.ViewRelations[_name];
			TableView parentView = dataSetDef.TableViews[_parentViewName];
			TableView childView = dataSetDef.TableViews[_childViewName];
			if (parentView == null || childView == null || parentView.Table == null || childView.Table == null)
			{
				RemoveFromSchema();
				return;
			}

			bool isComposite = parentView.Table is CompositeTable || childView.Table is CompositeTable;
			if (relation != null && (relation is CompositeRelation) != isComposite)
			{
				C1ExpressServices.RemoveRelation(relation);
				relation = null;
			}

			// A composite relation joins the tables of the views chosen in the composite tables.
			SimpleRelation simple;
			if (isComposite)
			{
				CompositeRelation composite = relation as CompositeRelation;
				if (composite == null)
				{
					composite = new CompositeRelation(schema);
					composite.Name = _name;
				}
				composite.Parent = parentView.Table;
				composite.Child = childView.Table;
				composite.ParentTableView = MainTableView(parentView.Table, _mainParentTableName);
				composite.ChildTableView = MainTableView(childView.Table, _mainChildTableName);
				if (composite.SimpleRelation == null)
				{
					SimpleRelation joined = new SimpleRelation(schema);
					joined.Name = Schema.GetUniqueName(schema.Relations, _name + "_", _name + "_Joins", joined);
					composite.SimpleRelation = joined;
				}
				simple = composite.SimpleRelation;
				simple.Parent = composite.ParentTableView != null ? composite.ParentTableView.Table : parentView.Table;
				simple.Child = composite.ChildTableView != null ? composite.ChildTableView.Table : childView.Table;
				relation = composite;
			}
			else
			{
				simple = relation as SimpleRelation;
				if (simple == null)
				{
					simple = new SimpleRelation(schema);
					simple.Name = _name;
				}
				simple.Parent = parentView.Table;
				simple.Child = childView.Table;
				relation = simple;
			}

			simple.EnforceConstraints = _enforceConstraints;
			simple.UpdateCascadeRule = _updateRule;
			simple.DeleteCascadeRule = _deleteRule;
			// A join of a field the table does not have is left out.
			simple.Joins.Clear();
			foreach (C1ExpressJoin join in _joins)
			{
				TableField parentField = simple.Parent == null ? null : simple.Parent.Fields[join.ParentFieldName];
				TableField childField = simple.Child == null ? null : simple.Child.Fields[join.ChildFieldName];
				if (parentField != null && childField != null)
				{
					JoinCondition condition = new JoinCondition(simple.Joins);
					condition.ParentField = parentField;
					condition.ChildField = childField;
				}
			}

			if (viewRelation == null)
			{
				viewRelation = new ViewRelation(dataSetDef, relation);
				viewRelation.Name = _name;
			}
			viewRelation.Relation = relation;
			viewRelation.Parent = parentView;
			viewRelation.Child = childView;
			viewRelation.GetRowsEvent = _getRowsEvent;
			viewRelation.ExposedInBinding = _masterDetail;
		}

		/// <summary>
		/// Removes the relation and the view relation of this relation from the schema.
		/// </summary>
		internal void RemoveFromSchema()
		{
			Schema schema = _connection.Schema;
			ViewRelation viewRelation = schema.DataSetDefs[0].ViewRelations[_name];
			if (viewRelation != null)
				schema.DataSetDefs[0].ViewRelations.Remove(viewRelation);
			Relation relation = schema.Relations[_name];
			if (relation != null)
				C1ExpressServices.RemoveRelation(relation);
		}

		/// <summary>
		/// Names a relation that has no name, and a newly added one after its tables.
		/// </summary>
		internal void RefreshSchemaRelationName()
		{
			C1ExpressTable parent = ParentTable;
			C1ExpressTable child = ChildTable;
			if (_newlyAdded && parent != null && child != null)
				Rename(UniqueName(parent.TableViewName + child.TableViewName));
			else if (_name.Length == 0)
				Rename(UniqueName("Relation"));
		}

		/// <summary>
		/// The name of the table whose fields the joins name on one side: the table view chosen in
		/// a composite table, else the schema table; null without a table.
		/// </summary>
		internal static string JoinTableName(C1ExpressTable table, string mainTableName)
		{
			if (table == null)
				return null;
			if (table.IsComposite)
				return mainTableName;
			return table.SchemaTableName;
		}

		/// <summary>
		/// The table view of the given name in a composite table; null for a table that is not
		/// composite.
		/// </summary>
		private static TableView MainTableView(Table table, string name)
		{
			CompositeTable composite = table as CompositeTable;
			if (composite == null)
				return null;
			return composite.CompositeTableDef.TableViews[name];
		}

		private C1ExpressTable FindTable(string viewName)
		{
			foreach (C1ExpressTable table in _connection.ExpressTables)
			{
				if (viewName.Length != 0 && table.TableViewName == viewName)
					return table;
			}
			return null;
		}

		private void Rename(string name)
		{
			Schema schema = _connection.Schema;
			Relation relation = schema.Relations[_name];
			ViewRelation viewRelation = schema.DataSetDefs[0].ViewRelations[_name];
			if (relation != null)
				relation.Name = name;
			if (viewRelation != null)
				viewRelation.Name = name;
			_name = name;
		}

		/// <summary>
		/// baseName, or baseName with a number, so that no other relation of the connection and
		/// no other relation of the schema has the name.
		/// </summary>
		private string UniqueName(string baseName)
		{
			string name = baseName;
			for (int i = 1; IsNameUsed(name); i++)
				name = baseName + "_" + i.ToString(CultureInfo.InvariantCulture);
			return name;
		}

		private bool IsNameUsed(string name)
		{
			foreach (C1ExpressRelation relation in _connection.Relations)
			{
				if (relation != this && string.Compare(relation._name, name, true, CultureInfo.InvariantCulture) == 0)
					return true;
			}
			return string.Compare(name, _name, true, CultureInfo.InvariantCulture) != 0 &&
				_connection.Schema.Relations[name] != null;
		}

		#endregion methods

		#region properties

		/// <summary>
		/// Gets or sets the parent table.
		/// </summary>
		public C1ExpressTable ParentTable
		{
			get { return FindTable(_parentViewName); }
			set
			{
				_parentViewName = value == null ? "" : value.TableViewName;
				Apply();
			}
		}

		/// <summary>
		/// Gets or sets the child table.
		/// </summary>
		public C1ExpressTable ChildTable
		{
			get { return FindTable(_childViewName); }
			set
			{
				_childViewName = value == null ? "" : value.TableViewName;
				Apply();
			}
		}

		/// <summary>
		/// Gets or sets the table view of a composite parent table whose fields the joins use.
		/// </summary>
		public string MainParentTableName
		{
			get { return _mainParentTableName; }
			set
			{
				_mainParentTableName = value == null ? "" : value;
				Apply();
			}
		}

		/// <summary>
		/// Gets or sets the table view of a composite child table whose fields the joins use.
		/// </summary>
		public string MainChildTableName
		{
			get { return _mainChildTableName; }
			set
			{
				_mainChildTableName = value == null ? "" : value;
				Apply();
			}
		}

		/// <summary>
		/// Gets the joins: pairs of a parent field and a child field of equal value.
		/// </summary>
		public C1ExpressJoinCollection Joins
		{
			get { return _joins; }
		}

		/// <summary>
		/// Gets or sets whether bound controls see the child rows of a parent row as a list named
		/// after the relation, for master-detail binding.
		/// </summary>
		public bool MasterDetail
		{
			get { return _masterDetail; }
			set
			{
				_masterDetail = value;
				Apply();
			}
		}

		/// <summary>
		/// Gets or sets whether the child rows are given in code, by the GetChildRows and
		/// GetParentRow events, instead of by the joins.
		/// </summary>
		public bool GetRowsEvent
		{
			get { return _getRowsEvent; }
			set
			{
				_getRowsEvent = value;
				Apply();
			}
		}

		/// <summary>
		/// Gets or sets whether a child row needs a parent row.
		/// </summary>
		public bool EnforceConstraints
		{
			get { return _enforceConstraints; }
			set
			{
				_enforceConstraints = value;
				Apply();
			}
		}

		/// <summary>
		/// Gets or sets what happens to the child rows when the key of their parent row changes.
		/// </summary>
		public ReferentialIntegrityRuleEnum UpdateRule
		{
			get { return _updateRule; }
			set
			{
				_updateRule = value;
				Apply();
			}
		}

		/// <summary>
		/// Gets or sets what happens to the child rows when their parent row is deleted.
		/// </summary>
		public ReferentialIntegrityRuleEnum DeleteRule
		{
			get { return _deleteRule; }
			set
			{
				_deleteRule = value;
				Apply();
			}
		}

		/// <summary>
		/// Gets or sets the name of the relation in the schema, which is also its name in
		/// bindings.
		/// </summary>
		public string SchemaRelationName
		{
			get { return _name; }
			set
			{
				Rename(value == null ? "" : value);
				_newlyAdded = false;
			}
		}

		internal bool NewlyAdded
		{
			get { return _newlyAdded; }
			set { _newlyAdded = value; }
		}

		#endregion properties
	}

	/// <summary>
	/// The relations of an express connection.
	/// </summary>
	public class C1ExpressRelationCollection : CollectionBase
	{
		private C1ExpressConnection _connection;

		internal C1ExpressRelationCollection(C1ExpressConnection connection)
		{
			_connection = connection;
		}

		/// <summary>
		/// Gets the relation at the specified index.
		/// </summary>
		public C1ExpressRelation this[int index]
		{
			get { return (C1ExpressRelation)List[index]; }
		}

		/// <summary>
		/// Returns the index of the relation, or -1.
		/// </summary>
		public int IndexOf(C1ExpressRelation relation)
		{
			return List.IndexOf(relation);
		}

		internal void Add(C1ExpressRelation relation)
		{
			List.Add(relation);
		}

		internal void Swap(int index1, int index2)
		{
			object relation = InnerList[index1];
			InnerList[index1] = InnerList[index2];
			InnerList[index2] = relation;

			// The relations are read back in the order of their view relations (ReadFromSchema),
			// so these take the new order too.
			ViewRelationCollection viewRelations = _connection.Schema.DataSetDefs[0].ViewRelations;
			foreach (C1ExpressRelation expressRelation in InnerList)
			{
				ViewRelation viewRelation = viewRelations[expressRelation.SchemaRelationName];
				if (viewRelation != null)
				{
					viewRelations.Remove(viewRelation);
					viewRelations.Add(viewRelation);
				}
			}
		}

		/// <summary>
		/// Makes the relations again from the view relations of the schema.
		/// </summary>
		internal void ReadFromSchema()
		{
			InnerList.Clear();
			ViewRelationCollection viewRelations = _connection.Schema.DataSetDefs[0].ViewRelations;
			for (int i = 0; i < viewRelations.Count; i++)
				InnerList.Add(new C1ExpressRelation(_connection, viewRelations[i]));
		}

		/// <summary>
		/// A removed relation takes its relation and view relation out of the schema.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			((C1ExpressRelation)value).RemoveFromSchema();
		}
	}

	/// <summary>
	/// A join of an express relation: a parent field and a child field of equal value.
	/// </summary>
	public class C1ExpressJoin
	{
		private C1ExpressRelation _relation;
		private string _parentFieldName;
		private string _childFieldName;

		internal C1ExpressJoin(C1ExpressRelation relation, string parentFieldName, string childFieldName)
		{
			_relation = relation;
			_parentFieldName = parentFieldName;
			_childFieldName = childFieldName;
		}

		/// <summary>
		/// Gets or sets the name of the field of the parent table.
		/// </summary>
		public string ParentFieldName
		{
			get { return _parentFieldName; }
			set
			{
				_parentFieldName = value;
				_relation.Apply();
			}
		}

		/// <summary>
		/// Gets or sets the name of the field of the child table.
		/// </summary>
		public string ChildFieldName
		{
			get { return _childFieldName; }
			set
			{
				_childFieldName = value;
				_relation.Apply();
			}
		}
	}

	/// <summary>
	/// The joins of an express relation.
	/// </summary>
	public class C1ExpressJoinCollection : CollectionBase
	{
		private C1ExpressRelation _relation;

		internal C1ExpressJoinCollection(C1ExpressRelation relation)
		{
			_relation = relation;
		}

		/// <summary>
		/// Gets the join at the specified index.
		/// </summary>
		public C1ExpressJoin this[int index]
		{
			get { return (C1ExpressJoin)List[index]; }
		}

		/// <summary>
		/// Adds a join of the named parent and child fields.
		/// </summary>
		public C1ExpressJoin Add(string parentFieldName, string childFieldName)
		{
			C1ExpressJoin join = new C1ExpressJoin(_relation, parentFieldName, childFieldName);
			List.Add(join);
			return join;
		}

		internal void AddInternal(string parentFieldName, string childFieldName)
		{
			InnerList.Add(new C1ExpressJoin(_relation, parentFieldName, childFieldName));
		}

		protected override void OnInsertComplete(int index, object value)
		{
			_relation.Apply();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			_relation.Apply();
		}

		protected override void OnClearComplete()
		{
			_relation.Apply();
		}
	}
}
