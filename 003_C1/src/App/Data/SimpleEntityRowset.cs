using System;
using System.Data;
using System.ComponentModel;
using C1.Data.SchemaObjects;
using System.Xml.Schema;
using C1.Data.InternalImpl;

namespace App.Data
{
    internal class SimpleEntityRowset : InternalRowset
    {
        /// <summary>
        /// Key columns of Storage table.
        /// </summary>
        private StorageField[] _keyFields;

        /// <summary>
        /// Handles Storage row changes.
        /// </summary>
        private void OnRowChanged(object sender, DataRowChangeEventArgs e)
        {
            // RowDeleted and RowChanged both come here; e.Action decides which of them this is.
            if (e.Action == DataRowAction.Delete)
            {
                // A row is deleted in Storage.
                ChangeContext state = _session.GetCurrentSession();
                // The deleting rowset joins the current change context so the context can follow
                // the delete.
                if (state != null)
                    state.TrackRowset(this);
            }
            else if (e.Action == DataRowAction.Change && _session.CurrentRow != null && _session.CurrentRow != e.Row)
            {
                // A row is changed as a result of execution of non-query SQL code. (Like "UPDATE MyTable...")
                // Need to, at least, update DataItem's stored PK value.
                int rowNo = ((StorageRow)e.Row).RowNumber;
                // Row numbers can fall outside Rows, for example for rows not yet added to it;
                // those are skipped.
                if (rowNo >= 0 && rowNo < Rows.Count)
                {
                    DataItem item = (DataItem)Rows[rowNo];
                    item.ProcessStoredPkChanged();
                    RowEdited(item);
                }
                // Passing -1 as the row number signals the whole list instead of a single item.
                _session.NotifyOnce(
                    this, // source
                    ListChangedType.ItemChanged, 
                    -1, // rowNo
                    LoadState.Unspecified,
                    null, // rowset
                    null, // row
                    null, // field
                    null);  // reference
            }
        }

        /// <summary>
        /// Handles Storage row changes before they occur.
        /// </summary>
        /// <remarks>
        /// Asks the current change context about whether the row can be deleted.
        /// </remarks>
        private void OnRowChanging(object sender, DataRowChangeEventArgs e)
        {
            if (e.Action == DataRowAction.Delete)
            {
                ChangeContext state = _session.GetCurrentSession();
                // Only deletes started from another rowset need the key values saved before the
                // storage row disappears.
                if (state != null && state.IsOtherRowset(this))
                {
                    int rowNo = ((StorageRow)e.Row).RowNumber;
                    if (rowNo >= 0 && rowNo < Rows.Count)
                        RowCanBeDeleted((DataItem)Rows[rowNo]); //stores pk values
                }
            }
            else if (e.Action == DataRowAction.Change && _session.CurrentRow != null && _session.CurrentRow != e.Row)
            {
                // A row is changed as a result of execution of non-query SQL code. (Like "UPDATE MyTable...")
                // Need to, at least, update DataItem's stored PK value.
                int rowNo = ((StorageRow)e.Row).RowNumber;
                if (rowNo >= 0 && rowNo < Rows.Count)
                {
                    DataItem item = (DataItem)Rows[rowNo];
                    // The current key value is stored before the change so that the old key is
                    // still known after the change.
                    item.StorePKValue(DataRowVersionEnum.Current);
                }
            }
        }

        /// <summary>
        /// Handles column changed events in Storage table.
        /// </summary>
        public void OnColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            // Changes made through the session's current row are skipped; only outside column
            // changes are tracked here.
            if (_session.CurrentRow != null && _session.CurrentRow != e.Row)
            {
                // A row is changed as a result of execution of non-query SQL code. (Like "UPDATE MyTable...")
                // Need to call update field value.
                int rowNo = ((StorageRow)e.Row).RowNumber;
                if (rowNo >= 0 && rowNo < Rows.Count)
                {
                    DataItem item = (DataItem)Rows[rowNo];
                    item.TrackChangedField(e.Column.Ordinal);
                }
            }
        }

        /// <summary>
        /// Creates and returns a new SimpleEntityRowset.
        /// </summary>
        /// <param name="name">Name of the SimpleEntityRowset.</param>
        /// <param name="entity">SchemaEntity of the SimpleEntityRowset.</param>
        internal SimpleEntityRowset(string name, Table entity)
            : base(name, entity)
        { }

