/*
 * Holds records that tie schema objects (fields, tables, table views and relations) to the runtime
 * objects built for them. Each mapping answers a lookup only for the exact object it was created
 * with, compared by reference, and returns null otherwise, so callers scan a list of mappings
 * until one answers. FieldMapBase keeps such a list of field mappings for the table and table-view
 * mappings that derive from it.
 */
using System.Collections;
using System.Data;
using C1.Data.SchemaObjects;

namespace App.Data
{
	#region class FieldMapping
	internal abstract class FieldMapBase
	{
		/// <summary>
		/// Scans in insertion order, and the first mapping whose schema field is the same object
		/// supplies the rowset field.
		/// </summary>
		internal FieldBase	FindRowsetField(C1.Data.SchemaObjects.Field searchField)
		{
			foreach(FieldMapping step in mappings)
			{
				FieldBase		returnedField = step.GetRowsetField(searchField);
				if (returnedField != null)
					return returnedField;
			}

			return null;
		}

		/// <summary>
		/// A schema field already mapped to a non-null rowset field is not added again, so the
		/// first mapping added for that field wins.
		/// </summary>
		internal void AddFieldMapping(C1.Data.SchemaObjects.Field schemaField, FieldBase rowsetField)
		{
			if (this.FindRowsetField(schemaField) != null)
				return;

			mappings.Add(new FieldMapping(schemaField, rowsetField));
		}


		protected ArrayList				mappings = new ArrayList();
	}

	internal class FieldMapping
	{
		protected C1.Data.SchemaObjects.Field	field;
		protected FieldBase						rowsetField;

		internal FieldMapping(C1.Data.SchemaObjects.Field field, FieldBase rowsetField)
		{
			this.field = field;
			this.rowsetField = rowsetField;
		}


		internal FieldBase GetRowsetField(C1.Data.SchemaObjects.Field schemaField)
		{
			if (field != schemaField)
				return null;

			return rowsetField;
		}
	}
	#endregion


	#region class TableMapping
	internal class TableMapping : FieldMapBase
	{
		internal InternalRowset GetRowset(C1.Data.SchemaObjects.Table entity)
		{
			if (table != entity)
				return null;

			return rowset;
		}


		internal C1.Data.SchemaObjects.Table Table
		{
			get
			{
				return table;
			}
		}
		internal InternalRowset Rowset
		{
			get
			{
				return rowset;
			}
		}


		protected C1.Data.SchemaObjects.Table	table;
		protected InternalRowset				rowset;


		internal TableMapping(C1.Data.SchemaObjects.Table entity, InternalRowset rowset)
		{
			table = entity;
			this.rowset = rowset;
		}
	}
	#endregion

	#region class TableViewMapping
	internal class TableViewMapping : FieldMapBase
	{
		internal InternalRowset GetRowset(C1.Data.SchemaObjects.TableView diagramEntity)
		{
			if (tableView != diagramEntity)
				return null;

			return rowset;
		}

		/// <summary>
		/// The view state is set separately through SetViewState. It is null until then, and it is
		/// returned only for the same TableView object.
		/// </summary>
		internal TableNodeList GetViewState(C1.Data.SchemaObjects.TableView diagramEntity)
		{
			if (tableView != diagramEntity)
				return null;

			return viewState;
		}
		internal void SetViewState(TableNodeList viewState)
		{
			this.viewState = viewState;
		}


		internal C1.Data.SchemaObjects.TableView TableView
		{
			get
			{
				return tableView;
			}
		}
		internal InternalRowset Rowset
		{
			get
			{
				return rowset;
			}
		}


		protected C1.Data.SchemaObjects.TableView tableView;
		protected InternalRowset				rowset;
		protected TableNodeList					viewState;


		internal TableViewMapping(C1.Data.SchemaObjects.TableView diagEntity, InternalRowset rowset)
		{
			tableView = diagEntity;
			this.rowset = rowset;
		}
	}
	#endregion


	#region class RelationMapping
	internal class RelationMapping
	{
		protected C1.Data.SchemaObjects.Relation	relation;
		protected System.Data.DataRelation			dataRelation;
		protected bool								inverse;

		internal RelationMapping(C1.Data.SchemaObjects.Relation relationship, System.Data.DataRelation dataRelation, bool inverse)
		{
			relation = relationship;
			this.dataRelation = dataRelation;
			this.inverse = inverse;
		}


		/// <summary>
		/// On a miss, isInverse is set to false along with the null result, because the out
		/// parameter must be assigned on every path.
		/// </summary>
		internal System.Data.DataRelation GetDataRelation(C1.Data.SchemaObjects.Relation diagramRelationship, out bool isInverse)
		{
			if (relation == diagramRelationship)
			{
				isInverse = inverse;
				return dataRelation;
			}

			isInverse = false;
			return null;
		}
	}
	#endregion
}
