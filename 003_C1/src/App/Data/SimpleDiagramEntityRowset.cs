/*
 * Presents a rowset whose rows are bound by row number to rows of a SimpleEntityRowset. The
 * constructor reserves a row-number storage column for a RequiredRowNumberBinding and registers
 * that binding with the referenced rowset. Each field either lives in this rowset's own storage or
 * is a ReferencedField that reads a column of the referenced rowset through the binding. Deletion,
 * key lookup and the primary key are taken from the referenced rowset and mapped back through the
 * binding. ExpandActionItem splits each change into ordered child actions on both rowsets.
 */
using System;
using System.Data;
using System.ComponentModel;
using C1.Data.SchemaObjects;
using System.Xml.Schema;
using C1.Data.InternalImpl;

namespace App.Data
{
    internal class SimpleDiagramEntityRowset : InternalRowset
    {
        private RequiredRowNumberBinding _simpleEntity;

        internal SimpleDiagramEntityRowset(SimpleEntityRowset simpleEntity, string name, TableView entity)
            : base(name, entity)
        {
            // The new ordinal uses the row-number storage type; the binding is handed this column
            // to link each row here to a row of the referenced rowset.
            _simpleEntity = new RequiredRowNumberBinding(this, simpleEntity, entity, 
                GetNewStorageOrdinal(InternalRowset.RowNoStorageType));
            // This registers me to hear SimpleEntity updates
            simpleEntity.AddReferencingRowset(_simpleEntity);
        }

        internal FieldBase AddStoredField(TableViewField entityField)
        {
            // A stored field gets a fresh column in this rowset's own storage, named and typed
            // after the entity field.
            FieldBase f = new StorageField(entityField, GetNewStorageOrdinal(entityField.Name, entityField.Type));
            Fields.AddField(f);
            return f;
        }

        internal ReferencedField AddField(TableViewField entityField, StorageField simpleEntityField)
        {
            // The field points through the binding at simpleEntityField's ordinal, so that field
            // must belong to the referenced rowset.
            ReferencedField f = new ReferencedField(entityField, _simpleEntity, simpleEntityField.FieldOrdinal);
            Fields.AddField(f);
            return f;
        }

        /// <summary>
        /// This rowset has its own storage, holding the stored fields and the row-number column, so
        /// it is its own storage rowset.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public override InternalRowset StorageRowset
        {
            get { return this; }
        }

        internal override void Activate(RowsetSession session, DataSet dataSet)
        {
            base.Activate(session, dataSet);
        }

        internal override DataItem AddRowObj(StorageRow newStorageRow)
        {
            // Only detached rows are added, because DataRowCollection.Add throws for a row that
            // already belongs to a table.
            if (newStorageRow.RowState == DataRowState.Detached)
                _storage.Rows.Add(newStorageRow);

            // The C1DataRow and the new item reference each other, so either can reach the other.
            C1DataRow owner = _entity.CreateRow();
            SimpleTableViewRow item = new SimpleTableViewRow(this, newStorageRow, owner);
            owner.RowItem = item;
            Rows.Add(item);
            return item;
        }

        internal override void RemoveRowObj(int rowNo)
        {
            Rows.PurgeItemAt(rowNo);
        }

        internal override void DeleteRow(InternalRowset source, int rowNo, bool finalRemove, bool finalWithFixup)
        {
            // This rowset has no delete of its own: the row number is translated and the row is
            // deleted in the referenced rowset.
            int s_rowNo = _simpleEntity.GetReferencedRowIndex(rowNo);
            _simpleEntity.ReferencedRowset.DeleteRow(source, s_rowNo, finalRemove, finalWithFixup);
        }

        internal override int GetReferencedRow(InternalRowset referencedRowset, int rowNo)
        {
            if (referencedRowset == this) return rowNo;
            if (referencedRowset == _simpleEntity.ReferencedRowset) return _simpleEntity.GetReferencedRowIndex(rowNo);
            // -1 means the given rowset is neither this one nor the referenced one.
            return -1;
        }

