/*
 * Runs data changes as a tree of actions inside a ChangeContext obtained from the RowsetSession.
 * ExecuteStage locks the session. With no running context, the action becomes the root of a new
 * context, which is processed and then unregistered. With a running context, the action is queued
 * or inserted at a level chosen by ConnectionMode. Prepare runs OnPrepare once and offers the
 * action to its rowset's ExpandActionItem; it then runs any attached children between
 * OnBeforeChildren and OnAfterChildren, or OnExecute when there are none. Every child's Owner is
 * the action that began the chain, so phase copies share state through it.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using C1.Data.InternalImpl;

namespace App.Data
{
    internal abstract class ChangeAction
    {
        protected RowsetSession OwnerSession;
        protected ChangeContext Context;
        protected InternalRowset TargetRowset;
        protected ChangeAction ChainHead;
        protected ChangeAction ParentAction;
        protected ChangeLevel ParentChain;
        protected ChangeLevel ChildChain;
        protected ChangeAction OwnerAction;
        protected bool ValidFlag;
        /// <summary>
        /// Set once the action has been offered to ExpandActionItem, or when it was attached as
        /// already queued; Prepare then does not offer it again.
        /// </summary>
        protected bool QueuedFlag;
        /// <summary>
        /// Limits OnPrepare to one run; AttachChild can set it to skip OnPrepare entirely.
        /// </summary>
        protected bool PreparedFlag;
        /// <summary>
        /// Factory for a copy of this action for the given rowset, row, field and phase; null means
        /// no copy is made.
        /// </summary>
        internal abstract ChangeAction CreateAction(InternalRowset rowset, DataItem row, int fieldNo, ParameterDirection actionPhase);
        protected ParameterDirection Phase = ParameterDirection.AllPhases;

        internal ChangeAction(RowsetSession session, InternalRowset rowset, ParameterDirection actionPhase)
        {
            OwnerSession = session;
            TargetRowset = rowset;
            Phase = actionPhase;
            // An action starts as its own owner; AttachChild replaces this for children.
            OwnerAction = this;
            ValidFlag = true;
        }

        internal void Execute()
        {
            // useContextMode is true, so inside a running context the context's CurrentMode
            // decides, and Immediate is not used.
            ExecuteStage(true, ConnectionMode.Immediate);
        }

        internal void ExecuteStage(bool useContextMode, ConnectionMode mode)
        {
            OwnerSession.Lock();
            try
            {
                Context = OwnerSession.GetCurrentSession();
                // With no running context, this action becomes the root of a new one and is
                // processed to the end here; the context is unregistered even if processing
                // throws.
                if (Context == null)
                {
                    Context = new ChangeContext(this);
                    try
                    {
                        Context.CurrentLevel.Process();
                    }
                    finally
                    {
                        OwnerSession.UnregisterSession(Context);
                    }
                    return;
                }
                if (useContextMode)
                {
                    mode = Context.CurrentMode;
                }
                // InsertAtLeaf and InsertAtRoot insert at the current item of the leaf level or of
                // the root's effective level. Deferred and DeferredAtRoot enqueue on the current
                // level or on the root level. Immediate runs a nested level at once.
                switch (mode)
                {
                    case ConnectionMode.InsertAtLeaf:
                        Context.LeafLevel.Insert(Context.LeafLevel.CurrentItem, this);
                        break;
                    case ConnectionMode.Deferred:
                        Context.CurrentLevel.Enqueue(this);
                        break;
                    case ConnectionMode.InsertAtRoot:
                        Context.RootLevel.EffectiveLevel.Insert(Context.RootLevel.EffectiveLevel.CurrentItem, this);
                        break;
                    case ConnectionMode.DeferredAtRoot:
                        Context.RootLevel.Enqueue(this);
                        break;
                    case ConnectionMode.Immediate:
                        Context.RunNestedLevel(this);
                        break;
                }
            }
            finally
            {
                // The session lock is released on every path, exceptions included.
                OwnerSession.Unlock();
            }
        }

        internal virtual void Prepare()
        {
            // OnPrepare and the ExpandActionItem call happen only while no children are attached
            // yet.
            if (ChildChain == null)
            {
                if (!PreparedFlag)
                {
                    OnPrepare();
                }
                PreparedFlag = true;
                // The rowset is offered the action once, and only if OnPrepare attached no
                // children and the action was not attached as queued.
                if (ChildChain == null && TargetRowset != null && !QueuedFlag)
                {
                    TargetRowset.ExpandActionItem(this);
                }
                QueuedFlag = true;
            }
            // With children, this action's own OnExecute is never called; the children do the
            // work.
            if (ChildChain != null)
            {
                OnBeforeChildren();
                ChildChain.Process();
                OnAfterChildren();
                return;
            }
            OnExecute();
        }

        internal virtual void OnExecute()
        {
        }

        internal virtual void OnBeforeChildren()
        {
        }

        internal virtual void OnAfterChildren()
        {
        }

        internal virtual void OnPrepare()
        {
        }

        internal virtual int FieldCount
        {
            get
            {
                return 0;
            }
        }

        internal virtual FieldBase GetField(int fNo)
        {
            return null;
        }

        internal virtual bool ShouldProcess(RowsetReference reference)
        {
            return false;
        }

        internal ChangeAction CreateChild(InternalRowset rowset, DataItem row, int fieldNo, ParameterDirection actionPhase, bool queued, bool prepared)
        {
            ChangeAction action = CreateAction(rowset, row, fieldNo, actionPhase);
            // Invalid copies, such as those made for a phase the subclass does not handle, are
            // dropped.
            if (action == null || !action.IsValid)
            {
                return null;
            }
            AttachChild(action, queued, prepared);
            return action;
        }

        internal void AttachChild(ChangeAction action, bool queued, bool prepared)
        {
            action.ActiveContext = Context;
            // Owner is copied from this action's owner rather than set to this action, so every
            // descendant shares the owner of the chain's first action. Children go on a ChildChain
            // created on first use.
            action.Owner = OwnerAction;
            action.IsQueued = queued;
            action.IsPrepared = prepared;
            if (ChildChain == null)
            {
                ChildChain = new ChangeLevel(Context, this, null);
            }
            ChildChain.Enqueue(action);
        }

        internal void RaiseRowChange(InternalRowset rowset, DataItem row, LoadState state, ListChangedType changeType,
                        InternalRowset sourceRowset, DataItem sourceRow, FieldBase field, RowsetReference reference)
        {
            // ParentChain is set by SetParent, which must have run before this is called.
            ParentChain.AddChange(new ChangeNotification(rowset, row, state, changeType, sourceRowset, sourceRow, field, reference));
        }

        internal void SetParent(ChangeAction parent, ChangeLevel level)
        {
            ParentChain = level;
            ParentAction = parent;
            if (parent != null)
            {
                // The chain head is taken from the parent's own head, so a child shares the head
                // of its parent.
                ChainHead = parent.PreviousAction;
            }
        }

        internal void SetChainHead(ChangeAction head)
        {
            ChainHead = head;
        }

        internal ChangeContext ActiveContext
        {
            get { return Context; }
            set { Context = value; }
        }

        internal ChangeLevel ParentLink
        {
            get { return ParentChain; }
        }

        internal ChangeLevel ChildChainHandle
        {
            get { return ChildChain; }
        }

        internal RowsetSession Session
        {
            get { return OwnerSession; }
        }

        internal InternalRowset Rowset
        {
            get { return TargetRowset; }
        }

        internal ChangeAction PreviousAction
        {
            get { return ChainHead; }
        }

        internal ChangeAction Owner
        {
            get { return OwnerAction; }
            set { OwnerAction = value; }
        }

        internal bool IsQueued
        {
            get { return QueuedFlag; }
            set { QueuedFlag = value; }
        }

        internal bool IsPrepared
        {
            get { return PreparedFlag; }
            set { PreparedFlag = value; }
        }

        internal bool IsValid
        {
            get { return ValidFlag; }
        }
    }

    internal abstract class RowAction : ChangeAction
    {
        /// <summary>
        /// Null for actions built for a whole rowset.
        /// </summary>
        protected DataItem Row;

        internal RowAction(DataItem row, ParameterDirection actionPhase)
            : base(row.Rowset.Session, row.Rowset, actionPhase)
        {
            Row = row;
        }

        internal RowAction(InternalRowset rowset, ParameterDirection actionPhase)
            : base(rowset.Session, rowset, actionPhase)
        {
        }

        internal override void Prepare()
        {
            // An action on a suppressed row is skipped entirely, before any preparing, unless
            // IgnoreDetachedRow is false.
            if (Row != null && Row.IsSuppressed && IgnoreDetachedRow)
            {
                return;
            }
            base.Prepare();
        }

        internal DataItem DataRow
        {
            get { return Row; }
        }

        /// <summary>
        /// Subclasses return false for phases that must still run on a suppressed row.
        /// </summary>
        internal virtual bool IgnoreDetachedRow
        {
            get { return true; }
        }
    }

    /// <summary>
    /// Calls the data source's UpdateWithPosition with the stored arguments, only in its AllPhases
    /// form; CreateAction returns null, so CreateChild makes no phase copies of it.
    /// </summary>
    internal class CurrencyPositionAction : ChangeAction
    {
        BaseDataSourceComponent mDataSourceComp;
        bool mReportError;
        bool mRestorePosition;
        CurrencyManager mCurrencyManager;
        int mOldRowNo;
        internal CurrencyPositionAction(BaseDataSourceComponent dataSourceComp, bool reportError, bool restorePosition, 
                        CurrencyManager currencyManager, int oldRowNo, ParameterDirection actionPhase)
            : 
        base(dataSourceComp.DataTable.Rowset.Session, dataSourceComp.DataTable.Rowset, actionPhase)
        {
            mDataSourceComp = dataSourceComp;                                           
            mReportError = reportError;
            mRestorePosition = restorePosition;
            mCurrencyManager = currencyManager;
            mOldRowNo = oldRowNo;
        }

        internal override ChangeAction CreateAction( InternalRowset rowset, DataItem row, int fieldNo, ParameterDirection actionPhase)
        {
            return null;
        }
        internal override void OnExecute()
        {
            if (Phase == ParameterDirection.AllPhases)
            {
                mDataSourceComp.UpdateWithPosition(mReportError, mRestorePosition, mCurrencyManager, mOldRowNo);
            }
            else
            {
                base.OnExecute();
            }
        }
    }
    }
