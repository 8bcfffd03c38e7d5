/*
 * Exposes one named table of a data set as a bindable list, so bound controls see either the
 * table's row list or, when a sort or filter applies, an internal view built over it. Binding
 * happens lazily: EnsureBinding looks the table up by name only while the data set session is
 * open, attaches its row list through AttachBinding, and stays bound until DetachBinding, a
 * DataSet or TableName change, or InitEnd clears the flag. SetRowFilter and SetSort only store
 * expressions, and Refresh tears down the old view, builds a new one when needed and raises a
 * Reset notification. The navigation and seek methods move through the row list or the rowset's
 * virtual cache and keep the currency manager position and CurrentRowNo in step. The Raise methods
 * forward row, field and fetch notifications to the events declared at the end of the class.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using C1.Util.Localization;
using C1.Data.SchemaObjects;
using System.Collections;

namespace App.Data
{
	/// <summary>
	/// Base class for data sources that expose the rows of a data set table to bound controls.
	/// </summary>
	public abstract class BaseDataTableSource 
		: BaseDataSourceComponent, IC1DataSource, ITypedList, IBindingList, IList, ICollection, IEnumerable, IC1GetDataSource, IC1DataView
	{
		/// <summary>
		/// Key for both GetTable and FindTableView, so the schema view and the data table are
		/// always looked up by the same name; change it through TableName so the binding is dropped
		/// and rebuilt.
		/// </summary>
		private string tableName = "" ;

		/// <summary>
		/// Row the virtual cache reported from GoToRow in HandlePositionChanged; the timer tick
		/// writes it to the currency manager once the Reset notification has run, and -1 means
		/// nothing is pending.
		/// </summary>
		private int pendingPosition = -1;
		/// <summary>
		/// Last value passed to SetVisibleRowCount; the control name passed there does not select a
		/// separate slot, so each call overwrites this single count.
		/// </summary>
		private int visibleRowCount;
		/// <summary>
		/// When true, NotifyPositionChanged runs an update stage as the user leaves a row, and
		/// OnFormClosed runs Update when the form closes.
		/// </summary>
		private bool updateLeavingRow;
		/// <summary>
		/// Set by EnsureBinding even when no table was found, so while it stays true EnsureBinding
		/// returns at once; every path that must rebind clears it first, either directly or through
		/// DetachBinding.
		/// </summary>
		private bool isBound;
		/// <summary>
		/// Row list of the bound table, or an empty RowList built over null while unbound; once
		/// AttachBinding has run this field is not null.
		/// </summary>
		private RowList rowList;

		/// <summary>
		/// Starts true and is cleared only when AttachBinding receives a real list; most list
		/// members return an empty answer (null, -1, false or no action) while it is true.
		/// </summary>
		private bool isUnbound = true;
		/// <summary>
		/// Stored filter and sort expressions, kept non-null by SetRowFilter and SetSort so Refresh
		/// can test Length directly; they take effect only when Refresh builds an internal view.
		/// </summary>
		private string rowFilter = "";
		private string sortExpression = "";
		/// <summary>
		/// Sorted or filtered view from the last Refresh; while it is not null, indexing, Count,
		/// enumeration and most list edits go through it instead of rowList.
		/// </summary>
		private InternalView internalView;

		/// <summary>
		/// Cleared by InitBegin and set again by InitEnd, so assigning DataSet or TableName during
		/// initialization does not bind or refresh immediately.
		/// </summary>
		private bool bindingEnabled = true;

		/// <summary>
		/// Delegates behind the explicit IBindingList.ListChanged event and the public events
		/// below; each is null until a handler is added, and each Raise method checks for that
		/// before building its arguments.
		/// </summary>
		private System.ComponentModel.ListChangedEventHandler listChangedHandler;
		private EventHandler asyncFetchCompleteHandler;
		private FieldChangeEventHandler beforeFieldChangeHandler;
		private FieldChangeEventHandler afterFieldChangeHandler;
		private RowChangeEventHandler beforeAddNewHandler;
		private RowChangeEventHandler afterAddNewHandler;
		private RowChangeEventHandler afterChangesHandler;
		private RowChangeEventHandler beforeBeginEditHandler;
		private RowChangeEventHandler afterBeginEditHandler;
		private RowChangeEventHandler beforeEndEditHandler;
		private RowChangeEventHandler afterEndEditHandler;
		private RowChangeEventHandler beforeCancelEditHandler;
		private RowChangeEventHandler afterCancelEditHandler;
		private RowChangeEventHandler beforeEndAddNewHandler;
		private RowChangeEventHandler afterEndAddNewHandler;
		private RowChangeEventHandler beforeFirstChangeHandler;
		private RowChangeEventHandler afterFirstChangeHandler;
		private RowChangeEventHandler beforeDeleteHandler;
		private RowChangeEventHandler afterDeleteHandler;
		private ErrorEventHandler updateErrorHandler;

		/// <summary>
		/// Exists only while a deferred position restore is waiting; HandlePositionChanged starts
		/// no second timer while one exists, and the tick handler disposes it and sets it back to
		/// null on every exit path.
		/// </summary>
		System.Windows.Forms.Timer restorePositionTimer;



		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetBoundControl(object boundControl, string name)
		{
		}


		/// <summary>
		/// Gets the virtual fetch limit of the table view.
		/// Returns 0 when there is no table view.
		/// </summary>
		/// <returns>Virtual fetch limit in rows.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int GetVirtualSegmentSize()
		{
			// Looks up the schema view by table name rather than the bound table, so this works
			// before binding and while the session is closed.
			TableView view = SchemaTableView;
			if (view == null)
			{
				return 0;
			}
			return view.VirtualFetchLimit;
		}


		/// <summary>
		/// Sets the number of rows visible in the bound control.
		/// </summary>
		/// <param name="value">Number of visible rows.</param>
		/// <param name="name">Name of the bound control, or empty string for all bound controls.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetVisibleRowCount(int value, string name)
		{
			visibleRowCount = value;
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void BoundControlScrolled()
		{
		}


		/// <summary>
		/// Gets the virtual row cache of the bound rowset, or null when there is none.
		/// </summary>
		/// <returns>Data source of the virtual row cache.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IC1DataSource GetDataSource()
		{
			// Binds first because rowList may still be the empty placeholder; when no rowset was
			// attached the caller receives null rather than a cache.
			EnsureBinding(true);
			if (rowList.Rowset != null)
			{
				return rowList.Rowset.VirtualCache;
			}
			return null;
		}


		/// <summary>
		/// Call this overload to get IC1DataView interface of the table source that should be used.
		/// </summary>
		/// <returns>IC1DataView interface for accesing the data.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IC1DataView GetDataView()
		{
			// Returns the source itself, so callers of this interface use the same sorted or
			// filtered view that bound controls see.
			return this;
		}


		/// <summary>
		/// Call this overload to change the filter. Specify empty string to remove the filter.
		/// The filter is applied by the next call to Refresh.
		/// </summary>
		/// <param name="value">Filter expression to use for filtering. Empty string disables filtering.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetRowFilter(string value)
		{
			// When CanRefresh is false (unbound, no schema view, or a virtual mode that cannot be
			// re-sorted) the new filter is discarded, not kept for a later Refresh.
			if (CanRefresh())
			{
				// A null argument is stored as an empty string, which Refresh reads as no filter.
				if (value == null)
				{
					rowFilter = "";
				}
				else
				{
					rowFilter = value;
				}
			}
		}


		/// <summary>
		/// Call this overload to change the sorting. Specify empty string to remove the sorting.
		/// The sorting is applied by the next call to Refresh.
		/// </summary>
		/// <param name="value">Sorting expression to use for sorting. Empty string disables sorting.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetSort(string value)
		{
			// Same rule as SetRowFilter: the sort expression is dropped whenever CanRefresh is
			// false, and null becomes the empty string.
			if (CanRefresh())
			{
				if (value == null)
				{
					sortExpression = "";
				}
				else
				{
					sortExpression = value;
				}
			}
		}


		/// <summary>
		/// Rebuilds the sorted or filtered view and raises the ListChanged event so that the attached controls update their
		/// display.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Refresh()
		{
			// In modes where CanRefresh fails, the existing view is left in place and no Reset is
			// raised.
			if (!CanRefresh())
			{
				return;
			}
			// The old view is torn down before anything else, so from here on list access falls
			// back to rowList until a new view is built below.
			if (internalView != null)
			{
				internalView.Teardown();
				internalView = null;
			}
			EnsureBinding(true);

			TableView view = SchemaTableView;
			C1DataSet dataSet = DataSet2;

			// A default view registered on the data set for this schema view counts when it
			// carries its own filter or sort, so an internal view is built even when this source
			// has neither.
			C1DataView dataView = (dataSet != null && view != null ? dataSet.FindDefaultView(view) : null);
			bool hasView = (dataView != null && (dataView.RowFilter.Length != 0 || dataView.Sort.Length != 0));

			//  If sorting or filtering specified, create internal view
			if (sortExpression.Length != 0 || rowFilter.Length != 0 || hasView)
			{
				// Without an open session no view is built, and the Reset below makes bound
				// controls read the unsorted row list.
				if (view != null && dataSet != null)
				{
					if (dataSet.IsSessionOpen)
					{
						// The view is given this source's own filter and sort, not the default
						// view's, and both are set before Build so the first build already uses
						// them.
						internalView = new InternalView(this.DataSet2, view, (C1.Data.SchemaObjects.Table) null, false, null, null);
						internalView.FilterExpression = rowFilter;
						internalView.SortState = sortExpression;
						internalView.Build();
					}
				}
			}

			// Raised whether or not a view was built; RaiseListChanged returns without notifying
			// when no rowset is attached.
			RaiseListChanged(ListChangedType.Reset, -1);

		}
		/// <summary>
		/// Decides whether sorting and filtering can be rebuilt; SetRowFilter, SetSort and Refresh
		/// all consult it.
		/// </summary>
		internal bool CanRefresh()
		{
			// No rowset means nothing bound to sort or filter, so refresh is refused.
			if (isUnbound || rowList.Rowset == null)
			{
				return false;
			}

			TableView view = SchemaTableView;
			if (view == null)
			{
				return false;
			}

			//  Only works for non-virtual access or for a fully loaded consolidated virtual cache
			if (view.DataAccessMode != DataAccessModeEnum.Static)
			{
				if (view.DataAccessMode != DataAccessModeEnum.VirtualAutomatic || !view.VirtualConsolidateRows)
				{
					return false;
				}
				if (rowList.Rowset.VirtualCache != null && !rowList.Rowset.VirtualCache.AllRowsLoaded)
				{
					return false;
				}
			}
			return true;
		}



		/// <summary>
		/// Returns the columns bound controls should show for the list or for a nested list named
		/// by listAccessors.
		/// </summary>
		PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			// When the last accessor is neither a relation nor a table view descriptor it
			// describes a plain field, so an empty collection is returned and no nested list is
			// exposed.
			if (listAccessors != null && listAccessors.Length > 0)
			{
				PropertyDescriptor desc = listAccessors[listAccessors.Length - 1];
				if (desc.GetType() != typeof(RelationPropertyDescriptor) && desc.GetType() != typeof(TableViewDescriptor))
				{
					return new PropertyDescriptorCollection(new PropertyDescriptor[0]);
				}
			}
			// Binds before answering so a bound table supplies its own descriptors, including
			// nested relations.
			EnsureBinding(true);
			if (!isUnbound)
			{
				return rowList.GetItemProperties(listAccessors);
			}
			// While unbound, the schema view's fields still describe the columns; no schema view
			// gives an empty collection.
			TableView view = SchemaTableView;
			int len = view == null ? 0 : view.Fields.Count;
			FieldDescriptor[] array = new FieldDescriptor[len];
			for (int q = 0; q < len; q++)
			{
				array[q] = new FieldDescriptor(view.Fields[q]);
			}
			return new PropertyDescriptorCollection(array);
		}
		/// <summary>
		/// Bound: the row list names the list; unbound: the schema view's name is used, or an empty
		/// string when there is none.
		/// </summary>
		string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
		{
			EnsureBinding(true);
			if (!isUnbound)
			{
				return rowList.GetListName(listAccessors);
			}
			TableView view = SchemaTableView;
			if (view != null)
			{
				return view.Name;
			}
			return "";
		}

		/// <summary>
		/// Index requests go to the internal view when one exists, otherwise to the row list, and
		/// are ignored while unbound.
		/// </summary>
		void IBindingList.AddIndex(PropertyDescriptor property)
		{
			if (isUnbound)
			{
				return ;
			}
			if (internalView != null)
			{
				internalView.AddIndex(property);
			}
			else
			{
				rowList.AddIndex(property);
			}
		}

		/// <summary>
		/// While unbound no row can be created, so null is returned; otherwise the active view or
		/// row list creates it.
		/// </summary>
		object IBindingList.AddNew()
		{
			if (isUnbound)
			{
				return null;
			}
			if (internalView != null)
			{
				return internalView.AddNew();
			}
			return rowList.AddNew();
		}

		/// <summary>
		/// Turns the request into a sort expression: a property named Price with a descending
		/// direction gives "Price DESC", an ascending one just "Price". SetSort and Refresh then
		/// apply it, and both do nothing where CanRefresh is false.
		/// </summary>
		void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{
			if (isUnbound)
			{
				return ;
			}
			string sort = property.Name;
			if (direction == ListSortDirection.Descending)
			{
				sort = sort + " DESC";
			}
			SetSort(sort);
			Refresh();
		}

		/// <summary>
		/// The internal view, when present, answers before the unbound check; otherwise the search
		/// runs against the bound rowset.
		/// </summary>
		int IBindingList.Find(PropertyDescriptor property, object key)
		{
			if (internalView != null)
			{
				return internalView.Find(property, key);
			}

			// Unbound or no rowset: reported as not found.
			if (isUnbound || rowList.Rowset == null)
			{
				return -1;
			}

			object[] keys = new object[1];
			keys[0] = key;

			// Builds a one-value key and a one-field list from the property name, so the search
			// runs on that single field of the rowset.
			KeyValue keyValue = new KeyValue(keys, rowList.Rowset);
			FieldBase[] fields = new FieldBase[1];
			fields[0] = rowList.Rowset.Fields[property.Name];

			int index;
			bool exactMatch;
			// moveTo is false, so the current row does not move. exactMatch is not checked: when
			// the key is not present, the index of the row where it would fall is returned, and -1
			// comes back only when TryFindRow returns false.
			if (!TryFindRow(keyValue, fields, false, out index, out exactMatch))
			{
				return -1;
			}
			return index;
		}
		/// <summary>
		/// Mirrors AddIndex: removed from the internal view when present, otherwise from the row
		/// list.
		/// </summary>
		void IBindingList.RemoveIndex(PropertyDescriptor property)
		{
			if (isUnbound)
			{
				return ;
			}
			if (internalView != null)
			{
				internalView.RemoveIndex(property);
			}
			else
			{
				rowList.RemoveIndex(property);
			}
		}

		/// <summary>
		/// Clears the stored sort (when CanRefresh allows) and refreshes only if an internal view
		/// currently exists; with no view there is no refresh.
		/// </summary>
		void IBindingList.RemoveSort()
		{
			if (isUnbound)
			{
				return ;
			}
			SetSort("");
			if (internalView != null)
			{
				Refresh();
			}
		}
		/// <summary>
		/// Bound: the row list decides. Unbound: editing is allowed only when a schema view exists
		/// and is not effectively read-only. IList.IsReadOnly is the inverse of this value.
		/// </summary>
		bool IBindingList.AllowEdit
		{
			get
			{
				if (!isUnbound)
				{
					return rowList.AllowEdit;
				}
				return SchemaTableView != null && !SchemaTableView.EffectiveReadOnly;
			}
		}

		/// <summary>
		/// Same pattern as AllowEdit, using the schema view's effective add-new setting while
		/// unbound.
		/// </summary>
		bool IBindingList.AllowNew
		{
			get
			{
				if (!isUnbound)
				{
					return rowList.AllowNew;
				}
				return SchemaTableView != null && SchemaTableView.EffectiveAllowAddNew;
			}
		}

		/// <summary>
		/// Same pattern again, using the schema view's effective delete setting while unbound.
		/// </summary>
		bool IBindingList.AllowRemove
		{
			get
			{
				if (!isUnbound)
				{
					return rowList.AllowRemove;
				}
				return SchemaTableView != null && SchemaTableView.EffectiveAllowDelete;
			}
		}

		/// <summary>
		/// The sort state is read from whichever list currently serves the rows: the internal view
		/// if built, else the row list.
		/// </summary>
		bool IBindingList.IsSorted
		{
			get
			{
				if (isUnbound)
				{
					return false;
				}
				if (internalView != null)
				{
					return internalView.IsSorted;
				}
				return rowList.IsSorted;
			}
		}
		/// <summary>
		/// Unbound reports Ascending, since there is no sorted list to ask.
		/// </summary>
		ListSortDirection IBindingList.SortDirection
		{
			get
			{
				if (isUnbound)
				{
					return ListSortDirection.Ascending;
				}
				if (internalView != null)
				{
					return internalView.SortDirection;
				}
				return rowList.SortDirection;
			}
		}
		/// <summary>
		/// Unbound reports null; otherwise the active list's sort property.
		/// </summary>
		PropertyDescriptor IBindingList.SortProperty
		{
			get
			{
				if (isUnbound)
				{
					return null;
				}
				if (internalView != null)
				{
					return internalView.SortProperty;
				}
				return rowList.SortProperty;
			}
		}

		/// <summary>
		/// Always true: RaiseListChanged delivers notifications when rows change.
		/// </summary>
		bool IBindingList.SupportsChangeNotification
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// Virtual and VirtualUnlimited modes report no searching; Static and VirtualAutomatic
		/// report support, although Refresh still refuses VirtualAutomatic without a consolidated,
		/// fully loaded cache.
		/// </summary>
		bool IBindingList.SupportsSearching
		{
			get
			{
				if (isUnbound)
				{
					return false;
				}
				TableView view = SchemaTableView;
				if (view == null)
				{
					return false;
				}
				if (view.DataAccessMode == DataAccessModeEnum.Virtual || view.DataAccessMode == DataAccessModeEnum.VirtualUnlimited)
				{
					return false;
				}
				return true;
			}
		}
		/// <summary>
		/// Same rule as SupportsSearching, so ApplySort is only offered in modes where SetSort may
		/// take effect.
		/// </summary>
		bool IBindingList.SupportsSorting
		{
			get
			{
				if (isUnbound)
				{
					return false;
				}
				TableView view = SchemaTableView;
				if (view == null)
				{
					return false;
				}
				if (view.DataAccessMode == DataAccessModeEnum.Virtual || view.DataAccessMode == DataAccessModeEnum.VirtualUnlimited)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Handlers are stored in listChangedHandler and invoked only from RaiseListChanged.
		/// </summary>
		event ListChangedEventHandler IBindingList.ListChanged
		{
			add
			{
				listChangedHandler = (ListChangedEventHandler)Delegate.Combine(listChangedHandler, value);
			}
			remove
			{
				listChangedHandler = (ListChangedEventHandler)Delegate.Remove(listChangedHandler, value);
			}
		}
		/// <summary>
		/// Converts a row list change into a notification for bound controls, remaps or widens it
		/// when an internal view exists, brackets the handlers with the rowset's notification
		/// hooks, and then follows up with a current row event and a pending row check.
		/// </summary>
		internal void RaiseListChanged(ListChangedType changeType, int index)
		{
			// With no rowset attached nothing is reported, even to existing handlers.
			if (rowList.Rowset == null )
			{
				return ;
			}
			if (listChangedHandler != null)
			{
				// An item change with no index cannot name a row, so it is widened to a full
				// Reset.
				if (changeType == ListChangedType.ItemChanged && index == -1)
				{
					changeType = ListChangedType.Reset;
				}
				if (internalView != null)
				{
					if (changeType == ListChangedType.ItemChanged)
					{
						// Maps a row list position to its view position: row list index 5 whose
						// row sits at view position 2 is reported as 2. A row the filter hides
						// maps to -1 and the notification is dropped.
						if (index >= 0 && index < (rowList.Count))
						{
							index = internalView.IndexOf(rowList[index]);
						}
						if (index == -1)
						{
							return ;
						}
					}
					else
					{
						// Inserts, deletes and moves are not mapped into the view's order, so any
						// change other than ItemChanged becomes a full Reset while a view exists.
						changeType = ListChangedType.Reset;
						index = -1;
					}
				}
				// Cleared before notifying so the check after the handlers can see whether they
				// already raised a position change.
				this.PositionChangedRaised = false;
				ListChangedEventArgs args = new ListChangedEventArgs(changeType, index);
				bool notify;
				try
				{
					// The rowset may veto the notification; AfterNotification runs in finally so
					// the rowset's bracket is closed even when a handler throws.
					notify = this.rowList.Rowset.BeforeNotification(args);
					if (notify)
					{
						listChangedHandler(this, args);
					}
				}
				finally
				{
					this.rowList.Rowset.AfterNotification();
				}

				// When the handlers ran and no position change was raised meanwhile, a current row
				// event is raised here so position listeners are still told.
				if (notify && !PositionChangedRaised)
				{
					CurrentRowChangedEventArgs args2 =
						GetCurrentRowChangedEventArgs(false, changeType, index, "");
					if (args2 != null)
					{
						this.OnCurrentRowChanged(args2);
					}
				}

				// After a delete or a reset the virtual cache, if any, checks its pending rows.
				if (changeType == System.ComponentModel.ListChangedType.ItemDeleted || changeType == System.ComponentModel.ListChangedType.Reset)
				{
					VirtualRowsetCursor vc = RowCache;
					if (vc != null)
					{
						vc.CheckPendingRows();
					}
				}
			}
		}

		bool IList.IsFixedSize
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Read-only exactly when IBindingList.AllowEdit is false.
		/// </summary>
		bool IList.IsReadOnly
		{
			get
			{
				return !((IBindingList) this).AllowEdit;
			}
		}
		/// <summary>
		/// Reads use the internal view when it exists, otherwise they bind and read rowList; writes
		/// always go to rowList.
		/// </summary>
		object IList.this[int index]
		{
			get
			{
				if (internalView != null)
				{
					return internalView[index];
				}
				EnsureBinding(true);
				return rowList[index];
			}
			set
			{
				rowList[index] = value;
			}
		}
		/// <summary>
		/// Unbound returns -1; otherwise the row is added to the active list and its index
		/// returned.
		/// </summary>
		int IList.Add(object value)
		{
			if (isUnbound)
			{
				return -1;
			}
			if (internalView != null)
			{
				return internalView.Add(value);
			}
			return rowList.Add(value);
		}

		/// <summary>
		/// Clears the internal view if one exists, otherwise the row list; ignored while unbound.
		/// </summary>
		void IList.Clear()
		{
			if (isUnbound)
			{
				return ;
			}
			if (internalView != null)
			{
				internalView.Clear();
			}
			else
			{
				rowList.Clear();
			}
		}
		/// <summary>
		/// Contains and IndexOf skip the unbound check; while unbound, rowList is the empty
		/// placeholder.
		/// </summary>
		bool IList.Contains(object value)
		{
			if (internalView != null)
			{
				return internalView.Contains(value);
			}
			return rowList.Contains(value);
		}
		int IList.IndexOf(object value)
		{
			if (internalView != null)
			{
				return internalView.IndexOf(value);
			}
			return rowList.IndexOf(value);
		}
		/// <summary>
		/// Insert, Remove and RemoveAt follow the same rule: ignored while unbound, otherwise
		/// routed to the internal view when it exists, else to the row list.
		/// </summary>
		void IList.Insert(int index, object value)
		{
			if (isUnbound)
			{
				return ;
			}
			if (internalView != null)
			{
				internalView.Insert(index, value);
			}
			else
			{
				rowList.Insert(index, value);
			}
		}

		void IList.Remove(object value)
		{
			if (isUnbound)
			{
				return ;
			}
			if (internalView != null)
			{
				internalView.Remove(value);
			}
			else
			{
				rowList.Remove(value);
			}
		}

		void IList.RemoveAt(int index)
		{
			if (isUnbound)
			{
				return ;
			}
			if (internalView != null)
			{
				internalView.RemoveAt(index);
			}
			else
			{
				rowList.RemoveAt(index);
			}
		}
		/// <summary>
		/// Gets the number of rows.
		/// </summary>
		/// <returns>Number of rows.</returns>
		[Browsable(false)]
		public int Count
		{
			// With a view the count is the number of rows the view shows; otherwise it binds
			// first, so the first Count may attach the table.
			get
			{
				if (internalView != null)
				{
					return internalView.Count;
				}
				EnsureBinding(true);
				return rowList.Count;
			}
		}

		/// <summary>
		/// Not synchronized, and SyncRoot is the source itself.
		/// </summary>
		bool ICollection.IsSynchronized
		{
			get
			{
				return false;
			}
		}
		object ICollection.SyncRoot
		{
			get
			{
				return this;
			}
		}
		/// <summary>
		/// Copies from the view when one exists, otherwise binds and copies the row list.
		/// </summary>
		void ICollection.CopyTo(Array array, int index)
		{
			if (internalView != null)
			{
				internalView.CopyTo(array, index);
			}
			else
			{
				EnsureBinding(true);
				rowList.CopyTo(array, index);
			}
		}

		/// <summary>
		/// Call this method to copy the DataItem objects to the array.
		/// </summary>
		/// <param name="array">Destination array.</param>
		/// <param name="index">Starting index.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CopyTo(DataItem[] array, int index)
		{
			((ICollection)this).CopyTo(array, index);
		}


		/// <summary>
		/// Call this method to find out where the specified row is in the collection.
		/// </summary>
		/// <param name="row">DataItem object to find in the collection.</param>
		/// <returns>Position or -1 when not found.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int IndexOf(DataItem row)
		{
			// Routes through IList.IndexOf, so it searches the view when one exists.
			return ((IList) this).IndexOf(row);
		}


		/// <summary>
		/// Call this method to find out if the specified row is in the collection.
		/// </summary>
		/// <param name="row">DataItem object to find in the collection.</param>
		/// <returns>True, the DataItem is in the collection, false otherwise,</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool Contains(DataItem row)
		{
			// A row counts as present when IndexOf finds it at position 0 or higher.
			return IndexOf(row) >= 0;
		}

		/// <summary>
		/// Enumerates the view when present, otherwise binds and enumerates the row list.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			if (internalView != null)
			{
				return internalView.GetEnumerator();
			}
			EnsureBinding(true);
			return rowList.GetEnumerator();
		}


		/// <summary>
		/// The data set registration is removed on both dispose paths, while the internal view is
		/// torn down only when disposing is true.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (DataSet2 != null)
			{
				DataSet2.RemoveDataTableSource(this);
			}

			if (disposing && internalView != null)
			{
				internalView.Teardown();
				internalView = null;
			}

			base.Dispose(disposing);
		}


		/// <summary>
		/// Refreshes the structure of the data set the source is attached to.
		/// </summary>
		protected virtual void RefreshStructure()
		{
			// With no data set attached there is nothing to refresh.
			if (DataSet2 != null)
			{
				DataSet2.RefreshStructure();
			}
		}


		/// <summary>
		/// When the form is closing, this method is called to makes sure no changes are 
		/// lost if UpdateLeavingRow property is true.
		/// </summary>
		/// <param name="sender">Form that is closing.</param>
		/// <param name="e">Unused.</param>
		protected override void OnFormClosed(object sender, EventArgs e)
		{
			// Runs only when UpdateLeavingRow is true, so pending changes of the current row get a
			// chance to be written as the form closes.
			if (updateLeavingRow)  
			{ 
				Update(true, false, null, -1); 
			}
		}


		/// <summary>
		/// Moves to the first visible row of the dataset.
		/// </summary>
		[LocalizedCategory("Data")]
		[LocalizedDescription("C1DataTableSource.MoveFirst", "Moves to the first row.")]
		public bool MoveFirst()
		{
			// DataTable is null when no data set is set or its session is closed; the move methods
			// all throw InvalidOperationException in that case instead of returning false.
			if (DataTable == null)
			{
				throw new System.InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);
			}
			// Requests the first boundary; MoveToEnd handles both the plain and the virtual cache
			// paths.
			return MoveToEnd(true, false);
		}


		/// <summary>
		/// Moves to the last visible row of the dataset.
		/// </summary>
		[LocalizedDescription("C1DataTableSource.MoveLast", "Moves to the last row.")]
		[LocalizedCategory("Data")]
		public bool MoveLast()
		{
			if (DataTable == null)
			{
				throw new System.InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);
			}
			return MoveToEnd(false, true);
		}


		/// <summary>
		/// Moves to the next visible row of the dataset. False if the dataset is already positioned on the last row when the method is called.
		/// </summary>
		/// <returns>False returned if the current row is at the last row.</returns>
		[LocalizedCategory("Data")]
		[LocalizedDescription("C1DataTableSource.MoveNext", "Moves to the next row.")]
		public bool MoveNext()
		{
			if (DataTable == null)
			{
				throw new System.InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);
			}
			// MoveRelative moves one row forward and returns false at the end without changing the
			// position.
			return MoveRelative(1);
		}


		/// <summary>
		/// Moves to the previous visible row of the dataset.
		/// </summary>
		/// <returns>False returned if the current row is already at the first row.</returns>
		[LocalizedCategory("Data")]
		[LocalizedDescription("C1DataTableSource.MovePrevious", "Moves to the previous row.")]
		public bool MovePrevious()
		{
			if (DataTable == null)
			{
				throw new System.InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);
			}
			// Moves one row back; returns false at the first row without changing the position.
			return MoveRelative(-1);
		}


		/// <summary>
		/// Seeks a row having the specified primary key values.
		/// </summary>
		/// <param name="key">Set of primary key values.</param>
		/// <param name="exactMatch">True if the row found exactly matches the specified key value(s) or False if not.</param>
		[LocalizedDescription("C1DataTableSource.Seek", "Seeks a row by its primary key values.")]
		[LocalizedCategory("Data")]
		public bool Seek(object[] key, out bool exactMatch)
		{
			// Searches by the rowset's primary key with moveTo true, so a found row, exact or
			// nearest, becomes the current row.
			C1DataTable dataTable = DataTable;
			if (dataTable == null)
			{
				throw new System.InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);
			}
			int index;
			return TryFindRow(new KeyValue(key, dataTable.Rowset), dataTable.Rowset.PrimaryKey, true, out index, out exactMatch);
		}

		/// <summary>
		/// Extends the base position handling for virtual caches: the cache is asked to bring the
		/// new position into range and, when it reports a row, controls are reset and the position
		/// is restored a moment later.
		/// </summary>
		protected override bool HandlePositionChanged()
		{
			if (!base.HandlePositionChanged())
			{
				return false;
			}
			// A restore is already pending, so this change is left to that timer.
			if (restorePositionTimer != null)
			{
				return true;
			}
			C1DataTable dt = DataTable;
			if (dt == null)
			{
				return true;
			}
			InternalRowset ir = dt.Rowset;
			VirtualRowsetCursor vc = ir.VirtualCache;
			if (vc == null)
			{
				return true;
			}
			// GoToRow returns -1 when no restore is needed, and then nothing more happens.
			pendingPosition = vc.GoToRow(CurrencyManager.Position);
			if (pendingPosition == -1)
			{
				return true;
			}
			// The row list is told to reset so bound controls reread the rows the cache now holds.
			ir.Rows.NotifyListChanged(LoadState.Insert, System.ComponentModel.ListChangedType.Reset, -1);
			// Other negative results still cause the reset above but schedule no restore.
			if (pendingPosition < 0)
			{
				return true;
			}
			// A Windows Forms timer ticks on the UI thread, so the position is written after the
			// reset has been handled; 20 ms is the delay before that tick.
			restorePositionTimer = new System.Windows.Forms.Timer();
			restorePositionTimer.Interval = 20;
			restorePositionTimer.Tick+= new EventHandler(OnRestorePositionTimerTick);
			restorePositionTimer.Enabled = true;
			return true;
		}
		/// <summary>
		/// One-shot handler: it disables the timer first and disposes it on every exit path, so at
		/// most one restore runs per timer.
		/// </summary>
		private void OnRestorePositionTimerTick(object sender, EventArgs e)
		{
			if (restorePositionTimer == null)
			{
				return ;
			}
			restorePositionTimer.Enabled = false;
			if (CurrencyManager == null)
			{
				restorePositionTimer.Dispose();
				restorePositionTimer = null;
				return ;
			}
			C1DataTable dt = DataTable;
			// The stored position is checked against the current row count: with 100 rows, pending
			// 120 is dropped rather than assigned.
			if (dt == null || pendingPosition < 0 || pendingPosition >= dt.Rows.Count)
			{
				restorePositionTimer.Dispose();
				restorePositionTimer = null;
				return ;
			}
			// SuspendCount is raised around the assignment and lowered in finally, so it returns
			// to its previous value even if setting the position throws.
			SuspendCount++;
			try
			{
				CurrencyManager.Position = pendingPosition;
			}
			finally
			{
				SuspendCount--;
				restorePositionTimer.Dispose();
				restorePositionTimer = null;
			}
		}
		/// <summary>
		/// Switches the source to a new row list or, with null, to the unbound state, keeping the
		/// registration on the row list in step.
		/// </summary>
		internal void AttachBinding(RowList list)
		{
			// Leaves the old list's registration whenever it had a rowset and the list is
			// changing, including when detaching with null.
			if (rowList != null && rowList.Rowset != null && list != rowList)
			{
				rowList.RemoveTableSource(this);
			}
			// A real list is registered and the source becomes bound in the list sense.
			if (list != null)
			{
				rowList = list;
				rowList.AddTableSource(this);
				isUnbound = false;
				return ;
			}
			// Detaching: a missing list or one that was bound is replaced by a fresh empty
			// placeholder; an existing placeholder is kept. Both paths end unbound.
			if (rowList == null || !isUnbound)
			{
				rowList = new RowList(null);
			}
			isUnbound = true;
		}
		/// <summary>
		/// Locates the row matching a key, either by binary position in the loaded rows or through
		/// the virtual cache, and optionally makes it current; position is -1 and exactMatch false
		/// unless a row is found.
		/// </summary>
		internal bool TryFindRow(KeyValue key, FieldBase[] fields, bool moveTo, out int position, out bool exactMatch)
		{
			position = -1;
			exactMatch = false;
			C1DataTable table = DataTable;
			// Without an open table there is nothing to search, and NotSupportedException is
			// thrown instead of returning false.
			if (table == null)
			{
				throw new NotSupportedException();
			}
			VirtualRowsetCursor virtualCache = RowCache;
			if (virtualCache == null)
			{
				// An empty table has no row to land on, so the search reports failure.
				if (table.Rows.Count == 0)
				{
					return false;
				}
				// FindRowIndex gives the row index on a hit or the bitwise complement of the
				// insertion point on a miss: -4 means the key would go before row 3, so position
				// becomes 3 with exactMatch false.
				int index = table.Rowset.Rows.FindRowIndex(key.Values, fields, false);
				exactMatch = (index >= 0);
				int index2 = (index >= 0) ? index : ~index;
				// An insertion point equal to the row count means the key sorts after the last
				// row, which is reported as not found.
				if (index2 >= table.Rowset.Rows.Count)
				{
					return false;
				}
				position = index2;
			}
			else
			{
				// A cache without key fields cannot seek, so this is treated like a closed object.
				if (virtualCache.KeyFields == null)
				{
					throw new System.InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);
				}
				// The number of key values must equal the number of key fields; a key of two
				// values against a one-field key throws ArgumentException.
				if (key.Values == null || key.Values.Length != virtualCache.KeyFields.Length)
				{
					throw new System.ArgumentException("key");
				}
				// SeekKey moves the cache cursor, and its current row becomes the result position.
				if (!virtualCache.SeekKey(key, out exactMatch))
				{
					return false;
				}
				position = virtualCache.CurrentRow;
			}
			// Only when moveTo is set are the currency manager (when its position differs) and
			// CurrentRowNo updated to the found row.
			if (moveTo)
			{
				if (CurrencyManager != null && CurrencyManager.Position != position)
				{
					CurrencyManager.Position = position;
				}
				CurrentRowNo = position;
			}
			return true;
		}
		/// <summary>
		/// InitBegin and InitEnd bracket initialization: while bindingEnabled is false the DataSet
		/// and TableName setters skip binding.
		/// </summary>
		protected void InitBegin()
		{
			bindingEnabled = false;
		}
		protected void InitEnd()
		{
			bindingEnabled = true;
			// Clearing isBound forces EnsureBinding to rebind with the settings assigned during
			// initialization, and the rebind and refresh happen only when a data set is set.
			isBound = false;

			if (DataSet != null)
			{
				EnsureBinding(true);
				Refresh();
			}
		}
		/// <summary>
		/// Drops the binding before binding again, so the table is looked up afresh before the view
		/// is rebuilt.
		/// </summary>
		internal void ResetAndRefresh()
		{
			DetachBinding();
			EnsureBinding(true);
			Refresh();
		}
		/// <summary>
		/// Binds the source to the named table once. The refreshStructure flag asks the data set to
		/// refresh its structure before the lookup.
		/// </summary>
		private void EnsureBinding(bool refreshStructure)
		{
			if (isBound)
			{
				return ;
			}
			// Detaching first removes any earlier registrations, so repeated binding does not
			// leave the source registered twice.
			DetachBinding();
			if (refreshStructure)
			{
				RefreshStructure();
			}
			// Only an open session yields a table. Otherwise the source stays unbound yet isBound
			// is set below, so binding waits for something that clears the flag, such as the
			// DataSet or TableName setter or InitEnd.
			if (DataSet2 != null && DataSet2.IsSessionOpen)
			{
				C1DataTable table = DataSet2.GetTable(tableName);
				if (table != null)
				{
					// The source is registered with the table itself, and AttachBinding then
					// registers it with the rowset's row list.
					table.AddTableSource(this);
					AttachBinding(table.Rowset.Rows);
				}
			}
			isBound = true;
		}
		/// <summary>
		/// Clears isBound first, unregisters from the rowset's user object, then lets AttachBinding
		/// drop the row list registration and install the empty placeholder.
		/// </summary>
		private void DetachBinding()
		{
			isBound = false;
			if (rowList != null && rowList.Rowset != null)
			{
				rowList.Rowset.UserRowsetObj.RemoveTableSource(this);
			}
			AttachBinding(null);
		}
		/// <summary>
		/// Moves to the first or last row and syncs the currency manager and CurrentRowNo.
		/// </summary>
		private bool MoveToEnd(bool first, bool last)
		{
			int rowNo = CurrentRowNo;
			VirtualRowsetCursor virtualCache = RowCache;
			if (virtualCache == null)
			{
				// Count includes the internal view when there is one, so the last row is the
				// view's last: with 10 rows shown, the last move goes to 9.
				int count = Count;
				if (count == 0)
				{
					return false;
				}
				rowNo = (first ? 0 : (count - 1));
			}
			else
			{
				// Virtual path: the cache moves to the requested boundary itself and reports the
				// resulting row.
				if (!virtualCache.MoveToBoundary(first, last))
				{
					return false;
				}
				rowNo = virtualCache.CurrentRow;
			}
			// The currency manager is set only when its position differs, then CurrentRowNo
			// follows.
			if (CurrencyManager != null && CurrencyManager.Position != rowNo)
			{
				CurrencyManager.Position = rowNo;
			}
			CurrentRowNo = rowNo;
			return true;
		}
		/// <summary>
		/// Moves one row up or down from CurrentRowNo and syncs the currency manager.
		/// </summary>
		private bool MoveRelative(int offset)
		{
			int rowNo = CurrentRowNo;
			// The plain path uses only the sign of offset, so an offset of 5 still moves one row;
			// the virtual cache receives the full offset.
			int step = (offset > 0) ? 1 : -1;
			VirtualRowsetCursor virtualCache = RowCache;
			if (virtualCache == null)
			{
				int count = Count;
				if (count == 0)
				{
					return false;
				}
				rowNo += step;
				// At row 9 of 10, a forward step gives 10, which is out of range, so the method
				// returns false and the position is unchanged.
				if (rowNo < 0 || rowNo >= count)
				{
					return false;
				}
			}
			else
			{
				// The cache decides whether the step is possible from the current row and reports
				// where it landed.
				if (!virtualCache.Step(offset, rowNo))
				{
					return false;
				}
				rowNo = virtualCache.CurrentRow;
			}
			if (CurrencyManager != null && CurrencyManager.Position != rowNo)
			{
				CurrencyManager.Position = rowNo;
			}
			CurrentRowNo = rowNo;
			return true;
		}

		/// <summary>
		/// Position hook used only when TraceDataSetNavigation is true; it raises the position
		/// change and, with UpdateLeavingRow, runs an update stage for the row being left. It
		/// returns false on every path.
		/// </summary>
		internal bool NotifyPositionChanged(CurrencyManager currencyManager, string dataMember, int newPosition)
		{
			if (!this.TraceDataSetNavigation)
			{
				return false;
			}
			int position = currencyManager.Position;
			// Nothing is raised when the position is not actually changing.
			if (position == newPosition)
			{
				return false;
			}
			TriggerPositionChanged(newPosition, currencyManager, dataMember);

			// The update step needs both the old and the new position to be real rows.
			if (updateLeavingRow && newPosition >= 0 && position >= 0)
			{
				C1DataTable dataTable = DataTable;
				bool leavingNewRow = position >= 0 && position < dataTable.Rows.Count;
				// A row left in the Added or Detached state is skipped: if the row at position 3
				// is still Added, no update action runs for it.
				if (leavingNewRow)
				{
					DataRowStateEnum rowState = dataTable.Rows[position].RowState;
					leavingNewRow = (rowState == DataRowStateEnum.Added || rowState == DataRowStateEnum.Detached);
				}
				if (!leavingNewRow)
				{
					// For an existing row, a currency position action is built for the new
					// position and its stage executed, so changes to the row are written before
					// the move is complete.
					CurrencyPositionAction positionAction = new CurrencyPositionAction(this, true, true, currencyManager, newPosition, ParameterDirection.AllPhases);
					positionAction.ExecuteStage(false, ConnectionMode.DeferredAtRoot);
				}
			}
			return false;
		}
		/// <summary>
		/// An error handler, when present, decides through ShowMessage whether the error message is
		/// shown; otherwise the base class decides.
		/// </summary>
		protected internal override bool OnUpdateError(Exception ex)
		{
			if (this.updateErrorHandler != null)
			{
				ErrorEventArgs args = new ErrorEventArgs(ex);
				this.updateErrorHandler(this, args);
				return args.ShowMessage;
			}
			return base.OnUpdateError(ex);
		}

		/// <summary>
		/// Raised from outside this class when an asynchronous fetch finishes; the arguments carry
		/// no data.
		/// </summary>
		internal void RaiseAsyncFetchComplete()
		{
			if (asyncFetchCompleteHandler != null)
			{
				asyncFetchCompleteHandler(this, new EventArgs());
			}
		}
		/// <summary>
		/// Sender is the table and the row is null, because the new row does not exist yet.
		/// </summary>
		internal void RaiseBeforeAddNew(C1DataTable table)
		{
			if (beforeAddNewHandler != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(table, null, DataRowActionEnum.AddNew, false);
				beforeAddNewHandler(table, args);
			}
		}
		/// <summary>
		/// Handlers may replace the value through NewValue, which is written back through the ref
		/// parameter before the field is set; the previous value is passed as null here.
		/// </summary>
		internal void RaiseBeforeFieldChange(C1DataRow row, int fieldIndex, ref object value)
		{
			if (beforeFieldChangeHandler == null)
			{
				return ;
			}
			FieldChangeEventArgs args = new FieldChangeEventArgs(row.DataTable, row, row.DataTable.Fields[fieldIndex], value, null);
			beforeFieldChangeHandler(row.DataTable, args);
			value = args.NewValue;
		}
		/// <summary>
		/// The after event receives both the new and the previous value; nothing is written back.
		/// </summary>
		internal void RaiseAfterFieldChange(C1DataRow row, int fieldIndex, object newValue, object previousValue)
		{
			if (afterFieldChangeHandler == null)
			{
				return ;
			}
			FieldChangeEventArgs args = new FieldChangeEventArgs(row.DataTable, row, row.DataTable.Fields[fieldIndex], newValue, previousValue);
			afterFieldChangeHandler(row.DataTable, args);
		}
		/// <summary>
		/// Like the other row events below, this is sent with the row's DataTable as sender, not
		/// the source.
		/// </summary>
		internal void RaiseAfterChanges(C1DataRow row)
		{
			if (afterChangesHandler != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.AfterChanges, false);
				afterChangesHandler(row.DataTable, args);
			}
		}
		/// <summary>
		/// The before and after begin-edit events share the BeginEdit action; only the handler
		/// invoked differs.
		/// </summary>
		internal void RaiseBeforeBeginEdit(C1DataRow row)
		{
			if (beforeBeginEditHandler != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.BeginEdit, false);
				beforeBeginEditHandler(row.DataTable, args);
			}
		}
		internal void RaiseAfterBeginEdit(C1DataRow row)
		{
			if (afterBeginEditHandler != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.BeginEdit, false);
				afterBeginEditHandler(row.DataTable, args);
			}
		}
		/// <summary>
		/// End-edit events pass the caller's modified flag through to handlers; the other row
		/// events pass false.
		/// </summary>
		internal void RaiseBeforeEndEdit(C1DataRow row, bool modified)
		{
			if (beforeEndEditHandler != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.EndEdit, modified);
				beforeEndEditHandler(row.DataTable, args);
			}
		}
		internal void RaiseAfterEndEdit(C1DataRow row, bool modified)
		{
			if (afterEndEditHandler != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.EndEdit, modified);
				afterEndEditHandler(row.DataTable, args);
			}
		}
		/// <summary>
		/// Cancel-edit events carry the CancelEdit action, before and after the changes are
		/// reverted.
		/// </summary>
		internal void RaiseBeforeCancelEdit(C1DataRow row)
		{
			if (beforeCancelEditHandler != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.CancelEdit, false);
				beforeCancelEditHandler(row.DataTable, args);
			}
		}
		internal void RaiseAfterCancelEdit(C1DataRow row)
		{
			if (afterCancelEditHandler != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.CancelEdit, false);
				afterCancelEditHandler(row.DataTable, args);
			}
		}
		/// <summary>
		/// End-add-new events share the EndAddNew action.
		/// </summary>
		internal void RaiseBeforeEndAddNew(C1DataRow row)
		{
			if (beforeEndAddNewHandler != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.EndAddNew, false);
				beforeEndAddNewHandler(row.DataTable, args);
			}
		}
		internal void RaiseAfterEndAddNew(C1DataRow row)
		{
			if (afterEndAddNewHandler != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.EndAddNew, false);
				afterEndAddNewHandler(row.DataTable, args);
			}
		}
		/// <summary>
		/// First-change events share the FirstChange action.
		/// </summary>
		internal void RaiseBeforeFirstChange(C1DataRow row)
		{
			if (beforeFirstChangeHandler != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.FirstChange, false);
				beforeFirstChangeHandler(row.DataTable, args);
			}
		}
		internal void RaiseAfterFirstChange(C1DataRow row)
		{
			if (afterFirstChangeHandler != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.FirstChange, false);
				afterFirstChangeHandler(row.DataTable, args);
			}
		}
		/// <summary>
		/// The after add-new event also carries a second row supplied by the caller.
		/// </summary>
		internal void RaiseAfterAddNew(C1DataRow row, C1DataRow otherRow)
		{
			if (afterAddNewHandler != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, otherRow, DataRowActionEnum.AddNew, false);
				afterAddNewHandler(row.DataTable, args);
			}
		}
		internal void RaiseBeforeDelete(C1DataRow row)
		{
			if (beforeDeleteHandler != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.Delete, false);
				beforeDeleteHandler(row.DataTable, args);
			}
		}
		/// <summary>
		/// The after delete event also carries the values array supplied by the caller.
		/// </summary>
		internal void RaiseAfterDelete(C1DataRow row, object[] values)
		{
			if (afterDeleteHandler != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, values, DataRowActionEnum.Delete, false);
				afterDeleteHandler(row.DataTable, args);
			}
		}
		/// <summary>
		/// Virtual hook for relation lookups; this class adds no rows to the list.
		/// </summary>
		protected internal virtual void OnGetChildRows(C1DataRow row, ref ArrayList list, string relationName)
		{
		}
		/// <summary>
		/// Virtual hook for parent lookups; this class returns null.
		/// </summary>
		protected internal virtual C1DataRow OnGetParentRow(C1DataRow row, string relationName)
		{
			return null;
		}
		/// <summary>
		/// Null when no data set is set.
		/// </summary>
		protected internal C1.Data.SchemaObjects.Diagram Diagram
		{
			get
			{
				if (DataSet2 == null)
				{
					return null;
				}
				return DataSet2.Diagram;
			}
		}

		protected internal C1DataSet DataSet
		{
			get
			{
				return DataSet2;
			}
			// Changing the data set detaches the binding, moves the registration from the old data
			// set to the new one, and binds and refreshes only when the value changed, binding is
			// enabled and the new data set is not initializing. Assigning the same data set still
			// removes and re-adds the registration.
			set
			{
				bool viewChange = (value != DataSet2);
				if (viewChange)
				{
					DetachBinding();
				}
				if (DataSet2 != null)
				{
					DataSet2.RemoveDataTableSource(this);
				}
				DataSet2 = value;
				if (DataSet2 != null)
				{
					DataSet2.AddDataTableSource(this);
					if (viewChange && bindingEnabled && !DataSet2.IsInitializing)
					{
						EnsureBinding(true);
						Refresh();
					}
				}
			}
		}
		internal string TableName
		{
			get
			{
				return tableName;
			}
			// A new name detaches the binding; with binding enabled and a data set that is not
			// initializing, the source binds to the new table, clears the sort and refreshes.
			set
			{
				bool viewChange = (value != tableName);
				if (viewChange)
				{
					DetachBinding();
				}
				tableName = value;
				if (viewChange && bindingEnabled && DataSet2 != null && !DataSet2.IsInitializing)
				{
					EnsureBinding(true);
					SetSort("");
					Refresh();
					// Cleared after the refresh, so the next EnsureBinding call binds again
					// instead of returning at once.
					isBound = false;
				}
			}
		}

		/// <summary>
		/// Use this property to specify if the source should update the data when the end user navigates out of the
		/// row. When this property is true, the source will check if the row needs update before the position changes to
		/// another row and perform the update.
		/// </summary>
		[LocalizedCategory("Data")]
		[LocalizedDescription("C1DataTableSource.UpdateLeavingRow", "Gets or sets a value indicating whether modified rows are immediately updated to the database when the end user leaves the row.")]
		[DefaultValue(false)]
		public bool UpdateLeavingRow
		{
			get
			{
				return updateLeavingRow;
			}
			set
			{
				updateLeavingRow = value;
			}
		}

		/// <summary>
		/// Exposes the same flag to the base class under its own property name.
		/// </summary>
		protected internal override bool UpdatingLeavingRow
		{
			get
			{
				return updateLeavingRow;
			}
		}

		/// <summary>
		/// Returns the data table referenced by the data source, or null when the data set is not open.
		/// </summary>
		[LocalizedDescription("C1DataTableSource.DataTable", "Gets the data table object containing the data rows.")]
		[Browsable(false)]
		[LocalizedCategory("Data")]
		public override C1DataTable DataTable
		{
			// Looked up by name on every access; null when there is no data set or its session is
			// closed.
			get
			{
				if (DataSet2 == null || !DataSet2.IsSessionOpen)
				{
					return null;
				}
				return DataSet2.GetTable(tableName);
			}
		}


		/// <summary>
		/// Gets a reference to the data row that is currently selected.
		/// </summary>
		[Browsable(false)]
		[LocalizedCategory("Data")]
		[LocalizedDescription("C1DataTableSource.CurrentRow", "Gets the C1DataRow object representing the current row.")]
		public C1DataRow CurrentRow
		{
			// Count binds when needed; an empty list gives null. With a view, CurrentRowNo indexes
			// the view and the view item's UserRow is returned; otherwise it indexes the table
			// rows.
			get
			{
				if (Count <= 0)
				{
					return null;
				}
				if (internalView != null)
				{
					return ((DataItem)internalView[CurrentRowNo]).UserRow;
				}
				C1DataTable table = DataTable;
				if (table == null)
				{
					return null;
				}
				return table.Rows[CurrentRowNo];
			}
		}
		/// <summary>
		/// Null when no data set is set or the data set has no view of that name.
		/// </summary>
		internal TableView SchemaTableView
		{
			get
			{
				if (DataSet2 != null)
				{
					return DataSet2.FindTableView(tableName);
				}
				return null;
			}
		}


		/// <summary>
		/// Null when there is no open table or its rowset has no virtual cache; the non-virtual
		/// paths of the move and find methods key off that null.
		/// </summary>
		internal VirtualRowsetCursor RowCache
		{
			get
			{
				C1DataTable dataTable = DataTable;
				if (dataTable == null)
				{
					return null;
				}
				InternalRowset internalRowset = dataTable.Rowset;
				return internalRowset.VirtualCache;
			}
		}


		/// <summary>
		/// Count last passed to SetVisibleRowCount; nothing in this class reads it otherwise.
		/// </summary>
		internal int VisibleRowCount
		{
			get
			{
				return visibleRowCount;
			}
		}
		/// <summary>
		/// False here, so NotifyPositionChanged returns at once unless a derived type overrides
		/// this.
		/// </summary>
		protected internal virtual bool TraceDataSetNavigation
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// The setter goes through TableName, so the same detach and rebind rules apply.
		/// </summary>
		protected string DiagramEntityName
		{
			get
			{
				return tableName;
			}
			set
			{
				TableName = value;
			}
		}

		/// <summary>
		/// Handlers are invoked by RaiseAsyncFetchComplete.
		/// </summary>
		[LocalizedDescription("C1DataTableSource.AsyncFetchComplete", "Fired in DataAccessMode = VirtualAutomatic, when all rows are fetched.")]
		[LocalizedCategory("Data")]
		public event System.EventHandler AsyncFetchComplete
		{
			// Synchronized accessors lock the instance, so concurrent subscribers do not lose one
			// another's delegates during Combine or Remove.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.asyncFetchCompleteHandler = (EventHandler)System.Delegate.Combine(this.asyncFetchCompleteHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.asyncFetchCompleteHandler = (System.EventHandler)System.Delegate.Remove(this.asyncFetchCompleteHandler, value);
			}
		} // AsyncFetchComplete

		/// <summary>
		/// Handlers may change the incoming value; see RaiseBeforeFieldChange.
		/// </summary>
		[LocalizedCategory("Modification")]
		[LocalizedDescription("C1DataTableSource.BeforeFieldChange", "Fired before a field value is set.")]
		public event FieldChangeEventHandler BeforeFieldChange
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.beforeFieldChangeHandler = (FieldChangeEventHandler)System.Delegate.Combine(this.beforeFieldChangeHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.beforeFieldChangeHandler = (FieldChangeEventHandler)System.Delegate.Remove(this.beforeFieldChangeHandler, value);
			}
		} // BeforeFieldChange

		[LocalizedDescription("C1DataTableSource.AfterFieldChange", "Fired after a field value is set.")]
		[LocalizedCategory("Modification")]
		public event FieldChangeEventHandler AfterFieldChange
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.afterFieldChangeHandler = (FieldChangeEventHandler)System.Delegate.Combine(this.afterFieldChangeHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.afterFieldChangeHandler = (FieldChangeEventHandler)System.Delegate.Remove(this.afterFieldChangeHandler, value);
			}
		} // AfterFieldChange

		/// <summary>
		/// Raised by RaiseBeforeAddNew with a null row.
		/// </summary>
		[LocalizedCategory("AddNew")]
		[LocalizedDescription("C1DataTableSource.BeforeAddNew", "Fired before a new (empty) row is added.")]
		public event RowChangeEventHandler BeforeAddNew
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.beforeAddNewHandler = (RowChangeEventHandler)System.Delegate.Combine(this.beforeAddNewHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.beforeAddNewHandler = (RowChangeEventHandler)System.Delegate.Remove(this.beforeAddNewHandler, value);
			}
		} // BeforeAddNew

		[LocalizedCategory("AddNew")]
		[LocalizedDescription("C1DataTableSource.AfterAddNew", "Fired after a new (empty) row is added.")]
		public event RowChangeEventHandler AfterAddNew
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.afterAddNewHandler = (RowChangeEventHandler)System.Delegate.Combine(this.afterAddNewHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.afterAddNewHandler = (RowChangeEventHandler)System.Delegate.Remove(this.afterAddNewHandler, value);
			}
		} // AfterAddNew

		/// <summary>
		/// Raised by RaiseAfterChanges.
		/// </summary>
		[LocalizedDescription("C1DataTableSource.AfterChanges", "Fired when all changes initiated by a field change are done and handled by the business logic code.")]
		[LocalizedCategory("Modification")]
		public event RowChangeEventHandler AfterChanges
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.afterChangesHandler = (RowChangeEventHandler)System.Delegate.Combine(this.afterChangesHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.afterChangesHandler = (RowChangeEventHandler)System.Delegate.Remove(this.afterChangesHandler, value);
			}
		} // AfterChanges

		[LocalizedDescription("C1DataTableSource.BeforeBeginEdit", "Fired when the user starts editing a row, before the row enters edit mode.")]
		[LocalizedCategory("Edit")]
		public event RowChangeEventHandler BeforeBeginEdit
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.beforeBeginEditHandler = (RowChangeEventHandler)System.Delegate.Combine(this.beforeBeginEditHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.beforeBeginEditHandler = (RowChangeEventHandler)System.Delegate.Remove(this.beforeBeginEditHandler, value);
			}
		} // BeforeBeginEdit

		[LocalizedCategory("Edit")]
		[LocalizedDescription("C1DataTableSource.AfterBeginEdit", "Fired when the user starts editing a row, after the row enters edit mode.")]
		public event RowChangeEventHandler AfterBeginEdit
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.afterBeginEditHandler = (RowChangeEventHandler)System.Delegate.Combine(this.afterBeginEditHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.afterBeginEditHandler = (RowChangeEventHandler)System.Delegate.Remove(this.afterBeginEditHandler, value);
			}
		} // AfterBeginEdit

		[LocalizedDescription("C1DataTableSource.BeforeEndEdit", "Fired when the user finishes editing a row, before the row leaves edit mode.")]
		[LocalizedCategory("Edit")]
		public event RowChangeEventHandler BeforeEndEdit
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.beforeEndEditHandler = (RowChangeEventHandler)System.Delegate.Combine(this.beforeEndEditHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.beforeEndEditHandler = (RowChangeEventHandler)System.Delegate.Remove(this.beforeEndEditHandler, value);
			}
		} // BeforeEndEdit

		[LocalizedDescription("C1DataTableSource.AfterEndEdit", "Fired when the user finishes editing a row, after the row leaves edit mode.")]
		[LocalizedCategory("Edit")]
		public event RowChangeEventHandler AfterEndEdit
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.afterEndEditHandler = (RowChangeEventHandler)System.Delegate.Combine(this.afterEndEditHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.afterEndEditHandler = (RowChangeEventHandler)System.Delegate.Remove(this.afterEndEditHandler, value);
			}
		} // AfterEndEdit

		[LocalizedDescription("C1DataTableSource.BeforeCancelEdit", "Fired when the user cancels editing a row, before reverting the changes made to the row.")]
		[LocalizedCategory("Edit")]
		public event RowChangeEventHandler BeforeCancelEdit
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.beforeCancelEditHandler = (RowChangeEventHandler)System.Delegate.Combine(this.beforeCancelEditHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.beforeCancelEditHandler = (RowChangeEventHandler)System.Delegate.Remove(this.beforeCancelEditHandler, value);
			}
		} // BeforeCancelEdit

		[LocalizedDescription("C1DataTableSource.AfterCancelEdit", "Fired when the user cancels editing a row, after reverting the changes made to the row.")]
		[LocalizedCategory("Edit")]
		public event RowChangeEventHandler AfterCancelEdit
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.afterCancelEditHandler = (RowChangeEventHandler)System.Delegate.Combine(this.afterCancelEditHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.afterCancelEditHandler = (RowChangeEventHandler)System.Delegate.Remove(this.afterCancelEditHandler, value);
			}
		} // AfterCancelEdit

		/// <summary>
		/// Raised by RaiseBeforeEndAddNew and RaiseAfterEndAddNew respectively.
		/// </summary>
		[LocalizedCategory("AddNew")]
		[LocalizedDescription("C1DataTableSource.BeforeEndAddNew", "Fired before a newly added row becomes a regular row in the rowset, that is, when its primary key and other required (AllowDbNull=false) fields are specified.")]
		public event RowChangeEventHandler BeforeEndAddNew
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.beforeEndAddNewHandler = (RowChangeEventHandler)System.Delegate.Combine(this.beforeEndAddNewHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.beforeEndAddNewHandler = (RowChangeEventHandler)System.Delegate.Remove(this.beforeEndAddNewHandler, value);
			}
		} // BeforeEndAddNew

		[LocalizedDescription("C1DataTableSource.AfterEndAddNew", "Fired after a newly added row becomes a regular row in the rowset, that is, when its primary key and other required (AllowDbNull = False) fields are specified.")]
		[LocalizedCategory("AddNew")]
		public event RowChangeEventHandler AfterEndAddNew
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.afterEndAddNewHandler = (RowChangeEventHandler)System.Delegate.Combine(this.afterEndAddNewHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.afterEndAddNewHandler = (RowChangeEventHandler)System.Delegate.Remove(this.afterEndAddNewHandler, value);
			}
		} // AfterEndAddNew

		[LocalizedDescription("C1DataTableSource.BeforeFirstChange", "Fired before first change is made to a row (a field value changes) after the row last entered edit mode.")]
		[LocalizedCategory("Edit")]
		public event RowChangeEventHandler BeforeFirstChange
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.beforeFirstChangeHandler = (RowChangeEventHandler)System.Delegate.Combine(this.beforeFirstChangeHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.beforeFirstChangeHandler = (RowChangeEventHandler)System.Delegate.Remove(this.beforeFirstChangeHandler, value);
			}
		} // BeforeFirstChange

		[LocalizedDescription("C1DataTableSource.AfterFirstChange", "Fired after first change is made to a row (a field value changes) after the row last entered edit mode.")]
		[LocalizedCategory("Edit")]
		public event RowChangeEventHandler AfterFirstChange
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.afterFirstChangeHandler = (RowChangeEventHandler)System.Delegate.Combine(this.afterFirstChangeHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.afterFirstChangeHandler = (RowChangeEventHandler)System.Delegate.Remove(this.afterFirstChangeHandler, value);
			}
		} // AfterFirstChange

		/// <summary>
		/// Raised by RaiseBeforeDelete; the after event also receives the row values.
		/// </summary>
		[LocalizedDescription("C1DataTableSource.BeforeDelete", "Fired before a row is deleted.")]
		[LocalizedCategory("Delete")]
		public event RowChangeEventHandler BeforeDelete
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.beforeDeleteHandler = (RowChangeEventHandler)System.Delegate.Combine(this.beforeDeleteHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.beforeDeleteHandler = (RowChangeEventHandler)System.Delegate.Remove(this.beforeDeleteHandler, value);
			}
		} // BeforeDelete

		[LocalizedCategory("Delete")]
		[LocalizedDescription("C1DataTableSource.AfterDelete", "Fired after a row is deleted.")]
		public event RowChangeEventHandler AfterDelete
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.afterDeleteHandler = (RowChangeEventHandler)System.Delegate.Combine(this.afterDeleteHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.afterDeleteHandler = (RowChangeEventHandler)System.Delegate.Remove(this.afterDeleteHandler, value);
			}
		} // AfterDelete

		/// <summary>
		/// Protected event whose handlers OnUpdateError consults before falling back to the base
		/// class.
		/// </summary>
		protected event ErrorEventHandler UpdateErrorEventField
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.updateErrorHandler = (ErrorEventHandler)System.Delegate.Combine(this.updateErrorHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.updateErrorHandler = (ErrorEventHandler)System.Delegate.Remove(this.updateErrorHandler, value);
			}
		} // UpdateErrorEventField

	}
}
