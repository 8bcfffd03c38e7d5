/*
 * Runs a rowset action for a child view and, in its Change phase, adds the owner's row to the
 * parent view's pending rows.
 */
namespace App.Data
{
internal class ChildViewAction : RowsetAction
{
    private InternalView mParentView;
    private DataItem mParentRow;
internal ChildViewAction(InternalView view, DataItem parentRow, InternalRowset rowset, ParameterDirection actionPhase)
:
base(rowset, actionPhase)
{
mParentView = view;
mParentRow = parentRow;
}

internal override ChangeAction CreateAction (InternalRowset rowset, DataItem row, int fieldNo, ParameterDirection actionPhase)
{
    return new ChildViewAction(mParentView, mParentRow, rowset, actionPhase);
}

internal override void OnExecute()
{
// The base action runs first; then the row taken from Owner is handed to the parent view.
if (Phase == ParameterDirection.Change)
{
RowsetAction realAction = (RowsetAction)Owner;
base.OnExecute();
mParentView.AddPendingRow(realAction.DataRow);
}
else
{
base.OnExecute();
}
}
}
}
