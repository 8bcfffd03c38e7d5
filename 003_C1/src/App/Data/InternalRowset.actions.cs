/*
 * Defines the row and rowset change steps. Each step instance holds one Phase: BeforeChange raises
 * a pre-event and rethrows any exception as a DataActionCanceledException, Change performs the
 * mutation, and AfterChange raises a post-event. Any other Phase value does nothing. CreateAction
 * builds a new step of the same type for a given phase. ShouldProcess uses the RowsetReference to
 * decide whether a step applies. EndEditStep also attaches constraint checks while preparing its
 * BeforeChange phase. RowsetAction keeps the row it adds on its Owner so that the AfterChange
 * phase can find it.
 */
using System;

namespace App.Data
{
    // Rowset change actions (begin/end/cancel edit, etc.) that may invoke events that may be cancelled
    //

    #region Rowset change actions

    internal class BeginEditStep : RowAction
    {
        internal BeginEditStep(DataItem row, ParameterDirection phase)
            : base(row, phase)
        {
        }

        #region ChangeAction overrides

        /// <summary>
        /// Factory for this step type. The rowset and index arguments are ignored, and a null row
        /// yields null instead of a step.
        /// </summary>
        internal override ChangeAction CreateAction(InternalRowset rowset, DataItem row, int i, ParameterDirection phase)
        {
            if (row == null)
                return null;

            return new BeginEditStep(row, phase);
        }

        /// <summary>
        /// Returns true unconditionally, so begin-edit applies whatever the reference's read-only
        /// or add-new settings are.
        /// </summary>
        internal override bool ShouldProcess(RowsetReference evt)
        {
            return true;
        }

        /// <summary>
        /// Processing rule for the specific action
        /// </summary>
        internal override void OnExecute()
        {
            switch (Phase)
            {
                case ParameterDirection.BeforeChange:
                    try {
                        Row.OnPreBeginEdit();
                    } catch (Exception ex) {
                        // An exception from the pre-event handler is rethrown as a cancellation,
                        // built from the target rowset's UserRowsetObj and the original exception.
                        throw DataActionCanceledException.CreateFromException(TargetRowset.UserRowsetObj, null, ex);
                    }
                    break;
                case ParameterDirection.Change:
                    // The actual begin-edit is carried out only in the Change phase, between the
                    // pre and post events.
                    Row.PropagateBeginEdit();
                    break;
                case ParameterDirection.AfterChange:
                    Row.OnPostBeginEdit();
                    break;
            }
        }
        #endregion
    }

    internal class EndEditStep : RowAction
    {
        internal EndEditStep(DataItem row, ParameterDirection phase)
            : base(row, phase)
        {
        }

        #region ChangeAction overrides

        internal override ChangeAction CreateAction(InternalRowset rowset, DataItem row, int i, ParameterDirection phase)
        {
            if (row == null)
                return null;

            return new EndEditStep(row, phase);
        }

        internal override void OnPrepare()
        {
            // Constraint checks are attached only when preparing the pre-handler phase, so they
            // belong to the commit's pre-event stage and not to Change or AfterChange.
            if (Phase == ParameterDirection.BeforeChange)
            {
                // A null RecordLevelConstraints means no constraint children are attached. The
                // row's own child step below is still created.
                if (TargetRowset.RecordLevelConstraints != null)
                {
                    foreach (ConstraintCheck constraint in TargetRowset.RecordLevelConstraints.Checks)
                    {
                        // Each check gets its own ConstraintAction for this row, fixed to
                        // BeforeChange. For example, three checks give three children.
                        ConstraintAction constraintAction = new ConstraintAction(Row, constraint, ParameterDirection.BeforeChange);
                        AttachChild(constraintAction, true, true);
                    }
                }
                // Added after the constraint children, with the row's own rowset, the row, -1 as
                // the index and the BeforeChange phase.
                CreateChild(Row.Rowset, Row, -1, ParameterDirection.BeforeChange, true, true);
            }
        }

        internal override bool ShouldProcess(RowsetReference evt)
        {
            return true;
        }

        /// <summary>
        /// Processing rule for the specific action
        /// </summary>
        internal override void OnExecute()
        {
            // A null or empty ChangedFieldIndexes counts as no changes. For example, two changed
            // fields give true. The value is evaluated each time a phase runs, so AfterChange
            // reads it after the Change phase has committed.
            bool hasChanges = (Row.ChangedFieldIndexes != null && Row.ChangedFieldIndexes.Count > 0);
            switch (Phase)
            {
                case ParameterDirection.BeforeChange:
                    try { Row.OnPreEndEdit(hasChanges); }
                    catch (Exception ex) { throw DataActionCanceledException.CreateFromException(TargetRowset.UserRowsetObj, null, ex); }
                    break;
                case ParameterDirection.Change:
                    // The commit is passed the row's rowset, the row itself and null as its third
                    // argument.
                    Row.CommitEditChanges(Row.Rowset, Row, null);
                    break;
                case ParameterDirection.AfterChange:
                    Row.OnPostEndEdit(hasChanges);
                    break;
            }
        }
        #endregion
    }

