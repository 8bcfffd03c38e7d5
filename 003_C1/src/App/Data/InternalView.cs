/*
 * Presents the rows of one data-set table or table view as a bindable list for data binding, with
 * row filters, sorting, row-state filtering, child views under a parent row, and rows added but
 * not yet stored. The constructor and Reload find the rowset through the data set's diagram
 * session and build the property descriptors. Build compiles filters and sort and registers the
 * view with the rowset and with the storage fields it reads. EnsureLoaded then fills the list
 * lazily on first access. Change notifications from the rowset go through FireChangeNotification,
 * which prunes pending rows and forwards events to binding listeners and the data set. Unbuild
 * undoes Build, and RefreshView runs Unbuild, then Build, then a Reset.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using C1.Data.SchemaObjects;
using C1.Data.InternalImpl;

namespace App.Data {
	/// <summary>
	/// Rows are numbered in three consecutive ranges: first the rows in _cachedList, then the
	/// pending added rows, then the synthesized deleted rows when the row-state filter includes
	/// Deleted. Count, the indexer, IndexOf and Contains all use this order.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public class InternalView : IDataRowHost, IC1GetDataSource, IC1DataView, ITypedList, IBindingList, IList, ICollection, IEnumerable {
		private C1DataSet _dataSet;
		private TableView _diagEntity;
		private Table _diagTable;
		private C1DataView _userDataView;
		private C1DataView _sourceDataView;
		private bool _expandable;
		/// <summary>
		/// Stays null when no diagram session exists or when the resolved rowset has no Session.
		/// Most members then return early, report no rows or fall back to schema settings.
		/// </summary>
		private InternalRowset _rowset;
		private DataItem _parentRow;
		/// <summary>
		/// Set only when a view relation is passed in. EnsureLoaded uses it to find the child rows
		/// of _parentRow, and AddPendingRow and NotifyParentAddNew use it to attach new rows to
		/// that parent.
		/// </summary>
		private Relation2 _nestedSchemaRelation;
		/// <summary>
		/// _propertyInfoList holds column descriptors first and relation descriptors after them, so
		/// these two counts split the list. GetItemProperties and SortProperty depend on that
		/// ordering.
		/// </summary>
		private int _columnPropertyCount;
		private int _relationPropertyCount;
		/// <summary>
		/// Either the rowset's own Rows list, when _ownsList is false, or a private ArrayList of
		/// filtered and sorted rows that this view owns.
		/// </summary>
		private IList _cachedList;
		private bool _isBuilt;
		private bool _loaded;
		/// <summary>
		/// When false, _cachedList belongs to the rowset, so ClearPendingAddNew must not clear it
		/// or unlink its rows.
		/// </summary>
		private bool _ownsList;
		private AggregateEvaluator _userWhereCheckExpression;
		private AggregateEvaluator _viewWhereCheckExpression;
		private SortFieldCollection _sortMemory;
		private DataItemComparer _sortComparer;
		/// <summary>
		/// Non-null only when the row-state filter includes Deleted. Its presence also makes
		/// IsReadOnly true.
		/// </summary>
		private ArrayList _deletedRows;
		private bool _containsChangedRows;
		private bool _readOnly;
		private bool _empty;
		/// <summary>
		/// Set by AddNew when the call comes from a related currency manager reacting to a change
		/// in its parent. While set, Count reports 1 and the indexer returns a ViewTypeDescriptor.
		/// </summary>
		internal bool isPlaceholder;
		private ListChangedEventHandler _listChangedHandler;
		private string _relationName = "";
		private ArrayList _propertyInfoList = new ArrayList();
		/// <summary>
		/// Rows created through AddNew that are still detached. They are numbered after _cachedList
		/// until they join the rowset or are suppressed.
		/// </summary>
		private ArrayList _pendingRows = new ArrayList();
		private string _rowFilter = "";
		private string _viewRowFilter = "";
		private DataViewRowStateEnum _rowState = DataViewRowStateEnum.CurrentRows;
		/// <summary>
		/// True while the sort in _sortMemory was taken from the source default view rather than
		/// set on this view. Build uses it to decide whether to take the default view's sort again.
		/// </summary>
		private bool _disableCustomView = false;
		/// <summary>
		/// Storage fields with which Build registered this view through AddChildRow. Unbuild
		/// removes the view from each of them and empties the list.
		/// </summary>
		private ArrayList _proxyFields = new ArrayList();
		private bool _allowNew = true;
		private bool _allowRemove = true;
		/// <summary>
		/// _filter and _userSort hold values staged by SetRowFilter and SetSort until Refresh()
		/// applies them. Null means nothing is staged.
		/// </summary>
		private string _filter = null;
		private string _userSort = null;
		/// <summary>
		/// While true, FireChangeNotification and EnsureLoaded return at once. EnsureLoaded sets it
		/// around GetRelatedIndexes.
		/// </summary>
		private bool _ignoreNotification = false;

		internal InternalView(
			C1DataSet dataSet, TableView diagEntity, Table entity,
			bool expandable, DataItem parentRow, ViewRelation diagRel)
			: this(dataSet, diagEntity, entity, expandable, parentRow, diagRel, false) {
		}

		/// <summary>
		/// In design mode no rowset is resolved: the list is an empty ArrayList already marked
		/// loaded. Otherwise the rowset comes from the session, for a table view or for a table.
		/// </summary>
		internal InternalView(
			C1DataSet dataSet, TableView diagEntity, Table entity,
			bool expandable, DataItem parentRow, ViewRelation diagRel, bool empty) {
			_dataSet = dataSet;
			_diagEntity = diagEntity;
			_diagTable = entity;
			_expandable = expandable;
			_parentRow = parentRow;
			_empty = empty;

			if (_dataSet.InDesignMode) {
				_cachedList = new ArrayList();
				_loaded = true;
				_sortMemory = new SortFieldCollection(_rowset);
			} else {
				DiagramSession s = _dataSet.DiagramSession;
				// A refresh of the session is requested only when none exists. The session is then
				// read again and may still be null.
				if (s == null) _dataSet.RefreshDiagramSession();
				s = _dataSet.DiagramSession;
				if (s != null) {
					if (_diagEntity != null) {
						_rowset = s.GetViewRowset(_diagEntity);
						// A view created with a relation is a child view. Its table view must use
						// static data access, and any other DataAccessMode throws.
						if (_rowset != null && diagRel != null) {
							_relationName = diagRel.Name;
							_nestedSchemaRelation = _rowset.GetParentRelation(diagRel.Name);
							if (_diagEntity.DataAccessMode != DataAccessModeEnum.Static)
								throw new InvalidDataOperationException(DataObjectsResources.VirtualChildRelationMessage, _rowset.UserRowsetObj);
						}
					} else if (_diagTable != null) {
						_rowset = s.GetRowset(_diagTable);
					}
					if (_rowset != null) {
						// A rowset detached from its session is treated as missing.
						if (_rowset.Session == null) _rowset = null;
					}
				}
				_sortMemory = new SortFieldCollection(_rowset);
			}

			// Descriptors include relations here. The counts let GetItemProperties later drop the
			// relation part for views that are not expandable.
			PropertyDescriptorCollection properties = null;
			if (_diagEntity != null) {
				properties = CreateDescriptors(this, _dataSet, _diagEntity, null, true, null);
			} else if (_diagTable != null) {
				properties = CreateDescriptors(this, _dataSet, null, _diagTable, true, null);
			}
			_columnPropertyCount = 0;
			_relationPropertyCount = 0;
			if (properties != null) {
				foreach (PropertyDescriptor prop in properties) {
					_propertyInfoList.Add(prop);
					if (prop is RelationPropertyDescriptor) {
						_relationPropertyCount++;
					} else {
						_columnPropertyCount++;
					}
				}
			}
			// Builds the comparer from the still-empty sort and from the rowset locale, or a null
			// locale when there is no rowset.
			RefreshSortManager();
		}

		/// <summary>
		/// Looks up the table or table view again by name in the current schema. It then repeats
		/// the constructor's rowset and descriptor setup, using the relation name stored at
		/// construction, and rebuilds the view.
		/// </summary>
		internal void Reload() {
			if (_diagTable != null) {
				_diagTable = _dataSet.Schema.Tables[_diagTable.Name];
			}
			if (_diagEntity != null) {
				_diagEntity = _dataSet.Schema.DataSetDefs[_dataSet.DataSetDef].TableViews[_diagEntity.Name];
			}

			DiagramSession s = _dataSet.DiagramSession;
			if (s == null) _dataSet.RefreshDiagramSession();
			s = _dataSet.DiagramSession;
			if (s != null) {
				if (_diagEntity != null) {
					_rowset = s.GetViewRowset(_diagEntity);
					if (_rowset != null && _relationName.Length > 0) {
						_nestedSchemaRelation = _rowset.GetParentRelation(_relationName);
						if (_diagEntity.DataAccessMode != DataAccessModeEnum.Static)
							throw new InvalidDataOperationException(DataObjectsResources.VirtualChildRelationMessage, _rowset.UserRowsetObj);
					}
				} else if (_diagTable != null) {
					_rowset = s.GetRowset(_diagTable);
				}
				if (_rowset != null) {
					if (_rowset.Session == null) _rowset = null;
				}
			}
			_sortMemory = new SortFieldCollection(_rowset);

			PropertyDescriptorCollection properties = null;
			if (_diagEntity != null) {
				properties = CreateDescriptors(this, _dataSet, _diagEntity, null, true, null);
			} else if (_diagTable != null) {
				properties = CreateDescriptors(this, _dataSet, null, _diagTable, true, null);
			}
			_columnPropertyCount = 0;
			_relationPropertyCount = 0;
			// Cleared first because the constructor, or an earlier Reload, already filled the
			// list.
			_propertyInfoList.Clear();
			if (properties != null) {
				foreach (PropertyDescriptor prop in properties) {
					_propertyInfoList.Add(prop);
					if (prop is RelationPropertyDescriptor) {
						_relationPropertyCount++;
					} else {
						_columnPropertyCount++;
					}
				}
			}
			RefreshSortManager();
			// Unbuild must come first because Build returns at once while _isBuilt is true.
			Unbuild();
			Build();
		}

		/// <summary>
		/// Prepares the view without loading rows. It reads filter and sort from the default view,
		/// checks the row-state filter, compiles the filters and sort, and chooses between sharing
		/// the rowset's list and owning one. Rows themselves are loaded later by EnsureLoaded.
		/// </summary>
		internal void Build() {
			if (_isBuilt || _rowset == null) return;
			if (_userDataView == null || !_userDataView.IsDefault) {
				if (_diagEntity != null) {
					_sourceDataView = _dataSet.FindDefaultView(_diagEntity);
					if (_sourceDataView != null) {
						_viewRowFilter = _sourceDataView.RowFilter;
						// The default view's sort is taken only when this view has no sort, or
						// when its current sort was itself taken from the default view. For
						// example, after ApplySort the flag is false and this view keeps its own
						// sort.
						if (_sortMemory.Count == 0 || _disableCustomView) {
							_sortMemory.Parse(_sourceDataView.Sort);
							_disableCustomView = true;
						}
						_sourceDataView.RegisterChildView(this);
					} else {
						// With no default view, a sort that was taken from the default view is
						// dropped, while a sort set on this view is kept.
						if (_disableCustomView) {
							_sortMemory.Clear();
							_disableCustomView = false;
						}
					}
				}
			}

			// A zero row state is treated as CurrentRows.
			if (_rowState == 0) {
				_rowState = DataViewRowStateEnum.CurrentRows;
			}
			if ((_rowState & DataViewRowStateEnum.Deleted) != 0) {
				_deletedRows = new ArrayList();
			}
			// Deleted and ModifiedOriginal select changed rows. Combining either of them with
			// ModifiedCurrent throws; for example, Deleted|ModifiedCurrent is rejected.
			_containsChangedRows = ((_rowState & (DataViewRowStateEnum.Deleted | DataViewRowStateEnum.ModifiedOriginal)) != 0);
			bool containsCurrRows = ((_rowState & DataViewRowStateEnum.ModifiedCurrent) != 0);

			if (_containsChangedRows) {
				if (containsCurrRows) {
					throw new InvalidDataOperationException(DataObjectsResources.RowStateFilterConflictMessage);
				}
			}
			// Any state other than CurrentRows is allowed only on top-level views, and Deleted
			// only on a SimpleEntityRowset. Both filters and the sort are dropped, so such a view
			// is neither filtered nor sorted.
			if (_rowState != DataViewRowStateEnum.CurrentRows) {
				if (_parentRow != null) {
					throw new InvalidDataOperationException(DataObjectsResources.RowStateFilterChildMessage);
				}
				if ((_rowState & DataViewRowStateEnum.Deleted) != 0 &&
					!(_rowset is SimpleEntityRowset)) {
					throw new InvalidDataOperationException(DataObjectsResources.RowStateFilterSimpleTableMessage);
				}
				_rowFilter = "";
				_viewRowFilter = "";
				_sortMemory.Clear();
			}

			DataExpression whereExp;
			// After compiling, every storage field the filter reads is collected once into
			// _proxyFields, so this view can be registered with those fields further down.
			if (_rowFilter.Length != 0) {
				whereExp = new DataExpression(_rowFilter, typeof(bool));
				_userWhereCheckExpression = new AggregateEvaluator(whereExp, _rowset);
				_userWhereCheckExpression.Compile();
				foreach (ExpressionNode step in _userWhereCheckExpression.NodeList) {
					FieldReferenceNode vs = step as FieldReferenceNode;
					if (vs != null) {
						if (_proxyFields.IndexOf(vs.Field.TargetField) == -1) {
							_proxyFields.Add(vs.Field.TargetField);
						}
					}
				}
			}
			if (_viewRowFilter.Length != 0) {
				whereExp = new DataExpression(_viewRowFilter, typeof(bool));
				_viewWhereCheckExpression = new AggregateEvaluator(whereExp, _rowset);
				_viewWhereCheckExpression.Compile();
				foreach (ExpressionNode step in _viewWhereCheckExpression.NodeList) {
					FieldReferenceNode vs = step as FieldReferenceNode;
					if (vs != null) {
						if (_proxyFields.IndexOf(vs.Field.TargetField) == -1) {
							_proxyFields.Add(vs.Field.TargetField);
						}
					}
				}
			}

			// Each sort field must resolve to a rowset field. An unknown name throws, with the
			// name added to the message.
			foreach (SortField sort in _sortMemory) {
				if (sort.FieldIndex == -1) {
					throw new InvalidDataOperationException(DataObjectsResources.InvalidSortVariableMessage + sort.FieldName);
				}
				FieldBase localField = _rowset.Fields[sort.FieldIndex];
				_proxyFields.Add(localField.TargetField);
			}

			// Fast path: with no filter, sort, parent row, row-state filter, empty flag or GetRows
			// handler, the view shares the rowset's Rows list and is loaded at once.
			if (_viewWhereCheckExpression == null &&
				_userWhereCheckExpression == null &&
				_sortMemory.Count == 0 &&
				_parentRow == null &&
				_rowState == DataViewRowStateEnum.CurrentRows &&
				!_empty &&
				(ActiveView == null || !ActiveView.HasGetRowsHandlers))
			{
				_cachedList = _rowset.Rows;
				_ownsList = false;
				_loaded = true;
			} else {
				// Otherwise a private list is filled lazily by EnsureLoaded. Child views also
				// register with the parent and child fields of the relation.
				_cachedList = new ArrayList();
				_ownsList = true;
				if (_nestedSchemaRelation != null) {
					foreach (FieldBase field in _nestedSchemaRelation.GetParentFields()) {
						StorageField storageField = field as StorageField;
						if (storageField != null && _proxyFields.IndexOf(storageField) == -1) {
							_proxyFields.Add(storageField);
						}
					}
					foreach (FieldBase field in _nestedSchemaRelation.GetChildFields()) {
						StorageField storageField = field as StorageField;
						if (storageField != null && _proxyFields.IndexOf(storageField) == -1) {
							_proxyFields.Add(storageField);
						}
					}
				}
			}

			// Empty views are never registered with the rowset or with the fields.
			if (!_empty) {
				_rowset.AddProxyRowset(this);
				foreach (StorageField engField in _proxyFields) {
					engField.AddChildRow(this);
				}
			}
			_isBuilt = true;
		}

		/// <summary>
		/// Undoes Build. ClearPendingAddNew runs while _cachedList is still set, so owned rows are
		/// unlinked before the list is dropped. _viewRowFilter is reset so that the next Build
		/// reads it again from the default view; _rowFilter and the sort are kept.
		/// </summary>
		internal void Unbuild() {
			_isBuilt = false;
			ClearPendingAddNew();
			_loaded = false;
			_cachedList = null;
			_deletedRows = null;

			_userWhereCheckExpression = null;
			_viewWhereCheckExpression = null;

			if (_rowset != null) {
				_rowset.RemoveProxyRowset(this);
			}
			foreach (StorageField engField in _proxyFields) {
				engField.RemoveChildRow(this);
			}
			_proxyFields.Clear();
			_viewWhereCheckExpression = null;
			_viewRowFilter = "";
		}

		/// <summary>
		/// Unlike Unbuild, this also unregisters from the source default view, so the view stops
		/// receiving notices from it.
		/// </summary>
		internal void Teardown() {
			Unbuild();
			if (_sourceDataView != null) {
				_sourceDataView.UnregisterChildView(this);
			}
			_sourceDataView = null;
		}

		/// <summary>
		/// Central notification path. It prunes pending rows, raises ListChanged unless the rowset
		/// vetoes it, forwards the change to the data set's binding link, and finally passes the
		/// original change to the user data view.
		/// </summary>
		public void FireChangeNotification(ListChangedType changeType, int rowNo) {
			if (_ignoreNotification) return;

			if (_rowset == null) return;
			if (_pendingRows.Count != 0) {
				// On Reset or an unknown row every pending row is checked. Otherwise only the row
				// at rowNo is checked, read through the indexer, so it may itself be a pending
				// row.
				if (rowNo == -1 || changeType == ListChangedType.Reset) {
					PrunePendingRows(null);
				} else {
					PrunePendingRows((DataItem)this[rowNo]);
				}
			}
			if (_listChangedHandler != null) {
				bool SendEvent = true;
				// The binding name is removed from the suspended set before the event. The data
				// set is told afterwards only if the name is not suspended again at that point.
				RowsetBindingLink link = _dataSet != null ? _dataSet.FindBindingForView(this) : null;
				if (link != null) {
					_dataSet.RemoveSuspendedName(link.DataMemberName);
				}
				ListChangedType lastChangeType = changeType;
				// For an expandable view with child relations, an ItemChanged for no specific row
				// reloads the list and fires one ItemChanged per row instead of a Reset.
				// ClearPendingAddNew makes Count reload first.
				if (changeType == ListChangedType.ItemChanged && rowNo == -1 && _expandable && _diagEntity.Children.Count != 0) {
					ClearPendingAddNew();
					int count = Count;
					for (int i = 0; i < count; i++) {
						ListChangedEventArgs eventArgs = new ListChangedEventArgs(ListChangedType.ItemChanged, i);
						_listChangedHandler(this, eventArgs);
					}
				} else {
					// ItemChanged with no row index becomes Reset.
					if (lastChangeType == ListChangedType.ItemChanged && rowNo == -1) {
						lastChangeType = ListChangedType.Reset;
					}
					ListChangedEventArgs le = new ListChangedEventArgs(
						lastChangeType, rowNo);
					// BeforeNotification may suppress the event. AfterNotification runs in every
					// case, even when the handler throws.
					try {
						SendEvent = _rowset.BeforeNotification(le);
						SendEvent &= !_ignoreNotification;
						if (SendEvent) _listChangedHandler(this, le);
					} finally {
						_rowset.AfterNotification();
					}
				}
				if (SendEvent && link != null && !_dataSet.IsNameSuspended(link.DataMemberName)) {
					_dataSet.OnViewListChanged(this, link, lastChangeType, rowNo);
				}
			}
			// The user data view receives the original change type and row number, even when no
			// ListChanged handler is attached.
			if (_userDataView != null) {
				_userDataView.RaiseListChanged(changeType, rowNo);
			}
		}

		/// <summary>
		/// Any change type other than ItemChanged clears the owned list and becomes a Reset for row
		/// -1. ItemChanged maps the row to its position in _cachedList, which is -1 when the row is
		/// null or absent.
		/// </summary>
		public void FireChangeNotification(ListChangedType changeType, DataItem row) {
			if (_ignoreNotification) return;

			int rowNo = -1;
			if (changeType != ListChangedType.ItemChanged) {
				ClearPendingAddNew();
				changeType = ListChangedType.Reset;
				rowNo = -1;
			} else if (row != null) {
				rowNo = _cachedList.IndexOf(row);
			}
			FireChangeNotification(changeType, rowNo);
		}

		/// <summary>
		/// True when the view shares the rowset's Rows list instead of owning a filtered copy.
		/// </summary>
		public bool HasIdenticalRows {
			get {
				return !_ownsList;
			}
		}

		public DataItem ParentRow {
			get {
				return _parentRow;
			}
		}

		/// <summary>
		/// Drops the row from the pending list, clears the owned list and asks for a refresh that
		/// is deferred while a change context is open.
		/// </summary>
		public void ResetAddNew(DataItem row, int rowNo) {
			int index = _pendingRows.IndexOf(row);
			if (index != -1) {
				_pendingRows.RemoveAt(index);
			}
			ClearPendingAddNew();
			Refresh(true);
		}

		/// <summary>
		/// With defer, while a change context is open, the refresh is queued on it and nothing fires
		/// now. Otherwise the list is cleared and a Reset fires at once.
		/// </summary>
		public void Refresh(bool defer) {
			if (defer) {
				ChangeContext context = _rowset.Session.GetCurrentSession();
				if (context != null) {
					context.CurrentLevel.AddRefresher(this);
					return;
				}
			}
			ClearPendingAddNew();
			FireChangeNotification(ListChangedType.Reset, -1);
		}

		public IC1DataSource GetDataSource() {
			return null;
		}

		public IC1DataView GetDataView() {
			return this;
		}

		/// <summary>
		/// Only stages the value for Refresh(). Null becomes an empty string, which still counts as
		/// staged and clears the filter when applied.
		/// </summary>
		public void SetRowFilter(string value) {
			_filter = value != null ? value : "";
		}

		public void SetSort(string value) {
			_userSort = value != null ? value : "";
		}

		/// <summary>
		/// Applies staged values. A staged sort clears _disableCustomView, so Build keeps this sort
		/// instead of taking the default view's, and child views are told. RefreshView then
		/// rebuilds only if the view is built.
		/// </summary>
		public void Refresh() {
			if (_filter != null) {
				_rowFilter = _filter;
				_filter = null;
			}
			if (_userSort != null) {
				_sortMemory.Parse(_userSort);
				_userSort = null;
				_disableCustomView = false;
				NotifyChildViews();
			}
			RefreshView();
		}

		/// <summary>
		/// For an owned list, unlinks every row from this view, empties the list and marks it
		/// unloaded, so the next access reloads it. It then drops pending rows that are no longer
		/// detached. A shared list is left untouched.
		/// </summary>
		internal void ClearPendingAddNew() {
			if (!_ownsList) {
				return;
			}
			if (_cachedList != null) {
				foreach (DataItem _item in _cachedList) {
					_item.UnlinkChildRow(this);
				}
				_cachedList.Clear();
			}
			_loaded = false;
			PrunePendingRows(null);
		}

		/// <summary>
		/// Fills the owned list on first use. It gathers candidate rows (children of the parent
		/// row, or all rowset rows), lets GetRows handlers change them, applies the filters, sorts,
		/// links the row positions and builds the deleted-row list.
		/// </summary>
		private void EnsureLoaded() {
			if (_ignoreNotification) return;

			if (!_isBuilt) {
				Build();
			}

			// Nothing to load when already loaded, with no rowset, with a shared list or for an
			// empty view.
			if (_loaded || _rowset == null || !_ownsList || _empty) {
				return;
			}

			_cachedList.Clear();
			// Marked loaded before filling, so a call made again during the fill returns at once.
			_loaded = true;
			bool notify = false;
			ArrayList addedRows = new ArrayList();
			if (_parentRow != null) {
				DataRowStateEnum parentState = _parentRow.RowStatus;
				// A suppressed, deleted or detached parent leaves the child list empty but loaded.
				if (_parentRow.IsSuppressed || parentState == DataRowStateEnum.Deleted ||
					parentState == DataRowStateEnum.Detached) {
					return;
				}
				int[] indexes = null;
				// Child views fire a Reset after loading. While GetRelatedIndexes runs,
				// notifications and reloads are ignored.
				notify = true;
				_ignoreNotification = true;
				try {
					indexes = _nestedSchemaRelation.GetRelatedIndexes(_parentRow.RowNo);
				} finally {
					_ignoreNotification = false;
				}
				if (indexes != null) {
					for (int i = 0; i < indexes.Length; i++) {
						DataItem child = (DataItem)_rowset.Rows[indexes[i]];
						AddRowStateMatchedItem(addedRows, child);
					}
				}
			} else {
				foreach (DataItem item in _rowset.Rows) {
					AddRowStateMatchedItem(addedRows, item);
				}
			}

			// Handlers on the active view may change the candidate list. Every entry must then be
			// a C1DataRow of this rowset, or a C1DataException is thrown.
			if (ActiveView != null) {
				ActiveView.RaiseGetRows(ref addedRows, _parentRow == null ? null : _parentRow.UserRow, _relationName);
			}

			foreach (Object node in addedRows) {
				C1DataRow row = node as C1DataRow;
				if (row == null) {
					throw new C1DataException(DataObjectsResources.GetRowsInvalidRowMessage, _rowset.UserRowsetObj);
				}
				if (row.RowItem.Rowset != _rowset) {
					throw new C1DataException(DataObjectsResources.GetRowsRowNotInViewMessage, _rowset.UserRowsetObj, null, null, row);
				}

				// Pending rows are skipped, since the indexer returns them after the cached rows.
				// All other rows must pass both filters.
				if (_pendingRows == null || _pendingRows.IndexOf(row.RowItem) == -1) {
					AddFilteredRow(row.RowItem);
				}
			}
			RefreshSortManager();

			if (_sortMemory.Count != 0) {
				((ArrayList)_cachedList).Sort(_sortComparer);
			}
			// Runs after sorting, so each row is linked with its final position in this view.
			for (int rowNo = 0; rowNo < _cachedList.Count; rowNo++) {
				((DataItem)_cachedList[rowNo]).LinkChildRow(this, rowNo);
			}

			// Rebuilt on each load: every storage row in the Deleted state is wrapped in a new row
			// and a new DataItem of this rowset.
			if (_deletedRows != null) {
				_deletedRows.Clear();
				foreach (StorageRow fakeRow in _rowset.Storage.Rows) {
					if (fakeRow.RowState != DataRowState.Deleted) continue;

					C1DataRow row = _diagTable.CreateRow();
					DataItem item = new DataItem(_rowset, fakeRow, row);
					row.RowItem = item;
					_deletedRows.Add(item);
				}
			}
			if (notify) {
				FireChangeNotification(ListChangedType.Reset, -1);
			}
		}

		/// <summary>
		/// Attaches each pending row to the parent row through the relation and fires an
		/// ItemChanged for it on the rowset.
		/// </summary>
		internal void NotifyParentAddNew() {
			if (_rowset == null || _parentRow == null || _nestedSchemaRelation == null || _pendingRows.Count == 0) {
				return;
			}
			foreach (DataItem docRow in _pendingRows) {
				_nestedSchemaRelation.SetChildParentRow(_parentRow, docRow);
				_rowset.FireChangeNotification(ListChangedType.ItemChanged, docRow.RowNo, LoadState.Loaded, null, null, null, null);
			}
		}

		/// <summary>
		/// One FieldPropertyDescriptor2 per named field; unnamed fields are skipped. The storage
		/// field is resolved through the session, or null without one. Relation descriptors follow,
		/// for table views only and only when includeRelations is set. Example: three fields, one
		/// unnamed, and two exposed child relations give four descriptors, columns first.
		/// </summary>
		internal static PropertyDescriptorCollection CreateDescriptors(InternalView view, C1DataSet dataSet, TableView tableView, Table table, bool includeRelations, ArrayList excludedChildren) {
			if (tableView == null && table == null) {
				return new PropertyDescriptorCollection(new PropertyDescriptor[0]);
			}
			ArrayList descriptors = new ArrayList();
			int fieldCount = tableView != null ? tableView.Fields.Count : table.Fields.Count;
			for (int i = 0; i < fieldCount; i++) {
				Field field;
				if (tableView == null) {
					field = table.Fields[i];
				} else {
					field = tableView.Fields[i];
				}
				FieldBase storageField = null;
				if (dataSet.DiagramSession != null) {
					if (tableView != null) {
						storageField = dataSet.DiagramSession.GetViewField(tableView, field);
					} else {
						storageField = dataSet.DiagramSession.GetTableField(table, field);
					}
				}
				if (field.Name.Length != 0) {
					descriptors.Add(new FieldPropertyDescriptor2(view, field, storageField));
				}
			}
			int relationCount = tableView == null ? 0 : (includeRelations ? tableView.Children.Count : 0);
			for (int i = 0; i < relationCount; i++) {
				ViewRelation relation = tableView.Children[i];
				// A relation needs a child, a name and ExposedInBinding, and its child must not be
				// in excludedChildren.
				if (relation.Child != null && relation.Name.Length != 0 && relation.ExposedInBinding) {
					if (excludedChildren == null || excludedChildren.IndexOf(relation.Child) == -1) {
						descriptors.Add(new RelationPropertyDescriptor(dataSet, relation));
					}
				}
			}
			return new PropertyDescriptorCollection((PropertyDescriptor[])descriptors.ToArray(typeof(PropertyDescriptor)));
		}

		/// <summary>
		/// Table-based views get fresh column descriptors without relations. With no accessors, the
		/// stored prefix is returned; for example, with 5 columns and 2 relations a non-expandable
		/// view gets the first 5. Nested accessors are resolved by DescriptorList.
		/// </summary>
		public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors) {
			if (_diagTable != null) {
				return CreateDescriptors(this, _dataSet, null, _diagTable, false, null);
			}
			if (listAccessors == null || listAccessors.Length == 0) {
				int count = _columnPropertyCount + (_expandable ? _relationPropertyCount : 0);
				PropertyDescriptor[] properties = new PropertyDescriptor[count];
				for (int i = 0; i < count; i++) {
					properties[i] = (PropertyDescriptor)_propertyInfoList[i];
				}
				return new PropertyDescriptorCollection(properties);
			}
			return DescriptorList.GetBindingProperties(this, _dataSet, listAccessors, _diagEntity);
		}

		/// <summary>
		/// Expandable views prefix the binding path with an underscore.
		/// </summary>
		public string GetListName(PropertyDescriptor[] listAccessors) {
			if (_diagTable != null) {
				return _diagTable.Name;
			}
			return (_expandable ? "_" : "") + DescriptorList.GetBindingPath(_dataSet, listAccessors, _diagEntity);
		}

		public bool IsFixedSize {
			get {
				return false;
			}
		}

		/// <summary>
		/// With a rowset, the view is read-only when the override is set, the rowset is read-only,
		/// or a changed-row or deleted-row state filter is active. Without a rowset the schema
		/// settings decide, and read-only is the default when no schema object is set.
		/// </summary>
		public bool IsReadOnly {
			get {
				if (_rowset != null) {
					return _readOnly || _rowset.ReadOnly || _containsChangedRows || _deletedRows != null;
				}
				if (_diagEntity != null) {
					return _diagEntity.EffectiveReadOnly;
				}
				return _diagTable == null || _diagTable.EffectiveReadOnly;
			}
		}

		/// <summary>
		/// Negative indexes return null in design mode. Lookup tries the loaded ranges, loads once
		/// and tries again, then throws. Example: 10 cached, 2 pending and 3 deleted rows: index 11
		/// gives pending[1], 13 gives deleted[1], and 15 throws.
		/// </summary>
		public object this[int index] {
			get {
				if (index < 0 && _dataSet.InDesignMode) {
					return null;
				}
				if (isPlaceholder) {
					return new ViewTypeDescriptor(this);
				}
				for (int attempt = 0; attempt <= 1; attempt++) {
					if (_cachedList != null) {
						if (index < _cachedList.Count) {
							return _cachedList[index];
						}
						if (index < _cachedList.Count + _pendingRows.Count) {
							return _pendingRows[index - _cachedList.Count];
						}
						if (_deletedRows != null && index < _cachedList.Count + _pendingRows.Count + _deletedRows.Count) {
							return _deletedRows[index - _cachedList.Count - _pendingRows.Count];
						}
					}
					if (attempt == 0) {
						EnsureLoaded();
					}
				}
				throw new IndexOutOfRangeException();
			}
			set {
			}
		}

		public int Add(object value) {
			return -1;
		}

		public void Clear() {
		}

		/// <summary>
		/// Searches the three ranges as they are; it does not load the list first.
		/// </summary>
		public bool Contains(object value) {
			if (_cachedList.Contains(value)) {
				return true;
			}
			if (_pendingRows.Contains(value)) {
				return true;
			}
			if (_deletedRows != null && _deletedRows.Contains(value)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns positions in the same three-range numbering as the indexer.
		/// </summary>
		public int IndexOf(object value) {
			int index = _cachedList.IndexOf(value);
			if (index != -1) {
				return index;
			}
			index = _pendingRows.IndexOf(value);
			if (index != -1) {
				return index + _cachedList.Count;
			}
			if (_deletedRows != null) {
				index = _deletedRows.IndexOf(value);
				if (index != -1) {
					return index + _cachedList.Count + _pendingRows.Count;
				}
			}
			return -1;
		}

		public void Insert(int index, object value) {
		}

		public void Remove(object value) {
			int index = IndexOf(value);
			if (index >= 0) {
				RemoveAt(index);
			}
		}

		public void RemoveAt(int index) {
			try {
				// Without a rowset there is nothing to remove and nothing is reported.
				if (_rowset == null) {
					return;
				}
				// Removal goes through the row's delete action. Any error is reported through
				// the data set, not thrown to the caller.
				if (!_rowset.AllowDelete || IsReadOnly) {
					throw new DisabledOperationException(UserTable, OperationEnum.Delete);
				}
				DataItem item = (DataItem)this[index];
				item.Delete();
			} catch (Exception ex) {
				HandleError(ex);
			}
		}

		/// <summary>
		/// A placeholder reports one row and a suppressed parent reports none. Otherwise the list
		/// is loaded and the three ranges are added up.
		/// </summary>
		public int Count {
			get {
				if (isPlaceholder) {
					return 1;
				}
				if (_parentRow != null && _parentRow.IsSuppressed) {
					return 0;
				}
				EnsureLoaded();
				if (_cachedList == null) {
					return 0;
				}
				return _cachedList.Count + _pendingRows.Count + (_deletedRows != null ? _deletedRows.Count : 0);
			}
		}

		public bool IsSynchronized {
			get {
				return false;
			}
		}

		public object SyncRoot {
			get {
				return this;
			}
		}

		/// <summary>
		/// Writes the enumerated rows into the array, starting at index.
		/// </summary>
		public void CopyTo(Array array, int index) {
			IEnumerator enumerator = GetEnumerator();
			while (enumerator.MoveNext()) {
				array.SetValue(enumerator.Current, index++);
			}
		}

		/// <summary>
		/// Loads first, so the enumerator works on a filled list.
		/// </summary>
		public IEnumerator GetEnumerator() {
			EnsureLoaded();
			return new ViewEnumerator(this);
		}

		public void AddIndex(PropertyDescriptor property) {
		}

		/// <summary>
		/// In design mode a CustomListItem is appended directly. Otherwise the call stack is
		/// checked: when CurrencyManager.AddNew is called from a RelatedCurrencyManager
		/// parent-change handler, no row is made; the view becomes a placeholder, fires a Reset and
		/// returns its descriptor item. Exceptions during that check leave the flag false.
		/// </summary>
		public object AddNew() {
			try {
				if (_dataSet.InDesignMode) {
					CustomListItem listItem = new CustomListItem(this, _cachedList);
					_cachedList.Add(listItem);
					return listItem;
				}
				isPlaceholder = false;
				try {
					StackFrame frame = new StackFrame(1);
					MethodBase method = frame.GetMethod();
					if (method != null && method.Name == "AddNew" && method.DeclaringType.FullName == "System.Windows.Forms.CurrencyManager") {
						frame = new StackFrame(2);
						method = frame.GetMethod();
						if (method != null) {
							if (method.Name == "ParentManager_CurrentChanged" || method.Name == "ParentManager_CurrentItemChanged") {
								if (method.DeclaringType.FullName == "System.Windows.Forms.RelatedCurrencyManager") {
									isPlaceholder = true;
								}
							}
						}
					}
				} catch {
				}
				if (isPlaceholder) {
					FireChangeNotification(ListChangedType.Reset, -1);
					return this[0];
				}
				if (_rowset == null || !AllowNewState || IsReadOnly) {
					throw new DisabledOperationException(UserTable, OperationEnum.AddNew);
				}
				// A shared list lets the rowset add the row itself. An owned list is cleared, and
				// a ChildViewAction is run at once to create the row under the parent. Errors are
				// reported through HandleError and null is returned.
				if (!_ownsList) {
					return _rowset.AddNewRow();
				}
				ClearPendingAddNew();
				ChildViewAction action = new ChildViewAction(this, _parentRow, _rowset, ParameterDirection.AllPhases);
				action.ExecuteStage(false, ConnectionMode.Immediate);
				return action.DataRow;
			} catch (Exception ex) {
				HandleError(ex);
				return null;
			}
		}

		/// <summary>
		/// Only detached, unsuppressed rows are kept. The row is linked after all cached and
		/// earlier pending rows; for example, with 10 cached rows and 1 pending row the new one
		/// gets position 11. Under an unsuppressed parent it is attached through the relation.
		/// </summary>
		internal void AddPendingRow(DataItem item) {
			if (item.IsDetached && !item.IsSuppressed) {
				_pendingRows.Add(item);
				item.LinkChildRow(this, _cachedList.Count + _pendingRows.Count - 1);
				if (_nestedSchemaRelation != null) {
					if (_parentRow == null || !_parentRow.IsSuppressed) {
						_nestedSchemaRelation.SetChildParentRow(_parentRow, item);
						_rowset.AfterAddNew(item.RowNo);
					}
				}
			}
		}

		/// <summary>
		/// Replaces the whole sort with the single given field. A name that does not resolve leaves
		/// no sort. The view is rebuilt and child views are told only when the sort's string form
		/// changed.
		/// </summary>
		public void ApplySort(PropertyDescriptor property, ListSortDirection direction) {
			try {
				string lastSort = SortState;
				_sortMemory.Clear();
				_userSort = null;
				_disableCustomView = false;
				_sortMemory.AddField(property.Name, direction == ListSortDirection.Descending);
				if (_sortMemory[0].FieldIndex == -1) {
					_sortMemory.RemoveAt(0);
				}
				if (lastSort != SortState) {
					if (_isBuilt) {
						RefreshView();
					}
					NotifyChildViews();
				}
			} catch (Exception ex) {
				HandleError(ex);
			}
		}

		/// <summary>
		/// When the property is not the first sort field, every position, pending and deleted rows
		/// included, is scanned with Equals. Otherwise a binary search is used.
		/// </summary>
		public int Find(PropertyDescriptor property, object key) {
			try {
				if (_sortMemory.Count == 0 || property.Name != _sortMemory[0].FieldName) {
					EnsureLoaded();
					int count = Count;
					for (int i = 0; i < count; i++) {
						DataItem item = (DataItem)this[i];
						object value = property.GetValue(item);
						if (value.Equals(key)) {
							return i;
						}
					}
					return -1;
				}
				return FindSortedIndex(key);
			} catch (Exception ex) {
				HandleError(ex);
				return -1;
			}
		}

		/// <summary>
		/// The key is converted to the field's type with the rowset locale, then searched in the
		/// sorted cached rows. On a hit the search walks back to the first equal row; for example,
		/// keys [1,2,2,2,5] searched for 2 return 1. A hit whose value differs returns ~Count. On a
		/// miss, pending rows are checked, then BinarySearch's negative result is returned.
		/// </summary>
		internal int FindSortedIndex(object value) {
			if (_rowset == null || _sortMemory.Count == 0) {
				throw new NotSupportedException();
			}
			int fieldIndex = _sortMemory[0].FieldIndex;
			if (fieldIndex < 0) {
				throw new NotSupportedException();
			}
			EnsureLoaded();
			FieldBase field = _rowset.Fields[fieldIndex];
			if (!value.GetType().Equals(field.FieldType)) {
				value = Convert.ChangeType(value, field.FieldType, _rowset.Locale);
			}
			int index = ((ArrayList)_cachedList).BinarySearch(value, _sortComparer);
			if (index >= 0) {
				if (!((DataItem)this[index])[fieldIndex].Equals(value)) {
					return ~Count;
				}
				if (index == 0) {
					return index;
				}
				index--;
				while (index >= 0 && ((DataItem)this[index])[fieldIndex].Equals(value)) {
					index--;
				}
				return index + 1;
			}
			for (int i = 0; i < _pendingRows.Count; i++) {
				if (_pendingRows[i].Equals(value)) {
					return _cachedList.Count + i;
				}
			}
			return index;
		}

		/// <summary>
		/// Like FindSortedIndex, but over all sort fields. The values array must have one entry per
		/// sort field and is converted in place, so the caller's array changes.
		/// </summary>
		internal int FindSortedIndexForValues(object[] values) {
			if (_rowset == null || _sortMemory.Count != values.Length) {
				throw new NotSupportedException();
			}
			for (int i = 0; i < _sortMemory.Count; i++) {
				if (_sortMemory[i].FieldIndex < 0) {
					throw new NotSupportedException();
				}
			}
			if (values == null || _sortMemory.Count != values.Length) {
				throw new ArgumentException();
			}
			EnsureLoaded();
			int[] fieldIndexes = new int[_sortMemory.Count];
			for (int i = 0; i < _sortMemory.Count; i++) {
				fieldIndexes[i] = _sortMemory[i].FieldIndex;
				FieldBase field = _rowset.Fields[fieldIndexes[i]];
				if (!values[i].GetType().Equals(field.FieldType)) {
					values[i] = Convert.ChangeType(values[i], field.FieldType, _rowset.Locale);
				}
			}
			int index = ((ArrayList)_cachedList).BinarySearch(values, _sortComparer);
			if (index >= 0) {
				if (_sortComparer.Compare(this[index], values) != 0) {
					return ~Count;
				}
				if (index == 0) {
					return 0;
				}
				index--;
				while (index >= 0 && _sortComparer.Compare(this[index], values) == 0) {
					index--;
				}
				return index + 1;
			}
			for (int i = 0; i < _pendingRows.Count; i++) {
				if (_sortComparer.Compare(_pendingRows[i], values) == 0) {
					return _cachedList.Count + i;
				}
			}
			return index;
		}

		public void RemoveIndex(PropertyDescriptor property) {
		}

		/// <summary>
		/// Rebuilds only when the view is built and was sorted.
		/// </summary>
		public void RemoveSort() {
			try {
				bool wasSorted = _sortMemory.Count != 0;
				_sortMemory.Clear();
				if (_isBuilt) {
					if (wasSorted) {
						RefreshView();
					}
				}
			} catch (Exception ex) {
				HandleError(ex);
			}
		}

		public bool AllowEdit {
			get {
				return !IsReadOnly;
			}
		}

		/// <summary>
		/// The override and read-only state are checked first, then a suppressed parent, then the
		/// rowset, then the schema settings.
		/// </summary>
		public bool AllowNew {
			get {
				if (!_allowNew || IsReadOnly) {
					return false;
				}
				if (_parentRow != null && _parentRow.IsSuppressed) {
					return false;
				}
				if (_rowset != null) {
					return _rowset.AllowAddNew;
				}
				if (_diagEntity != null) {
					return _diagEntity.EffectiveAllowAddNew;
				}
				return _diagTable != null && _diagTable.EffectiveAllowAddNew;
			}
		}

		public bool AllowRemove {
			get {
				if (!_allowRemove || IsReadOnly) {
					return false;
				}
				if (_rowset != null) {
					return _rowset.AllowDelete;
				}
				if (_diagEntity != null) {
					return _diagEntity.EffectiveAllowDelete;
				}
				return _diagTable != null && _diagTable.EffectiveAllowDelete;
			}
		}

		public bool IsSorted {
			get {
				return _sortMemory.Count != 0;
			}
		}

		public ListSortDirection SortDirection {
			get {
				if (_sortMemory.Count == 0) {
					return ListSortDirection.Ascending;
				}
				SortField sort = _sortMemory[0];
				if (!sort.Descending) {
					return ListSortDirection.Ascending;
				}
				return ListSortDirection.Descending;
			}
		}

		/// <summary>
		/// Only the column descriptors, the first _columnPropertyCount entries, are searched for
		/// the first sort field's name.
		/// </summary>
		public PropertyDescriptor SortProperty {
			get {
				if (_sortMemory.Count == 0) {
					return null;
				}
				SortField sort = _sortMemory[0];
				for (int i = 0; i < _columnPropertyCount; i++) {
					FieldPropertyDescriptor2 prop = (FieldPropertyDescriptor2)_propertyInfoList[i];
					if (prop.Name == sort.FieldName) {
						return prop;
					}
				}
				return null;
			}
		}

		public bool SupportsChangeNotification {
			get {
				return true;
			}
		}

		public bool SupportsSearching {
			get {
				return true;
			}
		}

		public bool SupportsSorting {
			get {
				return true;
			}
		}

		/// <summary>
		/// Both accessors are synchronized on this instance.
		/// </summary>
		public event ListChangedEventHandler ListChanged {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				_listChangedHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				_listChangedHandler -= value;
			}
		}

		/// <summary>
		/// Does nothing until the view is built, so settings changed earlier take effect at the
		/// first Build.
		/// </summary>
		private void RefreshView() {
			if (_isBuilt) {
				ClearPendingAddNew();
				_loaded = false;
				Unbuild();
				Build();
				FireChangeNotification(ListChangedType.Reset, -1);
			}
		}

		/// <summary>
		/// A pending row stays only while it is detached and not suppressed. With null every row is
		/// checked, from the end backwards, so RemoveAt does not shift entries not yet visited.
		/// </summary>
		private void PrunePendingRows(DataItem row) {
			if (_pendingRows.Count == 0) {
				return;
			}
			if (row == null) {
				for (int i = _pendingRows.Count - 1; i >= 0; i--) {
					DataItem item = (DataItem)_pendingRows[i];
					if (!item.IsDetached || item.IsSuppressed) {
						_pendingRows.RemoveAt(i);
					}
				}
				return;
			}
			if (!row.IsDetached || row.IsSuppressed) {
				int index = _pendingRows.IndexOf(row);
				if (index != -1) {
					_pendingRows.RemoveAt(index);
				}
			}
		}

		/// <summary>
		/// Pending, suppressed and deleted rows are always excluded. Under a row-state filter the
		/// row's state must match a selected flag; for example, Added|Unchanged keeps added and
		/// unchanged rows and drops modified ones. The row's UserRow is collected, the form the
		/// GetRows check expects.
		/// </summary>
		private void AddRowStateMatchedItem(ArrayList addedRows, DataItem item) {
			if ((_pendingRows != null) && _pendingRows.Contains(item)) return;
			DataRowStateEnum rowState = item.RowStatus;
			if (item.IsSuppressed || rowState == DataRowStateEnum.Deleted) return;
			if (_rowState != DataViewRowStateEnum.CurrentRows) {
				bool addRow = false;
				if (!addRow && ((_rowState & DataViewRowStateEnum.Added) != 0)) {
					addRow = (rowState == DataRowStateEnum.Added);
				}
				if (!addRow) {
					if ((_rowState & DataViewRowStateEnum.ModifiedCurrent) != 0 || (_rowState & DataViewRowStateEnum.ModifiedOriginal) != 0) {
						addRow = (rowState == DataRowStateEnum.Modified);
					}
				}
				if (!addRow && ((_rowState & DataViewRowStateEnum.Unchanged) != 0)) {
					addRow = (rowState == DataRowStateEnum.Unchanged);
				}
				if (!addRow) return;
			}
			addedRows.Add(item.UserRow);
		}

		/// <summary>
		/// The view filter is checked first, then the user filter, each evaluated at the row's
		/// RowNo.
		/// </summary>
		private void AddFilteredRow(DataItem item) {
			if (_viewWhereCheckExpression != null) {
				if (!_viewWhereCheckExpression.EvaluateBool(item.RowNo)) return;
			}
			if (_userWhereCheckExpression != null) {
				if (!_userWhereCheckExpression.EvaluateBool(item.RowNo)) return;
			}
			_cachedList.Add(item);
		}

		private void HandleError(Exception ex) {
			_dataSet.RaiseError(DataSetEventStatusEnum.ErrorsOccured, ex);
		}

		/// <summary>
		/// Without a rowset the comparer uses a null culture and is case-insensitive.
		/// </summary>
		private void RefreshSortManager() {
			CultureInfo ci = null;
			bool caseSensitive = false;
			if (_rowset != null) {
				ci = _rowset.Locale;
				caseSensitive = _rowset.CaseSensitive;
			}
			_sortComparer = new DataItemComparer(_sortMemory, ci, caseSensitive);
		}

		private void NotifyChildViews() {
			if (_userDataView != null)
				_userDataView.NotifyDefaultChildViews();
		}

		internal TableView TableViewSource {
			get {
				return _diagEntity;
			}
		}

		internal Table TableSource {
			get {
				return _diagTable;
			}
		}

		internal C1DataTable UserTable {
			get {
				if (_rowset != null)
					return _rowset.UserRowsetObj;
				else return null;
			}
		}

		internal InternalRowset Rowset {
			get {
				return _rowset;
			}
		}

		internal C1DataView DefaultView {
			get {
				return _userDataView;
			}
			set {
				_userDataView = value;
			}
		}

		internal C1DataView SourceView {
			get {
				return _sourceDataView;
			}
		}

		internal bool IsBuilt {
			get {
				return _isBuilt;
			}
		}

		internal bool IncludesDeleted {
			get {
				return _containsChangedRows;
			}
		}

		/// <summary>
		/// Setting it discards any staged filter. The view is rebuilt only when it is built and the
		/// value changed.
		/// </summary>
		internal string FilterExpression {
			get {
				return _rowFilter;
			}
			set {
				bool rowFilterChanged = _rowFilter != value;
				_rowFilter = value;
				_filter = null;
				if (_isBuilt) {
					if (rowFilterChanged) {
						RefreshView();
					}
				}
			}
		}

		internal DataViewRowStateEnum RowState {
			get {
				return _rowState;
			}
			set {
				if (_rowState != value) {
					_rowState = value;
					if (_isBuilt) {
						RefreshView();
					}
				}
			}
		}

		/// <summary>
		/// The sort's string form. Setting it parses the text, clears staged and default-view sort
		/// state, and rebuilds and notifies child views only when the string changed.
		/// </summary>
		internal string SortState {
			get {
				return _sortMemory.ToString();
			}
			set {
				string lastSort = SortState;
				_sortMemory.Parse(value);
				_userSort = null;
				_disableCustomView = false;
				if (SortState != lastSort) {
					if (_isBuilt) {
						RefreshView();
					}
					NotifyChildViews();
				}
			}
		}

		/// <summary>
		/// True while the current sort was taken from the source default view.
		/// </summary>
		internal bool SortApplied {
			get {
				return _disableCustomView;
			}
		}

		/// <summary>
		/// The getter returns the combined IsReadOnly result, not only the flag the setter stores;
		/// AllowNewState and AllowRemoveState work the same way.
		/// </summary>
		internal bool ReadOnlyOverride {
			get {
				return IsReadOnly;
			}
			set {
				_readOnly = value;
			}
		}

		internal bool AllowNewState {
			get {
				return AllowNew;
			}
			set {
				_allowNew = value;
			}
		}

		internal bool AllowRemoveState {
			get {
				return AllowRemove;
			}
			set {
				_allowRemove = value;
			}
		}

		/// <summary>
		/// The user data view if one is set, otherwise the source default view. Either may be null.
		/// </summary>
		internal C1DataView ActiveView {
			get {
				if (_userDataView != null) {
					return _userDataView;
				}
				return _sourceDataView;
			}
		}
	}
}
