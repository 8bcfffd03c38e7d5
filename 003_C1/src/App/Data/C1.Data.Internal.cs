/*
 * Defines the row-level change actions that ChangeAction runs: field value changes, constraint
 * checks, end of add-new, delete, after-changes hooks and list-changed notifications, plus batched
 * updates over sets of rows and fields. CreateAction builds a copy of an action for a given phase,
 * and each copy reaches shared data through Owner, the action that began the chain. For example,
 * the value proposed in BeforeChange is read again in Change and AfterChange, and the values saved
 * before a delete reach the post-delete hook. RowFields and RowFieldCollection record which fields
 * of which rows were touched. UpdateAction uses them to raise list and after-change notifications
 * per row and to retry rows reported later.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;

namespace App.Data
{
/// <summary>
/// Base for actions tied to one field of a row or rowset; FieldIndex -1 means no field, so
/// FieldCount reports 0 instead of 1.
/// </summary>
internal abstract class FieldAction : RowAction
{
    protected int FieldIndex;
internal FieldAction(DataItem row, int fieldNo, ParameterDirection actionPhase)
: 
base(row, actionPhase)
{
FieldIndex = fieldNo;
}
internal FieldAction(InternalRowset rowset, int fieldNo, ParameterDirection actionPhase)
: 
base(rowset, actionPhase)
{
FieldIndex = fieldNo;
}
internal override int FieldCount
{
get
{
if (FieldIndex != -1)
{
return 1;
}
return 0;
}
}
/// <summary>
/// fNo is not used: an action of this kind exposes at most the one field at FieldIndex, so callers
/// should stay within FieldCount.
/// </summary>
internal override FieldBase GetField(int fNo)
{
return TargetRowset.Fields[FieldIndex];
}
internal int FieldNumber{get{return FieldIndex;}}
}
/// <summary>
/// Sets one field's value. The AllPhases action holds the old and proposed values, and its phase
/// copies read and write them through Owner rather than through their own fields.
/// </summary>
internal class FieldValueAction : FieldAction
{
protected object RowValue;
protected object NewValue;
internal FieldValueAction(DataItem row, int fieldNo, object newVal, ParameterDirection actionPhase)
: 
base(row, fieldNo, actionPhase)
{
NewValue = newVal;
// Only the AllPhases action captures the value before the change; phase copies leave RowValue null
// and read it from the owner as CurrentValue.
if (actionPhase == ParameterDirection.AllPhases)
{
RowValue = row.GetFieldValue(fieldNo, false, DataRowVersionEnum.Current, false);
}
}
/// <summary>
/// Phase copies carry no value of their own (null newVal); OnExecute takes ProposedValue from the
/// owner. A null row yields no copy, so CreateChild attaches nothing.
/// </summary>
internal override ChangeAction CreateAction( InternalRowset rowset, DataItem row, int fieldNo, ParameterDirection actionPhase)
{
if (row == null)
{
return null;
}
return 
new 
FieldValueAction(row, fieldNo, null /* newVal */, actionPhase);
}
internal override void OnPrepare()
{
// Only a BeforeChange copy attaches children; once it has children, Prepare runs them instead of
// this action's own OnExecute.
if (Phase != ParameterDirection.BeforeChange)
{
return;
}
FirstChangeStep rca;
// A row without pending changes gets the first-change step first, which raises the first-change
// events and marks the row as modified.
if (!Row.HasPendingChanges)
{
rca = new FirstChangeStep(Row, ParameterDirection.AllPhases);
AttachChild(rca, false, false);
}
// Checks from the field's own rules and from the rowset's field-level rules are attached as
// already queued and prepared, so Prepare neither offers them to ExpandActionItem nor calls their
// OnPrepare.
FieldBase field = FieldColumn;
ConstraintAction fca;
if ((object)field.ConstraintRules != null)
{
foreach (ConstraintCheck c in field.ConstraintRules.Checks)
{
fca = new ConstraintAction(Row, c, ParameterDirection.BeforeChange);
AttachChild(fca, true, true);
}
}
if ((object)Row.Rowset.FieldLevelConstraints != null)
{
foreach (ConstraintCheck c in Row.Rowset.FieldLevelConstraints.Checks)
{
fca = new ConstraintAction(Row, c, ParameterDirection.BeforeChange);
AttachChild(fca, true, true);
}
}
// The pre-change work itself is attached last as a second BeforeChange copy; being queued and
// prepared, it goes straight to OnExecute and does not repeat this OnPrepare.
CreateChild(TargetRowset, Row, FieldIndex, ParameterDirection.BeforeChange, true, true);
}
internal override void OnExecute()
{
// Owner is the action that began the chain, a FieldValueAction, so every phase shares its
// ProposedValue.
FieldValueAction action = (FieldValueAction)Owner;
object newVal = action.ProposedValue;
switch (Phase)
{
case ParameterDirection.BeforeChange:
try
{
// Handlers may replace the value through ref; the replacement is written back to the owner so the
// Change phase stores it. Any handler exception cancels the change as a
// DataActionCanceledException.
Row.OnPreFieldChanged(FieldIndex, ref newVal);
}
catch (Exception e)
{
throw DataActionCanceledException.CreateFromException(TargetRowset.UserRowsetObj, FieldColumn.DataFieldObject, e);
}
action.ProposedValue = newVal;
break;
case ParameterDirection.Change:
FieldBase field = FieldColumn;
field.SetValueAt(Row.RowNo, newVal, Row.Rowset, Row, field, true);
Context.QueueRowEvent(this, Row, field);
break;
case ParameterDirection.AfterChange:
Row.TrackChangedField(FieldIndex);
// Post-change handlers get the stored value and the value captured when the AllPhases action was
// built.
Row.OnPostFieldChanged(FieldIndex, newVal, action.CurrentValue);
break;
}
}
internal object CurrentValue{get{return RowValue;}}
internal object ProposedValue { get { return NewValue; } set{NewValue = value;}}
internal FieldBase FieldColumn{get{return Row.Rowset.Fields[FieldIndex];}}
}
/// <summary>
/// Runs one constraint check against the row, only in BeforeChange and only while the row is not
/// suppressed; it makes no phase copies.
/// </summary>
internal class ConstraintAction : RowAction
{
ConstraintCheck mConstraint;
internal ConstraintAction(DataItem row, ConstraintCheck constraint, ParameterDirection actionPhase)
: base(row, actionPhase)
{
mConstraint = constraint;
}

internal override ChangeAction CreateAction( InternalRowset rowset, DataItem row, int fieldNo, ParameterDirection actionPhase)
{
return null;
}
internal override void OnExecute()
{
switch (Phase)
{
case ParameterDirection.BeforeChange:
if (!Row.IsSuppressed)
{
mConstraint.CheckRow(Row.RowNo);
}
break;
}
}
}
/// <summary>
/// Ordered set of fields touched in one row; AddField ignores a field that ArrayList.IndexOf
/// already finds.
/// </summary>
internal class RowFields
{
internal DataItem Row;
ArrayList mFields = new ArrayList();
internal RowFields(){}
internal RowFields(DataItem row)
{
Row = row;
}
internal int FieldTotal{get{return mFields.Count;}}
internal FieldBase GetFieldAt(int i)
        {
            return (FieldBase)mFields[i];
        }
internal bool ContainsField(FieldBase field)
        {
            return !(mFields.IndexOf(field) == -1);
        }
internal void AddField(FieldBase field)
        {
            if (mFields.IndexOf(field) == -1)
            {
                mFields.Add(field);
            }
        }
}
/// <summary>
/// List of RowFields with at most one entry per row, because AddRowField extends an entry matched
/// by reference before adding a new one. Lookups are linear in rows and fields.
/// </summary>
internal class RowFieldCollection
{
    ArrayList mTableActions = new ArrayList();
    internal RowFieldCollection()
    {
    }

