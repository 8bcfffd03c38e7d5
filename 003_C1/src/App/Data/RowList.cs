/*
 * Holds the rows of one internal rowset in an ArrayList and presents them to data binding as an
 * unsorted, non-searchable IBindingList whose item properties come from the rowset's fields.
 * Adding and removing through the binding interface go through the rowset (AddNewRow, the row's
 * Delete) and are checked against AllowAddNew and AllowDelete, while PurgeItemAt takes a row out
 * of the list. NotifyListChanged fans one change out to bound listeners, dependent rowsets, child
 * links, proxy rowsets and table sources. FindRowIndex finds rows by key using a sorted copy that
 * is rebuilt when the key fields or the rowset timestamp change.
 */
using System;
using System.Runtime.CompilerServices;

using System.Data;
using System.Collections;
using System.ComponentModel;

namespace App.Data
{
    // ***************************************************************************
    // ***************************************************************************
    // ***************************************************************************
    // RowEnumerator

    internal class RowEnumerator : IEnumerator
    {
        private RowList rows;
        /// <summary>
        /// Starts before the first row. The enumerator reads the live list by index, so adding or
        /// removing rows during enumeration shifts what it returns.
        /// </summary>
        private int position;

        internal RowEnumerator(RowList collection)
        {
            rows = collection;
            position = -1;
        }

        public bool MoveNext()
        {
            return ++position < rows.Count;
        }

        public void Reset()
        {
            position = -1;
        }

        public object Current
        {
            get
            {
                return rows[position];
            }
        }
    }

    // ***************************************************************************
    // RowKeyComparer

    internal class RowKeyComparer : IComparer
    {
        private RowList owner;
        private FieldBase[] keys;

        internal RowKeyComparer(RowList rows, FieldBase[] keyFields)
        {
            owner = rows;
            keys = keyFields;
            // A null key set means the rowset's primary key.
            if (keys == null)
                keys = owner.Rowset.PrimaryKey;
        }

    // ***************************************************************************
        public int Compare(object x, object y)
        {
            DataItem xr = x as DataItem;
            DataItem yr = y as DataItem;
            // Each side may be a row or an object array of key values; BinarySearch passes the
            // searched keys in the array form.
            KeyValue xv = xr != null ? new KeyValue(xr, keys) : new KeyValue((object[])x, owner.Rowset);
            KeyValue yv = yr != null ? new KeyValue(yr, keys) : new KeyValue((object[])y, owner.Rowset);
            // Empty or mismatched key sets compare as equal (0).
            if (xv.Count == 0 || yv.Count != xv.Count)
                return 0;
            else
                return xv.CompareTo(yv);
        }
    }

    // ***************************************************************************
    // RowList

    internal class RowList : ITypedList, IBindingList, IList
    {
        private InternalRowset rowset;
        private ArrayList tableSources;
        private ArrayList sortedRows;
        private FieldBase[] sortedKeyFields;
        private long sortedTimestamp;
        private ListChangedEventHandler listChanged;
        private ArrayList items = new ArrayList();

        internal RowList(InternalRowset rowset)
        {
            this.rowset = rowset;
        }

