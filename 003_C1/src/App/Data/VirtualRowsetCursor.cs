/*
 * Presents a keyed rowset as a virtual window: rows are fetched in key-ordered segments, each held
 * by a RowsetSynchronizer in `fets`, and MoveToFetch copies one of them (`fetsCurrentFetch`) into
 * the main session's rowset storage. Navigation calls (SeekKey, MoveToBoundary, Step, GoToRow) and
 * bound-control scrolling feed into AdjustScrollBar. It fetches or switches segments when the
 * visible window nears an edge the current segment does not reach, then RelocAllManagerFetch
 * resets list binding and scrolls the control. In automatic asynchronous mode, a background thread
 * keeps fetching forward from the last chained segment while a timer calls FetchMore; once the
 * chain reaches the end of the data, FetchMore merges every chained segment into the rowset and
 * marks all rows loaded. Shared state is guarded by lock(this) plus the `timerLock` counter, which
 * the UI timer ticks check so they do nothing while another locked operation is running on the
 * same thread.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Specialized;

using C1.Data.SchemaObjects;
using C1.Data.InternalImpl;

namespace App.Data
{
	internal class VirtualRowsetCursor: IC1DataSource
	{
		/// <summary>
		/// Interval in milliseconds of `asyncTimerState`, whose ticks keep calling FetchMore until
		/// all rows are merged.
		/// </summary>
		const int ASYNC_TIME_INTERVALS = 3000;
		/// <summary>
		/// Delay in milliseconds of the repaint timer; its tick disables and drops the timer, so
		/// each AsyncRepaint call fires it at most once.
		/// </summary>
		const int ASYNC_TIMER_INTERVAL = 20;

		/// <summary>
		/// `sc` owns the rowset that bound controls see; `scCurrent` is built lazily for foreground
		/// fetches and as the staging session for copying segments; `scBackground` serves only the
		/// background thread, so the two threads never fill the same session.
		/// </summary>
		DiagramSession sc;
		DiagramSession scCurrent;
		DiagramSession scBackground;
		InternalRowset _rowset;
		TableView _tableView;
		string _linkName = "";
		/// <summary>
		/// Non-null only when a virtual key clause was given; otherwise ordering follows the
		/// primary key.
		/// </summary>
		SortFieldCollection _fieldDesciptors;
		/// <summary>
		/// Fields that order every segment and every key lookup: either a copy of the primary key
		/// or the fields parsed from the key clause.
		/// </summary>
		FieldBase [] keyFields;
		//
		ArrayList fets = new ArrayList ();
		/// <summary>
		/// Segment whose rows currently fill the rowset; null until ApplyFilter finds rows and
		/// again after Reset.
		/// </summary>
		RowsetSynchronizer fetsCurrentFetch;
		IC1ComplexBoundControl _boundControl;
		int _boundControlVisibleRowCount = 0;
		/// <summary>
		/// Above zero while this cursor itself scrolls the control, so BoundControlScrolled and
		/// GoToRow ignore the callbacks that scroll raises.
		/// </summary>
		int boundControlScrollCounter;
		//
		int PendingRows;
		int FetchRows;
		int changeCount;
		/// <summary>
		/// Chain of segments contiguous in key order, starting with the initial fetch;
		/// CheckConState extends it and FetchMore merges it.
		/// </summary>
		ArrayList fetsState;
		System.Windows.Forms.Timer asyncTimer;
		System.Windows.Forms.Timer asyncTimerState;
		//
		bool asyncTimerRepaint;
		FilterConditions _filterConditions;
		bool _asyncEnabled;
		/// <summary>
		/// Set once FetchMore has merged every row into the rowset; from then on navigation uses
		/// rowset indexes directly and fetching stops.
		/// </summary>
		bool dataSourceLoaded;

		Thread asyncThread;
		/// <summary>
		/// Request for AsyncFetchData; it stays non-null while that one-off thread waits or runs,
		/// so AdjustScrollBar starts at most one at a time.
		/// </summary>
		VirtualFetchInfo asyncNewFetchInfo;

		/// <summary>
		/// Index of the current row in the rowset, or -1 when there is none.
		/// </summary>
		int fetsCurrentRow = -1;

		int visibleRowFirst = -1;
		int visibleRowLast = -1;

		/// <summary>
		/// Built once by PrepareDCMapInfos; maps each referenced rowset name to a view of its
		/// deleted rows sorted by primary key.
		/// </summary>
		ListDictionary indirectCaches = null;

		/// <summary>
		/// Nesting depth of locked operations; the timer ticks return early when it is not zero.
		/// </summary>
		int timerLock = 0;

		internal VirtualRowsetCursor (DiagramSession session, InternalRowset rowset)
		{
			this.sc = session;
			this._rowset = rowset;
			this._tableView = this._rowset.SchemaEntity as TableView;
			// Passing null sets keyFields to the primary key, and it throws SchemaException when
			// the rowset has none.
			SetVirtualKeyCommand (null);
			// Asynchronous loading requires row consolidation and one of the two virtual modes;
			// every other mode fetches only on demand.
			_asyncEnabled = this._tableView.VirtualConsolidateRows &&
				(this._tableView.DataAccessMode == DataAccessModeEnum.VirtualAutomatic ||
				this._tableView.DataAccessMode == DataAccessModeEnum.VirtualUnlimited);

			// 如果预先有linkName对应的virtualsegmentsize, 那么就要设置它
			int curvs = 0;
			// Takes the largest VisibleRowCount among pending sources for this table; with sources
			// showing 20 and 35 rows it uses 35. With none it stays 0, which leaves the window
			// size unset.
			C1DataSet ds = this._rowset.Session.DataSet;
			if (ds != null) {
				foreach (BaseDataTableSource bdts in ds.PendingSources) {
					if (bdts.TableName == this._rowset.SchemaEntity.Name && bdts.VisibleRowCount > curvs)
						curvs = bdts.VisibleRowCount;
				}
			}
			SetVirtualSegmentSize (curvs, "");
		}
		#region IC1DataSource

		public int GetVirtualSegmentSize ()
		{
			// SegmentSize includes PendingRows, so this can exceed the table view's fetch limit.
			return SegmentSize;
		}


		// set the Boundcontrol.
		public void SetBoundControl (object boundControl, string name)
		{
			// Controls that do not implement the interface are wrapped in a late-binding adapter,
			// so the rest of the class always talks to IC1ComplexBoundControl.
			_boundControl = boundControl as IC1ComplexBoundControl;
			if (boundControl != null && _boundControl == null)
				_boundControl = LateBindingIC1ComplexBoundControl.NewLateBindingIC1ComplexBoundControl (boundControl);

			if (_boundControl != null) {
				// The fetch limit becomes the padded row count from GetVisibleRowCount, not the
				// raw visible count; a zero count leaves the limit unchanged.
				int visibleRowCount = GetVisibleRowCount ();
				if (visibleRowCount != 0)
					this._tableView.VirtualFetchLimit = visibleRowCount;
			}
		}
		// set the VisibleRowCount
		public void SetVisibleRowCount (int value, string name)
		{
			// The scroll position is re-evaluated only when a segment is active; before
			// ApplyFilter there is nothing to align.
			SetVirtualSegmentSize (value, name);
			if (fetsCurrentFetch != null) {
				AdjustScrollBar ();
			}

		}
		// syncs Boundcontrol's FirstRowVisible with Index.
		public void BoundControlScrolled ()
		{
			if (_boundControl == null || boundControlScrollCounter > 0)
				return;
			// After every row is loaded, the control scrolls through the rowset itself and no
			// segment switch can be needed.
			if (dataSourceLoaded) return;
			// Clearing the flag makes the repaint tick read the control's first visible row
			// instead of reloading from scratch.
			asyncTimerRepaint = false;
			AsyncRepaint ();
		}
		#endregion

		// cancels any pending asynchronous fetch operations (reloads)
		internal void Reset ()
		{
			// Drops every segment and stops both timers and the background thread; callers such as
			// ApplyFilter and ReloadRootFetch rely on this before they fetch again.
			lock (this) {
				timerLock++;
				try {
					if (asyncTimer != null) {
						asyncTimer.Enabled = false;
						asyncTimer = null;
					}
					if (asyncTimerState != null) {
						asyncTimerState.Enabled = false;
						asyncTimerState = null;
					}
					fetsCurrentFetch = null;
					if (fetsState != null) {
						fetsState.Clear ();
					}
					// Each segment gives up its data sets before the list is cleared.
					foreach (RowsetSynchronizer vmf in fets) {
						vmf.ReleaseDataSets ();
					}
					fets.Clear ();
					dataSourceLoaded = false;
					PendingRows = 0;
					FetchRows = 0;
					changeCount = 0;
					if (asyncThread != null) {
						// The thread is aborted and joined inside the lock, so no background fetch
						// adds a segment after the list has been cleared.
						asyncThread.Abort ();
						asyncThread.Join ();
						asyncThread = null;
					}
				} finally {
					timerLock--;
				}
			}
		}

		// Fills an array with primary key fields from the specified rowset.
		internal FieldBase[] MapKeyFields (InternalRowset rowset)
		{
			// Maps by ordinal: a key field at ordinal 3 becomes field 3 of the given rowset, so
			// both rowsets must share a field layout.
			if (keyFields == null)
				return null;
			else {
				FieldBase[] v = new FieldBase[keyFields.Length];
				for (int i = 0; i < keyFields.Length; i++)
					v[i] = rowset.Fields[keyFields[i].FieldOrdinal];
				return v;
			}
		}

		// Set filterConditons and virtualKey, clears all fetched data.
		internal void ApplyFilter (FilterConditions filterConditions, VirtualFetchInfo vfi, string virtualKey)
		{
			// Replaces the filter and key, discards all segments, and seeds a first segment from
			// the main session's own data.
			lock (this) {
				timerLock++;
				try {
					this._filterConditions = filterConditions;
					Reset ();
					SetVirtualKeyCommand (virtualKey);
					// The first flag marks the segment as starting at the beginning of the data;
					// the second marks it as reaching the end when the rowset already holds fewer
					// rows than a segment. Later code reads these flags as PreserveRows and
					// PreserveKeys.
					RowsetSynchronizer vmf = new RowsetSynchronizer (this, sc, sc.ExposedDataSet, sc.InternalDataSet, true, this._rowset.Rows.Count < SegmentSize);
					if (vmf.RowCount != 0) {
						fets.Add (vmf);
						fetsCurrentFetch = vmf;
						fetsCurrentRow = 0;
						if (this.fetsState == null) {
							this.fetsState = new ArrayList ();
						} else
							this.fetsState.Clear ();
						// The contiguous chain starts at this first segment; the background thread
						// extends it forward from its last row.
						this.fetsState.Add (vmf);
						// Only the automatic mode starts background loading; the other virtual
						// mode relies on one-off fetches from AdjustScrollBar.
						if (_asyncEnabled && _tableView.DataAccessMode == DataAccessModeEnum.VirtualAutomatic) {
							this.asyncThread = new Thread (new ThreadStart (this.BackgroundFetchHandler));
							asyncThread.IsBackground = true;
							this.asyncThread.Start ();
							if (asyncTimerState == null) {
								this.asyncTimerState = new System.Windows.Forms.Timer ();
								asyncTimerState.Tick += new EventHandler (asyncTimerState_Tick);
							}
							asyncTimerState.Interval = ASYNC_TIME_INTERVALS;
							asyncTimerState.Enabled = true;
						}
					}
					if (_boundControl != null)
						AdjustScrollBar ();
				} finally {
					timerLock--;
				}
			}
		}

		// aligns the position of the current virtual key with the specified row in the rowset; 
		// returns -1 if no realignment is required, -2 if the alignment required a reload,
		// or the number of rows to shift if the realignment was possible within the existing windows.
		internal int GoToRow (int rowNo)
		{
			// Returns -1 without moving when all rows are loaded or the cursor is scrolling the
			// control itself.
			if (dataSourceLoaded || boundControlScrollCounter > 0) return -1;
			fetsCurrentRow = rowNo;
			if (fetsCurrentRow == -1) return -1;
			// When a visible row count is known, the control drives alignment through
			// BoundControlScrolled and the repaint timer instead.
			if (_boundControlVisibleRowCount != 0) return -1;
			DataItem row = (DataItem)this._rowset.Rows[rowNo];
			// A detached row is not in the table, so it cannot be aligned.
			if (row.IsDetached)
				return -1;
			return AdjustScrollBar ();
		}

		internal void CheckPendingRows ()
		{
			if (dataSourceLoaded) {
				return;
			}
			if (fetsCurrentFetch == null)
				return;
			// A positive gap means the segment holds more rows than the rowset shows; for example,
			// a 120-row segment against 100 rowset rows gives 20.
			int tmpRows = fetsCurrentFetch.RowCount - this._rowset.Rows.Count;
			if (tmpRows != 0) {
				// An empty rowset with rows still pending is treated as fully loaded after a
				// reset.
				if (this._rowset.Rows.Count == 0) {
					this.Reset ();
					dataSourceLoaded = true;
				}
				PrepareDCMapInfos ();
			}
			if (tmpRows > PendingRows)
				PendingRows = tmpRows;
			// With 100 rowset rows and VirtualAsyncThreshold 25, a reload is scheduled once
			// pending rows have grown by 25 since the last one. With an empty rowset the bound is
			// 0, so any call reaching here schedules it.
			if (PendingRows - FetchRows >= this._rowset.Rows.Count * this._tableView.VirtualAsyncThreshold / 100) {
				FetchRows = PendingRows;
				asyncTimerRepaint = true;
				AsyncRepaint ();
			}
		}

		internal bool SeekKey (KeyValue rowKey, out bool fetched)
		{
			fetched = false;
			lock (this) {
				timerLock++;
				try {
					if (this._rowset.Rows.Count == 0)
						return false;
					// 如果所有数据都已经fetch结束，则从rowset中查找即可
					if (dataSourceLoaded) {
						// A negative result is the complement of the insertion point, so ~(-4) = 3
						// moves to the row that would follow the key; the key counts as missing
						// only at either end.
						int rowNo = this._rowset.Rows.FindRowIndex (rowKey.Values, keyFields, true);
						fetched = rowNo >= 0;
						if (rowNo < 0) {
							rowNo = ~rowNo;
							if (rowNo <= 0 || rowNo >= this._rowset.Rows.Count) {
								return false;
							}
						}
						this.fetsCurrentRow = rowNo;
						return true;
					}

					bool isFirst = fetched;
					fetched = false;
					RowsetSynchronizer oldCurrentFetch = fetsCurrentFetch;
					// Seeds the window with the current row so MoveToFetch can translate it into
					// the new segment's indexes.
					visibleRowFirst = fetsCurrentRow;
					// A non-exact search: if no held segment contains the key exactly, FindFetch
					// rewrites rowKey to the nearest following row of the chosen segment.
					RowsetSynchronizer fetch = FindFetch (rowKey, ref fetched);
					if (fetch != null) {
						if (fetch != fetsCurrentFetch) {
							MoveToFetch (fetch);
							AdjustScrollBar ();
						}
					} else {
						// No held segment covers the key, so a new segment of SegmentSize rows
						// positioned by the key is fetched.
						VirtualFetchInfo fetchInfo = new VirtualFetchInfo (this._tableView.Name, SegmentSize, rowKey, _linkName);
						fetch = FetchData (fetchInfo);
						if (fetch.RowCount != 0) {
							MoveToFetch (fetch);
							AdjustScrollBar ();
							int rowNo = fetch.FindRowIndex (rowKey);
							if (rowNo >= 0) {
								fetched = true;
							} else {
								fetched = false;
								rowNo = ~rowNo;
								// When the key is absent, it is replaced with the following row's
								// values so the final rowset lookup lands on a real row.
								if (rowNo >= 0 && rowNo < fetch.RowCount) {
									rowKey.Values = fetch.GetRow (rowNo).Values;
								}
							}
						}
					}
					// 新建fetch以后，被访问的行在rowset中仍有可能不存在
					if (oldCurrentFetch != fetsCurrentFetch) {
						// A segment switch changed the rowset contents, so binding and the
						// control's scroll position must be refreshed.
						RelocAllManagerFetch ();
					}
					if (isFirst && !fetched)
						return false;
					// The final index comes from the rowset itself, because after a switch the
					// segment's indexes and the rowset's indexes can differ.
					int ro = this._rowset.Rows.FindRowIndex (rowKey.Values, keyFields, true);
					if (ro >= 0) {
						fetsCurrentRow = ro;
						return true;
					} else
						return false;
				} finally {
					timerLock--;
				}
			}
		}

		internal bool MoveToBoundary (bool bof, bool eof)
		{
			lock (this) {
				timerLock++;
				try {
					if (this._rowset.Rows.Count == 0) return false;
					if (dataSourceLoaded) {
						fetsCurrentRow = bof ? 0 : this._rowset.Rows.Count - 1;
						return true;
					}
					visibleRowFirst = fetsCurrentRow;
					RowsetSynchronizer oldCurrentFetch = fetsCurrentFetch;
					RowsetSynchronizer fetch = null;
					// loop thru existing fetches to see if we can avoid a reload
					foreach (RowsetSynchronizer vmf in fets) {
						if (bof && vmf.PreserveRows || eof && vmf.PreserveKeys) {
							fetch = vmf;
							break;
						}
					}
					if (fetch == null) {
						VirtualFetchInfo fetchInfo = new VirtualFetchInfo (this._tableView.Name,
							SegmentSize, new KeyValue (bof, eof, this._rowset), _linkName);
						fetch = FetchData (fetchInfo);
					}
					if (fetch != fetsCurrentFetch && fetch.RowCount != 0)
						MoveToFetch (fetch);
					// At the end the window shows the last page; with a 500-row segment and 20
					// visible rows it starts at 480.
					visibleRowFirst = bof ? 0 : fetsCurrentFetch.RowCount - _boundControlVisibleRowCount;
					fetsCurrentRow = bof ? 0 : this._rowset.Rows.Count - 1;
					if (fetsCurrentFetch != oldCurrentFetch)
						RelocAllManagerFetch ();
				} finally {
					timerLock--;
				}
			}
			return true;
		}

		internal bool Step (int direction, int curPos)
		{
			lock (this) {
				timerLock++;
				try {
					if (curPos != -1)
						fetsCurrentRow = curPos;
					// Only the sign of direction is used, so 5 steps by +1 and 0 steps by -1.
					int iDir = ((direction > 0) ? 1 : -1);
					if (this._rowset.Rows.Count == 0)
						return false;
					if (dataSourceLoaded) {
						int newPos = fetsCurrentRow + iDir;
						bool result = (newPos >= 0 && newPos < this._rowset.Rows.Count);
						if (result)
							fetsCurrentRow = newPos;
						return result;
					}
					if (fetsCurrentFetch == null)
						return false;
					int fetchNewPos = fetsCurrentRow + iDir;
					// A step outside the rowset fails; inside it, AdjustScrollBar may swap in
					// another segment when the new row is near an edge.
					if ((fetchNewPos >= this._rowset.Rows.Count) || (fetchNewPos < 0))
						return false;
					RowsetSynchronizer oldCurrentFetch = fetsCurrentFetch;
					fetsCurrentRow = fetchNewPos;
					visibleRowFirst = fetsCurrentRow;
					AdjustScrollBar ();
					if (fetsCurrentFetch != oldCurrentFetch)
						RelocAllManagerFetch ();
				} finally {
					timerLock--;
				}
			}
			return true;
		}

		internal void IncrementChangeCount ()
		{
			// Wraps to 0 instead of overflowing: once the value reaches 2147483646, the next call
			// returns it to 0.
			if (changeCount >= Int32.MaxValue - 1)
				changeCount = 0;
			else
				changeCount += 1;
		}

		internal void CancelBackgroundLoad ()
		{
			// Unlike Reset, this keeps the held segments and the chain, stopping only the polling
			// timer and the background thread.
			lock (this) {
				timerLock++;
				try {
					if (dataSourceLoaded)
						return;
					if (asyncTimerState != null) {
						asyncTimerState.Enabled = false;
						asyncTimerState = null;
					}
					if (this.asyncThread != null) {
						asyncThread.Abort ();
						asyncThread.Join ();
						asyncThread = null;
					}
				} finally {
					timerLock--;
				}
			}
		}

		void SetVirtualKeyCommand (string commandKeyClause)
		{
			// A clause of only whitespace counts as none and falls back to the primary key.
			if (commandKeyClause != null) {
				commandKeyClause = commandKeyClause.Trim ();
			}
			if (commandKeyClause == null || commandKeyClause.Length == 0) {
				_linkName = "";
				_fieldDesciptors = null;
				this._rowset.PreparePrimaryKey ();
				FieldBase[] primaryKeys = this._rowset.PrimaryKey;
				if (primaryKeys == null || primaryKeys.Length == 0)
					throw new SchemaException (DataObjectsResources.VirtualPrimaryKeyMessage,
						this._tableView.Name, typeof (TableView));
				keyFields = new FieldBase[primaryKeys.Length];
				// keyFields gets its own array, so later edits to its elements do not touch the
				// rowset's PrimaryKey array.
				Array.Copy (primaryKeys, keyFields, primaryKeys.Length);
			} else {
				_linkName = commandKeyClause;
				this._fieldDesciptors = new SortFieldCollection (this._rowset);
				// The clause is parsed as a sort list; every named field must resolve, otherwise
				// SchemaException is thrown.
				_fieldDesciptors.Parse (_linkName);
				keyFields = new FieldBase[_fieldDesciptors.Count];
				for (int i = 0; i < _fieldDesciptors.Count; i++) {
					SortField fd = _fieldDesciptors[i];
					if (fd.FieldIndex == -1)
						throw new SchemaException (DataObjectsResources.VirtualSortFieldsMessage,
							this._tableView.Name, typeof (TableView));
					keyFields[i] = this._rowset.Fields[fd.FieldIndex];
				}
			}
		}

		void SetVirtualSegmentSize (int value, string name)
		{
			// The name argument is not used; only the count matters.
			if (value == this._boundControlVisibleRowCount)
				return;
			// A non-positive count clears the window size but leaves the table view's fetch limit
			// as it was.
			if (value <= 0) {
				this._boundControlVisibleRowCount = 0;
				return;
			}
			this._boundControlVisibleRowCount = value;
			// For example, a count of 20 with VirtualSyncThreshold 10 sets the limit to 68 (see
			// GetVisibleRowCount).
			this._tableView.VirtualFetchLimit = GetVisibleRowCount ();
		}

		private void CreateTempSession (bool withDataset)
		{
			// The diagram is built only on the call that creates the session; once scCurrent
			// exists, withDataset has no effect.
			if (scCurrent == null) {
				scCurrent = new DiagramSession (
					this.sc.DataSet,
					this.sc.SchemaDef, this.sc.OwnerDiagram);

				if (withDataset) {
					DiagramRowsetLoader builder = new DiagramRowsetLoader (scCurrent);
					builder.BuildDiagram ();
					scCurrent.RowsetSession.PrepareAll (true);
				}
			}
		}

		RowsetSynchronizer FetchData (VirtualFetchInfo info)
		{
			// FillData is told about a new session only on its first use, when the session has
			// just been created.
			bool newSession = scCurrent == null;
			// 创建一次虚拟的session
			CreateTempSession (false);
			// 对临时的session的环境进行构造
			scCurrent.ExposedDataSet.EnforceConstraints = false;
			scCurrent.InternalDataSet.EnforceConstraints = false;
			scCurrent.FillData (_filterConditions, newSession, true,
				info, null, scCurrent.DataSet.DynamicConnections, null);
			RowsetSynchronizer vmf = null;
			try {
				// The request's Bof and Eof flags tell the new segment whether it starts at the
				// beginning or reaches the end of the data.
				vmf = new RowsetSynchronizer (this, scCurrent, scCurrent.ExposedDataSet, scCurrent.InternalDataSet, info.Bof, info.Eof);
				if (vmf.RowCount != 0) {
					if (MaxSegments != 0) {
						// When MaxSegments is set, segments are evicted until the new one fits,
						// always keeping the current one and at least one other. The victim is the
						// one with the smallest RowLimit; with MaxSegments 3 and 3 held, one is
						// released.
						while (fets.Count + 1 > MaxSegments && fets.Count > 1) {
							RowsetSynchronizer oldFetch = null;
							foreach (RowsetSynchronizer fetch in fets) {
								if (fetch != fetsCurrentFetch) {
									if (oldFetch == null || fetch.RowLimit < oldFetch.RowLimit) {
										oldFetch = fetch;
									}
								}
							}
							if (oldFetch != null) {
								fets.Remove (oldFetch);
								oldFetch.ReleaseDataSets ();
							}
						}
					}
					// Empty segments are returned but never added, so callers must check RowCount.
					fets.Add (vmf);
				}
			}
			finally {
				// Runs even when building the synchronizer throws, so the temporary rowset session
				// always gives up the fetched rows, which the synchronizer holds as its own copy.
				scCurrent.RowsetSession.ClearAll ();
			}
			return vmf;
		}

		RowsetSynchronizer BackgroundFetchData (VirtualFetchInfo info)
		{
			// Runs on the background thread with its own session, so filling never touches
			// scCurrent, which the UI thread uses.
			bool newSession = scBackground == null;
			if (scBackground == null) {
				scBackground = new DiagramSession (
					this.sc.DataSet,
					this.sc.SchemaDef, this.sc.OwnerDiagram);
			}
			scBackground.ExposedDataSet.EnforceConstraints = false;
			scBackground.InternalDataSet.EnforceConstraints = false;
			scBackground.FillData (_filterConditions, newSession, true,
				info, null, scBackground.DataSet.DynamicConnections, null);
			RowsetSynchronizer vmf = null;
			try {
				vmf = new RowsetSynchronizer (this, scBackground, scBackground.ExposedDataSet, scBackground.InternalDataSet, info.Bof, info.Eof);
				// Only the list insert is locked, so the slow fill does not block the UI. The new
				// segment joins the chain later, through CheckConState.
				if (vmf.RowCount != 0) {
					lock (this) {
						timerLock++;
						fets.Add (vmf);
						timerLock--;
					}
				}
			}
			finally {
				scBackground.RowsetSession.ClearAll ();
			}
			return vmf;
		}

		// Repositions all virtual fetches to point at the specified fetch. This method must be called
		// after any request or removal of data from rowset storage.
		void MoveToFetch (RowsetSynchronizer newFetch)
		{
			// The staging session needs its diagram built, because Synchronize copies the
			// segment's rows through it into the main session.
			CreateTempSession (true);
			// The staging session's own data sets are saved here and put back in the outer
			// finally, whatever happens during the copy.
			DataSet dsExp = scCurrent.ExposedDataSet;
			DataSet dsInt = scCurrent.InternalDataSet;
			try {
				// disable relations in the exposed data set before the insert to speed things up
				bool wasEnforced = sc.RowsetSession.EnforceConstraints;
				sc.RowsetSession.EnforceConstraints = false;
				ArrayList rules = new ArrayList ();
				ArrayList ruleValues = new ArrayList ();
				// Relations with a cascading update rule are set to None so that rewriting rows
				// cannot cascade key changes; the originals are restored in the same order
				// afterwards.
				foreach (DataRelation dr in sc.ExposedDataSet.Relations) {
					if (dr.ChildKeyConstraint == null) continue;
					if (dr.ChildKeyConstraint.UpdateRule == Rule.None) continue;
					rules.Add (dr);
					ruleValues.Add (dr.ChildKeyConstraint.UpdateRule);
					dr.ChildKeyConstraint.UpdateRule = Rule.None;
				}
				try {
					// Points the staging session at the segment's data so that Synchronize and
					// RestoreObjectsFromStorage fill the main rowset from it.
					scCurrent.SetDataSets (newFetch.ExposedData, newFetch.InternalData);
					newFetch.Synchronize (false, null);
					sc.RowsetSession.RestoreObjectsFromStorage (false);
					// convert the old current key into a new current row number, if it exists
					if (fetsCurrentFetch != null) {
						if (fetsCurrentRow != -1)
							fetsCurrentRow = this._rowset.FindByPrimaryKey (fetsCurrentFetch.GetVisibleRow (fetsCurrentRow).Values);
						if (visibleRowFirst != -1)
							visibleRowFirst = this._rowset.FindByPrimaryKey (fetsCurrentFetch.GetVisibleRow (visibleRowFirst).Values);
					}
					// save the new fetch as the newly selected fetch.
					fetsCurrentFetch = newFetch;
					// Clamps the translated window to the new segment's and the rowset's bounds.
					RefreshFetchCurrentRow ();
				} finally {
					// restore attributes
					try {
						for (int i = 0; i < rules.Count; i++) {
							DataRelation dr = (DataRelation)rules[i];
							dr.ChildKeyConstraint.UpdateRule = (Rule)ruleValues[i];
						}
						sc.RowsetSession.EnforceConstraints = wasEnforced;
					} catch (Exception Ex) {
						throw Ex;
					}
				}
			} finally {
				scCurrent.SetDataSets (dsExp, dsInt);
			}
		}


		void RefreshFetchCurrentRow ()
		{
			if (fetsCurrentFetch == null) {
				visibleRowFirst = -1;
				visibleRowLast = -1;
				fetsCurrentRow = -1;
			} else {
				// Without a known window size the window shrinks to the current row.
				if ((_boundControlVisibleRowCount == 0) || (visibleRowFirst < 0)) {
					visibleRowFirst = fetsCurrentRow;
					visibleRowLast = fetsCurrentRow;
				} else {
					// 可能页面滚动超底下点
					if (visibleRowFirst >= fetsCurrentFetch.RowCount) {
						visibleRowFirst = fetsCurrentFetch.RowCount - 1;
					}
					// For example, first 95 with 20 visible rows gives last 115, which the clamps
					// below cut to 99 when the segment and rowset hold 100 rows.
					visibleRowLast = visibleRowFirst + _boundControlVisibleRowCount;
				}
			}
			// Every index is clamped to both counts, because the segment and the rowset can differ
			// while rows are pending.
			int tmpFetchCount = fetsCurrentFetch == null ? 0 : fetsCurrentFetch.RowCount;
			int tmpCount = this._rowset.Rows.Count;
			if (visibleRowFirst >= tmpFetchCount)
				visibleRowFirst = tmpFetchCount - 1;
			if (visibleRowFirst >= tmpCount)
				visibleRowFirst = tmpCount - 1;
			if (visibleRowLast >= tmpFetchCount)
				visibleRowLast = tmpFetchCount - 1;
			if (visibleRowLast >= tmpCount)
				visibleRowLast = tmpCount - 1;
		}

		// Repositions the current fetch, if necessary, to include the specified row index in the
		// new fetch.
		int AdjustScrollBar ()
		{
			lock (this) {
				timerLock++;
				try {
					RefreshFetchCurrentRow ();
					if (fetsCurrentFetch == null || visibleRowFirst == -1) {
						return -1;
					}
					// Returns -1 when no switch happened, -2 when a switch left the current row
					// unchanged or lost, and otherwise the new current row.
					int shift = fetsCurrentRow;
					bool result = false;
					// The window counts as at an edge only when its size is known and it touches
					// the first or last row of the current segment.
					bool bof = visibleRowFirst == 0 && _boundControlVisibleRowCount != 0;
					bool eof = visibleRowLast == fetsCurrentFetch.RowCount - 1 && _boundControlVisibleRowCount != 0;
					if (bof || eof) {
						RowsetSynchronizer fetch = null;
						foreach (RowsetSynchronizer vmf in fets) {
							if ((bof && vmf.PreserveRows || eof && vmf.PreserveKeys)) {
								fetch = vmf;
								break;
							}
						}
						if (fetch == null) {
							VirtualFetchInfo fetchInfo = new VirtualFetchInfo (this._tableView.Name,
								SegmentSize, new KeyValue (bof, eof, this._rowset), _linkName);
							fetch = FetchData (fetchInfo);
						}
						if (fetch != fetsCurrentFetch && fetch.RowCount != 0) {
							MoveToFetch (fetch);
							result = true;
							visibleRowFirst = bof ? 0 : fetsCurrentFetch.RowCount - _boundControlVisibleRowCount;
						}
					} else {
						// Key of the first visible row, from which any new segment is positioned.
						KeyValue k = new KeyValue ((DataItem)this._rowset.Rows[visibleRowFirst], keyFields);
						// Within the asynchronous margin, an exact search of held segments can
						// switch without any database access.
						if (IsAsyncNeedFetch ()) {
							bool fetched = true;
							RowsetSynchronizer fetch = FindFetch (k, ref fetched);
							if (fetch != fetsCurrentFetch) {
								MoveToFetch (fetch);
								result = true;
								// The rowset now holds the other segment's rows, so the key must
								// be read again from the same index.
								k = new KeyValue ((DataItem)this._rowset.Rows[visibleRowFirst], keyFields);
							}
						}
						// Within the tighter synchronous margin, the fetch happens immediately on
						// this thread.
						if (IsNeedToFetch ()) {
							VirtualFetchInfo fetchInfo = new VirtualFetchInfo (this._tableView.Name, SegmentSize, k, _linkName);
							RowsetSynchronizer fetch = FetchData (fetchInfo);
							if (fetch.RowCount != 0) {
								MoveToFetch (fetch);
								result = true;
							}
						}
						else if (IsAsyncNeedFetch () && asyncNewFetchInfo == null && this._tableView.DataAccessMode != DataAccessModeEnum.VirtualAutomatic) {
							asyncNewFetchInfo = new VirtualFetchInfo (this._tableView.Name, SegmentSize, k, _linkName);
							System.Threading.Thread asynchFetchData = new Thread (new ThreadStart (AsyncFetchData));
							asynchFetchData.IsBackground = true;
							asynchFetchData.Start ();
						}
					}
					if (!result)
						return -1;
					// A switch replaced the rowset contents, so binding and the control's scroll
					// position are refreshed before the new index is reported.
					RelocAllManagerFetch ();
					if (fetsCurrentRow == -1 || fetsCurrentRow == shift)
						return -2;
					else
						return fetsCurrentRow;
				} finally {
					timerLock--;
				}
			}
		}

		private void RelocAllManagerFetch ()
		{
			// In automatic mode a merge is tried first; if it completes, dataSourceLoaded is set
			// and the rest is skipped because FetchMore already notified and scrolled.
			if (_asyncEnabled && this._tableView.DataAccessMode == DataAccessModeEnum.VirtualAutomatic)
				FetchMore ();
			if (!dataSourceLoaded) {
				this._rowset.Rows.NotifyListChanged (LoadState.None, System.ComponentModel.ListChangedType.Reset, -1);
				if (_boundControl != null) {
					// The control's visible row count is read again, since a reset of the list can
					// change it.
					int c = _boundControl.GetVisibleRowCount ();
					if (c != 0)
						SetVirtualSegmentSize (c, "");
				}
				RefreshFetchCurrentRow ();
				if (_boundControl != null && visibleRowFirst != -1) {
					// The counter keeps the control's scroll callback from re-entering this
					// cursor.
					boundControlScrollCounter++;
					try {
						_boundControl.ScrollToRow (visibleRowFirst, fetsCurrentFetch.RowCount);
					} finally {
						boundControlScrollCounter--;
					}
				}
			}
		}


		RowsetSynchronizer FindFetch (KeyValue rowKey, ref bool eof)
		{
			// The parameter is both input and output: true on entry requests an exact match, and
			// on return true means some segment contained the key exactly.
			bool exact = eof;
			int checkOffset = int.MaxValue;
			RowsetSynchronizer result = null;
			bool eqr;
			int offset;
			foreach (RowsetSynchronizer vmf in fets) {
				eqr = exact;
				offset = vmf.FindPosition (rowKey, ref eqr);
				if (offset >= 0) {
					// The first segment containing the key is taken, then ones with a smaller
					// offset replace it. After an exact hit, only exact hits with a smaller offset
					// do.
					if (result == null || offset < checkOffset && (!eof || eqr)) {
						result = vmf;
						checkOffset = offset;
					}
					if (eqr)
						eof = true;
				}
			}
			if (result != null && !eof) {
				// Without an exact hit, the insertion point is complemented: -6 becomes 5, and
				// rowKey takes that row's values.
				int index = result.FindRowIndex (rowKey);
				index = ~index;
				rowKey.Values = result.GetRow (index).Values;
			}
			return result;
		}

		private void ReloadRootFetch ()
		{
			// reload the fetch
			FieldBase[] vRowKeys;
			KeyValue rowKey;
			VirtualFetchInfo fetchInfo;
			RowsetSynchronizer fetch;
			lock (this) {
				timerLock++;
				try {
					if (fetsCurrentFetch == null)
						return;
					RefreshFetchCurrentRow ();
					if (visibleRowFirst == -1)
						return;
					// The key is captured before Reset clears the segments, then a single segment
					// is fetched at that row and switched in.
					vRowKeys = MapKeyFields (this._rowset);
					rowKey = new KeyValue ((DataItem)this._rowset.Rows[visibleRowFirst], vRowKeys);
					Reset ();
					fetchInfo = new VirtualFetchInfo (this._tableView.Name, SegmentSize, rowKey, _linkName);
					fetch = FetchData (fetchInfo);
					if (fetch.RowCount != 0) {
						MoveToFetch (fetch);
					}
					this._rowset.Rows.NotifyListChanged (LoadState.None, System.ComponentModel.ListChangedType.Reset, -1);
				} finally {
					timerLock--;
				}
			}
		}

		private void AsyncFetchData ()
		{
			lock (this) {
				timerLock++;
				try {
					// Runs on its own thread and only adds a segment to fets; a later
					// AdjustScrollBar switches to it. Clearing the request in finally lets the
					// next one start.
					FetchData (asyncNewFetchInfo);
				}
				finally {
					asyncNewFetchInfo = null;
					timerLock--;
				}
			}
		}

		private void BackgroundFetchHandler ()
		{
			// Sleeps a second, then extends the chain under the lock and fetches the segment after
			// the chain's last row outside it. The loop ends once the chain is empty, all rows are
			// loaded, or the last chained segment reaches the end.
			while (true) {
				System.Threading.Thread.Sleep (1000);
				VirtualFetchInfo fetchInfo;
				RowsetSynchronizer tLastFetchs;
				KeyValue lastFetchRow;
				lock (this) {
					timerLock++;
					try {
						if (fetsState.Count == 0)
							break;
						if (dataSourceLoaded)
							break;
						CheckConState ();
						tLastFetchs = (RowsetSynchronizer)fetsState[fetsState.Count - 1];
						if (tLastFetchs.PreserveKeys)
							break;
						lastFetchRow = tLastFetchs.GetRow (tLastFetchs.RowCount - 1);
						fetchInfo = new VirtualFetchInfo (this._tableView.Name, SegmentSize, lastFetchRow, _linkName);
					} finally {
						timerLock--;
					}
				}
				BackgroundFetchData (fetchInfo);
			}
		}

		private void AsyncRepaint ()
		{
			lock (this) {
				timerLock++;
				try {
					// Re-arming an existing timer restarts its 20 ms delay, so a burst of scroll
					// events yields a single tick.
					if (asyncTimer == null) {
						asyncTimer = new System.Windows.Forms.Timer ();
						asyncTimer.Tick += new EventHandler (asyncTimer_Tick);
					}
					asyncTimer.Interval = ASYNC_TIMER_INTERVAL;
					asyncTimer.Enabled = true;
				} finally {
					timerLock--;
				}
			}
		}

		private void asyncTimer_Tick (Object myObject, EventArgs myEventArgs)
		{
			lock (this) {
				// WinForms ticks arrive on the UI thread, where lock(this) is re-entrant, so the
				// counter is what keeps a tick out of an operation already in progress.
				if (timerLock != 0) return;
				timerLock++;
				try {
					if ((asyncTimer == null) || _boundControl == null) {
						return;
					}
					try {
						if (asyncTimerRepaint) {
							ReloadRootFetch ();
						} else {
							int visibleRowCount = _boundControl.GetVisibleRowCount ();
							if (visibleRowCount != 0) {
								SetVirtualSegmentSize (visibleRowCount, "");
							}
							int firstRow = _boundControl.GetFirstVisibleRow ();
							if (firstRow != this.visibleRowFirst) {
								this.visibleRowFirst = firstRow;
								AdjustScrollBar ();
							}
						}
					} finally {
						// The flag and the timer are always cleared, so a failed repaint does not
						// repeat.
						asyncTimerRepaint = false;
						//	 stop the timer
						if (asyncTimer != null) {
							asyncTimer.Enabled = false;
							asyncTimer = null;
						}
					}
				}
				finally {
					timerLock--;
				}
			}
		}

		private bool IsAsyncNeedFetch ()
		{
			// With 200 rowset rows and VirtualAsyncThreshold 20 the margin is 40: a fetch is
			// needed when fewer than 40 rows lie before the window and the segment does not start
			// at the beginning, or likewise after it and it does not reach the end.
			int threshold = this._rowset.Rows.Count * this._tableView.VirtualAsyncThreshold / 100;
			return !fetsCurrentFetch.PreserveRows && visibleRowFirst < threshold ||
				!fetsCurrentFetch.PreserveKeys && this._rowset.Rows.Count - visibleRowLast < threshold;
		}

		private bool IsNeedToFetch ()
		{
			// The margin is never below 2; with 200 rows and VirtualSyncThreshold 5 it is 10. The
			// extra -1 counts only the rows strictly after the last visible one.
			int threshold = Math.Max (2, this._rowset.Rows.Count * this._tableView.VirtualSyncThreshold / 100);
			return !fetsCurrentFetch.PreserveRows && visibleRowFirst < threshold ||
				!fetsCurrentFetch.PreserveKeys && this._rowset.Rows.Count - visibleRowLast - 1 < threshold;
		}

		#region DataConnection Map method

		private void PrepareDCMapInfos ()
		{
			if (indirectCaches != null)
				return;
			// Each referenced rowset gets one view, listing only its deleted rows and sorted by
			// its primary key columns joined with ", ", such as "Id, Line".
			indirectCaches = new ListDictionary ();
			ArrayList selectRowsSets = new ArrayList ();
			this._rowset.GetIndirectReferences (selectRowsSets, true);
			ArrayList irs = new ArrayList ();
			foreach (RowsetReference idci in selectRowsSets) {
				InternalRowset tmpRowset = idci.ReferencedRowset;
				if (irs.Contains (tmpRowset))
					continue;
				irs.Add (tmpRowset);
				DataView dv = new DataView ((DataTable)(tmpRowset.Storage));
				dv.RowStateFilter = DataViewRowState.Deleted;
				FieldBase[] tmpArray = tmpRowset.PrimaryKey;
				string sort = "";
				foreach (FieldBase tmpField in tmpArray) {
					if (sort.Length != 0)
						sort += ", ";
					sort += tmpField.FieldName;
				}
				dv.Sort = sort;
				indirectCaches.Add (tmpRowset.Name, dv);
			}
		}

		#endregion

		#region Asyn
		void CheckConState ()
		{
			if (this.fetsState == null || this.fetsState.Count == 0)
				return;
			RowsetSynchronizer tLastFetchs = null;
			bool found = true;
			// Repeatedly looks for a segment outside the chain whose first key falls within the
			// chain tail's range and which reaches furthest, then appends it. With a tail covering
			// keys 1..100, a segment 90..180 beats one covering 50..150.
			while (found) {
				found = false;
				tLastFetchs = (RowsetSynchronizer)fetsState[fetsState.Count - 1];
				KeyValue firstKey = tLastFetchs.GetRow (0);
				KeyValue lastKey = tLastFetchs.GetRow (tLastFetchs.RowCount - 1);
				RowsetSynchronizer nextFetch = null;
				KeyValue nextLastKey = null;
				KeyValue vmfFirst, vmfLast;
				foreach (RowsetSynchronizer vmf in fets) {
					if (!fetsState.Contains (vmf)) {
						vmfFirst = vmf.GetRow (0);
						vmfLast = vmf.GetRow (vmf.RowCount - 1);
						if (vmfFirst.CompareTo (firstKey) >= 0 && vmfFirst.CompareTo (lastKey) <= 0) {
							if (nextLastKey == null || vmfLast.CompareTo (nextLastKey) > 0) {
								nextFetch = vmf;
								nextLastKey = vmfLast;
							}
						}
					}
				}
				if (nextFetch != null) {
					fetsState.Add (nextFetch);
					found = true;
				}
			}
		}
		#endregion

		// 在对数据进行加载后：1.记录已加载 2.拷贝数据 3.通知页显示更多数据
		void FetchMore ()
		{
			lock (this) {
				if (dataSourceLoaded)
					return;
				timerLock++;
				try {
					CheckConState ();
					if (fetsState == null || fetsState.Count == 0)
						return;
					RowsetSynchronizer tmpLastFetch = (RowsetSynchronizer)fetsState[fetsState.Count - 1];
					// Merging waits until the chain reaches the end of the data.
					if (!tmpLastFetch.PreserveKeys)
						return;
					dataSourceLoaded = true;
					if (asyncTimerState != null) {
						asyncTimerState.Enabled = false;
						asyncTimerState = null;
					}
					if (asyncTimer != null) {
						asyncTimer.Enabled = false;
						asyncTimer = null;
					}
					bool wasEnforced = sc.RowsetSession.EnforceConstraints;
					sc.RowsetSession.EnforceConstraints = false;
					try {
						// Locally added rows are saved before the rowset is cleared and appended
						// again after all segments are copied in.
						DataTable addedRows = this._rowset.Storage.GetChanges (DataRowState.Added);
						this._rowset.Clear ();
						CreateTempSession (true);
						KeyValue lastKey = null;
						foreach (RowsetSynchronizer vmf in fetsState) {
							scCurrent.SetDataSets (vmf.ExposedData, vmf.InternalData);
							// Segments are copied in chain order, each given the previous
							// segment's last key.
							vmf.Synchronize (true, lastKey);
							lastKey = vmf.GetRow (vmf.RowCount - 1);
						}
						if (addedRows != null) {
							foreach (DataRow dr in addedRows.Rows) {
								this._rowset.AddRow (dr.ItemArray, false);
							}
						}
						this._rowset.InvalidateLinkedRowNo ();
						this.sc.RowsetSession.RestoreObjectsFromStorage (false);
						// Indexes still refer to the old current segment; they are translated
						// through its key values into the merged rowset.
						if (fetsCurrentRow != -1)
							fetsCurrentRow = this._rowset.FindByPrimaryKey (fetsCurrentFetch.GetVisibleRow (fetsCurrentRow).Values);
						if (visibleRowFirst != -1)
							visibleRowFirst = this._rowset.FindByPrimaryKey (fetsCurrentFetch.GetVisibleRow (visibleRowFirst).Values);
					} finally {
						sc.RowsetSession.EnforceConstraints = wasEnforced;
					}
					// Reset drops the segments, whose rows now live in the rowset, and clears the
					// loaded flag, so the flag is set again right after.
					Reset ();
					dataSourceLoaded = true;
					this._rowset.Rows.NotifyListChanged (LoadState.None, System.ComponentModel.ListChangedType.Reset, -1);
					if (_boundControl != null && fetsCurrentRow != -1)
						_boundControl.ScrollToRow (fetsCurrentRow, this._rowset.Rows.Count);
					// Every source referencing this rowset is told that background loading has
					// finished.
					foreach (BaseDataTableSource bdts in this._rowset.UserRowsetObj.ReferencingSources) {
						bdts.RaiseAsyncFetchComplete ();
					}
				} finally {
					timerLock--;
				}
			}
		}

		private void asyncTimerState_Tick (Object myObject, EventArgs myEventArgs)
		{
			lock (this) {
				// A tick after the timer was dropped, or during another locked operation, does
				// nothing; the next tick tries again.
				if (asyncTimerState == null || timerLock != 0)
					return;
				timerLock++;
				try {
					FetchMore ();
				} finally {
					timerLock--;
				}
			}
		}

		private int GetVisibleRowCount ()
		{
			int count = _boundControlVisibleRowCount;
			if (count == 0 && _boundControl != null)
				count = _boundControl.GetVisibleRowCount ();
			if (count != 0 && _tableView != null)
				return count * 3 + count * _tableView.VirtualSyncThreshold / 100 * 2 + 4;
			return 0;
		}

		#region Internal property.

		internal DiagramSession Session
		{
			get { return sc; }
		}

		internal DiagramSession CacheSession
		{
			get { return scCurrent; }
		}

		internal InternalRowset Rowset
		{
			get { return this._rowset; }
		}

		internal TableView Table
		{
			get { return this._tableView; }
		}

		/// <summary>
		/// Get the virtual Segment Size.
		/// </summary>
		internal int SegmentSize
		{
			get
			{
				int retVal = this._tableView.VirtualFetchLimit;
				// A zero fetch limit stays zero whatever is pending; otherwise, for example, a
				// limit of 68 with 20 pending rows gives 88.
				if (retVal == 0)
					return 0;
				retVal += PendingRows;
				return retVal;
			}
		}

		internal int MaxSegments
		{
			// Zero means FetchData evicts no segments.
			get { return this._tableView.EffectiveSegmentCount; }
		}

		internal bool IsVirtual
		{
			// True only for the consolidated automatic or unlimited modes chosen in the
			// constructor.
			get { return _asyncEnabled; }
		}

		internal ListDictionary SortedViews
		{
			get { return indirectCaches; }
		}

		internal int ChangeCount
		{
			get { return changeCount; }
		}

		internal int CurrentRow
		{
			get { return fetsCurrentRow; }
		}

		internal bool AllRowsLoaded
		{
			get { return dataSourceLoaded; }
		}

		internal FieldBase[] KeyFields
		{
			get { return keyFields; }
		}

		internal SortFieldCollection KeyColumns
		{
			get { return _fieldDesciptors; }
		}
		#endregion

	}
}