        internal FieldBase AddField(TableField entityField)
        {
            StorageField f = new StorageField(entityField, Fields.Count);
            Fields.AddField(f);
            // The storage column is reserved here; the field is added at Fields.Count, so field
            // order and storage order stay in step.
            GetNewStorageOrdinal(f.FieldName, f.FieldType);
            return f;
        }

        internal void SetPrimaryKey(StorageField[] keyFields)
        {
            // A null or empty key array both mean the table has no key, so key lookup and tracking
            // are off for it.
            if (keyFields == null || keyFields.Length == 0)
            {
                _keyFields = null;
                return;
            }
            _keyFields = keyFields;
        }

        /// <summary>
        /// "this" for SimpleEntityRowset.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public override InternalRowset StorageRowset
        {
            get { return this; }
        }

        /// <summary>
        /// Activates the SimpleEntityRowset.
        /// </summary>
        /// <param name="session">RowsetSession which owns the SimpleEntityRowset.</param>
        /// <param name="dataSet">DataSet which owns the Storage of the SimpleEntityRowset.</param>
        internal override void Activate(RowsetSession session, DataSet dataSet)
        {
            base.Activate(session, dataSet);
            if (_keyFields != null)
            {
                DataColumn[] storageColumns = new DataColumn[_keyFields.Length];
                for (int i = 0; i < _keyFields.Length; i++)
                    storageColumns[i] = Storage.Columns[_keyFields[i].StorageOrdinal];
                // The DataTable primary key is set so that Rows.Find in FindByPrimaryKey can
                // search by key.
                Storage.PrimaryKey = storageColumns;
            }
            // Deletes and changes share handlers; OnRowChanged and OnRowChanging tell them apart
            // by e.Action.
            _storage.RowDeleted += new DataRowChangeEventHandler(OnRowChanged);
            _storage.RowChanged += new DataRowChangeEventHandler(OnRowChanged);
            _storage.RowDeleting += new DataRowChangeEventHandler(OnRowChanging);
            _storage.RowChanging += new DataRowChangeEventHandler(OnRowChanging);

            _storage.ColumnChanged += new DataColumnChangeEventHandler(OnColumnChanged);
        }

        /// <summary>
        /// Creates a new SimpleTableRow and associates it with the storage row passed in the parametr.
        /// </summary>
        /// <param name="newStorageRow">Storage row to be associated with the new SimpleTableRow.</param>
        /// <returns>Returns the new SimpleTableRow.</returns>
        internal override DataItem AddRowObj(StorageRow newStorageRow)
        {
            C1DataRow owner = _entity.CreateRow();
            SimpleTableRow row = new SimpleTableRow(this, newStorageRow, owner);
            owner.RowItem = row;
            Rows.Add(row);
            return row;
        }

        internal override void RemoveRowObj(int rowNo)
        {
            Rows.PurgeItemAt(rowNo);
        }

        internal override void PreparePrimaryKey()
        {
            // The key is built once; later calls keep the existing array.
            if (_keyFields == null || _primaryKeyFields != null)
                return;
            _primaryKeyFields = new FieldBase[_keyFields.Length];
            Array.Copy(_keyFields, _primaryKeyFields, _keyFields.Length);
        }

        internal override int FindByPrimaryKey(object[] keyValue)
        {
            // A key with the wrong number of values returns -1 and is never passed to Rows.Find.
            if (_keyFields == null || keyValue.Length != _keyFields.Length) return -1;
            StorageRow r = Storage.Rows.Find(keyValue) as StorageRow;
            if (r == null) return -1;
            // A row that is found but no longer live is treated as not found.
            if (!r.IsLive) return -1;
            return r.RowNumber;
        }

        /// <summary>
        /// Starts synchronization in the referencing rowsets.
        /// </summary>
        protected internal override void BeforeRowsetRejected()
        {
            // Guards against repeated reject passes so each binding gets BeginSync only once per
            // reject.
            if (BeforeRejectPerformed) return;
            base.BeforeRowsetRejected();
            foreach (RowsetReference r in ReferencingRowsets)
            {
                RowNumberBinding sd = r as RowNumberBinding;
                if (sd != null)
                    sd.BeginSync();
            }
        }

        /// <summary>
        /// Ends synchronization in the referencing rowsets.
        /// </summary>
        protected internal override void AfterRowsetRejected()
        {
            base.AfterRowsetRejected();
            foreach (RowsetReference r in ReferencingRowsets)
            {
                RowNumberBinding sd = r as RowNumberBinding;
                if (sd != null)
                    sd.EndSync();
            }
        }
    }
}