    /// <summary>
    /// Copies every entry into new RowFields objects holding the same row and field references, so
    /// later adds to either collection do not show in the other.
    /// </summary>
    internal RowFieldCollection(RowFieldCollection other)
    {
        mTableActions = new ArrayList();
        for (int i = 0; i < other.RowCount; i++)
        {
            RowFields ac = other[i];
            RowFields c = new RowFields(ac.Row);
            mTableActions.Add(c);
            for (int j = 0; j < ac.FieldTotal; j++)
            {
                c.AddField(ac.GetFieldAt(j));
            }
        }
    }
    internal int RowCount
    {
        get { return mTableActions.Count; }
    }
    [System.Runtime.CompilerServices.IndexerName("FieldRow")]
    internal RowFields this[int index]{get{return (RowFields)mTableActions[index];}}
    /// <summary>
    /// A null field only asks whether the row has an entry; otherwise that field must be recorded
    /// under the row.
    /// </summary>
    internal bool ContainsRowField( DataItem row, FieldBase field )
    {
            foreach (RowFields c in mTableActions)
            {
                if (c.Row == row)
                {
                    if (field == null)
                    {
                        return true;
                    }
                    return c.ContainsField(field);
                }
            }
            return false;
    }
    internal void AddRowField( DataItem row, FieldBase field )
    {
            foreach (RowFields c in mTableActions)
            {
                if (c.Row == row)
                {
                    c.AddField(field);
                    return;
                }
            }
            RowFields ca = new RowFields(row);
            ca.AddField(field);
            mTableActions.Add(ca);
    }
    /// <summary>
    /// Goes through AddRowField for each row and field of other, so pairs already present are not
    /// duplicated.
    /// </summary>
    internal void MergeFrom(RowFieldCollection other)
    {
        for (int i = 0; i < other.RowCount; i++)
        {
            RowFields fr = other[i];
            for (int j = 0; j < fr.FieldTotal; j++)
            {
                AddRowField(fr.Row, fr.GetFieldAt(j));
            }
        }
    }
    internal void Clear()
    {
            mTableActions.Clear();
    }
}
/// <summary>
/// Raises list-changed and after-changes notifications for a batch of rows and fields, then runs
/// again for pairs that QueueRetry reported and that this batch did not cover.
/// </summary>
internal class UpdateAction : ChangeAction
{
    internal RowFieldCollection PendingRows;
    internal RowFieldCollection RetryRows;
    /// <summary>
    /// Rows for which CreateAction has already built an AfterChangesAction; QueueRetry ignores
    /// them. Created on first use.
    /// </summary>
    internal System.Collections.ArrayList ProcessedRows;
internal UpdateAction(C1.Data.InternalImpl.RowsetSession session, RowFieldCollection updateRows, ParameterDirection actionPhase)
:
base(session, null /* rowset */, actionPhase)
{
// Held as a copy, so later changes to the caller's collection do not alter this batch.
PendingRows = new RowFieldCollection(updateRows);
}
internal override void OnPrepare()
{
// Every ListChangedAction child is attached before any after-changes child, and suppressed rows
// get neither.
for (int i=0;i<PendingRows.RowCount;i++)
{
RowFields fr = PendingRows[i];
DataItem row = fr.Row;
if (!row.IsSuppressed)
{
ListChangedAction action = new ListChangedAction(fr, ParameterDirection.AfterChange);
AttachChild(action, false, false);
}
}
for (int i=0;i<PendingRows.RowCount;i++)
{
DataItem row = PendingRows[i].Row;
if (!row.IsSuppressed)
{
// fieldNo -1 asks for the whole row; CreateChild calls this class's CreateAction, which finds the
// row's entry and returns an AfterChangesAction carrying its fields.
CreateChild(row.Rowset, row, -1, ParameterDirection.AfterChange, false, false);
}
}
// This pass covers every row, suppressed ones included.
for (int i=0;i<PendingRows.RowCount;i++)
{
DataItem row = PendingRows[i].Row;
row.AutoEndAddNewIfEmpty();
}
}
/// <summary>
/// Rows not in PendingRows get null, so CreateChild attaches nothing. A matched row is recorded in
/// ProcessedRows before its action is returned.
/// </summary>
internal override ChangeAction CreateAction(InternalRowset rowset, DataItem row, int fieldNo, ParameterDirection actionPhase)
{
for (int i=0;i<PendingRows.RowCount;i++)
{
RowFields fr = PendingRows[i];
if (row == fr.Row)
{
if (ProcessedRows == null)
{
ProcessedRows = new System.Collections.ArrayList();
}
ProcessedRows.Add(row);
return new AfterChangesAction(fr, actionPhase);
}
}
return null;
}
internal override void OnAfterChildren()
{
// Retries run as a new AllPhases UpdateAction, enqueued with Deferred on the running context's
// current level, or processed at once in a new context when none is running.
if (RetryRows != null)
{
UpdateAction ca = new UpdateAction(Context.Session, RetryRows, ParameterDirection.AllPhases);
ca.ExecuteStage(false, ConnectionMode.Deferred);
}
}
/// <summary>
/// A pair that is already pending, or a row whose after-changes action was already built, is not
/// retried. With a null field, any pending entry for the row counts as already pending.
/// </summary>
internal void QueueRetry( DataItem row, FieldBase field )
    {
        if (PendingRows.ContainsRowField(row, field))
        {
            return;
        }
        if (ProcessedRows != null && ProcessedRows.IndexOf(row) != -1)
        {
            return;
        }
        if (RetryRows == null)
        {
            RetryRows = new RowFieldCollection();
        }
        RetryRows.AddRowField(row, field);
    }
}
/// <summary>
/// Calls the row's after-changes hook. Only AfterChange copies are valid, so CreateChild drops
/// those made for other phases.
/// </summary>
internal class AfterChangesAction : RowAction
{
    protected RowFields RowAndFields;
    internal AfterChangesAction(RowFields rowAndFields, ParameterDirection actionPhase)
        : base(rowAndFields.Row, actionPhase)
    {
        if (Phase != ParameterDirection.AfterChange)
        {
            ValidFlag = false;
        }
        RowAndFields = rowAndFields;
    }