    // ***************************************************************************
        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            // A fresh descriptor is built for each field on every call, in field order.
            FieldPropertyDescriptor[] fields = new FieldPropertyDescriptor[rowset.Fields.Count];
            for (int f = 0; f < rowset.Fields.Count; f++)
                fields[f] = new FieldPropertyDescriptor(rowset.Fields[f]);
            return new PropertyDescriptorCollection(fields);
        }

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return rowset.Name;
        }

    // ***************************************************************************
        public bool IsFixedSize
        {
            get { return false; }
        }

        public bool IsReadOnly
        {
            get { return rowset.ReadOnly; }
        }

        public object this[int index]
        {
            get
            {
                return items[index];
            }
            set
            {
                items[index] = value;
            }
        }

        public int Add(object value)
        {
            return items.Add(value);
        }

        public void Clear()
        {
            // Each row gets SuspendErrors(true) before the list is emptied.
            foreach (DataItem item in this)
                item.SuspendErrors(true);
            items.Clear();
        }

        public bool Contains(object value)
        {
            return items.Contains(value);
        }

        public int IndexOf(object value)
        {
            return items.IndexOf(value);
        }

        public void Insert(int index, object value)
        {
            items.Insert(index, value);
        }

        public void Remove(object value)
        {
            int index = IndexOf(value);
            if (index >= 0)
                RemoveAt(index);
        }

        public void RemoveAt(int index)
        {
            try
            {
                // Removing through the binding interface runs the row's delete action rather than taking
                // it out of items directly. A disabled delete is reported via HandleError.
                if (!rowset.AllowDelete)
                    throw new DisabledOperationException(rowset.UserRowsetObj, OperationEnum.Delete);
                DataItem item = (DataItem)this[index];
                item.Delete();
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }

    // ***************************************************************************
        public int Count
        {
            get { return items.Count; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        public void CopyTo(Array array, int index)
        {
            // Copies in list order starting at index, so the array needs room for Count elements
            // from that position.
            IEnumerator it = GetEnumerator();
            while (it.MoveNext())
                array.SetValue(it.Current, index++);
        }

        public IEnumerator GetEnumerator()
        {
            return new RowEnumerator(this);
        }

    // ***************************************************************************
        public void AddIndex(PropertyDescriptor property)
        {
        }

        public object AddNew()
        {
            try
            {
                // A disabled add-new is reported through HandleError and null is returned, unless
                // HandleError rethrows because there is no data set.
                if (!rowset.AllowAddNew)
                    throw new DisabledOperationException(rowset.UserRowsetObj, OperationEnum.AddNew);

                return rowset.AddNewRow();

            }
            catch (Exception e)
            {
                HandleError(e);
                return null;
            }
        }

        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            // Sorting and searching are not supported; each such request is reported as a
            // NotSupportedException through HandleError.
            HandleError(new NotSupportedException());
        }

        public int Find(PropertyDescriptor property, object key)
        {
            HandleError(new NotSupportedException());
            return -1;
        }

        public void RemoveIndex(PropertyDescriptor property)
        {
        }

        public void RemoveSort()
        {
            HandleError(new NotSupportedException());
        }

        public bool AllowEdit
        {
            get { return !rowset.ReadOnly; }
        }

        public bool AllowNew
        {
            get { return rowset.AllowAddNew; }
        }

        public bool AllowRemove
        {
            get { return rowset.AllowDelete; }
        }

        public bool IsSorted
        {
            get { return false; }
        }

        public ListSortDirection SortDirection
        {
            get { return ListSortDirection.Ascending; }
        }

        public PropertyDescriptor SortProperty
        {
            get { return null; }
        }

        public bool SupportsChangeNotification
        {
            get { return true; }
        }

        public bool SupportsSearching
        {
            get { return false; }
        }

        public bool SupportsSorting
        {
            get { return false; }
        }

        public event ListChangedEventHandler ListChanged
        {
            // Synchronized accessors lock the instance, so concurrent subscriptions do not
            // overwrite each other's handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { listChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { listChanged -= value; }
        }

    // ***************************************************************************
        internal void AddTableSource(BaseDataTableSource bindingSource)
        {
            if (tableSources == null)
                tableSources = new ArrayList();
            if (tableSources.IndexOf(bindingSource) == -1)
                tableSources.Add(bindingSource);
        }

        internal void RemoveTableSource(BaseDataTableSource bindingSource)
        {
            if (tableSources != null && tableSources.Contains(bindingSource))
                tableSources.Remove(bindingSource);
        }
    
        // Refresh BindingSource using its Refresh method
        internal void RefreshTableSources()
        {
            if (tableSources != null)
            {
                // Iterates a copy, so a Refresh that adds or removes sources does not break the
                // loop.
                Object[] currList = tableSources.ToArray();
                foreach (BaseDataTableSource bindingSource in currList)
                    bindingSource.Refresh();
            }
        }

        internal void NotifyListChanged(LoadState bindingSourceTypeAndFlag, ListChangedType type, int index)
        {
            // Nothing is sent while the session suppresses notifications.
            if (rowset.Session.NotificationsSuppressed)
                return;

            DataItem row = null;
            if (type == ListChangedType.ItemChanged)
            {
                // An item change outside the list, or one for a suppressed row, is dropped; index
                // -1 passes through as a whole-list change.
                if (index >= items.Count)
                    return;
                if (index >= 0)
                {
                    row = (DataItem)items[index];
                    if (row.IsSuppressed)
                        return;
                }
            }

            // A reset clears the rowset's set of rows being edited.
            if (type == ListChangedType.Reset)
                rowset.RowsEditing.Clear();

            // Notifications flagged GridView skip this list's own listeners but still reach the
            // other targets below.
            if (listChanged != null && bindingSourceTypeAndFlag != LoadState.GridView)
            {
                ListChangedType newType = type;
                // ItemChanged with index -1 reaches the listeners as Reset.
                if (newType == ListChangedType.ItemChanged && index == -1)
                    newType = ListChangedType.Reset;
                ListChangedEventArgs args = new ListChangedEventArgs(newType, index);
                try
                {
                    // BeforeNotification can cancel the event; AfterNotification runs in every
                    // case, even when a handler throws.
                    bool @continue = rowset.BeforeNotification(args);
                    if (@continue)
                        listChanged(this, args);
                }
                finally
                {
                    rowset.AfterNotification();
                }
            }

            // forward event to DependentRowset, so they can do their own change notification
            if (bindingSourceTypeAndFlag != 0)
                foreach (InternalRowset dependentRowset in rowset.DependentRowsets)
                    dependentRowset.Rows.NotifyListChanged(bindingSourceTypeAndFlag, ListChangedType.ItemChanged, -1);

            // notify dependent property descriptors
            if (type == ListChangedType.ItemChanged && index != -1 && row.ChildLinks != null)
                row.ChildLinks.FireChangeNotification(type);

            // notify ProxyRowsets, so corresponding SourceBindingSource in bound controls know about changes
            object[] bindingSourcesAndProxyRowsets;
            // Proxies are walked from a snapshot and rechecked for membership, because a handler
            // may remove one during the loop. A proxy with identical rows gets the exact change;
            // the others get only whole-list changes, as ItemChanged for index -1 and as Reset for
            // every other type.
            if (rowset.ProxyRowsets != null)
            {
                bindingSourcesAndProxyRowsets = rowset.ProxyRowsets.ToArray();
                foreach (IDataRowHost bsw in bindingSourcesAndProxyRowsets)
                {
                    if (rowset.ProxyRowsets.Contains(bsw))
                    {
                        if (bsw.HasIdenticalRows)
                            bsw.FireChangeNotification(type, index);
                        else if (type != ListChangedType.ItemChanged || index == -1)
                            bsw.FireChangeNotification(type == ListChangedType.ItemChanged ? ListChangedType.ItemChanged : ListChangedType.Reset, (DataItem)null);
                    }
                }
            }

            if (tableSources != null)
            {
                // Table sources get the original type and index, walked from a snapshot.
                Object[] curBindingSources = tableSources.ToArray();
                foreach (BaseDataTableSource bs in curBindingSources)
                {
                    bs.RaiseListChanged(type, index);
                }
            }
        }

        internal void PurgeItemAt(int index)
        {
            DataItem row = (DataItem)items[index];

            // The undo session is taken before the removal; when one exists, the deletion is
            // recorded in its current level.
            ChangeContext undo = rowset.Session.GetCurrentSession();
            rowset.RowDeleted(row);
            row.RemoveFromEditing();
            row.SuspendErrors(false);
            items.RemoveAt(index);
            // Raising the timestamp invalidates FindRowIndex's sorted cache and expires tracked
            // calculations that depend on this rowset.
            rowset.IncrementTimestamp();
            if (undo != null)
                undo.CurrentLevel.AddChange(new ChangeNotification(rowset, row, LoadState.NullView, ListChangedType.ItemDeleted, null, null, null, null));
        }

    // ****************************************************************************

        internal int FindRowIndex(object[] keyValues, FieldBase[] keyFields, bool binary)
        {
            IComparer comparer = new RowKeyComparer(this, keyFields);
            // The fast path searches items directly and relies on them already being in key order;
            // it is taken only when binary is requested and the rowset reports no added rows.
            if (binary && !rowset.RowsAdded)
                return items.BinarySearch(keyValues, comparer);

            // The sorted copy is rebuilt when it is missing, when the key fields differ in count
            // or identity, or when the rowset timestamp has moved since it was built. keyFields
            // must be non-null on this path.
            bool updateIndex = sortedRows == null || sortedKeyFields == null || sortedKeyFields.Length != keyFields.Length ||
                rowset.Timestamp != sortedTimestamp;
            for (int n = 0; !updateIndex && n < keyFields.Length; n++)
                if (sortedKeyFields[n] != keyFields[n])
                    updateIndex = true;
            if (updateIndex)
            {
                sortedRows = new ArrayList(items);
                sortedRows.Sort(comparer);
                sortedKeyFields = new FieldBase[keyFields.Length];
                Array.Copy(keyFields, sortedKeyFields, keyFields.Length);
            }
            sortedTimestamp = rowset.Timestamp;
            // The result is mapped back to the row's RowNo, complemented when the key was not
            // found. Example: BinarySearch returns -3, so i is 2; if sortedRows[2] has RowNo 7,
            // the method returns ~7, which is -8. A miss past the last sorted row returns ~Count.
            int index = sortedRows.BinarySearch(keyValues, new RowKeyComparer(this, keyFields));
            int i = index >= 0 ? index : ~index;
            if (i >= sortedRows.Count)
                return ~items.Count;

            DataItem row = (DataItem)sortedRows[i];
            int nativeIndex = row.RowNo;
            return index >= 0 ? nativeIndex : ~nativeIndex;
        }

        internal void ResetSortCache()
        {
            // Forces the next FindRowIndex on the sorted path to rebuild its copy.
            sortedRows = null;
            sortedTimestamp = 0;
        }

        private void HandleError(Exception e)
        {
            // Same routing as the field descriptors: rethrow when there is no data set, otherwise
            // raise ErrorsOccured and return.
            C1DataSet set = rowset.UserRowsetObj.DataSet;
            if (set == null)
                throw e;
            set.RaiseError(DataSetEventStatusEnum.ErrorsOccured, e);
        }

        internal InternalRowset Rowset
        {
            get
            {
                return rowset;
            }
        }

        internal IList Items
        {
            get
            {
                return items;
            }
        }
    }
}
