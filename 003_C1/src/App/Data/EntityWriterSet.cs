/*
 * Queues change actions in nested levels and gathers the list-change notifications they cause, so
 * that notifications are merged before they are fired. ChangeContext holds the root level and a
 * stack of nested levels run by RunNestedLevel. It also holds row events waiting to be written and
 * a stack of rowset frames used for purging deleted rows. ChangeLevel prepares its linked actions
 * from the head through PreviousAction, then passes its notifications to an enclosing level. At
 * the outermost level it instead turns pending row events into an update, spreads notifications to
 * dependent and referencing rowsets, merges them and fires them.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Collections;
using System.ComponentModel.Design;
using System.ComponentModel;
using C1.Data.SchemaObjects;
using C1.Data.InternalImpl;
using System.Threading;

namespace App.Data
{
	/// <summary>
	/// Tracks the nested levels of queued change actions and the pending row events of a rowset session.
	/// </summary>
	internal class ChangeContext
	{
		#region Fields

		private Thread ownerThread;
		private ChangeLevel rootLevel;
		/// <summary>
		/// Created on the first nested run; while it is empty, CurrentLevel is the root level.
		/// </summary>
		private Stack nestedLevels;
        private RowsetSession session;
        /// <summary>
        /// Row events gathered by QueueRowEvent when no UpdateAction owns the action; Process at
        /// the outermost level consumes them and clears this field.
        /// </summary>
        private RowFieldCollection pendingEvents;
		/// <summary>
		/// Each frame pairs a rowset with the other rowsets touched while that frame is on top;
		/// TrackRowset fills a frame and MergeFrame consumes it.
		/// </summary>
		private Stack frames;

		#endregion

		#region Implementation

		/// <summary>
		/// Registers with the session; the first action becomes both the only queued item and the
		/// current item of the root level.
		/// </summary>
		internal ChangeContext(ChangeAction actionItem)
		{
			this.session = actionItem.Session;
			this.session.RegisterSession(this);
			this.rootLevel = new ChangeLevel(this, null, null);
			this.rootLevel.Enqueue(actionItem);
			this.rootLevel.CurrentItem = actionItem;
			this.ownerThread = Thread.CurrentThread;
		}

		/// <summary>
		/// Executes an action in a new nested level that lasts while the action runs.
		/// </summary>
		/// <param name="actionItem"></param>
		internal void RunNestedLevel(ChangeAction actionItem)
		{
			if (this.nestedLevels == null)
				this.nestedLevels = new Stack();

			// The new level's previous level is the active one, so Process hands this level's
			// notifications to it instead of firing them.
			ChangeLevel actionSet = new ChangeLevel(this, null, CurrentLevel);
			actionSet.Enqueue(actionItem);
			actionSet.CurrentItem = actionItem;
			this.nestedLevels.Push(actionSet);
			try 
			{
				actionSet.Process();
			}
			finally
			{
				// Popping in finally restores CurrentLevel even when an action throws.
				this.nestedLevels.Pop();
			}	
		}

		internal void QueueRowEvent(ChangeAction actionItem, DataItem row, FieldBase fld)
		{
			// Events raised under an UpdateAction go to its retry list instead of the pending set.
			if ((actionItem.Owner as UpdateAction) != null)
			{
				((UpdateAction)actionItem.Owner).QueueRetry(row, fld);
				return;
			}

			if (this.pendingEvents == null) 
				this.pendingEvents = new RowFieldCollection();
			
			this.pendingEvents.AddRowField(row, fld);
		}

		internal void PushFrame(InternalRowset rowset)
		{
			if (this.frames == null)
				this.frames = new Stack();

			ChangeContext.RowsetFrame item = new ChangeContext.RowsetFrame();
			item.rowset = rowset;
			this.frames.Push(item);
		}

		/// <summary>
		/// Must follow a matching PushFrame, because Stack.Pop throws on an empty stack.
		/// </summary>
		internal ChangeContext.RowsetFrame PopFrame() 
		{
			ChangeContext.RowsetFrame item = (ChangeContext.RowsetFrame)this.frames.Pop();
			return item;
		}

		internal void TrackRowset(InternalRowset rowset)
		{
			// With no frame open, touched rowsets are not recorded.
			if (this.frames == null || this.frames.Count == 0) return;

			ChangeContext.RowsetFrame item = (ChangeContext.RowsetFrame)this.frames.Peek();
			// The frame's own rowset and duplicates are not recorded.
			if (rowset != item.rowset && item.rowsets.IndexOf(rowset) == -1)
				item.rowsets.Add(rowset);
		}

		internal bool IsOtherRowset(InternalRowset rowset)
		{
			if (this.frames == null || this.frames.Count == 0) return false;

			ChangeContext.RowsetFrame item = (ChangeContext.RowsetFrame)this.frames.Peek();
			return rowset != item.rowset;
		}

		/// <summary>
		/// Closes the top frame and runs one DeletedRowsPurger per rowset recorded in it, passing
		/// that rowset and the given one.
		/// </summary>
		internal void MergeFrame(InternalRowset rowset)
		{
			ChangeContext.RowsetFrame item = this.PopFrame();
			for (int i = 0; i < item.rowsets.Count; i++)
			{
				InternalRowset targetRowset = (InternalRowset)item.rowsets[i];
				DeletedRowsPurger segment = new DeletedRowsPurger(targetRowset, rowset, true);
				segment.Purge();
			}
		}

		#endregion

		#region Properties

		internal RowsetSession Session 
        { 
			get 
			{
				return this.session;
			}
		}

		/// <summary>
		/// Returns the innermost active level
		/// </summary>
		internal ChangeLevel CurrentLevel
		{
			get
			{
				if (this.nestedLevels == null || this.nestedLevels.Count == 0)
					return this.rootLevel;
				else
					return (ChangeLevel)nestedLevels.Peek();
			}
		}
		/// <summary>
		/// Follows the current action's child chains down to the innermost level.
		/// </summary>
		internal ChangeLevel LeafLevel {get { return CurrentLevel.EffectiveLevel; }}

		internal Thread OwnerThread
		{
			get
			{
				return this.ownerThread;
			}
		}

		internal ChangeLevel RootLevel
		{
			get
			{
				return this.rootLevel;
			}
		}

		internal RowFieldCollection PendingEvents
		{
			get
			{
				return this.pendingEvents;
			}
			set
			{
				this.pendingEvents = value;
			}
		}

		internal ConnectionMode CurrentMode
		{
			get
			{
				return CurrentLevel.Mode;
			}
			set
			{
				CurrentLevel.Mode = value;
			}
		}

		#endregion

		#region Inner Types
		internal class RowsetFrame
		{
			internal InternalRowset rowset;
			internal ArrayList rowsets = new ArrayList();
		}
		#endregion
	}

	/// <summary>
	/// One pending notification for a rowset. A null row means the whole rowset. Dependents other
	/// than None mean the notification still has to be spread. The source fields decide which
	/// notifications may merge.
	/// </summary>
	internal class ChangeNotification
	{
		internal InternalRowset rowset;
		internal DataItem row;
		internal LoadState dependents;
		internal ListChangedType changeType;
		internal InternalRowset sourceRowset;
		internal DataItem sourceRow;
		internal FieldBase sourceField;
		internal RowsetReference sourceRef;

		internal ChangeNotification(InternalRowset rowset, DataItem row, LoadState dependents, ListChangedType changeType, InternalRowset sourceRowset, DataItem sourceRow, FieldBase sourceField, RowsetReference sourceRef)
		{
			this.rowset = rowset;
			this.row = row;
			this.dependents = dependents;
			this.changeType = changeType;
			this.sourceRowset = sourceRowset;
			this.sourceRow = sourceRow;
			this.sourceField = sourceField;
			this.sourceRef = sourceRef;
		}
	}

	/// <summary>
	/// A level of queued change actions and the change notifications collected for it
	/// </summary>
	internal class ChangeLevel
	{
		#region Fields

        private ChangeContext context;
        private ChangeLevel previousLevel;
        /// <summary>
        /// Actions from headItem to tailItem are linked through PreviousAction; when parent is set,
        /// its ParentLink is the level that receives this level's notifications.
        /// </summary>
        private ChangeAction headItem;
        private ChangeAction tailItem;
        private ChangeAction currentItem;
        private ChangeAction parent;

        private ConnectionMode mode = 0;

        private ArrayList changes;
        private ArrayList refreshers;

		#endregion

		#region Implementation

		internal ChangeLevel(ChangeContext ctxt, ChangeAction parent, ChangeLevel prevLevelQueue)
		{
			this.context = ctxt;
			this.parent = parent;
			this.previousLevel = prevLevelQueue;
		}

		internal void Enqueue(ChangeAction actionItem)
		{
			this.Insert(this.tailItem, actionItem);
		}

		/// <summary>
		/// Links newItem after prevItem, and a null prevItem makes it the head. The first action
		/// into an empty level also becomes current, and linking after the tail moves the tail.
		/// </summary>
		internal void Insert(ChangeAction prevItem, ChangeAction newItem)
		{
			newItem.SetParent(prevItem, this);
			
			if (prevItem != null)
				prevItem.SetChainHead(newItem);
			
			if (this.headItem == null) 
				this.currentItem = newItem;
			
			if (prevItem == this.tailItem) 
				this.tailItem = newItem;
		
			if (prevItem == null) 
				this.headItem = newItem;
		}

		/// <summary>
		/// Prepares every action from the head on; actions linked in during Prepare are reached
		/// too, because the walk reads PreviousAction after each call.
		/// </summary>
		internal void Process()
		{
			ChangeAction lastItem = null;
			
			this.currentItem = this.headItem;
			while (this.currentItem != null)
			{
				lastItem = this.currentItem;
				this.currentItem.Prepare();
				this.currentItem = this.currentItem.PreviousAction;
			}

			// A level started under an action passes its notifications to that action's ParentLink
			// level, and a nested level passes them to the level it started from; only the
			// outermost level fires them.
			ChangeLevel nextLevel = this.parent != null ? this.parent.ParentLink : this.previousLevel;
			
			if (nextLevel != null)
			{
				if (this.changes != null)
				{
					for (int i = 0; i < this.changes.Count; i++)
					{
						ChangeNotification item = (ChangeNotification)this.changes[i];
						nextLevel.AddChange(item);
					}
				}
			}
			else
			{
				if (context.PendingEvents != null)
				{        
					// When batching, pending row events merge into the session's batch. Otherwise
					// they become one UpdateAction that is appended and prepared at once.
					// PendingEvents is cleared first, so events raised during that update start a
					// new set.
					if (context.Session.Batching)
						context.Session.MergeChanges(context.PendingEvents);
					else
					{
						UpdateAction action = new UpdateAction(context.Session, context.PendingEvents, ParameterDirection.AllPhases);
						context.PendingEvents = null;

						this.Enqueue(action);

						this.currentItem = action;
						while (this.currentItem != null)
						{
							lastItem = this.currentItem;
							this.currentItem.Prepare();
							this.currentItem = this.currentItem.PreviousAction;
						}
					}
				}
				this.FlushChanges();
				if (lastItem.PreviousAction != null) // Process actions queued while notifications were sent
				{
					// Clearing first means the second flush fires only what the late actions
					// raised; actions queued during that flush are not run by this call.
					if (this.changes != null) this.changes.Clear();
                    if (this.refreshers != null) this.refreshers.Clear();
                    
					this.currentItem = lastItem.PreviousAction;
					while ( this.currentItem != null)
					{
						this.currentItem.Prepare();
						this.currentItem = this.currentItem.PreviousAction;
					}
					
					this.FlushChanges();
				}
			}
		}
		internal bool AddChange(ChangeNotification item)
		{
			return this.MergeChange(item, false);
		}
		/// <summary>
		/// Merges item into an existing notification for the same rowset and source (any source
		/// when bComplitelyIgnoreParent is set), or appends it. Returns true when something new
		/// still needs spreading or firing.
		/// </summary>
		internal bool MergeChange(ChangeNotification item, bool bComplitelyIgnoreParent)
		{
			if (this.changes == null) 
					this.changes = new ArrayList();

			int newItemFixType = 0;
			for (int i = 0; i < this.changes.Count; i++)
			{
				ChangeNotification prevItem = (ChangeNotification)this.changes[i];
				if (prevItem.rowset == item.rowset)
				{
					if (bComplitelyIgnoreParent || prevItem.sourceRowset == item.sourceRowset && prevItem.sourceRow == item.sourceRow && prevItem.sourceField == item.sourceField && prevItem.sourceRef == item.sourceRef)
					{
						// A new item that falls into none of the branches below, such as an
						// ItemDeleted repeating the previous row and dependents, is dropped and
						// false is returned.
						bool bNeedRefresh = false;
						
						if (prevItem.changeType == item.changeType && item.changeType == ListChangedType.ItemChanged)
						{
							// Raising dependents to Unconditionally also re-arms an item that
							// FlushChanges had already spread and set to None.
							if (item.dependents == LoadState.Unconditionally)
							{
								if (prevItem.dependents != LoadState.Unconditionally) 
									bNeedRefresh = true;
								prevItem.dependents = LoadState.Unconditionally;
							}
							// Example: ItemChanged for rows 3 and 5 from the same source collapse
							// into one whole-rowset ItemChanged, which is fired with rowId -1.
							if (prevItem.row != item.row)
							{
								if (prevItem.row != null) 
									bNeedRefresh = true;
								prevItem.row = null;
								prevItem.dependents = LoadState.Unconditionally;
								prevItem.sourceRowset = null;
								prevItem.sourceRow = null;
								prevItem.sourceField = null;
								prevItem.sourceRef = null;
							}
						}
						else if(prevItem.changeType == item.changeType && item.changeType == ListChangedType.ItemAdded &&
							prevItem.row == item.row && prevItem.dependents == item.dependents && newItemFixType == 0 &&
							(context.Session.NotificationMode & ListChangedFlags.NotifyAddNewTwice) != 0)
						{
							// With NotifyAddNewTwice set, the first identical ItemAdded match is
							// passed over once, so the item can be kept a second time and fired
							// twice.
							newItemFixType++;
							continue;
						}
						else if (item.changeType != ListChangedType.ItemChanged && item.changeType != ListChangedType.ItemDeleted || (prevItem.row != item.row || prevItem.dependents != item.dependents))
						{
							// Any other mismatch collapses the earlier item into a whole-rowset
							// Reset.
							bNeedRefresh = prevItem.changeType != ListChangedType.Reset || prevItem.dependents != LoadState.Unconditionally;
							prevItem.changeType = ListChangedType.Reset;
							prevItem.row = null;
							prevItem.dependents = LoadState.Unconditionally;
							prevItem.sourceRowset = null;
							prevItem.sourceRow = null;
							prevItem.sourceField = null;
							prevItem.sourceRef = null;
						}
						return bNeedRefresh;
					}
				}
			}
			// A notification with no match is appended and always reports that it needs spreading.
			this.changes.Add(item);
			return true;
		}

		/// <summary>
		/// Each host is kept once and is refreshed at the end of FlushChanges.
		/// </summary>
		internal void AddRefresher(IDataRowHost row)
		{
			if (this.refreshers == null)
				this.refreshers = new ArrayList();
			if (this.refreshers.IndexOf(row) == -1)
				this.refreshers.Add(row);
		}

		internal void FlushChanges()
		{
			// While the session is rejecting, nothing is fired and no refresher runs; changes stay
			// queued.
			if (this.context.Session.IsRejecting) return;
			if (this.changes != null)
			{
				// Spreads changes to dependent and referencing rowsets until nothing new is added;
				// after each addition the scan starts over because the list has changed. Setting
				// dependents to None marks an item as spread, which ends the loop.
				bool bAgain = true;
				while(bAgain)
				{
					bAgain = false;
					for (int i = 0; i < this.changes.Count; i++)
					{
						ChangeNotification item = (ChangeNotification)this.changes[i];

						if (item.dependents != LoadState.None)
						{
							item.dependents = LoadState.None;

							// Notify all dependent rowsets
							foreach (InternalRowset rowset in item.rowset.DependentRowsets) 
							{
								// Dependents of a changed rowset get a whole-rowset ItemChanged.
								ChangeNotification dependedItem = new ChangeNotification(rowset, null, LoadState.Unconditionally, ListChangedType.ItemChanged, null, null, null, null);
								if (this.AddChange(dependedItem))
									bAgain = true;
							}
							// Notify referencing rowsets
							if (item.changeType != ListChangedType.ItemDeleted && item.changeType != ListChangedType.ItemAdded)
							{
								// Added and deleted rows are not passed on to referencing rowsets,
								// and a reference may decline by returning null.
								foreach (RowsetReference r in item.rowset.ReferencingRowsets)
								{
									ChangeNotification sourceItem = r.CreateChangeSet(item);
									if (sourceItem != null && this.AddChange(sourceItem))
										bAgain = true;
								}
							}
							
							if (bAgain) break;
						}
					}
				}

				// A second merge, with sources ignored, collapses the entries per rowset (usually
				// to one each) before they are fired.
				ArrayList rowsetsToSend = this.changes;
				this.changes = new ArrayList();
				for (int i = 0; i < rowsetsToSend.Count; i++)
				{
					ChangeNotification item = (ChangeNotification)rowsetsToSend[i];
					this.MergeChange(item, true);
				}

				for (int i = 0; i < this.changes.Count; i++)
				{
					ChangeNotification item = (ChangeNotification)this.changes[i];
					int rowId = item.row == null ? -1 : item.row.RowNo;
					item.rowset.FireChangeNotification(item.changeType, rowId, LoadState.None, null, null, null, null, false);
				}
			}
			// Refreshers are not cleared here, so a later flush on this level refreshes them
			// again.
			if (this.refreshers != null)
				foreach (IDataRowHost row in this.refreshers)
					row.Refresh(false);
		}

		#endregion

		#region Properties
		internal ChangeLevel PreviousLevel { get { return this.previousLevel; } }

		internal ConnectionMode Mode 
		{ 
			get
			{
				return this.mode;
			}
			set
			{
				this.mode = value;
			}
		}

		internal ChangeAction CurrentItem 
		{ 
			get
			{
				return this.currentItem;
			}
			set
			{
				this.currentItem = value;
			}
		}
		
		/// <summary>
		/// Needs a current item; recurses through child chain handles to the innermost level.
		/// </summary>
		internal ChangeLevel EffectiveLevel 
		{
			get 
			{
				if (this.currentItem.ChildChainHandle != null)
					return this.currentItem.ChildChainHandle.EffectiveLevel;
				else
					return this;
			}
		}

		#endregion
	}
}
