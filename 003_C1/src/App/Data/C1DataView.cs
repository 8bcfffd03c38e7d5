/*
 * Exposes a sorted, filtered list of rows from one table view or table of a data set, for data
 * binding and for direct use. Filter, sort and permission settings are kept in fields. RefreshView
 * lazily creates an InternalView from TableViewName or TableName, pushes those settings into it
 * and builds it. Most IBindingList, IList, ICollection and ITypedList members forward to that
 * view, and several read members first try to create it. Views registered in _proxyViews are
 * unbuilt, rebuilt and sent Reset notifications when this view refreshes or when its IsDefault
 * state, data set or table view name changes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using C1.Util.Localization;
using C1.Data.SchemaObjects;

namespace App.Data
{
	/// <summary>
    /// This component maintains a sorted and filtered view of rows from one data table or table view
	/// contained in an embedded data source instance.
	/// </summary>
	[ToolboxBitmap(typeof(C1DataView))]
    public class C1DataView : BaseDataSourceComponent, ISupportInitialize, ITypedList, IBindingList, IList, ICollection, IEnumerable, IC1GetDataSource
	{
		//---------------------------------------------------------------------
		#region ** fields

		private bool _isDefault;
		/// <summary>
		/// The built row list that most list members forward to. It stays null until RefreshView
		/// finds a matching table view or table, or until CreateChildView assigns one. It is torn
		/// down by BeginInit, by Dispose and by RefreshView when recreate is true.
		/// </summary>
		private InternalView _internalView;
		/// <summary>
		/// Other InternalView instances added through RegisterChildView. The list is created
		/// lazily, so null means none are registered. Refresh, NotifyDefaultChildViews and
		/// CleanAllCachedRows rebuild these views or send them Reset notifications.
		/// </summary>
		private ArrayList _proxyViews;
		/// <summary>
		/// True between BeginInit and EndInit. While it is set, the TableName setter skips its
		/// refresh, and the TableViewName setter refreshes only for a default view.
		/// </summary>
		private bool _inInit;
		/// <summary>
		/// The user's read-only setting. RefreshView and the ReadOnly setter copy it into the
		/// internal view's ReadOnlyOverride.
		/// </summary>
		private bool _readOnly;
		/// <summary>
		/// Set only by CreateChildView. It makes Refresh keep the existing InternalView instead of
		/// recreating it. RefreshView could not rebuild a view bound to a parent row and relation
		/// from TableViewName or TableName alone.
		/// </summary>
		private bool _isChildView;
		/// <summary>
		/// Subscribers added through IBindingList.ListChanged. They are stored here and not on the
		/// internal view, so they survive recreation of _internalView. RaiseListChanged invokes
		/// them.
		/// </summary>
		private ListChangedEventHandler _listChanged;
		private GetListEventHandler _getRows;
		/// <summary>
		/// _tableViewName and _tableName exclude each other: setting either one to a non-empty
		/// value clears the other. When both could match, RefreshView tries the table view name
		/// first.
		/// </summary>
		private string _tableViewName = "";
		private string _tableName = "";
		/// <summary>
		/// Filter and sort settings are stored here so they survive recreation of the internal
		/// view. RefreshView copies them into the view before each Build.
		/// </summary>
		private string _rowFilter = "";
		private DataViewRowStateEnum _rowStateFilter = DataViewRowStateEnum.CurrentRows;
		private string _sort = "";
		private bool _allowAddNew = true;
		private bool _allowDelete = true;
		/// <summary>
		/// CreateChildView sets this to false, so property changes on a child view do not refresh
		/// it automatically.
		/// </summary>
		private bool _autoRefresh = true;
		/// <summary>
		/// True only while Refresh runs RefreshView. NotifyDefaultChildViews returns early while it
		/// is set, so the proxy views are not rebuilt through that path during this view's own
		/// refresh. Refresh handles them itself afterwards.
		/// </summary>
		private bool _inMyRefresh = false;

		#endregion

		//---------------------------------------------------------------------
		#region ** ctors

		/// <summary>
		/// Initializes a new instance of the C1DataView class.
		/// </summary>
		public C1DataView()
		{
		}

		/// <summary>
		/// Used only by CreateChildView. It assigns DataSet2 directly, which skips the DataSet
		/// setter's AddView call and its name checks.
		/// </summary>
		private C1DataView(C1DataSet dataSet)
		{
			this.DataSet2 = dataSet;
		}

		#endregion
		
		//---------------------------------------------------------------------
		#region ** implementing the ISupportInitialize interface

		void ISupportInitialize.BeginInit()
		{
			this.BeginInitImpl();
		}

		void ISupportInitialize.EndInit()
		{
			this.EndInitImpl();
		}

		/// <summary>
		/// Executes the behavior that is tagged with a ISupportInitialize.BeginInit() call.
		/// See interface ISupportInitialize.
		/// </summary>
		protected void BeginInitImpl()
		{
			// Discards any existing view so that the next read builds a fresh one using the
			// settings assigned during initialization.
			if (this._internalView != null)
				this._internalView.Teardown();
			this._internalView = null;
			this._inInit = true;
		}

		/// <summary>
		/// Executes the behavior that is tagged with a ISupportInitialize.EndInit() call.
		/// See interface ISupportInitialize.
		/// </summary>
		protected void EndInitImpl()
		{
			// Only clears the flag and does not refresh. The view is built on the next read, such
			// as Count, the indexer or enumeration.
			this._inInit = false;
		}
		
		#endregion

		//---------------------------------------------------------------------
		#region ** IC1GetDataSource

		/// <summary>
		/// Returns an interface representing the embedded data source instance
		/// that is associated with this component. See IC1DataSource.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IC1DataSource GetDataSource()
		{
			return null;
		}

		/// <summary>
		/// Returns an interface representing the internal grid data view object that is associated with this
		/// component. See IC1DataView.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IC1DataView GetDataView()
		{
			// Returns the view without trying to create it, unlike the ITypedList members. The
			// result is null until something has built the view.
			if (this._internalView == null)
				return null;
			else
				return this._internalView;
		}
		#endregion
		
		//---------------------------------------------------------------------
		#region ** implementing the System.ComponentModel.ITypedList interface

        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] c)
		{
			// Binders may ask for properties before any data is read, so this tries to create the
			// view first. If it is still null, for example with no data set, a closed session or
			// no matching name, an empty collection is returned so binders see no columns instead
			// of failing.
			if (this._internalView == null)
				this.RefreshView(false, false);
			if (this._internalView == null)
				return new PropertyDescriptorCollection(new PropertyDescriptor[0]);
			return this._internalView.GetItemProperties(c);
		}

        string ITypedList.GetListName(PropertyDescriptor[] c)
		{
			// Same lazy creation as GetItemProperties. An empty name is returned when no view
			// exists.
			if (this._internalView == null)
				this.RefreshView(false, false);
			if (this._internalView == null)
				return "";
			return this._internalView.GetListName(c);
		}
		#endregion

		//---------------------------------------------------------------------
		#region ** implementing the System.ComponentModel.IBindingList interface

        void IBindingList.AddIndex(PropertyDescriptor c)
		{
			// This and the other IBindingList methods forward without a null check. They need the
			// view to exist already, for example after Count, the indexer, enumeration or a
			// refresh has created it.
			this._internalView.AddIndex(c);
		}

		object IBindingList.AddNew()
		{
			return this._internalView.AddNew();
		}

        void IBindingList.ApplySort(PropertyDescriptor c, ListSortDirection d)
		{
			this._internalView.ApplySort(c, d);
		}

        int IBindingList.Find(PropertyDescriptor c, object d)
		{
			return this._internalView.Find(c, d);
		}

        void IBindingList.RemoveIndex(PropertyDescriptor c)
		{
			this._internalView.RemoveIndex(c);
		}

		void IBindingList.RemoveSort()
		{
			this._internalView.RemoveSort();
		}

		bool IBindingList.AllowEdit
		{
			// These capability flags report false while no internal view exists, so binders treat
			// the list as not editable until it is built.
			get { return this._internalView != null && this._internalView.AllowEdit; }
		}

		bool IBindingList.AllowNew
		{
			get { return this._internalView != null && this._internalView.AllowNew; }
		}

		bool IBindingList.AllowRemove
		{
			get { return this._internalView != null && this._internalView.AllowRemove; }
		}

		bool IBindingList.IsSorted
		{
			get { return this._internalView != null && this._internalView.IsSorted; }
		}

        ListSortDirection IBindingList.SortDirection
		{
			get
			{
				if (this._internalView != null)
					return this._internalView.SortDirection;
				// Ascending is reported when there is no view, matching IsSorted, which is false
				// in that case.
				return ListSortDirection.Ascending;
			}
		}

        PropertyDescriptor IBindingList.SortProperty
		{
			get
			{
				if (this._internalView != null)
					return this._internalView.SortProperty;
				return null;
			}
		}

		bool IBindingList.SupportsChangeNotification
		{
			// Always true, because notifications come from RaiseListChanged on this component
			// whether or not the internal view exists yet.
			get { return true; }
		}


		bool IBindingList.SupportsSearching
		{
			get { return this._internalView != null && this._internalView.SupportsSearching; }
		}

		bool IBindingList.SupportsSorting
		{
			get { return this._internalView != null && this._internalView.SupportsSorting; }
		}

		event ListChangedEventHandler IBindingList.ListChanged
		{
			add {	this._listChanged += value; }
			remove { this._listChanged -= value; }
		}
		#endregion

		//---------------------------------------------------------------------
		#region ** implementing the System.Collections.IList interface

		bool IList.IsFixedSize
		{
			// With no view, the list reports itself as fixed-size and read-only, so binders do not
			// try to add or remove items.
			get { return this._internalView == null || this._internalView.IsFixedSize; }
		}

		bool IList.IsReadOnly
		{
			get { return this._internalView == null || this._internalView.IsReadOnly; }
		}

		object IList.this[int index]
		{
			get
			{
				// Only the getter tries to create the view. It then indexes the view directly, so
				// RefreshView must have produced one. The setter requires an existing view.
				if (this._internalView == null)
					this.RefreshView(false, false);
				return this._internalView[index];
			}
			set { this._internalView[index] = value; }
		}

        /// <summary>
        /// The IList mutators forward directly and need an existing view, the same as the
        /// IBindingList methods.
        /// </summary>
        int IList.Add(object c)
        {
			return this._internalView.Add(c);
		}

		void IList.Clear()
		{
			this._internalView.Clear();
		}

        bool IList.Contains(object c)
		{
			return this._internalView.Contains(c);
		}

        int IList.IndexOf(object c)
		{
			return this._internalView.IndexOf(c);
		}

        void IList.Insert(int c, object d)
		{
			this._internalView.Insert(c, d);
		}

        void IList.Remove(object c)
		{
			this._internalView.Remove(c);
		}

        void IList.RemoveAt(int c)
        {
            this._internalView.RemoveAt(c);
        }
        #endregion

        //---------------------------------------------------------------------
        #region ** implementing the System.Collections.ICollection interface

		int ICollection.Count
		{
			get
			{
				// Refreshes only when the view is null, with fromMethodCall false. The public
				// Count also refreshes when the view exists but is not built, and passes true.
				// Returns 0 if no view could be created.
				if (this._internalView == null)
					this.RefreshView(false, false);
				if (this._internalView != null)
					return this._internalView.Count;
				else
					return 0;
			}
		}

		bool ICollection.IsSynchronized
		{
			// Reports not synchronized without a view. SyncRoot is then null.
			get { return this._internalView != null && this._internalView.IsSynchronized; }
		}

		object ICollection.SyncRoot
		{
			get
			{
				if (this._internalView != null)
					return this._internalView.SyncRoot;
				return null;
			}
		}

        void ICollection.CopyTo(Array c, int d)
        {
            this._internalView.CopyTo(c, d);
        }
        /// <summary>
        /// Typed overloads for DataItem that forward to the view without a null check.
        /// </summary>
        public void CopyTo(DataItem[] array, int index)
        {
            _internalView.CopyTo(array, index);
        }
        public int IndexOf(DataItem row)
        {
            return _internalView.IndexOf(row);
        }
        public bool Contains(DataItem row)
        {
            // A negative index from IndexOf means the row is not in this view.
            return (this.IndexOf(row) >= 0);
        }

		#endregion

		//---------------------------------------------------------------------
		#region ** implementing the System.Collections.IEnumerable interface

		IEnumerator IEnumerable.GetEnumerator()
		{
			// Returns an enumerator over an empty array when no view can be created, so foreach
			// over an unconfigured view yields nothing.
			if (this._internalView == null)
				this.RefreshView(false, false);
			if (this._internalView == null)
				return new object[0].GetEnumerator();
			return this._internalView.GetEnumerator();
		}
		
		#endregion

		//---------------------------------------------------------------------
		#region ** Component

		/// <summary>
		/// Releases the unmanaged resources used by the component and, optionally, releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources</param>
		protected override void Dispose(bool disposing)
		{
			// The view is torn down only when disposing is true. RemoveView runs in both cases, so
			// the data set drops this component either way.
			if (disposing && this._internalView != null)
				this._internalView.Teardown();
			if (this.DataSet2 != null)
				this.DataSet2.RemoveView(this);
			base.Dispose(disposing);
		}

		#endregion

		//---------------------------------------------------------------------
		#region ** methods

		/// <summary>
		/// Creates and returns a C1DataView object containing child rows of a parent row.
		/// </summary>
		/// <param name="dataSet">The containing data set</param>
		/// <param name="relationName">Name of relation</param>
		/// <param name="parentRow">Parent row</param>
		/// <returns>C1DataView object containing child rows</returns>
		[LocalizedDescription("C1DataView.CreateChildView", "Creates and returns a C1DataView object containing child rows of a parent row.")]
		public static C1DataView CreateChildView(C1DataSet dataSet, string relationName, C1DataRow parentRow)
		{
			// Requires an open diagram session. A relation name that is not found throws
			// InvalidOperationException. The relation must have a child, and the parent row's
			// table schema entity must be the relation's Parent; otherwise ArgumentException is
			// thrown.
			Diagram diagram = dataSet.DiagramSession.OwnerDiagram;
			if (diagram == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);
            int index = diagram.ViewRelations.IndexOf(relationName);
            if (index == -1)
                throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);
            ViewRelation viewRelation = diagram.ViewRelations[relationName];
			if (viewRelation.Child == null)
				throw new InvalidOperationException(DataObjectsResources.InvalidRelationParentChildMessage + viewRelation.Name);
			if (parentRow.DataTable.Rowset.SchemaEntity != viewRelation.Parent)
				throw new ArgumentException(DataObjectsResources.InvalidParentRowMessage);
			// The InternalView is built for the relation's child table view and bound to the
			// parent row's item, so it holds only that row's children.
			InternalView newView = new InternalView(dataSet, viewRelation.Child, null, true, parentRow.RowItem, viewRelation);
			C1DataView newObj = new C1DataView(dataSet);
			newView.DefaultView = newObj;
			newObj._isChildView = true;
			newObj._internalView = newView;
			// Child views do not refresh when their properties change; callers must call Refresh
			// to apply new settings.
			newObj._autoRefresh = false;
			// recreate is false, so the parent-bound view just assigned is kept. Because
			// _internalView is not null, RefreshView skips the name lookup and only applies the
			// settings and builds.
			newObj.RefreshView(false, true);
			return newObj;
		}

		/// <summary>
		/// Called during data set structure refresh. Refreshes data view row collection based on the new database
		/// structure.
		/// </summary>
		/// <param name="recreate"></param>
		/// <param name="fromMethodCall"></param>
		protected internal virtual void RefreshView(bool recreate, bool fromMethodCall)
		{
			// Without a data set there is nothing to build, and the current view, if any, is left
			// as it is.
			if (this.DataSet2 == null)
				return;
			if (recreate)
			{
				if (this._internalView != null)
					this._internalView.Teardown();
				this._internalView = null;
			}
			// Outside data set design mode, the structure is refreshed and filled from the schema
			// first. If the session is still not open, the method returns before creating or
			// building a view.
			if (!this.DataSet2.InDesignMode)
			{
				this.DataSet2.RefreshStructure();
				this.DataSet2.FillFromSchema(fromMethodCall);
				if (!this.DataSet2.IsSessionOpen)
					return;
			}
			// A new view is created only when none exists. A child view keeps its parent-bound
			// view here because it is never null at this point.
			if (this._internalView == null)
			{
				this.DataSet2.LoadSchemaDef();
				// The table view name wins. It must be non-empty and present in the diagram;
				// otherwise the table name is tried against the schema. If neither matches,
				// _internalView stays null.
				if (this._tableViewName.Length != 0 && this.DataSet2.Diagram != null
					&& this.DataSet2.Diagram.TableViews.IndexOf(this._tableViewName) != -1)
				{
					C1.Data.SchemaObjects.TableView tableView = this.DataSet2.Diagram.TableViews[this._tableViewName];
					this._internalView = new InternalView(this.DataSet2, tableView, null, false, null, null);
					this._internalView.DefaultView = this;
				}
				else if (this._tableName.Length != 0 && this.DataSet2.Schema != null
					&& this.DataSet2.Schema.Tables.IndexOf(this._tableName) != -1)
				{
					C1.Data.SchemaObjects.Table table = this.DataSet2.Schema.Tables[this._tableName];
					this._internalView = new InternalView(this.DataSet2, null, table, false, null, null);
					this._internalView.DefaultView = this;
				}
			}
			// The view is built only at runtime. In component design mode it may be created but is
			// left unbuilt.
			if (this._internalView != null && !this.IsInDesignMode)
			{
				if (this._internalView != null && this._internalView.TableViewSource != null)
				{
					// Views cannot sit on a table view that uses the Virtual or VirtualUnlimited
					// data access mode; this throws InvalidDataOperationException naming the user
					// table.
					if (this._internalView.TableViewSource.DataAccessMode == DataAccessModeEnum.Virtual ||
						this._internalView.TableViewSource.DataAccessMode == DataAccessModeEnum.VirtualUnlimited )
						throw new InvalidDataOperationException(DataObjectsResources.ViewsVirtualModeMessage, this._internalView.UserTable);
				}
				// The view is unbuilt before the settings change and built again afterwards, so
				// every setting takes effect together in one Build.
				if (this._internalView.IsBuilt)
					this._internalView.Unbuild();
				this._internalView.FilterExpression = this._rowFilter;
				this._internalView.RowState = this._rowStateFilter;
				this._internalView.SortState = this._sort;
				this._internalView.AllowNewState = this._allowAddNew;
				this._internalView.AllowRemoveState = this._allowDelete;
				this._internalView.ReadOnlyOverride = this._readOnly;
				this._internalView.Build();
			}
		}

		/// <summary>
		/// Refreshes all data within the data view.
		/// </summary>
		[LocalizedDescription("C1DataView.Refresh", "Refreshes view data.")]
		public void Refresh()
		{
			// Refreshes the whole underlying rowset, not only this view.
			this.Refresh(false);
		}

		/// <summary>
		/// Refreshes all data within the data view.
		/// </summary>
		/// <param name="thisViewOnly"></param>
		[LocalizedDescription("C1DataView.Refresh", "Refreshes view data.")]
		public void Refresh(bool thisViewOnly)
		{
			// The flag is cleared in finally so NotifyDefaultChildViews works again even if
			// RefreshView throws. Non-child views are recreated from their names; child views keep
			// their parent-bound view.
			this._inMyRefresh = true;
			try
			{
				this.RefreshView(!this._isChildView, true);
			}
			finally
			{
				this._inMyRefresh = false;
			}
			if (this._proxyViews != null)
			{
				// Each pass iterates over a copy of _proxyViews, so entries can be removed from
				// the real list inside the later loop.
				ArrayList proxyRowsets = new ArrayList(this._proxyViews);
				foreach (InternalView proxyView in proxyRowsets)
				{
					proxyView.Unbuild();
				}
			}
			if (this._internalView != null)
			{
				// True refreshes only this view's internal view. False refreshes the Rowset it
				// reads from instead.
				if (thisViewOnly)
					this._internalView.Refresh(false);
				else
				{
					if (this._internalView.Rowset != null)
						this._internalView.Rowset.Refresh();
				}
			}
			if (this._proxyViews != null)
			{
				ArrayList proxyRowsets = new ArrayList(this._proxyViews);
				foreach (InternalView proxyView in proxyRowsets)
				{
					// Proxy views whose parent row is suppressed are dropped from the list without
					// notification. Every other proxy view, left unbuilt by the first loop, gets a
					// Reset with index -1.
					if (proxyView.ParentRow != null && proxyView.ParentRow.IsSuppressed)
					{
						int i = this._proxyViews.IndexOf(proxyView);
						if (i != -1)
							this._proxyViews.RemoveAt(i);
					}
					else
						proxyView.FireChangeNotification(ListChangedType.Reset, -1);
				}
			}

		}

		/// <summary>
		/// Adds a new row to the data view.
		/// </summary>
		/// <returns>The new row</returns>
		[LocalizedDescription("C1DataView.AddNew", "Adds a new row to the data view.")]
		public C1DataRow AddNew()
		{
			// AllowAddNew is checked before the null check, so a disabled view throws
			// DisabledOperationException even before it is built; DataTable is null in that case.
			// The new DataItem is returned as its user-facing row.
			if (!this.AllowAddNew)
			{
				throw new DisabledOperationException(this.DataTable, OperationEnum.AddNew);
			}
			if (this._internalView == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);
			DataItem dataItem = (DataItem)this._internalView.AddNew();
			return dataItem.UserRow;
		}

		/// <summary>
		/// Deletes a row from the source table view or table.
		/// </summary>
		[LocalizedDescription("C1DataView.Delete", "Deletes a row from the source table view or table.")]
		public void Delete(int index)
		{
			// The index is a position in this view's sorted and filtered order, not in the source
			// table. The same permission-then-null check order as AddNew applies.
			if (!this.AllowDelete)
			{
				throw new DisabledOperationException(this.DataTable, OperationEnum.Delete);
			}
			if (this._internalView == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);
			this._internalView.RemoveAt(index);
		}
		
		/// <summary>
		/// Finds a row in the data view by the specified sort key value.
		/// </summary>
		/// <param name="key">The sort key value to search for.</param>
		/// <returns>The zero-based index of the row.</returns>
		[LocalizedDescription("C1DataView.Find", "Finds a row in the data view by the specified sort key value.")]
		public int Find(object key)
		{
			// Searches by the current sort key and returns the sorted position that
			// FindSortedIndex reports. The object[] overload below takes one value per sort key
			// part.
			if (this._internalView == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);
			return this._internalView.FindSortedIndex(key);
		}

		/// <summary>
		/// Finds a row in the data view by the specified sort key value.
		/// </summary>
		/// <param name="key">The sort key value to search for.</param>
		/// <returns>The zero-based index of the row.</returns>
		[LocalizedDescription("C1DataView.Find", "Finds a row in the data view by the specified sort key value.")]
		public int Find(object[] key)
		{
			if (this._internalView == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);
			return this._internalView.FindSortedIndexForValues(key);
		}

        #endregion

        //---------------------------------------------------------------------
        #region ** internal interface

        internal void RegisterChildView(InternalView view)
		{
			// The list is created lazily, and a view that is already registered is not added
			// twice.
			if (this._proxyViews == null)
				this._proxyViews = new ArrayList();
			if (!this._proxyViews.Contains(view))
				this._proxyViews.Add(view);
		}

		internal void UnregisterChildView(InternalView view)
		{
			// Unregistering a view that was never registered, or when no list exists, does
			// nothing.
			if (this._proxyViews == null)
				return;
			int p = this._proxyViews.IndexOf(view);
			if (p != -1)
				this._proxyViews.RemoveAt(p);
		}

		internal static void CheckViewNameAvailable(C1DataSet ds, string TableViewName)
		{
			// A null data set or name skips the check. Otherwise ArgumentException is thrown when
			// the data set already reports a default view with this name.
			if( ds == null || TableViewName == null)
				return;
			if (ds.FindDefaultViewByName(TableViewName) != null)
				throw new ArgumentException(DataObjectsResources.DuplicateDefaultViewMessage);
		}

		internal static void CheckTableViewNameAvailable(C1DataSet ds, C1.Data.SchemaObjects.TableView tableView)
		{
			if( ds == null || tableView == null )
				return;
			// Same check, taking the name from a schema table view.
			CheckViewNameAvailable(ds, tableView.Name);
		}

		#endregion
		

        protected override CurrentRowChangedEventArgs GetCurrentRowChangedEventArgs(bool forPosChanged, ListChangedType changeType, int changeRowNo, string dataMember)
        {
            // When bound to a table view, both its name and its table name are reported. When
            // bound to a table, only the table name is reported. Both stay empty when neither
            // resolves.
            String TableName        = "";
            String TableViewName    = "";
            C1.Data.SchemaObjects.TableView tableView = this.TableView;
            C1.Data.SchemaObjects.Table   table     = this.Table;
            if (tableView != null)
            {
                TableViewName = tableView.Name;
                TableName     = tableView.TableName;
            }
            else if(table != null)
            {
                TableName     = table.Name;
            }
            return GetCurrentRowChangedEventArgs(forPosChanged, changeType, changeRowNo,
                this.CurrencyManager, TableName, TableViewName, dataMember);
        }

		//---------------------------------------------------------------------
		#region ** internal interface

		internal void RaiseListChanged(ListChangedType listChangedType, int changeRowNo)
        {
            // Does nothing without a view, a rowset or subscribers.
            if (this._internalView == null)
                return;
            if (this._internalView.Rowset == null)
                return;
			if ( this._listChanged != null )
			{
				// An ItemChanged with row -1 identifies no single row, so it is sent as Reset
				// instead.
				if (listChangedType == ListChangedType.ItemChanged && changeRowNo == -1)
					listChangedType = ListChangedType.Reset;
				ListChangedEventArgs e = new ListChangedEventArgs(listChangedType, changeRowNo);
				// Cleared before notifying. If a handler causes a position-changed event, the flag
				// is set and the extra CurrentRowChanged below is skipped.
				this.PositionChangedRaised = false;
                bool raise = false;
                try
                {
                    // The rowset decides whether subscribers hear this change. AfterNotification
                    // runs in finally, so it pairs with BeforeNotification even when a handler
                    // throws.
                    raise = this._internalView.Rowset.BeforeNotification(e);
                    if (raise)
                        this._listChanged(this, e);
                }
                finally
                {
                    this._internalView.Rowset.AfterNotification();
                }
                if (raise && !this.PositionChangedRaised)
                {
                    CurrentRowChangedEventArgs args = this.GetCurrentRowChangedEventArgs(false, listChangedType, changeRowNo, "");
                    if (args != null)
                        this.OnCurrentRowChanged(args);
                }
			}
		}

        /// <summary>
        /// Forces _isDefault to false while the row sources are refreshed and each registered proxy
        /// view is rebuilt, unregistered and reset. Code reading IsDefault during this sees the
        /// non-default state. The old value is restored in finally. It runs before this view stops
        /// being default, leaves a data set or changes its table view name.
        /// </summary>
        private void CleanAllCachedRows()
        {
            bool former_default = this._isDefault;
            try
            {
                this._isDefault = false;
                if (this._internalView != null && this._internalView.Rowset != null && this._internalView.Rowset.Rows != null)
                    this._internalView.Rowset.Rows.RefreshTableSources();

                if(this._proxyViews != null)
                {
                    object[] array = this._proxyViews.ToArray();
                    foreach (InternalView view in array)
                    {
                        if (view != null)
                        {
                            view.Unbuild();
                            view.Build();
                            this.UnregisterChildView(view);
                            view.FireChangeNotification(ListChangedType.Reset, -1);
                        }
                    }
                }
            }
            finally
            {
                this._isDefault = former_default;
            }
        }

        /// <summary>
        /// The counterpart of CleanAllCachedRows. It forces _isDefault to true, refreshes the row
        /// sources and rebuilds and resets the views listed in the rowset's ProxyRowsets, not those
        /// in _proxyViews, and does not register them. The flag is restored in finally.
        /// </summary>
        private void SetupAllCachedRows()
        {
            bool former_default = this._isDefault;
            try
            {
                this._isDefault = true;
                if (this._internalView != null && this._internalView.Rowset != null)
                {
                    if (this._internalView.Rowset.Rows != null)
                        this._internalView.Rowset.Rows.RefreshTableSources();
                    if (this._internalView.Rowset.ProxyRowsets != null)
                    {
                        object[] array = this._internalView.Rowset.ProxyRowsets.ToArray();
                        foreach (InternalView view in array)
                        {
                            if (view != null)
                            {
                                view.Unbuild();
                                view.Build();
                                view.FireChangeNotification(ListChangedType.Reset, -1);
                            }
                        }
                    }
                }
            }
            finally
            {
                this._isDefault = former_default;
            }
        }

        internal void NotifyDefaultChildViews()
        {
            // Runs only for a default view, and not during this view's own Refresh.
            if( this._inMyRefresh || this.IsDefault == false )
                return;
            if (this._proxyViews != null)
            {
                ArrayList proxyRowsets = new ArrayList(this._proxyViews);
                foreach (InternalView proxyView in proxyRowsets)
                {
                    // Only proxy views that are already built are rebuilt and reset. Unbuilt ones
                    // are left alone.
                    if (proxyView.IsBuilt)
                    {
                        proxyView.Unbuild();
                        proxyView.Build();
                        proxyView.FireChangeNotification(ListChangedType.Reset, -1);
                    }
                }
            }
        }
        #endregion
        //---------------------------------------------------------------------
        #region ** C1DataView Events

		/// <summary>
		/// Used to programmatically specify the list of rows in a data view.
		/// </summary>
		[LocalizedCategory("Misc")]
        [LocalizedDescription("C1DataView.GetRows", "Used to programmatically specify the list of rows in a data view.")]
        public event GetListEventHandler GetRows
		{
			// Synchronized accessors lock on this instance while handlers are added or removed.
			[MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._getRows += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._getRows -= value;
            }
        }

        /// <summary>
        /// The handlers may replace e.List. The final list is written back through the ref
        /// parameter. With no handlers, aList is returned unchanged.
        /// </summary>
        internal void RaiseGetRows(ref ArrayList aList, C1DataRow Parent, string DataMember)
        {
            if (this._getRows != null)
            {
                GetListEventArgs e;
                e = new GetListEventArgs(aList, Parent, DataMember);
                this._getRows(this, e);
                aList = e.List;
            }
        }
                
		#endregion
        //---------------------------------------------------------------------
        #region ** properties
       
		/// <summary>
		/// Gets the data set object to which the data view belongs.
		/// </summary>
		[LocalizedCategory("Schema")]
		[LocalizedDescription("C1DataView.DataSet", "Gets the data set object to which the data view belongs.")]
		public virtual C1DataSet DataSet
		{
			get { return this.DataSet2; }
			set
			{
				// Assigning the current data set does nothing. For a default view, the name is
				// checked against the new data set before anything is changed, so a duplicate name
				// throws with the old binding intact. A null value only detaches the view.
				if (value == this.DataSet2)
					return;

				if( this._isDefault )
				{
					CheckViewNameAvailable(value, this._tableViewName);
				}
				//---
				if (this.DataSet2 != null)
				{
					// A default view cleans its cached rows before the old data set removes it,
					// and sets them up again after the new data set adds it.
					if (this._isDefault)
					{
						this.CleanAllCachedRows();
					}
					this.DataSet2.RemoveView(this);
				}
				//---
				this.DataSet2 = value;
				//---
				if (this.DataSet2 != null)
				{
					this.DataSet2.AddView(this);
					if (this._isDefault)
					{
						this.SetupAllCachedRows();
					}
				}
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Gets or sets the name of the source table view for this data view.
		/// </summary>
		[Editor("C1.Data.Design.ViewDiagramEntityNameEditor, C1.Data.Design", typeof(UITypeEditor))]
		[LocalizedCategory("Schema")]
        [LocalizedDescription("C1DataView.TableViewName", "Gets or sets the name of the source table view for this data view.")]
		public virtual string TableViewName
		{
			get { return this._tableViewName; }
			set
			{
				// The new value must not be null, because its Length is read.
				bool changed_ = this._tableViewName != value;

				// A default view checks the new name for duplicates and cleans its cached rows
				// before the name changes. For example, renaming from A to B checks B, cleans,
				// assigns, refreshes and then sets up again.
				if ( this._isDefault )
				{
					if (changed_)
					{
						CheckViewNameAvailable(this.DataSet2, value);
                        this.CleanAllCachedRows();
					}
				}
				//---
				this._tableViewName = value;
				if (this._tableViewName.Length != 0)
					this._tableName = "";
				//---
				if (changed_)
				{
					// A default view always refreshes on a change. Other views refresh only
					// outside initialization, and only with AutoRefresh on or in design mode.
					if (this._isDefault || (!this._inInit 
                        && (this._autoRefresh || this.IsInDesignMode ) ) )
						this.Refresh();
				}
				if ( changed_ && this._isDefault )
				{
					this.SetupAllCachedRows();
				}
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Gets or sets the name of the source table for this data view.
		/// </summary>
		[LocalizedDescription("C1DataView.TableName", "Gets or sets the name of the source table for this data view.")]
		[LocalizedCategory("Schema")]
		[Editor("C1.Data.Design.ViewEntityNameEditor, C1.Data.Design", typeof(UITypeEditor))]
		public virtual string TableName
		{
			get { return this._tableName; }
			set
			{
				// Unlike TableViewName, this has no default-view handling. A non-empty value
				// clears the table view name, and the refresh rules match the non-default case
				// there.
				bool changed_ = this._tableName != value;
				//---
				this._tableName = value;
				if (this._tableName.Length != 0)
					this._tableViewName = "";
				//---
				if (changed_ && !this._inInit)
				{
					if (this._autoRefresh || this.IsInDesignMode)
						this.Refresh();
				}
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Gets the schema TableView used in the data view, if the TableViewName property is set.
		/// </summary>
		[LocalizedDescription("C1DataView.TableView", "Gets the schema TableView used in the data view, if the TableViewName property is set.")]
		[Browsable(false)]
		[LocalizedCategory("Schema")]
		public virtual C1.Data.SchemaObjects.TableView TableView
		{
			get
			{
				// Returns null when the name is empty, when there is no data set or diagram, or
				// when the name is not found.
				if (this._tableViewName.Length == 0 || this.DataSet2 == null || this.DataSet2.Diagram == null)
					return null;
				int index = this.DataSet2.Diagram.TableViews.IndexOf(this._tableViewName);
				if (index == -1)
					return null;
				return this.DataSet2.Diagram.TableViews[index];
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Gets the schema Table used in the data view, if the TableName property is set.
		/// </summary>
		[Browsable(false)]
        [LocalizedDescription("C1DataView.Table", "Gets the schema Table used in the data view, if the TableName property is set.")]
		[LocalizedCategory("Schema")]
		public virtual C1.Data.SchemaObjects.Table Table
		{
			get
			{
				// Returns null when the name is empty, when there is no data set or schema, or
				// when the name is not found in the schema tables.
				if (this._tableName.Length == 0 || this.DataSet2 == null || this.DataSet2.Schema == null)
					return null;
				int index = this.DataSet2.Schema.Tables.IndexOf(this._tableName);
				if (index == -1)
					return null;
				return this.DataSet2.Schema.Tables[index];
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Gets or sets a value indicating whether this component's RowFilter and Sort
		/// settings are applied to any binding to the table view in the data set.
		/// </summary>
		[LocalizedDescription("C1DataView.IsDefault", "Gets or sets a value indicating whether this component's RowFilter and Sort settings are applied to any binding to the table view in the data set.")]
		[DefaultValue(false)]
		[LocalizedCategory("Schema")]
		public bool IsDefault
		{
			get { return this._isDefault; }
			set
			{
				// Setting the current value does nothing. Turning the flag on checks the table
				// view name first, so a duplicate throws before any state changes. The flag is set
				// before SetupAllCachedRows and cleared before CleanAllCachedRows.
				if(this._isDefault != value)
				{				
					if(value == true)
					{
						CheckViewNameAvailable(this.DataSet2, this.TableViewName);
					}
					//---
					if(value == true)
					{
						this._isDefault = true;
						this.SetupAllCachedRows();
					}
					else
					{
						this._isDefault = false;
						this.CleanAllCachedRows();
					}
				}
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Returns the C1DataView component with IsDefault=True, if one is connected 
		/// to this data view.
		/// </summary>
		[Browsable(false)]
        [LocalizedDescription("C1DataView.DefaultDataView", "Returns the C1DataView component with IsDefault=True, if one is connected to this data view.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedCategory("Data")]
		public C1DataView DefaultDataView
		{
			get
			{
				// Read from the internal view's SourceView. It is null until a view exists.
				if (this._internalView == null )
					return null;
				else return this._internalView.SourceView;
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Gets or sets the expression used to filter rows in the data view.
		/// </summary>
		[LocalizedCategory("Data")]
        [LocalizedDescription("C1DataView.RowFilter", "Gets or sets the expression used to filter rows in the data view.")]
		[DefaultValue( "" )]
		public string RowFilter
		{
			get { return this._rowFilter; }
			set
			{
				// Refreshes only when AutoRefresh is on and a view or proxy views exist. Otherwise
				// the value waits for the next RefreshView.
				if (this._rowFilter != value)
				{
					this._rowFilter = value;
					if (this._autoRefresh)
					{
						if (this._internalView != null ||
							this._proxyViews != null )
							this.Refresh();
					}
				}
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Gets or sets the row state filter used in the data view.
		/// </summary>
		[DefaultValue( DataViewRowStateEnum.CurrentRows )]
        [LocalizedDescription("C1DataView.RowStateFilter", "Gets or sets the row state filter used in the data view.")]
		[LocalizedCategory("Data")]
		public DataViewRowStateEnum RowStateFilter
		{
			get { return this._rowStateFilter; }
			set
			{
				// Unlike RowFilter and Sort, an automatic refresh here also requires the view to
				// have a rowset.
				if (this._rowStateFilter != value)
				{
					this._rowStateFilter = value;
					if (this._autoRefresh)
					{
						if (this._internalView != null && this._internalView.Rowset != null)
							this.Refresh();
					}
				}
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Gets or sets the sort field or fields, and sort order for the data view.
		/// </summary>
		[DefaultValue( "" )]
		[LocalizedCategory("Data")]
		[LocalizedDescription("C1DataView.Sort", "Gets or sets the sort field or fields, and sort order for the data view.")]
		public string Sort
		{
			get { return this._sort; }
			set
			{
				if (this._sort != value)
				{
					this._sort = value;
					if (this._autoRefresh)
					{
						if (this._internalView != null ||
							this._proxyViews != null)
							this.Refresh();
					}
				}
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Gets the data table object which is the source of this data view.
		/// </summary>
		[LocalizedCategory("Data")]
        [LocalizedDescription("C1DataView.DataTable", "Gets the data table object which is the source of this data view.")]
		[Browsable(false)]
		public override C1DataTable DataTable
		{
			get
			{
				// Null until a view with a rowset exists.
				if (this._internalView == null || this._internalView.Rowset == null)
					return null;
				return this._internalView.Rowset.UserRowsetObj;
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Gets or sets a value indicating whether the data view is automatically refreshed
		/// when one of the following properties changes: TableViewName, TableName,
		/// RowFilter, RowStateFilter, Sort.
		/// </summary>
		[LocalizedCategory("Data")]
		[DefaultValue( true )]
        [LocalizedDescription("C1DataView.AutoRefresh", "Gets or sets a value indicating whether the data view is automatically refreshed when one of the following properties changes: TableViewName, TableName, RowFilter, RowStateFilter, Sort.")]
		public bool AutoRefresh
		{
			get { return this._autoRefresh; }
			set
			{
				// Changing this setting does not refresh the view by itself.
				this._autoRefresh = value;
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Gets or sets a value indicating whether changes to the rows of this data
		/// view are allowed.
		/// </summary>
		[LocalizedCategory("Data")]
        [LocalizedDescription("C1DataView.ReadOnly", "Gets or sets a value indicating whether changes to the rows of this data view are allowed.")]
		[DefaultValue( false )]
		public bool ReadOnly
		{
			get
			{
				// Without a data set or in data set design mode, only the stored setting is
				// reported. At runtime, the view is read-only if either the setting or the
				// internal view's override says so.
				if (this.DataSet2 == null || this.DataSet2.InDesignMode)
					return this._readOnly;
				if (this._readOnly == true)
					return true;
				if (this._internalView != null &&
					this._internalView.ReadOnlyOverride == true)
				{
					return true;
				}
				return false;
			}
			set
			{
				// The setting is written to the field and to any live view. A later RefreshView
				// copies the field into a recreated view.
				this._readOnly = value;
				if (this._internalView != null)
					this._internalView.ReadOnlyOverride = value;
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Gets or sets a value indicating whether adding new rows to this data
		/// view is allowed.
		/// </summary>
        [LocalizedDescription("C1DataView.AllowAddNew", "Gets or sets a value indicating whether adding new rows to this data view is allowed.")]
		[DefaultValue( true )]
		[LocalizedCategory("Data")]
		public bool AllowAddNew
		{
			get
			{
				// At runtime, both the stored setting and the internal view's AllowNewState must
				// allow adding. In design mode, or without a data set, only the stored setting
				// counts.
				if (this.DataSet2 == null || this.DataSet2.InDesignMode)
					return this._allowAddNew;
				//---
				if (!this._allowAddNew)
					return false;
				//---
				if (this._internalView != null && !this._internalView.AllowNewState)
					return false;
				return true;
			}
			set
			{
				this._allowAddNew = value;
				if (this._internalView != null)
					this._internalView.AllowNewState = value;
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Gets or sets a value indicating whether deleting rows from this data
		/// view is allowed.
		/// </summary>
		[DefaultValue( true )]
        [LocalizedDescription("C1DataView.AllowDelete", "Gets or sets a value indicating whether deleting rows from this data view is allowed.")]
		[LocalizedCategory("Data")]
		public bool AllowDelete
		{
			get
			{
				// Same rule as AllowAddNew, using the internal view's AllowRemoveState.
				if (this.DataSet2 == null || this.DataSet2.InDesignMode)
					return this._allowDelete;
				//---
				if (!this._allowDelete)
					return false;
				//---
				if (this._internalView != null && !this._internalView.AllowRemoveState)
					return false;
				return true;
			}
			set
			{
				this._allowDelete = value;
				if (this._internalView != null)
					this._internalView.AllowRemoveState = value;
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Gets the total number of rows in the data view.
		/// </summary>
		[LocalizedCategory("Data")]
        [LocalizedDescription("C1DataView.Count", "Gets the total number of rows in the data view.")]
		[Browsable(false)]
		public int Count
		{
			get
			{
				// Refreshes when the view is missing or not built, unlike ICollection.Count.
				// Returns 0 if no view could be created.
				if (this._internalView == null || this._internalView.IsBuilt == false)
					this.RefreshView(false, true);
				if (this._internalView != null)
					return this._internalView.Count;
				else
					return 0;
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Gets the row at the specified index in the data view.
		/// </summary>
		[LocalizedCategory("Data")]
        [LocalizedDescription("C1DataView.Item", "Gets the row at the specified index in the data view.")]
		public C1DataRow this[int index]
		{
			get
			{
				// Builds the view on demand like Count. The index is a position in the sorted and
				// filtered order, and the row is returned as its user-facing row.
				if (this._internalView == null || this._internalView.IsBuilt == false)
					this.RefreshView(false, true);
				DataItem dataItem = (DataItem)this._internalView[index];
				return dataItem.UserRow;
			}
		}
		//---------------------------------------------------------------------
        internal InternalView CurrentInternalView
        {
			// Returns the current view without creating or building it.
			get { return this._internalView; }
        }
		//---------------------------------------------------------------------
		internal bool IsInDesignMode
		{
			// This is the component's own DesignMode, which is separate from the data set's
			// InDesignMode checked elsewhere.
			get { return base.DesignMode; }
		}
		//---------------------------------------------------------------------
		internal bool HasGetRowsHandlers
		{
            // Lets callers skip RaiseGetRows when no handler is attached.
            get { return (this._getRows != null); }
        }

		#endregion

    }
}