    /// <summary>
    /// Used for phase copies; it starts with no fields, so FieldCount is 0.
    /// </summary>
    internal AfterChangesAction( DataItem row, ParameterDirection actionPhase)
        : base(row, actionPhase)
    {
        if (Phase != ParameterDirection.AfterChange)
        {
            ValidFlag = false;
        }
        RowAndFields = new RowFields(row);
    }
    internal override ChangeAction CreateAction(InternalRowset rowset, DataItem row, int fieldNo, ParameterDirection actionPhase)
    {
        if (row == null)
        {
            return null;
        }
        return 
        new AfterChangesAction(row, actionPhase);
    }
    internal override int FieldCount
    {
        get
        {
            return RowAndFields.FieldTotal;
        }
    }
    internal override FieldBase GetField(int fNo)
    {
        return RowAndFields.GetFieldAt(fNo);
    }
    internal override void OnExecute()
    {
        if (Phase != ParameterDirection.AfterChange)
        {
            return;
        }
        if (!Row.IsSuppressed)
        {
            Row.OnAfterChanges();
        }
    }
}
/// <summary>
/// Pushes row-changed notifications to the fields and raises list-changed events, either for one
/// row or, when built for a rowset, for the whole rowset. Only AfterChange copies are valid.
/// </summary>
internal class ListChangedAction : RowAction
{
    protected RowFields FieldRows;
internal ListChangedAction(RowFields rowAndFields, ParameterDirection actionPhase)
:
base(rowAndFields.Row, actionPhase)
{
if (Phase != ParameterDirection.AfterChange)
{
ValidFlag = false;
}
FieldRows = rowAndFields;
}

internal ListChangedAction(DataItem row, ParameterDirection actionPhase)
:
base(row, actionPhase)
{
if (Phase != ParameterDirection.AfterChange)
{
ValidFlag = false;
}
FieldRows = new RowFields(row);
}

/// <summary>
/// Rowset form: Row and FieldRows stay null, so FieldCount is 0 and OnExecute takes the Reset
/// branch.
/// </summary>
internal ListChangedAction(InternalRowset rowset, ParameterDirection actionPhase)
:
base(rowset, actionPhase)
{
if (Phase != ParameterDirection.AfterChange)
{
ValidFlag = false;
}
}