    internal class CancelEditStep : RowAction
    {
        internal CancelEditStep(DataItem row, ParameterDirection phase)
            : base(row, phase)
        {
        }

        #region ChangeAction overrides

        /// <summary>
        /// Like the other row steps, this returns null when no row is given.
        /// </summary>
        internal override ChangeAction CreateAction(InternalRowset rowset, DataItem row, int i, ParameterDirection phase)
        {
            if (row == null)
                return null;

            return new CancelEditStep(row, phase);
        }

        internal override bool ShouldProcess(RowsetReference evt)
        {
            return true;
        }

        /// <summary>
        /// Processing rule for the specific action
        /// </summary>
        internal override void OnExecute()
        {
            switch (Phase)
            {
                case ParameterDirection.BeforeChange:
                    try { Row.OnPreCancelEdit(); }
                    catch (Exception ex) { throw DataActionCanceledException.CreateFromException(TargetRowset.UserRowsetObj, null, ex); }
                    break;
                case ParameterDirection.Change:
                    // The cancel is passed the row's rowset, the row and null, which mirrors the
                    // arguments of the commit in EndEditStep.
                    Row.CancelEditRecursive(Row.Rowset, Row, null);
                    break;
                case ParameterDirection.AfterChange:
                    Row.OnPostCancelEdit();
                    break;
            }
        }
        #endregion
    }

    internal class FirstChangeStep : RowAction
    {
        internal FirstChangeStep(DataItem row, ParameterDirection phase)
            : base(row, phase)
        {
        }

        #region ChangeAction overrides

        internal override ChangeAction CreateAction(InternalRowset rowset, DataItem row, int i, ParameterDirection phase)
        {
            if (row == null)
                return null;

            return new FirstChangeStep(row, phase);
        }

        internal override bool ShouldProcess(RowsetReference evt)
        {
            // Unlike the edit steps, a first-change step is skipped for read-only references.
            return !evt.IsReadOnly;
        }

        /// <summary>
        /// Processing rule for the specific action
        /// </summary>
        internal override void OnExecute()
        {
            // A second guard on the target rowset itself: when it is read-only, every phase exits
            // without raising events or marking the row.
            if (TargetRowset.ReadOnly)
                return;

            switch (Phase)
            {
                case ParameterDirection.BeforeChange:
                    try { Row.OnPreFirstChange(); }
                    catch (Exception ex) { throw DataActionCanceledException.CreateFromException(TargetRowset.UserRowsetObj, null, ex); }
                    break;
                case ParameterDirection.Change:
                    {
                        // The Change phase only flags that an edit was requested and does not
                        // start the edit itself.
                        Row.MarkEditRequested();
                    }
                    break;
                case ParameterDirection.AfterChange:
                    Row.OnPostFirstChange();
                    break;
            }

        }
        #endregion
    }

    internal class RowsetAction : RowAction
    {
        /// <summary>
        /// Passed to OnPostAddNew on the found row in the AfterChange phase.
        /// </summary>
        protected DataItem addedRow;
        /// <summary>
        /// Unlike the other steps, this one is built from a rowset rather than a row, because the
        /// row does not exist until the Change phase.
        /// </summary>
        internal RowsetAction(InternalRowset rowset, ParameterDirection phase)
            : base(rowset, phase)
        {
        }

        internal override ChangeAction CreateAction(InternalRowset rowset, DataItem row, int i, ParameterDirection phase)
        {
            // Ignores the row and index and never returns null.
            return new RowsetAction(rowset, phase);
        }

        internal override bool ShouldProcess(RowsetReference evt)
        {
            // Applies only when the reference allows adding rows and reports support for this
            // action.
            return (evt.AllowsAddNew && evt.IsSupported(this));
        }

        /// <summary>
        /// Processing rule for the specific action
        /// </summary>
        internal override void OnExecute()
        {
            // The row made in the Change phase is stored on the owning action rather than on this
            // one, so the post phase can find it later. A cast exception follows if Owner is not a
            // RowsetAction.
            RowsetAction actionInstance = (RowsetAction)Owner;

            switch (Phase)
            {
                case ParameterDirection.BeforeChange:
                    try { TargetRowset.OnPreAddNew(); }
                    catch (Exception ex) { throw DataActionCanceledException.CreateFromException(TargetRowset.UserRowsetObj, null, ex); }
                    break;
                case ParameterDirection.Change:
                    // The new row is stored on the owning action, where the AfterChange phase
                    // looks for it.
                    actionInstance.Row = TargetRowset.DoAddNewRow();
                    break;
                case ParameterDirection.AfterChange:
                    // Looks up the added row's position in TargetRowset through the owner's
                    // Rowset, using the owner's DataRow.RowNo. A result of -1 means it was not
                    // found, and the post event is skipped.
                    int position = actionInstance.Rowset.GetReferencedRow(TargetRowset, actionInstance.DataRow.RowNo);
                    if (position != -1)
                    {
                        // The row at that position is cast to DataItem before its post-add event
                        // is raised.
                        DataItem row = (DataItem)TargetRowset.Rows[position];
                        row.OnPostAddNew(addedRow);
                    }
                    break;
            }
        }
        #endregion
    }
}
