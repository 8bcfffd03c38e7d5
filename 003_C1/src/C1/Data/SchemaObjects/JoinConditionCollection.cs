using System;
using System.Collections;
using System.ComponentModel;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// The collection of join conditions of a <see cref="SimpleRelation"/>.
	/// </summary>
	public class JoinConditionCollection : CollectionBase
	{
		private Relation _relation;
		/// <summary>
		/// Set for a temporary copy built outside the schema, for example the inverted joins of a
		/// view relation; changes to it are not reported.
		/// </summary>
		private bool _isInternal;

		/// <summary>
		/// Creates the join collection of relation, which may be null for an empty collection
		/// that belongs to no relation.
		/// </summary>
		public JoinConditionCollection(Relation relation)
		{
			_relation = relation;
		}

		internal JoinConditionCollection(SimpleRelation relation, bool isInternal)
		{
			_relation = relation;
			_isInternal = isInternal;
		}

		/// <summary>
		/// Retrieves the join condition at the specified index.
		/// </summary>
		public JoinCondition this[int index]
		{
			get
			{
				return ((JoinCondition)(List[index]));
			}
		}

		/// <summary>
		/// Adds the given join condition to the end of the collection.
		/// </summary>
		public void Add(JoinCondition obj)
		{
			List.Add(obj);
		}

		/// <summary>
		/// Inserts the given join condition at the given index.
		/// </summary>
		public void Insert(int index, JoinCondition obj)
		{
			List.Insert(index, obj);
		}

		/// <summary>
		/// Removes the given join condition.
		/// </summary>
		public void Remove(JoinCondition obj)
		{
			List.Remove(obj);
		}

		/// <summary>
		/// Returns the index of the given join condition, or -1.
		/// </summary>
		public int IndexOf(JoinCondition obj)
		{
			return List.IndexOf(obj);
		}

		/// <summary>
		/// Gets the relation this collection belongs to.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Relation Relation
		{
			get{return _relation;}
		}

		/// <summary>
		/// True for a temporary copy: the schema manager then skips the composite table refresh
		/// when one of its joins changes.
		/// </summary>
		internal bool InsertStatus
		{
			get{return _isInternal;}
		}

		/// <summary>
		/// The schema of the relation. A temporary copy belongs to no schema, so nothing done to it
		/// or to its joins reaches the schema manager.
		/// </summary>
		internal Schema OwnerSchema
		{
			get
			{
				if (_isInternal || _relation == null)
					return null;
				return _relation.Schema;
			}
		}

		/// <summary>
		/// Every insertion, the deserializer's IList additions included, makes this collection the
		/// join's owner.
		/// </summary>
		protected override void OnInsertComplete( int index, Object value )
		{
			((JoinCondition)value).Owner = this;
			SchemaManager.NotifyDirty(OwnerSchema);
		}

		/// <summary>
		/// The join keeps this collection as its owner, so the listener can still find its
		/// relation.
		/// </summary>
		protected override void OnRemoveComplete( int index, Object value )
		{
			SchemaManager.NotifyRelationshipJoinsRemoveComplete((JoinCondition)value);
			SchemaManager.NotifyDirty(OwnerSchema);
		}
	}
}
