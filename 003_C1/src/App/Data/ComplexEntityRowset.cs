using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using C1.Data.SchemaObjects;
using C1.Data.InternalImpl;

namespace App.Data
{
	/// <summary>
	/// The rows of a composite table: one row per join of its simple tables. Each simple table is
	/// reached through a node holding a row number in the storage row: main entities
	/// (ParentRelationNode) are written through, linked entities (TimestampedRelationNode) are
	/// looked up by relation. The storage belongs to the table view rowset over this one, row n of
	/// the one being row n of the other.
	/// </summary>
	internal class ComplexEntityRowset : InternalRowset
	{
		private ComplexDiagramEntityRowset _diagramEntity;
		private ParentRelationNode _rootEntity;

		internal ComplexEntityRowset(ComplexDiagramEntityRowset diagramEntity, CompositeTable table)
			: base(table.Name, table)
		{
			_diagramEntity = diagramEntity;
		}

		#region Building

		/// <summary>
		/// Adds a simple table whose rows are written through the composite row. The first one
		/// added, without a parent, is the root.
		/// </summary>
		internal ParentRelationNode AddMainEntity(SimpleEntityRowset entity, RelationNode parent, TableView tableView,
			DataRelation relation, string name)
		{
			ParentRelationNode node = new ParentRelationNode(this, entity, tableView,
				GetNewStorageOrdinal(RowNoStorageType), relation, name);
			if (parent == null)
				_rootEntity = node;
			AddNode(node, parent, entity);
			return node;
		}

		/// <summary>
		/// Adds a simple table on the one side of a relation, found again from its parent's row.
		/// </summary>
		internal TimestampedRelationNode AddLinkedEntity(SimpleEntityRowset entity, RelationNode parent, TableView tableView,
			DataRelation relation, string name)
		{
			TimestampedRelationNode node = new TimestampedRelationNode(this, entity, tableView,
				GetNewStorageOrdinal(RowNoStorageType), GetNewStorageOrdinal(TimestampStorageType), relation, name);
			AddNode(node, parent, entity);
			return node;
		}

		private void AddNode(RelationNode node, RelationNode parent, SimpleEntityRowset entity)
		{
			if (parent != null)
				parent.AddChild(node);
			// This registers the node to hear the simple table's updates
			entity.AddReferencingRowset(node);
		}

		/// <summary>
		/// A field read and written in the row of the simple table behind the node.
		/// </summary>
		internal ReferencedField AddField(CompositeTableField entityField, FieldBase simpleEntityField, RelationNode node)
		{
			ReferencedField f = new ReferencedField(entityField, node, simpleEntityField.FieldOrdinal);
			Fields.AddField(f);
			return f;
		}

		internal FieldBase AddStoredField(CompositeTableField entityField)
		{
			FieldBase f = new StorageField(entityField, GetNewStorageOrdinal(entityField.Name, entityField.Type));
			Fields.AddField(f);
			return f;
		}

		/// <summary>
		/// The main entity at the end of the chain of writers, the one a composite row has a row
		/// of its own in.
		/// </summary>
		internal ParentRelationNode LastMainEntity()
		{
			ParentRelationNode last = _rootEntity;
			for (ParentRelationNode next = last.FindRootWriter(); next != null; next = next.FindRootWriter())
				last = next;
			return last;
		}

		#endregion

		#region InternalRowset overrides

		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override InternalRowset StorageRowset
		{
			get { return _diagramEntity; }
		}

		internal override void Activate(RowsetSession session, DataSet dataSet)
		{
			base.Activate(session, dataSet);
			// The storage was made by the table view rowset, which is activated first.
			SetStorage(_diagramEntity.Storage);
		}

		internal override DataItem AddRowObj(StorageRow newStorageRow)
		{
			C1DataRow owner = _entity.CreateRow();
			CompositeTableRow row = new CompositeTableRow(this, newStorageRow, owner);
			owner.RowItem = row;
			Rows.Add(row);
			return row;
		}

		internal override void RemoveRowObj(int rowNo)
		{
			// The table view row over the same storage row goes with it.
			Rows.PurgeItemAt(rowNo);
			_diagramEntity.Rows.PurgeItemAt(rowNo);
		}

		internal override void SetRowNo(int rowNo, int newRowNo)
		{
			base.SetRowNo(rowNo, newRowNo);
			((DataItem)_diagramEntity.Rows[rowNo]).RowNo = newRowNo;
		}

		internal override void Clear()
		{
			_diagramEntity.Clear();
		}

		internal override void DeleteRow(InternalRowset source, int rowNo, bool finalRemove, bool finalWithFixup)
		{
			// The row of the last main entity is deleted; the composite rows referring to it are
			// removed with it.
			LastMainEntity().DeleteRow(source, rowNo, finalRemove, finalWithFixup);
		}

		internal override void PreparePrimaryKey()
		{
			if (_primaryKeyFields != null)
				return;
			ArrayList keys = new ArrayList();
			foreach (FieldBase f in _fields)
				if (f.EntityField.PrimaryKey)
					keys.Add(f);
			_primaryKeyFields = (FieldBase[])keys.ToArray(typeof(FieldBase));
		}

		internal override int FindByPrimaryKey(object[] keyValue)
		{
			// The key spans several tables, so the rows are searched one by one.
			if (_primaryKeyFields == null || keyValue.Length != _primaryKeyFields.Length)
				return -1;
			for (int rowNo = 0; rowNo < Rows.Count; rowNo++)
			{
				object[] key = GetPrimaryKeyValue(rowNo);
				int i = 0;
				while (i < key.Length && key[i].Equals(keyValue[i]))
					i++;
				if (i == key.Length)
					return rowNo;
			}
			return -1;
		}

		#endregion

		internal ComplexDiagramEntityRowset ComplexDiagramEntity
		{
			get { return _diagramEntity; }
		}

		internal ParentRelationNode RootSimpleEntity
		{
			get { return _rootEntity; }
		}
	}
}
