using System;
using System.Collections;

namespace App.Data
{
	/// <summary>
	/// This class holds the logic to find a rowset row by key and to edit keys.
	/// </summary>
	internal class PrimaryKeyTracker
	{
		/// <summary>
		/// Tracks key changes for one rowset only; every KeyValue built here is tied to this
		/// rowset.
		/// </summary>
		private InternalRowset _rowset = null;

		// contains KeyValue objects
		private ArrayList _added = new ArrayList();
		/// <summary>
		/// Each buffer is kept sorted so BinarySearch finds items; insert only through InsertItem
		/// and call Sort after changing Values in place.
		/// </summary>
		private ArrayList _deleted = new ArrayList();
		private ArrayList _edited = new ArrayList();

		// Maps the current key to a pair of accepted key and original key.
		// If the accepted key is empty, the change is not accepted yet.
		private SortedList _editList = new SortedList();
		// Maps the original key to the current key.
		private SortedList _backEditList = new SortedList();

		public PrimaryKeyTracker(InternalRowset rowset)
		{
			_rowset = rowset;
		}

		internal InternalRowset Rowset
		{
			get { return _rowset; }
		}

		private bool IsEntityKeyDefined
		{
			get
			{
				FieldBase[] c = Rowset.PrimaryKey;
				return c != null && c.Length > 0;
			}
		}

		// Add new row to the buffer
		public void TrackInsert(DataItem row)
		{
			// Rowsets without a primary key are not tracked, so every Track method returns at once
			// for them.
			if (!IsEntityKeyDefined || row == null) return;
			InsertItem(GetRowKey(row), _added);
		}

		// Mark row as deleted
		public void TrackDelete(DataItem row)
		{
			if (!IsEntityKeyDefined || row == null || row.OriginalValues == null) return;
			// The key is built from the original values, so a delete is tracked under the key the
			// row had before the edit.
			KeyValue oldKey = new KeyValue(row.OriginalValues, Rowset); 
			KeyValue added = FindByKey(oldKey, _added);
			// If the row was added earlier in the session, its added entry keeps the proposed
			// values as well.
			if (added != null) added.Cache = row.ProposedValues;
			InsertItem(oldKey, _deleted);
		}

		// Mark row as modified
		public void TrackModify(DataItem row)
		{
			if (!IsEntityKeyDefined || row == null) return;
			KeyValue key = GetRowKey(row);
			// Added or deleted rows already have a stronger state, so a modify is only recorded
			// for rows in neither buffer.
			if ((_added.BinarySearch(key) < 0) &&
				(_deleted.BinarySearch(key) < 0))
			{
				InsertItem(key, _edited);
			}
		}

		// Accept the row's changes
		public void TrackAccept(DataItem row)
		{
			if (!IsEntityKeyDefined || row == null) return;
			KeyValue key = GetRowKey(row);
			ProcessDeleted(key);
			int i = _editList.IndexOfKey(key);
			if (i >= 0)
			{
				// Accepting a row whose key was edited fixes the current key as the accepted key,
				// so a later reject reverts to it and not to the original key.
				KeyValueAccepted(i);
			}
		}

		// Reject the row's changes: drop its uncommitted entries
		public void TrackReject(DataItem row)
		{
			if (!IsEntityKeyDefined || row == null) return;
			KeyValue key = GetRowKey(row);
			// Unlocked entries are dropped first; the key correspondence is then restored, which
			// may rewrite keys still held in the buffers.
			RemoveUncommittedItems(key);
			RevertKeyCorrespondence(key);
		}

		public void AcceptChanges()
		{
			if (!IsEntityKeyDefined) return;
			// Deleted rows go first so that a delete can cancel a matching add before the added
			// buffer is processed.
			CommitBuffer(_deleted, true);
			CommitBuffer(_added, true);
			CommitBuffer(_edited, true);
			CorrespondenceCommited();
		}

		public void RejectChanges()
		{
			if (!IsEntityKeyDefined) return;
			CommitBuffer(_deleted, false);
			CommitBuffer(_added, false);
			CommitBuffer(_edited, false);
			CorrespondenceRejected();
		}

		public void TrackKeyChange(object[] buffered, object[] updated)
		{
			if (buffered == null || updated == null ||
				buffered.Length == 0 || updated.Length == 0)
				return;

			KeyValue oldKey = new KeyValue(buffered, Rowset);
			KeyValue newKey = new KeyValue(updated, Rowset);
			// An equal old and new key is not a key change and leaves the buffers alone.
			if (oldKey.CompareTo(newKey) == 0) return;

			SubstituteKeyValue(oldKey, newKey);
			SubstituteCorrespondence(oldKey, newKey);
		}