        internal override ChangeAction CreateAction( InternalRowset rowset, DataItem row, int fieldNo, ParameterDirection actionPhase)
{
// A null row yields a rowset-wide copy rather than no copy.
if (row == null)
{
return new ListChangedAction(rowset, actionPhase);
}
else
{
return new ListChangedAction(row, actionPhase);
}
}
internal override int FieldCount
{
            get
            {
    if (FieldRows != null)
    {
        return FieldRows.FieldTotal;
    }
    return 0;
            }
}
        internal override FieldBase GetField(int fNo)
        {
            return FieldRows.GetFieldAt(fNo);
        }

internal override void OnExecute()
{
if (Phase != ParameterDirection.AfterChange)
{
return;
}
if (Row != null)
{
if (!Row.IsSuppressed)
{
Row.Rowset.Fields.NotifyRowChanged(Row.RowNo);
// ItemChanged is held back while the storage row has a Proposed version, as a row in edit does,
// but only if the session's NotificationMode includes SuppressInEditMode; the fields are notified
// either way.
if (!(Row.StorageRow.HasVersion(DataRowVersion.Proposed) && 
    ((Row.Rowset.Session.NotificationMode & ListChangedFlags.SuppressInEditMode) != 0)))
{
RaiseRowChange( Row.Rowset, Row, LoadState.Changed, ListChangedType.ItemChanged, Row.Rowset, Row, null, null);
}
}
}
else
{
// The fields of every row are notified, and then a single Reset event stands in for per-row
// events.
foreach (DataItem row2 in TargetRowset.Rows)
{
TargetRowset.Fields.NotifyRowChanged(row2.RowNo);
}
RaiseRowChange( TargetRowset, null, LoadState.Changed, ListChangedType.Reset, null, null, null, null );
}
}
}
/// <summary>
/// Ends an add-new on a row. mCancelled is read and set on Owner, so once one phase cancels, the
/// later phases of the same chain do nothing.
/// </summary>
internal class AddNewAction : RowAction
{
    /// <summary>
    /// Passed to every phase copy. When set, an add under a detached parent row is cancelled, and
    /// end-add errors are reported instead of thrown.
    /// </summary>
    private bool mAutoSave;
    private bool mCancelled;
    internal AddNewAction(DataItem row, ParameterDirection actionPhase, bool automatic)
        : base(row, actionPhase)
    {
        mAutoSave = automatic;
    }

