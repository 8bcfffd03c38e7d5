/*
 * Serves as the abstract base for a rowset that keeps its values in a System.Data DataTable (the
 * storage table) and shows them through a separate row list addressed by row number. Activate
 * binds the rowset to a session, builds constraint checks and, when this rowset owns its storage,
 * creates the storage table; Prepare then loads fields and checks the primary key. Adding, ending
 * an add and removing rows keep three numbers on each storage row in step: the user row number,
 * its backup and its index in the storage table. These operations also pass fixups to rowsets that
 * reference this one. Change notifications are queued on the session's current change context when
 * one exists, and raised at once otherwise. Accept and reject reach referencing rowsets through
 * required bindings, and a history tracker records row states whenever the rowset takes part in
 * virtual fetching.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.CodeDom;
using System.Globalization;
using System.Data;
using C1.Data.SchemaObjects;
using C1.Data.InternalImpl;

namespace App.Data
{
	/// <summary>
	/// Data binding gets the row list itself from GetList, and ContainsListCollection reports false
	/// so the result is not treated as a list of lists.
	/// </summary>
	internal abstract class InternalRowset : IListSource, IInternalRowset
	{
		/// <summary>
		/// Prefix for generated storage column names; GetNewStorageOrdinal(Type) appends the column
		/// count at the time of the call, so with three columns already registered the new name
		/// ends in 3.
		/// </summary>
		internal const string RefColumnName = "_C1Data_RefColumn";
		/// <summary>
		/// May stay empty until CreateStorage, which adopts the storage table's name after the
		/// table is added to the DataSet.
		/// </summary>
		protected string _name = "";

		/// <summary>
		/// Schema entity; the ReadOnly, AllowAddNew, AllowDelete and AutoEndAddNew properties and
		/// the virtual-fetch checks all read from it.
		/// </summary>
		protected BaseTable _entity;
		/// <summary>
		/// User-facing table object, created in the constructor and bound to this rowset.
		/// </summary>
		protected C1DataTable _userRowsetObj;

		/// <summary>
		/// Set by Activate; the change context, the timestamp counter and the DataSet are all
		/// reached through it, so most operations need Activate to have run first.
		/// </summary>
		protected RowsetSession _session;
		protected FieldCollection _fields;
		/// <summary>
		/// Created by CreateStorage on the storage-owning rowset, or replaced through SetStorage.
		/// </summary>
		protected DataTableStorage _storage;
		protected RowList _rows;
        /// <summary>
        /// Copied from the session counter by IncrementTimestamp and reset to 0 by Deactivate.
        /// </summary>
        protected long _timestamp;
        /// <summary>
        /// Filled by PreparePrimaryKey in a derived class; null or an empty array both mean the
        /// rowset has no key.
        /// </summary>
        protected FieldBase[] _primaryKeyFields;

		/// <summary>
		/// Rows currently in edit; AcceptChanges and RejectChanges loop over a copy, which keeps
		/// the loop valid if EndEdit or CancelEdit changes this list.
		/// </summary>
		protected ArrayList _rowsEditing = new ArrayList();
		/// <summary>
		/// Record-level and field-level checks; both stay null unless Activate runs with a DataSet
		/// that enforces constraints.
		/// </summary>
		protected ConstraintCheckCollection _recordLevelConstraints;
		protected ConstraintCheckCollection _fieldLevelConstraints;
		/// <summary>
		/// Rows that carry errors; created on the first error by UpdateRowErrors and set back to
		/// null by ClearObjects, so null means no recorded errors.
		/// </summary>
		protected ArrayList _rowErrors;

		/// <summary>
		/// References from this rowset to others; Deactivate commits them, and EndAddNew ends the
		/// add on each referenced row.
		/// </summary>
		protected ArrayList _rowsetReferences = new ArrayList();
		/// <summary>
		/// References owned by other rowsets that point here; AddReferencingRowset ignores
		/// duplicates.
		/// </summary>
		protected ArrayList _referencingRowsets = new ArrayList();
		/// <summary>
		/// AddDependentRowset keeps this list free of duplicates.
		/// </summary>
		protected ArrayList _dependentRowsets = new ArrayList();
		/// <summary>
		/// Created on the first AddProxyRowset call, so it may be null; every reader checks for
		/// null first.
		/// </summary>
		protected ArrayList _proxyRowsets;

		/// <summary>
		/// Created by Activate only for a TableView entity with a nonzero VirtualFetchLimit while
		/// the session has a DataSet.
		/// </summary>
		protected VirtualRowsetCursor _virtualCache;
		/// <summary>
		/// The current row and the row chosen to replace it during a Reset notification;
		/// AfterNotification moves the edit from the first to the second.
		/// </summary>
		protected DataItem _currentRow;
		protected DataItem _newCurrentRow;
		/// <summary>
		/// Set while a Reset notification is in progress, so BeforeNotification can refuse a nested
		/// Reset.
		/// </summary>
		protected bool _inResetNotification;
		/// <summary>
		/// Set by AddNew and cleared by Deactivate.
		/// </summary>
		protected bool _rowsAdded;

        private DateTime       _fillStamp = DateTime.Now;	//Time when the data were last filled

		/// <summary>
		/// Makes BeforeRowsetRejected act only once per reject pass; AfterRowsetRejected clears it.
		/// </summary>
		private bool _beforeRejectPerformed = false;
		/// <summary>
		/// Cached boxed bool for IsVirtualParticipant; null means it has not been computed yet, and
		/// Activate resets it to null.
		/// </summary>
		private object _isVirtualParticipant = null;

		//Association with the rows states history
		private PrimaryKeyTracker _rowStatesHistory;

		//Parent and child relations. Parent relationships make it possible to navigate from
		//child rows to its parents, that reference them.
		//Child relationships make it possible to navigate from the parent rows to all children referencing
		//them
		protected RelationCollection2 _parents = new RelationCollection2();
		protected RelationCollection2 _children = new RelationCollection2();

		//Storage structure definition
		protected ArrayList _storageTypes = new ArrayList();
		/// <summary>
		/// Parallel lists: index i of _storageNames and of _storageTypes together describe storage
		/// column i, and GetNewStorageOrdinal returns that index as the column's ordinal.
		/// </summary>
		protected ArrayList _storageNames = new ArrayList();

		//Pseudo-columns that handle RowNo and LinkTimestamp
		internal static Type RowNoStorageType = typeof(int);
		/// <summary>
		/// GetRowTimestamp casts stored timestamp values to long, which matches this column type.
		/// </summary>
		internal static Type TimestampStorageType = typeof(long);

		//Consruction
		internal InternalRowset(string name, BaseTable entity)
		{
			// Builds the field collection, row list, user table and history tracker; no storage
			// table exists until Activate or SetStorage supplies one.
			_entity = entity;
			_name = name;
			_fields = new FieldCollection(this);
			_rows = new RowList(this);
			_userRowsetObj = new C1DataTable(this);
            _rowStatesHistory = new PrimaryKeyTracker(this);
		}

		//Activation and deactivation and preparation for work (create/bind storage, construct constraints, etc.)
		internal virtual void Activate(RowsetSession session, DataSet dataSet)
		{
			// Clearing the cache makes IsVirtualParticipant recompute from the new session's
			// references on its next call.
			_isVirtualParticipant = null;
			_session = session;
			if (_session != null)
				_session.RegisterRowset(this);

			// With a DataSet present, the user table copies its case sensitivity.
			if (_session.DataSet != null)
				_userRowsetObj.CaseSensitive = _session.DataSet.CaseSensitive;
			_fields.InitializeFields();

            // Both constraint collections are built only when the DataSet enforces constraints;
            // otherwise they keep their previous value, which is null on the first activation.
            if ((_session.DataSet != null) && (_session.DataSet.EnforceConstraints))
            {
                if (_entity.ConstraintsRecordLevel != null)
                {
                    // All constraint infos are added first, and Rebuild runs once afterwards.
                    _recordLevelConstraints = new ConstraintCheckCollection(this, null, false);
                    foreach (ConstraintInfo confInfo in _entity.ConstraintsRecordLevel)
                        _recordLevelConstraints.AddConstraint(confInfo);
                    _recordLevelConstraints.Rebuild();
                }
                if (_entity.ConstraintsFieldLevel != null)
                {
                    _fieldLevelConstraints = new ConstraintCheckCollection(this, null, true);
                    foreach (ConstraintInfo confInfo in _entity.ConstraintsFieldLevel)
                        _fieldLevelConstraints.AddConstraint(confInfo);
                    _fieldLevelConstraints.Rebuild();
                }
            }

			// Only the storage-owning rowset creates a table; a wrapper rowset returns another
			// rowset from StorageRowset and uses that rowset's table.
			if (StorageRowset == this)
				CreateStorage(dataSet);	//I.e.'real' storage is constructed here

			//Handle virtual rowsets
			if (_session.DataSet != null)
			{
				// A VirtualFetchLimit of 0 means the rowset is not virtual, and no cursor is
				// created.
				TableView tv = _entity as TableView;
				if (tv != null && tv.VirtualFetchLimit != 0)
					_virtualCache = new VirtualRowsetCursor(session.DataSet.DiagramSession, this);
			}
		}

		internal void Deactivate()
		{
			// References are committed before the proxies are torn down and before the current-row
			// state is cleared.
			foreach (RowsetReference reference in _rowsetReferences)
				reference.CommitReferences();

			if (_proxyRowsets != null)
			{
				// Iterating a copy keeps the loop valid if Teardown changes _proxyRowsets.
				ArrayList proxies = new ArrayList(_proxyRowsets);
				foreach (IDataRowHost proxy in proxies)
				{
					// Only InternalView proxies are torn down; other hosts are simply dropped by
					// the Clear below.
					InternalView view = proxy as InternalView;
					if (view != null)
						view.Teardown();
				}
				_proxyRowsets.Clear();
			}

			// Resets the current rows, timestamp and add flag, so a later activation starts from a
			// clean state.
			_currentRow = null;
			_newCurrentRow = null;
			_timestamp = 0;
			_rowsAdded = false;

			_rows.ResetSortCache();
		}

        internal virtual void Prepare(bool isClient)
        {
            // The key is prepared before anything below checks it.
            PreparePrimaryKey();

            //Virtual rowsets require a primary key
            if (_virtualCache != null)
            {
                // A virtual rowset with a null or empty key fails with a SchemaException, because
                // the virtual cursor needs a key.
                if (_primaryKeyFields == null || _primaryKeyFields.Length == 0)
                    throw new SchemaException(DataObjectsResources.VirtualPrimaryKeyMessage, _entity.Name, _entity.GetType());
            }

            // On the client side fields are loaded, a writable rowset must have a primary key
            // while a read-only one may have none, and existing constraint checks are reset.
            if (isClient)
            {
                _fields.LoadFields();
                if (_primaryKeyFields == null || _primaryKeyFields.Length == 0)
                    if (!this.ReadOnly)
                        throw new SchemaException(DataObjectsResources.PrimaryKeyRequiredMessage, _entity.Name, _entity.GetType());
                //Constraints enforcing
                if (_recordLevelConstraints != null)
                    _recordLevelConstraints.ResetChecks();
                if (_fieldLevelConstraints != null)
                    _fieldLevelConstraints.ResetChecks();
            }

            // A FetchIndex below 0 leaves the user table's FetchOrder unchanged.
            TableView tv = _entity as TableView;
            if (tv != null && tv.FetchIndex > -1)
                UserRowsetObj.FetchOrder = tv.FetchIndex;
        }


		/// <summary>
		/// AddNew relies on AddRowObj to place the new row object at index RowNumber of Rows,
		/// because it reads the object back from that index right after the call.
		/// </summary>
		internal abstract void PreparePrimaryKey();
		internal abstract DataItem AddRowObj(StorageRow newStorageRow);
		internal abstract void RemoveRowObj(int rowNo);
		/// <summary>
		/// Hook with an empty default; AddNew calls it after defaults are set and the timestamp is
		/// raised, but before edit and ItemAdded notifications.
		/// </summary>
		internal virtual void AfterAddNew(int rowNo)
		{
		}

		internal virtual void SetDefaultValues(int rowNo)
		{
			// Defaults that are null or DBNull are skipped, so those fields keep what the new
			// storage row holds; other defaults are written through SetRawValue.
			DataItem row = (DataItem)Rows[rowNo];
			foreach (FieldBase fld in _fields)
			{
				object val = fld.EntityField.DefaultValue;
				if (val != null && val != Convert.DBNull)
					fld.SetRawValue(row, val);
			}
		}

		//Actually the row is stored in the storage table here for the very first time
		internal virtual void EndAddNew(int rowNo)
		{
			// Validation and parent checks come before any change, so a failing check leaves the
			// row detached and still in add-new state.
			DataItem row = (DataItem)Rows[rowNo];

			// The check is by position: field i is compared with row[i]; a non-nullable field that
			// is null or empty aborts the add with an exception.
			for (int fraNo = 0; fraNo < _fields.Count; fraNo++)
			{
				FieldBase fra = _fields[fraNo];
				//Check for required fields
				if (!fra.AllowsDbNull && ValueConverter.IsNullOrEmpty(row[fraNo]))
					throw new InvalidDataOperationException(
						string.Format(CultureInfo.CurrentUICulture, DataObjectsResources.FieldNullOrEmptyFormat, fra.FieldName),
						row.Rowset.UserRowsetObj, fra.DataFieldObject, row.UserRow
						);
			}

			//Handle child links referencing this row: no children can be added
			//until the parent row is submitted to the dataset
			if (row.ChildLinks != null)
				foreach (ProxyChangeEntry detailReference in row.ChildLinks)
				{
					// A child link whose parent row is still detached blocks the add, because that
					// parent has not been submitted yet.
					DataItem parentRow = detailReference.ProxyRowset.ParentRow;
					if (parentRow != null && parentRow.IsDetached)
						throw new InvalidDataOperationException(DataObjectsResources.AddChildrenToNewParentMessage, _userRowsetObj);
				}

			//Commit AddNew for referenced rowsets
			foreach (RowsetReference rowsetRef in _rowsetReferences)
			{
				// GetReferencedRowIndex returns -1 when this row has no referenced row; otherwise
				// the referenced rowset ends its own add first, and that call recurses through its
				// references in turn.
				int masterRowNo = rowsetRef.GetReferencedRowIndex(rowNo);
				if (masterRowNo != -1)
					rowsetRef.ReferencedRowset.EndAddNew(masterRowNo);
			}

			// Only a detached storage row is attached. Whether it had a Proposed version (an edit
			// in progress) is read before Add, and BeginEdit is called afterwards when it did, so
			// the row leaves this step in edit again.
			if (row.StorageRow.RowState == DataRowState.Detached)
			{
				bool hasVersion = row.StorageRow.HasVersion( DataRowVersion.Proposed);
				//Attach the storage row to the table
				_storage.Rows.Add(row.StorageRow);
				if (hasVersion)
					row.StorageRow.BeginEdit();
			}

			// Clears the add-new state and views, then reports the row to the history tracker
			// through RowAdded.
			row.ResetAddNew();
			row.ResetViews();
			RowAdded(row);
		}

		internal virtual void DeleteRow(InternalRowset source, int rowNo, bool finalRemove, bool finalWithFixup)
		{
			// A frame is pushed on the current change context, if there is one, for the whole
			// delete, and popped in finally even when RowCanBeDeleted or RemoveRow throws.
			ChangeContext curOperation = _session.GetCurrentSession();
			if (curOperation != null)
				curOperation.PushFrame(this);
			try
			{
				// Runs before removal, so virtual participants can snapshot key values while the
				// row still exists.
				RowCanBeDeleted((DataItem)Rows[rowNo]);
				RemoveRow(source, rowNo, finalRemove, finalWithFixup);
			}
			finally
			{
				if (curOperation != null)
					curOperation.PopFrame();
			}
		}

		/// <summary>
		/// Keeps the row object's RowNo and its storage row's RowNumber equal.
		/// </summary>
		internal virtual void SetRowNo(int rowNo, int newRowNo)
		{
			DataItem row = (DataItem)Rows[rowNo];
			row.RowNo = newRowNo;
			row.StorageRow.RowNumber = newRowNo;
		}

		//Returns the row number in the referenced rowset that matches the given row of this rowset,
		//or -1 if the rowset is not referenced
		internal virtual int GetReferencedRow(InternalRowset referencedRowset, int rowNo)
		{
			// The base rowset refers only to itself; any other rowset gives -1.
			if (referencedRowset == this) 
				return rowNo;
			return -1;
		}

		//Clear the storage table
		internal virtual void Clear()
		{
			// Row objects are dropped before the storage table is cleared.
			ClearObjects();
			_storage.Clear();
		}

		internal virtual int FindByPrimaryKey(object[] keyValue)
		{
			// The base implementation never finds a row.
			return -1;
		}

		internal virtual void ExpandActionItem(ChangeAction item)
		{
			// Row actions use their row and that row's rowset, and other actions use this rowset
			// with no row; field actions pass their field number and others pass -1. Three
			// children are then created in fixed order: BeforeChange, Change, AfterChange.
			RowAction levelItem = item as RowAction;
			FieldAction levelItem2 = item as FieldAction;
			DataItem parentRow = levelItem == null ? null : levelItem.DataRow;
			InternalRowset parentRowset = parentRow == null ? this : parentRow.Rowset;
			int parentRowNo = levelItem2 == null ? -1 : levelItem2.FieldNumber;
			item.CreateChild(parentRowset, parentRow, parentRowNo, ParameterDirection.BeforeChange, true, false);
			item.CreateChild(parentRowset, parentRow, parentRowNo, ParameterDirection.Change, true, false);
			item.CreateChild(parentRowset, parentRow, parentRowNo, ParameterDirection.AfterChange, true, false);
		}

		internal StorageRow GetStorageRow(int rowNo)
		{
			// The row number indexes the row list, not the storage table; the two orders can
			// differ.
			DataItem row = (DataItem)_rows[rowNo];
			return row.StorageRow;
		}

		//Add row to the dataset. The row should be properly initialized with all required data
		internal DataItem AddRow(object[] values)
		{
			// Accepts the new row, so it enters the storage table as unchanged rather than added.
			return AddRow(values, true);
		}

		//Nearly the same function as above, but permits to avoid the 'acceptChanges' state setting
		internal DataItem AddRow(object[] values, bool acceptChanges)
		{
			// Rows.Add with a value array appends to the storage table at once. The row object
			// goes at the end of the row list: with 5 rows, RowNumber and BackupRowNo become 5,
			// and ProposedRowNo is the index of the row just appended.
			StorageRow newRow = (StorageRow)_storage.Rows.Add(values);
			if (acceptChanges)
				newRow.AcceptChanges();	//If this operation is omitted than row will be considered 'added'
            newRow.RowNumber = _rows.Count;
			newRow.BackupRowNo = newRow.RowNumber;
			newRow.ProposedRowNo = _storage.Rows.Count - 1;	//Place the new row to the end of storage table
			return AddRowObj(newRow);
		}

		//Inner add operation
		internal DataItem AddNew()
		{
			// Fails with DisabledOperationException when the entity forbids adding.
			if (!this.AllowAddNew)
				throw new DisabledOperationException(_userRowsetObj, OperationEnum.AddNew);

			// Every referencing source commits its leaving row before the new row exists.
			foreach (BaseDataTableSource dataTableSource in _userRowsetObj.ReferencingSources)
                dataTableSource.CommitLeavingRow();

			//Make new row in the _storage datatable
			StorageRow newStorageRow = (StorageRow)_storage.NewRow();

            // NewRow gives a detached row that is not yet in the table (EndAddNew attaches it).
            // Its RowNumber is the current row count and its ProposedRowNo is the index it will
            // take when appended: with 3 rows in both lists, both values are 3.
            newStorageRow.RowNumber = this.Rows.Count;

			newStorageRow.BackupRowNo = newStorageRow.RowNumber;
			newStorageRow.ProposedRowNo = _storage.Rows.Count;

			//Prepare the referencing rowsets for the new row
			foreach (RowsetReference rowsetRef in _rowsetReferences)
				rowsetRef.ApplyFilter(newStorageRow);

			//Create the user object in the rowset
			AddRowObj(newStorageRow);

			//Set some service properties
			DataItem user = (DataItem)Rows[newStorageRow.RowNumber];
			// Marks the row as not yet submitted; EndAddNew of child rows checks this flag on
			// their parents.
			user.IsDetached = true;
			SetDefaultValues(user.RowNo);
			IncrementTimestamp();

			AfterAddNew(user.RowNo);

			//Notify application
			user.PropagateBeginEdit();
			user.AutoEndAddNewIfEmpty();
			// Set only after defaults, the AfterAddNew hook and edit setup have run; the ItemAdded
			// notification is queued on the change context when one is active.
			_rowsAdded = true;
			FireChangeNotification(ListChangedType.ItemAdded, user.RowNo, LoadState.None, null, null, null, null);

			return user;
		}

		internal DataItem AddNewRow()
		{
			// Runs AddNew through a RowsetAction across all phases and returns the action's row;
			// DoAddNewRow below is the direct path.
			RowsetAction progress = new RowsetAction(this, ParameterDirection.AllPhases);
			progress.ExecuteStage(false, ConnectionMode.Immediate);
			return progress.DataRow;
		}

		//Adds a new row and returns it
		internal DataItem DoAddNewRow()
		{
			AddNew();
			// Assumes AddNew appended the row at the end, so it sits at Count - 1.
			int newRowNo = _rows.Count - 1;
			return (DataItem)_rows[newRowNo];
		}

		internal void RemoveRow(int rowNo)
		{
			RemoveRow(this, rowNo, true, false);
		}

		internal void RemoveRow(InternalRowset source, int rowNo, bool finalRemove, bool finalWithFixUp)
		{
			// With finalRemove the storage row is physically removed; otherwise DataRow.Delete
			// marks it deleted, which for an added row removes it from the table.
			DataItem user = (DataItem)_rows[rowNo];
			ChangeContext curOperation = _session.GetCurrentSession();
			bool storageRowMoved = false;

			//Remove the row from storage
			if (finalRemove)
			{
				//Do the row removal only if it exists in the collection on the position it's expected to exist
                int storageRowNo = _storage.Rows.IndexOf(user.StorageRow);
                // IndexOf gives -1 when the storage row is no longer in the table; then nothing is
                // removed and referencing rowsets are not fixed up, though the row object is still
                // removed below.
                if (storageRowNo >= 0)
				{
					// A frame is pushed only with finalWithFixUp, and MergeFrame merges it into
					// the source rowset's frame in finally.
					if (finalWithFixUp && curOperation != null)
						curOperation.PushFrame(this);
					try
					{
						_storage.Rows.RemoveAt(storageRowNo);
						// Storage rows after the removed one move down by one, so their
						// ProposedRowNo values are renumbered from the removed index onward.
						RefreshStorageRowNos(storageRowNo);
					}
					finally
					{
						if (finalWithFixUp && curOperation != null)
							curOperation.MergeFrame(source);
					}
				}
				else
					storageRowMoved = true;	//Set the flag to NOT update the referencing rowsets
			}
			else
			{
				if (curOperation != null)
					curOperation.PushFrame(this);
				try
				{
					user.StorageRow.Delete();
				}
				finally
				{
					if (curOperation != null)
						curOperation.MergeFrame(source);
				}
			}

			//Fixup all referencing rowsets
			ArrayList xai = new ArrayList();
			// Fixers are created and told of the deletion while row numbers are still the old
			// ones, and finished only after the row object is gone and rows are renumbered.
			if (!storageRowMoved)
				for (int j = 0; j < _referencingRowsets.Count; j++)
				{
					RowNumberBinding rsi = _referencingRowsets[j] as RowNumberBinding;
					if (rsi != null)
					{
						ReferenceFixer ai = new ReferenceFixer(rsi, source);
						xai.Add(ai);
						ai.DeleteChildRow(rowNo);
					}
				}

			//Remove our own correlated row
			RemoveRowObj(rowNo);

			//Fixup row numbers
			for (int i = rowNo; i < _rows.Count; i++)
			{
				// After RemoveRowObj, each later row sits one index lower, so its number drops by
				// one. For example, removing row 1 of 4 leaves old rows 2 and 3 at indexes 1 and
				// 2, and their RowNo values become 1 and 2.
				DataItem row = (DataItem)_rows[i];
				SetRowNo(i, row.RowNo - 1);
			}

			for (int j = 0; j < xai.Count; j++)
				((ReferenceFixer)xai[j]).Finish();
		}

		//Refresh the rowset data
		internal void Refresh()
		{
			// Refresh is carried out as a ListChangedAction over all phases.
			ChangeAction progress = new ListChangedAction(this, ParameterDirection.AllPhases);
			progress.Execute();
		}

		internal void AcceptChanges(bool withReferences)
		{
			// History is accepted first. Only the storage owner ends pending edits, accepts the
			// table and renumbers ProposedRowNo from 0, because DataTable.AcceptChanges drops
			// deleted rows and shifts the rest.
			RowsetAccepted();
			if (StorageRowset == this)
			{
				ArrayList editing = new ArrayList(_rowsEditing);
				foreach (DataItem i in editing)
					((IEditableObject)i).EndEdit();

				_storage.AcceptChanges();
				RefreshStorageRowNos(0);
			}

			// Owners of required bindings accept with withReferences false, so this step goes down
			// only one level.
			if (withReferences)
			{
				foreach (RowsetReference basei in _referencingRowsets)
				{
					RequiredRowNumberBinding rsi = basei as RequiredRowNumberBinding;
					if (rsi != null)
						rsi.OwnerRowset.AcceptChanges(false);
				}
			}
		}

		internal void RejectChanges(bool withReferences)
		{
			// Does nothing unless this rowset owns storage. With references, Before hooks run on
			// this rowset and the referencing owners, then the storage table is rejected, the
			// owners reject recursively, After hooks run, and row objects are rebuilt.
			if (StorageRowset == this)
			{
				IncrementTimestamp();
				ArrayList editing = new ArrayList(_rowsEditing);
				foreach (DataItem user in editing)
					((IEditableObject)user).CancelEdit();

				//Prepare
				if (withReferences)
				{
	                BeforeRowsetRejected();
	                foreach (RowsetReference rsRef in _referencingRowsets)
					{
						RequiredRowNumberBinding rsi = rsRef as RequiredRowNumberBinding;
						if (rsi != null)
							rsi.OwnerRowset.BeforeRowsetRejected();
					}
				}

				// DataTable.RejectChanges removes added rows and restores the others; without
				// references the row objects are not rebuilt here.
				_storage.RejectChanges();
				if (withReferences)
				{
					foreach (RowsetReference rsRef in _referencingRowsets)
					{
						RequiredRowNumberBinding rsi = rsRef as RequiredRowNumberBinding;
						if (rsi != null)
							rsi.OwnerRowset.RejectChanges(true);
					}

					foreach (RowsetReference rsRef in _referencingRowsets)
					{
						RequiredRowNumberBinding rsi = rsRef as RequiredRowNumberBinding;
						if (rsi != null)
							rsi.OwnerRowset.AfterRowsetRejected();
					}

					AfterRowsetRejected();

					//Restore from the storage rowset
					ClearObjects();
					// Rebuilds row objects from the restored storage, leaving deleted rows out.
					RestoreObjectsFromStorage(false);
				}
			}
		}

		internal void ClearObjects()
		{
			// The error list is emptied and then dropped, so RowErrors reads null afterwards.
			_rowsEditing.Clear();
			if (_rowErrors != null)
				_rowErrors.Clear();
			_rows.Clear();
			_rowErrors = null;
		}

		internal void RestoreObjectsFromStorage(bool includeDeletedRows)
		{
			// Only the storage owner rebuilds. Every storage row gets ProposedRowNo equal to its
			// table index, but only kept rows get consecutive RowNumbers: rows [unchanged,
			// deleted, added] get ProposedRowNo 0, 1, 2 and RowNumber 0, none, 1.
			if (StorageRowset != this)
				return;

			UpdateRowErrors(null, true);
			int user = 0;
			for (int i = 0; i < _storage.Rows.Count; i++)
			{
				StorageRow storageRow = (StorageRow)_storage.Rows[i];
				storageRow.ProposedRowNo = i;	//row number
				if (includeDeletedRows || storageRow.RowState != DataRowState.Deleted)
				{
				    storageRow.RowNumber = user++;
					storageRow.BackupRowNo = storageRow.RowNumber;
					DataItem userRow = AddRowObj(storageRow);
					// Registers the rebuilt row again if its storage row or fields carry errors.
					UpdateRowErrors(userRow, false);
				}
			}
		}

		internal void SetStorage(DataSet storageDataSet)
		{
			// Finds the table with the current storage table's name in the given DataSet, so
			// _storage must already be set; the found table is then bound to the storage owner.
			_storage = (DataTableStorage)storageDataSet.Tables[_storage.TableName];
			_storage.Rowset = StorageRowset;
		}

		internal void SetStorage(DataTableStorage storageTable)
		{
			// Replaces the table without binding it to a rowset, unlike the DataSet overload.
			_storage = storageTable;
		}

		internal object[] GetPrimaryKeyValue(int rowNo)
		{
			return GetPrimaryKeyValue(rowNo, DataRowVersionEnum.Default);
		}

		internal object[] GetPrimaryKeyValue(int rowNo, DataRowVersionEnum version)
		{
			// Returns null when no key fields were prepared; otherwise one value per key field, in
			// key order.
			FieldBase[] flds = PrimaryKey;
			if (flds == null)
				return null;

			// Any version other than Default sets GetValueAt's second argument to true.
			bool getById = version != DataRowVersionEnum.Default;
			object[] pkValues = new object[flds.Length];
			for (int i = 0; i < flds.Length; i++)
				pkValues[i] = flds[i].GetValueAt(rowNo, getById, version, true, true);
			return pkValues;
		}

		internal void FireChangeNotification(ListChangedType changeType, int rowNo, LoadState dependents, InternalRowset sourceRowset, DataItem sourceRow, FieldBase sourceField, RowsetReference sourceRef)
		{
			FireChangeNotification(changeType, rowNo, dependents, sourceRowset, sourceRow, sourceField, sourceRef, true);
		}

		internal void FireChangeNotification(ListChangedType changeType, int rowNo, LoadState dependents, InternalRowset sourceRowset, DataItem sourceRow, FieldBase sourceField, RowsetReference sourceRef, bool defer)
		{
			// With defer set and an active change context, the notification is queued on the
			// context's current level and nothing is raised now; rowNo -1 queues it with no row.
			// Otherwise the row list raises it at once.
			if (defer)
			{
				ChangeContext curOperation = _session.GetCurrentSession();
				if (curOperation != null)
				{
					curOperation.CurrentLevel.AddChange(new ChangeNotification(this, rowNo == -1 ? null : (DataItem)_rows[rowNo], dependents, changeType, sourceRowset, sourceRow, sourceField, sourceRef));
					return;
				}
			}
			Rows.NotifyListChanged(dependents, changeType, rowNo);
		}

		internal bool BeforeNotification(ListChangedEventArgs args)
		{
			// Only Reset is filtered: a Reset that arrives while another is in progress returns
			// false, and a new Reset clears _newCurrentRow, so AfterNotification acts only on a
			// row chosen during this reset.
			if (args.ListChangedType != ListChangedType.Reset)
				return true;

			if (_inResetNotification)
				return false;

			_newCurrentRow = null;
			_inResetNotification = true;
			return true;
		}

		internal void AfterNotification()
		{
			// State is read and cleared before any edit call, so BeginEdit or EndEdit called below
			// sees no reset in progress.
			DataItem newCurrentRow = _newCurrentRow;
			bool inResetNotification = _inResetNotification;
			_newCurrentRow = null;
			_inResetNotification = false;

			// The edit moves only when the new row is unsuppressed and differs from the current
			// row by storage row; a missing or suppressed current row gets no EndEdit.
			if (inResetNotification && newCurrentRow != null && !newCurrentRow.IsSuppressed)
			{
				if (_currentRow == null || _currentRow.IsSuppressed || newCurrentRow.StorageRow != _currentRow.StorageRow)
				{
					if (_currentRow != null && !_currentRow.IsSuppressed)
						((IEditableObject)_currentRow).EndEdit();
					((IEditableObject)newCurrentRow).BeginEdit();
				}
			}
		}

		internal void OnPreAddNew()
		{
			// Lets the user table notify its sources before a row is added.
			_userRowsetObj.NotifyTableSources();
		}

		bool IListSource.ContainsListCollection
		{
			get	{return false;}
		}

		IList IListSource.GetList()
		{
			return _rows;
		}

		//Referencing rowsets are rowsets that have columns pointing to this one
		internal void AddReferencingRowset(RowsetReference rowsetRef)
		{
			// Duplicate entries are ignored.
			if (_referencingRowsets.IndexOf(rowsetRef) < 0)
				_referencingRowsets.Add(rowsetRef);
		}

		internal void AddDependentRowset(InternalRowset rowset)
		{
			if (_dependentRowsets.IndexOf(rowset) < 0)
				_dependentRowsets.Add(rowset);
		}

		internal void AddRelation(Relation2 relation)
		{
			// A relation whose parent and child are both this rowset is added to both collections.
			if (relation.Parent == this)
				_children.AddRelation(relation);
			if (relation.Child == this)
				_parents.AddRelation(relation);
		}

		internal Relation2 GetParentRelation(string relationName)
		{
			// An empty name picks the first parent relation; an unknown name, or no relations at
			// all, gives null.
			int pfi = relationName.Length == 0 ? 0 : _parents.IndexOfRelation(relationName);
			if (pfi < 0 || pfi >= _parents.Count)
				return null;

			return _parents[pfi];
		}

		internal InternalRowset GetParentRowset(string relationName)
		{
			// When no parent relation matches, a child relation with that name is tried, and its
			// child rowset is returned instead.
			int pfi = relationName.Length == 0 ? 0 : _parents.IndexOfRelation(relationName);
			if (pfi != -1 && pfi < _parents.Count)
				return _parents[pfi].Parent;

			int cfi = _children.IndexOfRelation(relationName);
			if (cfi != -1)
				return _children[cfi].Child;

			return null;
		}

		internal InternalRowset GetChildRowset(string relationName)
		{
			// Mirrors GetParentRowset: child relations first, then a parent relation with that
			// name gives its parent rowset.
			int cfi = relationName.Length == 0 ? 0 : _children.IndexOfRelation(relationName);
			if (cfi != -1 && cfi < _children.Count)
				return _children[cfi].Child;

			int pfi = _parents.IndexOfRelation(relationName);
			if (pfi != -1)
				return _parents[pfi].Parent;

			return null;
		}

		//Get parent row no matching the specified relation and child row
		internal int GetParentRow(string relationName, int rowNo)
		{
			// Returns -1 when nothing matches; through a child relation, the first related index
			// is taken.
			int pfi = relationName.Length == 0 ? 0 : _parents.IndexOfRelation(relationName);
			if (pfi != -1 && pfi < _parents.Count)
				return _parents[pfi].GetParentIndex(rowNo);

			//Special case: may be it's a reverse child relation rather than parent
			int cfi = _children.IndexOfRelation(relationName);
			if (cfi != -1)
			{
				int[] ret = _children[cfi].GetRelatedIndexes(rowNo);
				if (ret != null && ret.Length > 0)
					return ret[0];
			}

			return -1;
		}

		//Get child row numbers for this relation
		internal int[] GetChildRows(string relationName, int rowNo)
		{
			// When neither collection matches the name, an empty array is returned.
			int cfi = relationName.Length == 0 ? 0 : _children.IndexOfRelation(relationName);
			if (cfi != -1 && cfi < _children.Count)
				return _children[cfi].GetRelatedIndexes(rowNo);

			//Special case: may be that's a reverse parent relation rather than child
			int pfi = _parents.IndexOfRelation(relationName);
			if (pfi != -1)
				return _parents[pfi].GetChildIndexes(rowNo);

			return new int[]{};
		}

		internal void IncrementTimestamp()
		{
			// The counter belongs to the session, so rowsets of one session draw their timestamps
			// from one sequence.
			_session.IncrementTimestamp();
			_timestamp = _session.Timestamp;
		}

		//We use pseudocolumn to proper handle the timestamp
		internal long GetRowTimestamp(int rowNo, int ordinal)
		{
			// DBNull gives -2; any other stored value must be a boxed long.
			object val = GetStorageRow(rowNo)[ordinal];
			if (DBNull.Value == val)
				return -2L;
			return (long)val;
		}

		//Registers a new pseudo column in the storage structure and returns its ordinal
		internal int GetNewStorageOrdinal(string name, Type type)
		{
			//Child rowset handles the storage 'architecture'
			if (StorageRowset != this)
				return StorageRowset.GetNewStorageOrdinal(name, type);

			// The ordinal is the new entry's index, so the first registration returns 0, the next
			// 1, and so on.
			_storageNames.Add(name);
			_storageTypes.Add(type);
			return _storageTypes.Count - 1;
		}

		//Give a type automatically create a name
		internal int GetNewStorageOrdinal(Type type)
		{
			if (StorageRowset != this)
				return StorageRowset.GetNewStorageOrdinal(type);

			//storageRowset figures out the name and the position
			int newCount = _storageTypes.Count;
			return GetNewStorageOrdinal(RefColumnName + newCount.ToString(CultureInfo.InvariantCulture), type);
		}

		//Create storage. Also guarantees that the physical datatable storing our rows will
		//not get the same name as any other table in the dataset.
		internal void CreateStorage(DataSet dataSet)
		{
			//Make storage column names unique
			for (int i = 0; i < _storageNames.Count; i++)
			{
				// Each name is compared in invariant upper case with every earlier name. On a
				// clash it becomes the original name plus an underscore and a counter starting at
				// 0, and the check repeats: for Id and ID, the second becomes ID_0, or ID_1 if
				// ID_0 is taken.
				string orgName = (string)_storageNames[i];
				int newInd = 0;
				while (true)	//allow loop
				{
					string name = ((string)_storageNames[i]).ToUpper(CultureInfo.InvariantCulture);
					bool retry = false;
					for (int j = 0; j < i; j++)
					{
						if (name == ((string)_storageNames[j]).ToUpper(CultureInfo.InvariantCulture))
						{
							_storageNames[i] = orgName + "_" + newInd.ToString(CultureInfo.InvariantCulture); 
							retry = true;
							break;
						}
					}
					if (!retry)
						break;
					newInd++;
				}
			}

			//Fixup the table name now
			string name1 = _name;
			// Table names are tried in order: the rowset name, then name_1, name_2, and so on,
			// until the DataSet has no table with that name.
			int newInd1 = 1;
			while (dataSet.Tables.IndexOf(name1) != -1)
			{
				name1 = _name + "_" + newInd1.ToString(CultureInfo.InvariantCulture);
				newInd1++;
			}

			//Prepare storage with appropriate fields and types
			_storage = new DataTableStorage(name1, this);
			for (int i = 0; i < _storageTypes.Count; i++)
				_storage.Columns.Add(
					(string)_storageNames[i],
					(Type)_storageTypes[i]);

			// Only StorageField fields set Unique and auto-increment on their column, found by
			// StorageOrdinal; auto-increment applies for Client or ClientAndServer.
			foreach (FieldBase fra in _fields)
			{
				StorageField lfr = fra as StorageField;
				if (lfr == null)
					continue;

				DataColumn storageColumn = _storage.Columns[lfr.StorageOrdinal];
				storageColumn.Unique = lfr.IsUnique;
				AutoIncrementEnum autoty = lfr.EntityField.AutoIncrement;
				if (autoty == AutoIncrementEnum.Client || autoty == AutoIncrementEnum.ClientAndServer)
				{
					storageColumn.AutoIncrement = true;
					storageColumn.AutoIncrementSeed = lfr.EntityField.AutoIncrementSeed;
					storageColumn.AutoIncrementStep = lfr.EntityField.AutoIncrementStep;
				}
			}

			//Add the table to the dataset
			dataSet.Tables.Add(_storage);
			// An unnamed rowset takes the name its table has after being added to the DataSet.
			if (_name.Length == 0)
				_name = _storage.TableName;
		}

		internal void AddProxyRowset(IDataRowHost proxyRowset)
		{
			// The list is created on first use, and a proxy is added only once.
			if (_proxyRowsets == null)
				_proxyRowsets = new ArrayList();
			if (_proxyRowsets.IndexOf(proxyRowset) == -1)
				_proxyRowsets.Add(proxyRowset);
		}

		internal void RemoveProxyRowset(IDataRowHost proxyRowset)
		{
			if (_proxyRowsets == null)
				return;
			// Removing from a missing list or removing an absent proxy does nothing.
			int index = _proxyRowsets.IndexOf(proxyRowset);
			if (index != -1)
				_proxyRowsets.RemoveAt(index);
		}

		internal void GetFullRowsetName(out string diagramName, out string entityName)
		{
			// Both outputs start empty. A Table fills only the entity name, a TableView also fills
			// its diagram's name when it has one, and any other entity leaves both empty.
			diagramName = "";
			entityName = "";
			if (_entity is Table)
			{
				entityName = ((Table)_entity).Name;
				return;
			}

			if (_entity is TableView)
			{
				TableView view = (TableView)_entity;
				Diagram diagram = view.Diagram;
				if (diagram != null)
					diagramName = diagram.Name;
				entityName = view.Name;
			}
		}

		internal void UpdateRowErrors(DataItem row, bool clearErrors)
		{
			// A null row drops the whole error list.
			if (row == null)
			{
				_rowErrors = null;
				return;
			}

			string rowError = row.StorageRow.RowError;
			ArrayList collectionError = row.FieldErrors;
			// A row is removed when clearErrors is set or it has neither row error text nor field
			// errors; otherwise it is added once, creating the list on first use.
			if (clearErrors || ((rowError == null || rowError.Length == 0) && (collectionError == null || collectionError.Count == 0)))
			{
				if (_rowErrors != null)
				{
					int index = _rowErrors.IndexOf(row);
					if (index != -1)
						_rowErrors.RemoveAt(index);
				}
			}
			else
			{
				if (_rowErrors == null)
					_rowErrors = new ArrayList();
				if (_rowErrors.IndexOf(row) == -1)
					_rowErrors.Add(row);
			}
		}

		internal bool InvalidateLinkedRowNo()
		{
			// Every reference is asked, with no early exit, and the result is whether any of them
			// reported a reference.
			bool found = false;
			foreach (RowsetReference rsRef in _rowsetReferences)
			{
				if (rsRef.HasAnyReference())
					found = true;
			}
			return found;
		}

		internal void RefreshRowNoPointers()
		{
			// Each reference gets NotifyRowRemoved with -1.
			foreach (RowsetReference rsRef in _rowsetReferences)
				rsRef.NotifyRowRemoved(-1);
		}

		//Get all indirect reference accessors - recursively
		internal void GetIndirectReferences(ArrayList refs, bool requiredOnly)
		{
			// Depth first: RowNumberBinding references are collected (only required ones when
			// requiredOnly is set), and every referenced rowset is searched, whatever the
			// reference type; duplicates are not filtered.
			foreach (RowsetReference rsRef in _rowsetReferences)
			{
				if (rsRef is RowNumberBinding)
				{
					if (!requiredOnly || rsRef.Required)
						refs.Add(rsRef);
				}
				rsRef.ReferencedRowset.GetIndirectReferences(refs, requiredOnly);
			}
		}

		internal IList GetDirectReferences()
		{
			// Returns null, not an empty list, when no RowsetReference2 exists.
			IList refs = null;
			foreach (RowsetReference rsRef in _rowsetReferences)
			{
				if (rsRef is RowsetReference2)
				{
					if (refs == null)
						refs = new ArrayList();
					refs.Add(rsRef);
				}
			}
			return refs;
		}

		//Access to the internal rows states history object
		internal PrimaryKeyTracker RowStatesHistory
		{
			get
			{
				return _rowStatesHistory;
			}
		}


		//Notifications raised by rowset rows processing, used to track the row changes over history
		protected internal virtual void RowAdded(DataItem row)
		{
			// Tracks only for a virtual participant with a non-empty primary key.
			if (IsVirtualParticipant() && (PrimaryKey != null) && (PrimaryKey.Length > 0))
				_rowStatesHistory.TrackInsert(row);
		}

		protected internal virtual void RowCanBeDeleted(DataItem row)
		{
			// Skipped for non-participants. For a live row, key values and the full item array are
			// saved; then every referencing row is visited recursively, so the whole chain is
			// saved before removal.
			if (!IsVirtualParticipant() || row == null)
				return;
			
            // Deleted and detached rows keep their previous snapshot.
            if ((row.StorageRow != null) && (row.StorageRow.RowState != DataRowState.Deleted) && (row.StorageRow.RowState != DataRowState.Detached))
			{
				row.OriginalValues = GetPrimaryKeyValue(row.RowNo);
				row.ProposedValues = row.StorageRow.ItemArray;
			}

			//Get and process referencing rows.
			foreach (RowsetReference rsRef in ReferencingRowsets)
			{
				// CollectReferencedRows fills the list with row numbers in the owner rowset that
				// refer to this row.
				ArrayList refRows = new ArrayList();
				rsRef.CollectReferencedRows(refRows, row.RowNo);

				foreach (int rowNo in refRows)
				{
					DataItem refRow = (DataItem)rsRef.OwnerRowset.Rows[rowNo];
					rsRef.OwnerRowset.RowCanBeDeleted(refRow);
				}
			}
		}

		/// <summary>
		/// The delete, edit, accept and reject hooks track only for a virtual participant with a
		/// non-empty key; RowsetAccepted below checks only participation.
		/// </summary>
		protected internal virtual void RowDeleted(DataItem row)
		{
			if (IsVirtualParticipant() && (PrimaryKey != null) && (PrimaryKey.Length > 0))
				_rowStatesHistory.TrackDelete(row);
		}

		protected internal virtual void RowEdited(DataItem row)
		{
			if (IsVirtualParticipant() && (PrimaryKey != null) && (PrimaryKey.Length > 0))
				_rowStatesHistory.TrackModify(row);
		}

		protected internal virtual void RowAccepted(DataItem row)
		{
			if (IsVirtualParticipant() && (PrimaryKey != null) && (PrimaryKey.Length > 0))
				_rowStatesHistory.TrackAccept(row);
		}

		protected internal virtual void RowRejected(DataItem row)
		{
			if (IsVirtualParticipant() && (PrimaryKey != null) && (PrimaryKey.Length > 0))
				_rowStatesHistory.TrackReject(row);
		}

		protected internal virtual void RowsetAccepted()
		{
			if (IsVirtualParticipant())
				_rowStatesHistory.AcceptChanges();
		}

		internal bool BeforeRejectPerformed
		{
			get
			{
				return _beforeRejectPerformed;
			}
		}

		protected internal virtual void BeforeRowsetRejected()
		{
			// RejectChanges calls this on itself and on referencing owners, and their recursive
			// rejects call it again; the flag makes repeats do nothing until AfterRowsetRejected.
			if (!_beforeRejectPerformed)
			{
				_beforeRejectPerformed = true;
				if (IsVirtualParticipant())
					_rowStatesHistory.RejectChanges();
			}
		}

		protected internal virtual void AfterRowsetRejected()
		{
			_beforeRejectPerformed = false;
		}

		//Return true if any of the referencing rowsets is virtual
		internal bool HasVirtualReferencing()
		{
			// Stops at the first virtual reference.
			foreach (RowsetReference rsRef in ReferencingRowsets)
				if (RowNumberBinding.IsVirtual(rsRef))
					return true;
			return false;
		}

		//Return true if this rowset is virtual OR if it is referenced by a virtual rowset
		internal bool IsVirtualParticipant()
		{
			// Computed once from the entity's VirtualFetchLimit or from virtual referencing
			// rowsets, then cached until the next Activate; references added later are not seen
			// until then.
			if (_isVirtualParticipant == null)
			{
				TableView tv = _entity as TableView;
				bool res = tv != null && tv.VirtualFetchLimit != 0;

				if (!res)
					res = HasVirtualReferencing();

				_isVirtualParticipant = res;
			}

			return (bool)_isVirtualParticipant;
		}

		//Refresh the storage row order from the given row on
		internal void RefreshStorageRowNos(int fromRow)
		{
			// Does nothing for a wrapper rowset, since it does not own the table.
			if (StorageRowset == this)
			{
				DataTableStorage storage = Storage;
				for (int i = fromRow; i < storage.Rows.Count; i++)
				{
					StorageRow storageRow = (StorageRow)storage.Rows[i];
					storageRow.ProposedRowNo = i;
				}
			}
		}

		internal string Name         { get {return _name;} }
		internal BaseTable SchemaEntity
				  { get {return _entity;} }

		internal RowsetSession Session  { get {return _session;} }

		//Storage DataTable containing actual data. The table does not contain the rows in their
		//final order, so rows should be accessed through the Rows collection
		internal DataTableStorage Storage     { get {return _storage;} }

		internal FieldBase[] PrimaryKey
						{ get {return _primaryKeyFields;}}

		//Collection of rows. The rows are addressed with the RowNo
		internal RowList Rows   { get {return _rows;} } 

		/// <summary>
		/// Exposes the storage table as a plain DataTable through the interface.
		/// </summary>
		DataTable C1.Data.InternalImpl.IInternalRowset.Storage {
			get {
				return Storage;
			}
		}

		C1.Data.InternalImpl.IInternalRowset C1.Data.InternalImpl.IInternalRowset.StorageRowset {
			get {
				return StorageRowset;
			}
		}

		//Internal rowset that responsible for physical storage. Most of the time it's the
		//same as InternalRowset, but sometimes the internal rowset may be only reference, ie
		//wrapper of the real rowset
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract InternalRowset StorageRowset {get;}

		//Format of the fields, contained in storage table
		internal FieldCollection Fields { get {return _fields;} }

		internal VirtualRowsetCursor VirtualCache
							{ get {return _virtualCache;} }

		//Timestamp of the last record modify operation
		internal long Timestamp
						{ get {return _timestamp;} set{_timestamp = value;} }

		internal ArrayList RowsEditing
						{ get {return _rowsEditing;} }

		internal ArrayList RowErrors
						{ get {return _rowErrors;} }

		internal ArrayList RowsetReferences
						{ get {return _rowsetReferences;} }

		internal ArrayList ReferencingRowsets
						{ get {return _referencingRowsets;} }

		internal ArrayList DependentRowsets
						{ get {return _dependentRowsets;} }

		internal ArrayList ProxyRowsets
						{ get {return _proxyRowsets;} }

		internal C1DataTable UserRowsetObj
					{ get {return _userRowsetObj;} }

		internal ConstraintCheckCollection FieldLevelConstraints
							{get {return _fieldLevelConstraints;}}

		internal ConstraintCheckCollection RecordLevelConstraints
							{get {return _recordLevelConstraints;}}

		/// <summary>
		/// These four flags are read from the entity's Effective values; AllowAddNew and
		/// AllowDelete can be overridden.
		/// </summary>
		internal bool AutoEndAddNew
					{ get{return _entity.EffectiveAutoEndAddNew;}}

		internal bool ReadOnly
					{ get{return _entity.EffectiveReadOnly;}}

		internal virtual bool AllowAddNew
						  { get {return _entity.EffectiveAllowAddNew;} }
		internal virtual bool AllowDelete
			{ get {return _entity.EffectiveAllowDelete;} }

		internal bool InResetNotification
									{ get {return _inResetNotification;} }

		internal bool RowsAdded
									{ get {return _rowsAdded;} set {_rowsAdded = value;} }

		internal DataItem CurrentRow
									{ get {return _currentRow;} set {_currentRow = value;} }

		internal DataItem NewCurrentRow
									{ get {return _newCurrentRow;} set {_newCurrentRow = value;} }

		//Rowset locale. We ask the dataset. Rowset may override this value
		internal CultureInfo Locale
		{
			// The user table's own locale wins; otherwise the DataSet's locale is used, and null
			// is returned without a DataSet.
			get {
				if (_userRowsetObj.Locale != null)
					return _userRowsetObj.Locale;
                if (_session.DataSet == null)
                    return null;
				return _session.DataSet.Locale;
			}
		}

		//Rowset casesensitivity. We ask the dataset
		internal bool CaseSensitive
		{
			// Without a DataSet the rowset counts as case sensitive.
			get {
                if (_session.DataSet == null)
					return true;
				return _session.DataSet.CaseSensitive;
			}
		}

		//Last time when the data were filled
		internal DateTime FillStamp
		{
            // Starts as the construction time and changes only through this setter.
            get { return this._fillStamp; }
            set { this._fillStamp = value; }
		}

	}
}