        /// <summary>
        /// Once built, the key is cached. If the referenced rowset has no key array, the method
        /// returns without caching, so it is tried again on the next call.
        /// </summary>
        internal override void PreparePrimaryKey()
        {
            if (_primaryKeyFields != null)
                return;
            _simpleEntity.ReferencedRowset.PreparePrimaryKey();
            FieldBase[] fields = _simpleEntity.ReferencedRowset.PrimaryKey;
            if (fields == null)
                return;
            // Each referenced key field must match a field here. Example: if the referenced key
            // has two fields and only one is linked, either the lengths differ or an entry is
            // null, and either case throws.
            ReferencedField[] myFields = _fields.FindLinks(fields, null);
            if (myFields == null || myFields.Length != fields.Length)
            //can't find some of the original pk fields or there is no pk
                if (fields.Length != 0)
                    throw new SchemaException(DataObjectsResources.MissingPrimaryKeyFieldsMessage + SchemaEntity.Name,
                        SchemaEntity.Name, typeof(TableView));
                else //there is no pk in the SimpleEntity
                    return;

            for (int i = 0; i < myFields.Length; i++)
            {
                if (myFields[i] == null)//can't find some of the original pk fields
                    throw new SchemaException(DataObjectsResources.MissingPrimaryKeyFieldsMessage + SchemaEntity.Name,
                        SchemaEntity.Name, typeof(TableView));
            }
            _primaryKeyFields = myFields;
        }

        internal override int FindByPrimaryKey(object[] keyValue)
        {
            int rowNo = _simpleEntity.ReferencedRowset.FindByPrimaryKey(keyValue);
            // The row found in the referenced rowset is mapped back to a row of this rowset by the
            // binding.
            return _simpleEntity.FindFirstRow(rowNo);
        }

        internal override void ExpandActionItem(ChangeAction item)
        {
            RowAction rowAction = item as RowAction;
            FieldAction fieldAction = item as FieldAction;
            DataItem row = rowAction == null ? null : rowAction.DataRow;
            int fieldNo = fieldAction == null ? -1 : fieldAction.FieldNumber;
            FieldBase field = fieldNo == -1 ? null : _fields[fieldNo];
            DataItem referencedRow = row == null ? null : _simpleEntity.GetReferencedRow(row.RowNo);
            // This stays -1 for stored fields. A stored-field action then yields three children,
            // all on this rowset. A ReferencedField action also adds BeforeChange and AfterChange
            // children on the linked column of the referenced rowset, five in all.
            int referencedFieldNo = -1;
            if (field != null)
            {
                ReferencedField refField = field as ReferencedField;
                if (refField != null)
                    referencedFieldNo = refField.LinkedField.FieldOrdinal;
            }

            item.CreateChild(this, row, fieldNo, ParameterDirection.BeforeChange, true, false);
            if (referencedFieldNo != -1 || fieldNo == -1) //do the modification unless it is delete
                item.CreateChild(_simpleEntity.ReferencedRowset, referencedRow, referencedFieldNo, ParameterDirection.BeforeChange, true, false);

            item.CreateChild(this, row, fieldNo, ParameterDirection.Change, true, false);
            if (referencedFieldNo != -1 || fieldNo == -1) //do the modification unless it is delete
                item.CreateChild(_simpleEntity.ReferencedRowset, referencedRow, referencedFieldNo, ParameterDirection.AfterChange, true, false);

            // Ordering matters: BeforeChange runs on this view, then on the shared table; only this
            // view runs Change, its referenced fields writing through to the shared table; and
            // AfterChange runs on the shared table, then on this view.
            item.CreateChild(this, row, fieldNo, ParameterDirection.AfterChange, true, false);
        }

        internal RequiredRowNumberBinding SimpleEntityRef
        {
            get { return _simpleEntity; }
        }
    }
}