    internal override ChangeAction CreateAction( InternalRowset rowset, DataItem row, int fieldNo, ParameterDirection actionPhase)
    {
        if (row == null)
        {
            return null;
        }
        return 
        new AddNewAction(row, actionPhase, mAutoSave);
    }

    /// <summary>
    /// Takes part only through references that allow add-new and support this action.
    /// </summary>
    internal override bool ShouldProcess(RowsetReference reference)
    {
        return reference.AllowsAddNew && 
    
    reference.IsSupported(this);
    }
    /// <summary>
    /// After all phases, the AllPhases action starts an edit on the row through a deferred
    /// BeginEditStep; this step does not look at mCancelled.
    /// </summary>
    internal override void OnAfterChildren()
    {
        if (!Row.IsSuppressed && Phase == ParameterDirection.AllPhases)
        {
            BeginEditStep action = new BeginEditStep(Row, ParameterDirection.AllPhases);
            action.ExecuteStage(false, ConnectionMode.Deferred);
        }
    }
    internal override void OnExecute()
    {
        AddNewAction realAction = (AddNewAction)Owner;
        if (realAction.mCancelled)
        {
            return;
        }
        switch (Phase)
        {
            case ParameterDirection.BeforeChange:
                // For an automatic add, any child link whose proxy rowset's parent row is detached
                // cancels the add.
                if (mAutoSave && (Row.ChildLinks != null))
                {
                    foreach (ProxyChangeEntry nc in Row.ChildLinks)
                    {
                        DataItem parentRow = nc.ProxyRowset.ParentRow;
                        if (parentRow != null && parentRow.IsDetached)
                        {
                            realAction.mCancelled = true;
                            break;
                        }
                    }
                }

                if (realAction.mCancelled)
                {
                    return;
                }

                try
                {
                    Row.OnPreEndAddNew();
                }
                catch (Exception e)
                {
                    throw DataActionCanceledException.CreateFromException(TargetRowset.UserRowsetObj, null /* Field */, e);
                }
                break;
            case ParameterDirection.Change:
                try
                {

                    TargetRowset.EndAddNew(Row.RowNo);
                    Row.ResetAddNew();
                }
                catch (Exception exp)
                {
                    // Without mAutoSave the error propagates. With it, the error goes to the
                    // DataSet's RaiseError with Continue when a DataSet exists, and it is not
                    // rethrown.
                    if (!mAutoSave)
                    {
                        throw exp;
                    }
                    C1DataSet ds = TargetRowset.UserRowsetObj.DataSet;
                    if (ds != null)
                    {
                        ds.RaiseError(DataSetEventStatusEnum.Continue, exp);
                    }
                }

                break;
            case ParameterDirection.AfterChange:
                Row.OnPostEndAddNew();
                break;
        }
    }
}
/// <summary>
/// Deletes a row in three phases and saves the row's values before the deletion so that the
/// post-delete hook can receive them.
/// </summary>
internal class DeleteAction : RowAction
{
    /// <summary>
    /// Maps a rowset to the values saved for it, kept in two parallel lists; Lookup returns the
    /// first match, or null.
    /// </summary>
    internal class DeletedRowStore
    {
        ArrayList mRowsets = new ArrayList();
        ArrayList mFieldRows = new ArrayList();