		// Get state of the row
		public DataRowStateEnum GetRowState(KeyValue key)
		{
			DataRowStateEnum rst = DataRowStateEnum.Unchanged;
			if (key != null && key.Values.Length > 0)
			{
				// Deleted wins over added, and added wins over modified, when a key is in more
				// than one buffer.
				if (_deleted.BinarySearch(key) >= 0) rst = DataRowStateEnum.Deleted;
				else if (_added.BinarySearch(key) >= 0) rst = DataRowStateEnum.Added;
				else if (_edited.BinarySearch(key) >= 0) rst = DataRowStateEnum.Modified;
			}
			return rst;
		}

		public DataRowStateEnum GetRowStateByValues(object[] key)
		{
			if (key != null && key.Length > 0)
				return GetRowState(new KeyValue(key, Rowset));
			return DataRowStateEnum.Unchanged;
		}

		// Get values of added rows
		public ArrayList GetAddedKeys()
		{
			ArrayList keys = new ArrayList();
			foreach (KeyValue k in _added)
			{
				// Only keys whose state is still Added are returned, which leaves out added rows
				// that were later deleted.
				if (GetRowState(k) == DataRowStateEnum.Added) keys.Add(k);
			}
			return keys;
		}

		// If the key of the row was edited, 
		// returns the current values of the key
		public object[] GetOriginalValues(object[] recvRow)
		{
			// The lookup goes through the back map from original key to current key; a row whose
			// key was never edited gets a copy of its own values back.
			object keys = _backEditList[new KeyValue(recvRow, Rowset)];
			if (keys == null) return (object[])recvRow.Clone();
			else return (object[])((KeyValue)keys).Values.Clone();

		}

		public void ClearTracking()
		{
			_added.Clear();
			_deleted.Clear();
			_edited.Clear();
			_editList.Clear();
			_backEditList.Clear();
		}

		// Functions for internal use

		private KeyValue GetRowKey(DataItem row)
		{
			return new KeyValue(row, Rowset.PrimaryKey);
		}

		// Insert item to sorted list
		private bool InsertItem(KeyValue item, ArrayList list)
		{
			// An empty key is never stored, so rows without key values never show up in the
			// buffers.
			if (item.Count == 0) return false;
			int index = list.BinarySearch(item);
			bool isAdded = index < 0;
			// A negative BinarySearch result is the bitwise complement of the insert point, which
			// keeps the list sorted; duplicates are not inserted.
			if (isAdded) list.Insert(~index, item);
			return isAdded;
		}

		// Remove item from sorted list
		private bool RemoveItem(KeyValue item, ArrayList list)
		{
			int index = list.BinarySearch(item);
			bool isRemoved = index >= 0;
			if (isRemoved) list.RemoveAt(index);
			return isRemoved;
		}

		// Substitute key item with another one with the same key
		private bool EditItem(KeyValue keyToReplace, KeyValue key, ArrayList list)
		{
			int index = list.BinarySearch(keyToReplace);
			bool isReplaced = index >= 0;
			if (isReplaced)
			{
				KeyValue kv = (KeyValue)list[index];
				// Changing Values in place can break the sort order, so the whole list is sorted
				// again after each replacement.
				kv.Values = key.Values;
				list.Sort();
			}
			return isReplaced;
		}

		// Finds item in list
		private KeyValue FindByKey(KeyValue item, ArrayList list)
		{
			KeyValue result = null;
			int index = list.BinarySearch(item);
			if (index >= 0)
			{
				result = (KeyValue)list[index];
			}
			return result;
		}

		// Substitute key value in row objects
		private void SubstituteKeyValue(KeyValue oldKey, KeyValue newKey)
		{
			EditItem(oldKey, newKey, _added);
			EditItem(oldKey, newKey, _edited);
			EditItem(oldKey, newKey, _deleted);
		}

		// Update deleted rows
		private void ProcessDeleted(KeyValue key)
		{
			int index = _deleted.BinarySearch(key);
			// A locked deleted entry is already final and is left alone.
			if (index >= 0) // if already locked, do nothing
			{
				KeyValue kv = (KeyValue)_deleted[index];
				if (!kv.Locked)
				{
					// try to undo added row
					int index1 = _added.BinarySearch(kv);
					if (index1 >= 0)
					{
						bool locked = ((KeyValue)_added[index1]).Locked;
						// Add then delete of the same unlocked row cancels out, so both entries
						// go; if the add was locked the delete is locked too.
						_added.RemoveAt(index1);
						if (locked)
						{
							kv.Locked = true;
						}
						else
						{
							// delete row from _deleted
							_deleted.RemoveAt(index);
						}
					}
					else
					{
						// Deleting an existing row locks the delete and drops any pending modify
						// for it.
						kv.Locked = true;
						// delete row from edited list, if it is there
						RemoveItem(kv, _edited);
					}
				}
			}
			else
			{
				// Check if row from _added buffer
				KeyValue kv = FindByKey(key, _added);
				if (kv != null)
				{
					// With no delete entry, the add or edit entry is locked so that
					// RemoveUncommittedItems keeps it.
					kv.Locked = true;
				}
				else
				{
					// Check if row in the edited list
					kv = FindByKey(key, _edited);
					if (kv != null)
					{
						kv.Locked = true;
					}
				}
			}
		}

