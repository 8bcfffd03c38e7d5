using System;
using System.ComponentModel;
using System.Data;
using C1.Data.SchemaObjects;
using C1.Data.InternalImpl;

namespace App.Data
{
	/// <summary>
	/// A table view over a composite table. It owns the storage shared with the composite table's
	/// rowset (row numbers of the joined simple tables and the stored fields of both), and maps its
	/// rows one to one onto that rowset.
	/// </summary>
	internal class ComplexDiagramEntityRowset : InternalRowset
	{
		private ComplexEntityRowset _complexEntity;
		private RelationBinding _complexEntityRef;

		internal ComplexDiagramEntityRowset(string name, TableView entity)
			: base(name, entity)
		{
			_complexEntity = new ComplexEntityRowset(this, (CompositeTable)entity.Table);
			_complexEntityRef = new RelationBinding(this, _complexEntity, entity);
			// This registers me to hear ComplexEntity updates
			_complexEntity.AddReferencingRowset(_complexEntityRef);
		}

		internal FieldBase AddStoredField(TableViewField entityField)
		{
			FieldBase f = new StorageField(entityField, GetNewStorageOrdinal(entityField.Name, entityField.Type));
			Fields.AddField(f);
			return f;
		}

		internal ReferencedField AddField(TableViewField entityField, FieldBase complexEntityField)
		{
			ReferencedField f = new ReferencedField(entityField, _complexEntityRef, complexEntityField.FieldOrdinal);
			Fields.AddField(f);
			return f;
		}

		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override InternalRowset StorageRowset
		{
			get { return this; }
		}

		internal override void Activate(RowsetSession session, DataSet dataSet)
		{
			base.Activate(session, dataSet);
			_complexEntity.Activate(session, dataSet);
		}

		internal override DataItem AddRowObj(StorageRow newStorageRow)
		{
			// A detached storage row is attached to the storage before the row objects wrap it. It is
			// a new row, pending in the composite table as well until EndAddNew.
			bool detached = newStorageRow.RowState == DataRowState.Detached;
			if (detached)
				_storage.Rows.Add(newStorageRow);

			_complexEntity.AddRowObj(newStorageRow).IsDetached = detached;
			C1DataRow owner = _entity.CreateRow();
			CompositeTableViewRow item = new CompositeTableViewRow(this, newStorageRow, owner);
			owner.RowItem = item;
			Rows.Add(item);
			return item;
		}

		internal override void RemoveRowObj(int rowNo)
		{
			Rows.PurgeItemAt(rowNo);
			_complexEntity.Rows.PurgeItemAt(rowNo);
		}

		internal override void SetRowNo(int rowNo, int newRowNo)
		{
			base.SetRowNo(rowNo, newRowNo);
			((DataItem)_complexEntity.Rows[rowNo]).RowNo = newRowNo;
		}

		internal override void Clear()
		{
			base.Clear();
			_complexEntity.ClearObjects();
		}

		internal override void AfterAddNew(int rowNo)
		{
			// Keys set so far (defaults, the parent row of a detail view) are made the same on
			// both sides of each join.
			_complexEntity.RootSimpleEntity.PropagateKeyValues(rowNo, null);
		}

		internal override void EndAddNew(int rowNo)
		{
			// The new rows of the main entities get their keys from their parents and are added,
			// or replaced by an existing row with the same key, before the row is checked and
			// ended.
			_complexEntity.RootSimpleEntity.ApplyRowChange(rowNo, null);
			base.EndAddNew(rowNo);
		}

		internal override void DeleteRow(InternalRowset source, int rowNo, bool finalRemove, bool finalWithFixup)
		{
			_complexEntity.DeleteRow(source, rowNo, finalRemove, finalWithFixup);
		}

		internal override void PreparePrimaryKey()
		{
			if (_primaryKeyFields != null)
				return;
			_complexEntity.PreparePrimaryKey();
			FieldBase[] fields = _complexEntity.PrimaryKey;
			if (fields.Length == 0)
				return;
			// Every key field of the composite table must have a matching field in this view, or
			// the view cannot look rows up by key.
			ReferencedField[] myFields = _fields.FindLinks(fields, _complexEntityRef);
			for (int i = 0; i < myFields.Length; i++)
			{
				if (myFields[i] == null)
					throw new SchemaException(DataObjectsResources.MissingPrimaryKeyFieldsMessage + SchemaEntity.Name,
						SchemaEntity.Name, typeof(TableView));
			}
			_primaryKeyFields = myFields;
		}

		internal override int FindByPrimaryKey(object[] keyValue)
		{
			// Row n of this view is row n of the composite table.
			return _complexEntity.FindByPrimaryKey(keyValue);
		}

		internal ComplexEntityRowset ComplexEntity
		{
			get { return _complexEntity; }
		}
	}
}