        internal void Remember(InternalRowset rowset, object[] itemArray)
        {
            mRowsets.Add(rowset); mFieldRows.Add(itemArray);
        }
        internal object[] Lookup(InternalRowset rowset)
        {
            int i = mRowsets.IndexOf(rowset);
            if (i == -1)
            {
                return null;
            }
            return ((object[])mFieldRows[i]);
        }
    }

    DeletedRowStore mFieldRows = new DeletedRowStore();

    internal DeleteAction(DataItem row, ParameterDirection actionPhase)
        : base(row, actionPhase)
    {
    }

    internal override ChangeAction CreateAction( InternalRowset rowset, DataItem row, int fieldNo, ParameterDirection actionPhase)
    {
        if (row == null)
        {
            return null;
        }
        return 
        new DeleteAction(row, actionPhase);
    }
    internal override bool ShouldProcess(RowsetReference reference)
    {
        return reference.AllowsDelete && reference.IsSupported(this);
    }
    internal override void OnExecute()
    {
        DeleteAction realAction = (DeleteAction)Owner;
        switch (Phase)
        {
            case ParameterDirection.BeforeChange:
                try
                {
                    Row.OnPreDelete();
                    // Values are saved only after the pre-delete hook succeeds. They are stored on
                    // Owner so the AfterChange copy finds them; a failing hook cancels the delete.
                    realAction.mFieldRows.Remember(TargetRowset, Row.UserRow.ItemArray);
                }
                catch (Exception e)
                {
                    throw DataActionCanceledException.CreateFromException(TargetRowset.UserRowsetObj, null /* Field */, e);
                }
                break;
            case ParameterDirection.Change:
                Row.DeleteRowInternal();
                break;
            case ParameterDirection.AfterChange:
                Row.OnPostDelete(realAction.mFieldRows.Lookup(TargetRowset));
                break;
        }                                
    }
    /// <summary>
    /// Lets the AfterChange copy run on a suppressed row, which RowAction.Prepare would otherwise
    /// skip; the other phases are skipped on such rows.
    /// </summary>
    internal override bool IgnoreDetachedRow
    {
        get
        {
            return Phase != ParameterDirection.AfterChange;
        }
    }
}
}