		// Remove not locked items from all buffers
		private void RemoveUncommittedItems(KeyValue key)
		{
			int index = _deleted.BinarySearch(key);
			if (index >= 0 && !((KeyValue)_deleted[index]).Locked)
			{
				_deleted.RemoveAt(index);
			}
			index = _added.BinarySearch(key);
			if (index >= 0 && !((KeyValue)_added[index]).Locked)
			{
				_added.RemoveAt(index);
			}
			index = _edited.BinarySearch(key);
			if (index >= 0 && !((KeyValue)_edited[index]).Locked)
			{
				_edited.RemoveAt(index);
			}
		}

		// Process not locked rows
		private void CommitBuffer(ArrayList buffer, bool commited)
		{
			// We have to create dependent list,
			// because its items can be deleted in the loop
			buffer = new ArrayList(buffer);
			// Looping over a copy because ProcessDeleted and RemoveUncommittedItems remove items
			// from the real buffer.
			foreach (KeyValue kv in buffer)
			{
				if (kv.Locked) continue;
				if (commited) ProcessDeleted(kv);
				else RemoveUncommittedItems(kv);
			}
		}

		// Substitute key for updated row
		private void SubstituteCorrespondence(
			KeyValue oldKey,
			KeyValue newKey)
		{
			int i = _editList.IndexOfKey(oldKey);
			if (i < 0)
			{
				// were not been updated yet
				if (_editList.IndexOfKey(newKey) < 0)
				{
					// Slot 0 holds the accepted key and stays null until it is accepted; slot 1
					// holds the original key.
					object[] oo = new object[2];
					oo[1] = new KeyValue(oldKey.Values, Rowset);
					_editList.Add(new KeyValue(newKey.Values, Rowset), oo);
					_backEditList.Add(new KeyValue(oldKey.Values, Rowset),
						new KeyValue(newKey.Values, Rowset));
				}
			}
			else
			{
				// A key that was edited again keeps its first original key: the entry moves to the
				// new current key and the back map is pointed at it.
				object[] oo = (object[])_editList.GetByIndex(i);
				_editList.RemoveAt(i);
				_editList.Add(new KeyValue(newKey.Values, Rowset), oo);
				KeyValue kv = (KeyValue)oo[1];
				_backEditList[kv] = new KeyValue(newKey.Values, Rowset);
			}
		}

		private void KeyValueAccepted(int n)
		{
			KeyValue key = (KeyValue)_editList.GetKey(n);
			object[] oo = (object[])_editList.GetByIndex(n);
			// A new KeyValue is stored so that later edits to the current key do not change the
			// accepted key.
			oo[0] = new KeyValue(key.Values, Rowset);
		}

		private void CorrespondenceCommited()
		{
			for (int i = 0; i < _editList.Count; i++)
			{
				KeyValueAccepted(i);
			}
		}

		// Restore the accepted key of the row, or the original one
		private void RevertKeyCorrespondence(KeyValue key)
		{
			int i = _editList.IndexOfKey(key);
			if (i < 0) return;

			object[] keys = (object[])_editList.GetByIndex(i);
			KeyValue kv0 = keys[0] as KeyValue;
			KeyValue kv1 = (KeyValue)keys[1];

			// With no accepted key the correspondence is dropped, so the row goes back to its
			// original key.
			if (kv0 == null)
			{
				_editList.RemoveAt(i);
				_backEditList.Remove(kv1);
			}
			else
			{
				_editList.RemoveAt(i);
				_editList.Add(new KeyValue(kv0.Values, Rowset), keys);
				_backEditList[kv1] = new KeyValue(kv0.Values, Rowset);
			}

			KeyValue kv2 = (kv0 != null) ? kv0 : kv1;

			// Buffer entries still carry the current key, so they are moved to the restored key.
			if (key.CompareTo(kv2) != 0)
			{
				SubstituteKeyValue(key, kv2);
			}
		}

		private void CorrespondenceRejected()
		{
			if (_editList.Count == 0) return;
			// Only entries with an accepted key survive a reject, and they are stored again under
			// that accepted key.
			SortedList newList = new SortedList(_editList.Capacity);
			for (int i = 0; i < _editList.Count; i++)
			{
				KeyValue kv = (KeyValue)_editList.GetKey(i);
				object[] keys = (object[])_editList.GetByIndex(i);
				KeyValue kv0 = keys[0] as KeyValue;
				KeyValue kv1 = (KeyValue)keys[1];

				if (kv0 != null)
				{
					newList.Add(new KeyValue(kv0.Values, Rowset), keys);
					_backEditList[kv1] = new KeyValue(kv0.Values, Rowset);
				}
				else
				{
					_backEditList.Remove(kv1);
				}

				KeyValue kv2 = (kv0 != null) ? kv0 : kv1;

				if (kv.CompareTo(kv2) != 0)
				{
					SubstituteKeyValue(kv, kv2);
				}
			}
			_editList = newList;
		}
	}
}
