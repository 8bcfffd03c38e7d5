/*
 * Links rows of one rowset to rows of another by storing the referenced row number in a column of
 * each owner row. It also holds a read-only row collection over a rowset and a session object that
 * fans bulk operations out to every registered rowset. A RowNumberBinding reads and writes that
 * column directly. RelationNode subclasses form a tree whose nodes are all driven with the same
 * owner row number. Writer nodes (ParentRelationNode) settle pending new rows against existing
 * ones by primary key, while TimestampedRelationNode caches a resolved row number next to the
 * timestamp it was resolved at. RowsetSession keeps the shared timestamp, per-thread change
 * contexts and the counters that hold back list-change notifications; BeginSync/EndSync,
 * PushContext/PopContext and every Begin/End counter pair are meant to be called in matching
 * pairs.
 */
using System;
using System.Collections;
using System.Data;
using C1.Data.SchemaObjects;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

namespace App.Data
{
    /// <summary>
    /// A reference whose owner rows keep, in the column at rowNoOrdinal, the row number of the
    /// referenced row. Forward lookups read that column and reverse lookups filter the owner
    /// storage on it.
    /// </summary>
    internal class RowNumberBinding : RowsetReference
    {
        /// <summary>
        /// Column index in the owner storage that holds the referenced row number; the code casts
        /// its values to int.
        /// </summary>
        protected int rowNoOrdinal;
        /// <summary>
        /// Exposed through Enabled; CommitReferences sets it back to true before committing.
        /// </summary>
        protected bool isActive = true;
        /// <summary>
        /// Row numbers built by SortParentRows during BeginSync for EndSync to write back, indexed
        /// by position among the owner's non-Added rows; null outside a sync.
        /// </summary>
        int[] _sortedParentRows = null;
        /// <summary>
        /// Stops a nested BeginSync from restarting a sync. BeginSync sets it, and EndSync clears
        /// it only when it goes on to write back.
        /// </summary>
        private bool _changingParents = false;
        /// <summary>
        /// Cleared by BeginSync; while true, EndSync writes nothing back.
        /// </summary>
        private bool _parentsChanged = false;
        internal RowNumberBinding(
            InternalRowset ownerRowset,
            InternalRowset referencedRowset,
            TableView diagramEntity, 
            int rowNoOrdinal
            ) : base(ownerRowset, referencedRowset, diagramEntity)
        {
            this.rowNoOrdinal = rowNoOrdinal;
        }

        /// <summary>
        /// Returns the stored number unchanged; the unboxing cast requires the column to hold an
        /// int.
        /// </summary>
        internal override int GetReferencedRowIndex(int rowno)
        {
            return (int)ownerRowset.GetStorageRow(rowno)[rowNoOrdinal];
        }

        /// <summary>
        /// Reverse lookup: builds a DataTable.Select filter on the row-number column and adds the
        /// RowNumber of each matching row that reports IsLive. For a column named ParentNo and key
        /// 5, the filter is [ParentNo]=5.
        /// </summary>
        internal override void CollectReferencedRows(ArrayList result, int key)
        {
            string exp = ownerRowset.Storage.Columns[rowNoOrdinal].ColumnName;
            // Brackets the column name so the expression parser accepts names with spaces or
            // operator characters; a name that already starts with '[' is used as is.
            if (exp[0] != '[')
                exp = "[" + exp + "]";
            // Invariant formatting keeps the key in the plain digit form the filter syntax
            // expects, whatever the thread culture.
            exp += "=" + key.ToString(CultureInfo.InvariantCulture);
            DataRow[] rows = ownerRowset.Storage.Select(exp);
            if (rows == null)
                return;
            for (int i = 0; i < rows.Length; i++)
            {
                StorageRow row = (StorageRow)rows[i];
                // Rows that do not report IsLive are left out of the result.
                if (row.IsLive)
                    result.Add(row.RowNumber);
            }
        }

        /// <summary>
        /// Reactivates the binding before the base commit runs.
        /// </summary>
        internal override void CommitReferences()
        {
            isActive = true;
            base.CommitReferences();
        }

        /// <summary>
        /// A new owner row gets its own new referenced row, flagged IsAddNewPending so that
        /// ParentRelationNode.ApplyRowChange later commits it or merges it into an existing row.
        /// The owner row is then pointed at that row's number.
        /// </summary>
        internal override void ApplyFilter(StorageRow rowItem)
        {
            DataItem dataItem = referencedRowset.AddNew();
            dataItem.IsAddNewPending = true;
            rowItem[rowNoOrdinal] = dataItem.RowNo;
        }

        /// <summary>
        /// When asked about this same reference, links the parent row to childRowno by writing the
        /// number and reports true. A number at or beyond the referenced row count throws
        /// ArgumentException.
        /// </summary>
        internal override bool HasRelatedRow(DataItem parent, RowsetReference parentRowset, int childRowno)
        {
            if (IsSameReference(parentRowset))
            {
                if (childRowno >= referencedRowset.Rows.Count)
                    throw new ArgumentException();
                parent.StorageRow[rowNoOrdinal] = childRowno;
                return true;
            }
            return base.HasRelatedRow(parent, parentRowset, childRowno);
        }

        /// <summary>
        /// Acts only for required bindings and only when no sync is already running. The write-back
        /// list is computed only when the owner rowset is in virtual mode; otherwise
        /// _sortedParentRows stays null and the matching EndSync returns without writing.
        /// </summary>
        internal void BeginSync()
        {
            if (!Required || _changingParents)
                return;
            _changingParents = true;
            _parentsChanged = false;
            _sortedParentRows = null;
            if (IsVirtual(this))
                SortParentRows();
        }

        /// <summary>
        /// Writes each precomputed number into the owner row at the same position, touching only
        /// rows whose value differs. The finally block drops the list even if a write throws, so a
        /// later EndSync without a new BeginSync does nothing.
        /// </summary>
        internal void EndSync()
        {
            if (!Required || _parentsChanged || _sortedParentRows == null)
                return;

            _changingParents = false;
            try
            {
                DataTableStorage parentStorage = OwnerRowset.Storage;
                for (int i = 0; i < parentStorage.Rows.Count; i++)
                {
                    DataRow row = parentStorage.Rows[i];
                    if (!row[RowNoOrdinal].Equals(_sortedParentRows[i]))
                    {
                        row[RowNoOrdinal] = _sortedParentRows[i];
                        // AcceptChanges makes the rewritten number the row's original value, so
                        // the renumbering does not leave the row marked Modified.
                        row.AcceptChanges();
                    }
                }
            }
            finally
            {
                _sortedParentRows = null;
            }
        }

        /// <summary>
        /// Null-tolerant check; false when either the reference or its owner rowset is missing.
        /// </summary>
        internal static bool IsVirtual(RowsetReference rowset)
        {
            return rowset != null && rowset.OwnerRowset != null && rowset.OwnerRowset.IsVirtualParticipant();
        }

        /// <summary>
        /// Maps each owner row's referenced row number to the index that row will have once Added
        /// rows are dropped from the referenced storage. The first pass stores, for every non-Added
        /// referenced row, minus the count of Added rows before it. For states [Unchanged, Added,
        /// Unchanged, Added, Modified] it yields [0, 0, -1, 0, -2], so old index 4 maps to 4 + (-2)
        /// = 2.
        /// </summary>
        private void SortParentRows()
        {
            DataTableStorage storage = ReferencedRowset.Storage;
            int count = storage.Rows.Count;
            int[] updatedRows = new int[count];
            int deletedRows = 0;
            int i;

            // Added rows keep 0 in updatedRows and only lower the running offset applied to the
            // rows after them.
            for (i = 0; i < count; i++)
            {
                if (storage.Rows[i].RowState != DataRowState.Added)
                {
                    updatedRows[i] = deletedRows;
                }
                else
                {
                    deletedRows--;
                }
            }

            DataTableStorage childStorage = OwnerRowset.Storage;
            int childCount = childStorage.Rows.Count;
            _sortedParentRows = new int[childCount];
            // Advances only for non-Added owner rows, so Added owner rows get no entry and the
            // trailing entries stay 0.
            int k = 0;

            for (int rowNo = 0; rowNo < childCount; rowNo++)
            {
                StorageRow r = (StorageRow)childStorage.Rows[rowNo];
                if (r.RowState != DataRowState.Added)
                {
                    if (r.RowState == DataRowState.Deleted)
                    {
                        // A Deleted DataRow cannot be read through its current values, so the row
                        // is restored to read its number and deleted again in finally, even if the
                        // read fails.
                        r.RejectChanges();
                        try
                        {
                            int oldi = (int)r[RowNoOrdinal];
                            // Shifts the stored referenced index by the offset from the first
                            // pass.
                            _sortedParentRows[k] = oldi + updatedRows[oldi];
                        }
                        finally
                        {
                            r.Delete();
                        }
                    }
                    else
                    {
                        // For live rows the stored number is an index into the referenced rows,
                        // and that row's ProposedRowNo gives the index that gets shifted.
                        int newi = (int)r[RowNoOrdinal];
                        int oldi = ((DataItem)ReferencedRowset.Rows[newi]).StorageRow.ProposedRowNo;
                        _sortedParentRows[k] = oldi + updatedRows[oldi];
                    }
                    k++;
                }
            }
        }

        internal int RowNoOrdinal
        {
            get { return rowNoOrdinal; }
        }

        /// <summary>
        /// Exposes isActive for reading and writing.
        /// </summary>
        internal bool Enabled
        {
            get { return isActive; }
            set { isActive = value; }
        }
    }

    /// <summary>
    /// A RowsetReference2 whose ReferenceName is a fixed resource prefix followed by the owner
    /// rowset's name.
    /// </summary>
    internal class RelationBinding : RowsetReference2
    {
        internal RelationBinding(InternalRowset ownerRowset, InternalRowset referencedRowset, TableView diagramEntity)
            : base(ownerRowset, referencedRowset, diagramEntity)
        {
            ReferenceName = DataObjectsResources.ComplexDefRefName + ownerRowset.Name;
        }
    }

    /// <summary>
    /// A row-number binding that always reports Required, so BeginSync and EndSync act on it. It
    /// also translates changes in the referenced rowset into notifications on owner rows.
    /// </summary>
    internal class RequiredRowNumberBinding : RowNumberBinding
    {
        internal RequiredRowNumberBinding
            (InternalRowset ownerRowset, InternalRowset referencedRowset, TableView diagramEntity, int rowNoOrdinal)
            : base(ownerRowset, referencedRowset, diagramEntity, rowNoOrdinal)
        {
            ReferenceName = DataObjectsResources.SimpleRefName + ownerRowset.Name;
        }

        internal override bool Required
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Changed and deleted rows are re-targeted at the owner rowset. A change that came from an
        /// owner row is re-issued for that row; otherwise the referenced row number is mapped
        /// through FindFirstRow to an owner row. All other change types go to the base.
        /// </summary>
        internal override ChangeNotification CreateChangeSet(ChangeNotification ec)
        {
            if (ec.row != null)
            {
                if (ec.changeType == ListChangedType.ItemChanged || ec.changeType == ListChangedType.ItemDeleted)
                {
                    if (ec.sourceRowset == ownerRowset && ec.sourceRow != null)
                    {
                        return new ChangeNotification(ownerRowset, ec.sourceRow, LoadState.Loaded,
                            ec.changeType, ec.sourceRowset, ec.sourceRow, ec.sourceField, ec.sourceRef);
                    }
                    // Only the owner row that FindFirstRow returns is reported; -1 yields null, so
                    // no owner-side notification is built.
                    int pr = FindFirstRow(ec.row.RowNo);
                    if (pr == -1)
                        return null;
                    return new ChangeNotification(ownerRowset, (DataItem)ownerRowset.Rows[pr], LoadState.Loaded, 
                        ec.changeType, ec.sourceRowset, ec.sourceRow, ec.sourceField, ec.sourceRef);
                }
            }
            return base.CreateChangeSet(ec);
        }
    }

    #region class RelationNode

    /// <summary>
    /// Base of a tree of row-number bindings. Each node holds the DataRelation linking its
    /// referenced rowset to the rows of its parent node, and children are called with the same
    /// owner row number. A tree therefore describes a chain of referenced rows reached from one
    /// owner row.
    /// </summary>
    internal abstract class RelationNode : RowNumberBinding
    {
        protected RelationNode parentNode;
        /// <summary>
        /// Relation whose column pairs are copied or followed between this node's referenced rows
        /// and the rows passed down from the parent node.
        /// </summary>
        protected DataRelation referencedRelation;

        /// <summary>
        /// Subclasses return the timestamp descendants compare against, settle pending rows and
        /// copy key values, each recursing into children.
        /// </summary>
        internal abstract long UpdateTimestamp(int rowno);
        internal abstract void ApplyRowChange(int rowno, StorageRow parentRow);
        internal abstract void PropagateKeyValues(int rowno, StorageRow parentRow);

        protected List<RelationNode> children = new List<RelationNode>();

        internal RelationNode(
            InternalRowset ownerRowset,
            InternalRowset referencedRowset,
            TableView diagramEntity,
            int rowNoOrdinal,
            DataRelation referencedRelation
            ) : base(ownerRowset, referencedRowset, diagramEntity, rowNoOrdinal)
        {
            this.referencedRelation = referencedRelation;
        }

        /// <summary>
        /// Sets the back link that FindAncestorWriter and the timestamped nodes' parentNode calls
        /// depend on.
        /// </summary>
        internal void AddChild(RelationNode rs)
        {
            rs.parentNode = this;
            children.Add(rs);
        }

        /// <summary>
        /// Depth-first search that checks this node before its children, in the order they were
        /// added; returns null when no node references rs.
        /// </summary>
        internal RelationNode FindNodeFor(InternalRowset rs)
        {
            if (referencedRowset == rs)
                return this;

            for (int i = 0; i < children.Count; i++)
            {
                RelationNode vrs = children[i].FindNodeFor(rs);
                if (vrs != null)
                    return vrs;
            }
            return null;
        }

        /// <summary>
        /// Pre-order search over descendants only, not this node. A writer child is returned
        /// without looking below it, and a non-writer child is searched before its next sibling.
        /// Null means no writer exists below this node, which several methods treat as "this node
        /// is the lowest writer".
        /// </summary>
        internal ParentRelationNode FindRootWriter()
        {
            for (int i = 0; i < children.Count; i++)
            {
                RelationNode vrs = children[i];
                if (vrs is ParentRelationNode)
                    return vrs as ParentRelationNode;

                ParentRelationNode result = vrs.FindRootWriter();
                if (result != null)
                    return result;
            }

            return null;
        }

        /// <summary>
        /// Walks up the parent links and returns the nearest writer, excluding this node; null at
        /// the root.
        /// </summary>
        internal ParentRelationNode FindAncestorWriter()
        {
            if (parentNode == null)
                return null;

            if (parentNode is ParentRelationNode)
                return parentNode as ParentRelationNode;

            return parentNode.FindAncestorWriter();
        }

        internal RelationNode Parent
        {
            get { return parentNode; }
        }

        internal int ChildCount
        {
            get { return children.Count; }
        }

        internal RelationNode GetChild(int index)
        {
            return children[index];
        }

        internal DataRelation Relation
        {
            get { return referencedRelation; }
        }
    }

    #endregion

    #region class ParentRelationNode

    /// <summary>
    /// Writer node that is always Required and reports its referenced rowset's timestamp. It copies
    /// relation keys into pending new referenced rows and resolves them against existing rows with
    /// the same primary key.
    /// </summary>
    internal class ParentRelationNode : RelationNode
    {
        internal ParentRelationNode(
            InternalRowset ownerRowset,
            InternalRowset referencedRowset, 
            TableView entity, 
            int rowNoOrdinal, 
            DataRelation referencedRelation,
            string refName
            ) :
            base(ownerRowset,
                referencedRowset,
                entity,
                rowNoOrdinal,
                referencedRelation)
        {
            ReferenceName = refName;
        }

        internal override bool Required
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Ignores rowno. Timestamped descendants take the maximum of this value and their own
        /// rowset's timestamp.
        /// </summary>
        internal override long UpdateTimestamp(int rowno)
        {
            return ReferencedRowset.Timestamp;
        }

        /// <summary>
        /// For each column pair of the relation, a non-empty value in parentRow is copied into the
        /// referenced row; otherwise a non-empty referenced value is copied back into parentRow. If
        /// both hold values, the parent's wins. Children then receive the referenced row as their
        /// parentRow, even when parentRow was null.
        /// </summary>
        internal override void PropagateKeyValues(int rowno, StorageRow parentRow)
        {
            StorageRow ownerRow = ownerRowset.GetStorageRow(rowno);
            SimpleEntityRowset rowset = (SimpleEntityRowset)referencedRowset;
            int refRowNo = (int)ownerRow[rowNoOrdinal];
            DataItem refItem = (DataItem)rowset.Rows[refRowNo];
            StorageRow refRow = refItem.StorageRow;
            if (parentRow != null)
            {
                // When the referenced storage is the relation's parent table, the incoming row
                // sits on the child side, so values flow from child columns to parent columns;
                // otherwise they flow the other way.
                bool isParent = referencedRelation.ParentTable == referencedRowset.Storage;
                for (int i = 0; i < referencedRelation.ParentColumns.Length; i++)
                {
                    DataColumn source = isParent ? referencedRelation.ChildColumns[i] : referencedRelation.ParentColumns[i];
                    DataColumn target = isParent ? referencedRelation.ParentColumns[i] : referencedRelation.ChildColumns[i];
                    if (!ValueConverter.IsNullOrEmpty(parentRow[source]))
                        refRow[target] = parentRow[source];
                    else if (!ValueConverter.IsNullOrEmpty(refRow[target]))
                        parentRow[source] = refRow[target];
                }
            }
            for (int i = 0; i < children.Count; i++)
            {
                RelationNode child = children[i];
                child.PropagateKeyValues(rowno, refRow);
            }
        }

        /// <summary>
        /// Works only on a referenced row still flagged IsAddNewPending. It copies relation keys in
        /// from parentRow and then looks for an existing row with the same primary key. With no
        /// match, the pending row is committed through EndAddNew; with a match, proposed values are
        /// merged into the existing row, the owner row is repointed at it and the pending row is
        /// removed. Children are processed afterwards in every case.
        /// </summary>
        internal override void ApplyRowChange(int rowno, StorageRow parentRow)
        {
            DataItem ownerItem = (DataItem)ownerRowset.Rows[rowno];
            StorageRow ownerRow = ownerItem.StorageRow;
            SimpleEntityRowset rowset = (SimpleEntityRowset)referencedRowset;
            int refRowNo = (int)ownerRow[rowNoOrdinal];
            DataItem refItem = (DataItem)rowset.Rows[refRowNo];
            StorageRow refRow = refItem.StorageRow;
            if (refItem.IsAddNewPending)
            {
                if (parentRow != null)
                {
                    bool isParent = referencedRelation.ParentTable == referencedRowset.Storage;
                    for (int i = 0; i < referencedRelation.ParentColumns.Length; i++)
                    {
                        if (isParent)
                            refRow[referencedRelation.ParentColumns[i]] = parentRow[referencedRelation.ChildColumns[i]];
                        else
                            refRow[referencedRelation.ChildColumns[i]] = parentRow[referencedRelation.ParentColumns[i]];
                    }
                    rowset.IncrementTimestamp();
                }

                // A primary-key match counts only if every child column of the relation also holds
                // an equal value; one difference sends the pending row down the add path.
                int existing = -1;
                object[] key = rowset.GetPrimaryKeyValue(refRowNo);
                // A null or empty key skips the search, so the pending row is added.
                if (key != null && key.Length != 0)
                    existing = rowset.FindByPrimaryKey(key);

                StorageRow existingRow = null;
                if (existing != -1)
                {
                    existingRow = ((DataItem)rowset.Rows[existing]).StorageRow;
                    if (referencedRelation != null)
                    {
                        for (int i = 0; i < referencedRelation.ChildColumns.Length; i++)
                        {
                            DataColumn column = referencedRelation.ChildColumns[i];
                            if (!existingRow[column].Equals(refRow[column]))
                                existing = -1;
                        }
                    }
                }

                // Adding throws DisabledOperationException when the reference does not allow
                // AddNew.
                if (existing == -1)
                {
                    if (!AllowsAddNew)
                        throw new DisabledOperationException(rowset.UserRowsetObj, OperationEnum.AddNew);
                    rowset.EndAddNew(refRowNo);
                }
                else
                {
                    bool merged = false;
                    // Only non-null proposed values overwrite the existing row, and only they set
                    // merged, which decides whether ItemChanged is raised.
                    if (refRow.HasVersion(DataRowVersion.Proposed))
                    {
                        existingRow.BeginEdit();
                        for (int col = 0; col < rowset.Storage.Columns.Count; col++)
                        {
                            if (!refRow.IsNull(rowset.Storage.Columns[col], DataRowVersion.Proposed))
                            {
                                existingRow[col] = refRow[col];
                                merged = true;
                            }
                        }
                        existingRow.EndEdit();
                    }

                    try
                    {
                        // Snapshot of all owner values, used to restore the row if closing its
                        // edit fails.
                        object[] savedValues = ownerRow.ItemArray;
                        ownerRow[rowNoOrdinal] = existing;
                        bool reopened = false;
                        bool failed = false;
                        // Only the lowest writer closes the owner row's pending edit, which is
                        // where ADO.NET checks the row against the table's constraints. The edit
                        // is reopened afterwards so the caller's edit continues.
                        if (FindRootWriter() == null)
                        {
                            try
                            {
                                try
                                {
                                    if (ownerRow.HasVersion(DataRowVersion.Proposed))
                                    {
                                        reopened = true;
                                        ownerItem.StorageRow.EndEdit();
                                    }
                                }
                                catch (Exception inner)
                                {
                                    failed = true;
                                    throw inner;
                                }
                            }
                            finally
                            {
                                // Reopens the edit whether or not EndEdit succeeded, and on
                                // failure puts back every saved value, including the old row
                                // number.
                                if (reopened)
                                    ownerItem.StorageRow.BeginEdit();
                                if (failed)
                                {
                                    for (int k = 0; k < savedValues.Length; k++)
                                        ownerRow[k] = savedValues[k];
                                }
                            }
                        }
                    }
                    catch (Exception error)
                    {
                        // At the lowest writer, any failure here is reported as a duplicate
                        // composite primary key on the owner row; otherwise the original exception
                        // propagates.
                        if (FindRootWriter() == null)
                            throw new InvalidDataOperationException(DataObjectsResources.DuplicatePrimaryKeyCompositeMessage,
                                ownerRowset.UserRowsetObj, (DataField)null, ownerItem.UserRow);
                        throw error;
                    }

                    // The pending row is removed, and each later row is passed to SetRowNo with
                    // its index and that index minus one.
                    rowset.RemoveRow(refRowNo);
                    for (int k = refRowNo; k < rowset.Rows.Count; k++)
                        rowset.SetRowNo(k, k - 1);

                    // Follows the chain of first writers below this node; each one referencing the
                    // same rowset has its stored number in this owner row lowered by one to follow
                    // the removal.
                    for (ParentRelationNode writer = FindRootWriter(); writer != null; writer = writer.FindRootWriter())
                    {
                        if (writer.referencedRowset == referencedRowset)
                            ownerRow[writer.RowNoOrdinal] = (int)ownerRow[writer.RowNoOrdinal] - 1;
                    }

                    // ItemChanged is raised for the existing row only when merged values actually
                    // changed it.
                    if (merged)
                        rowset.FireChangeNotification(ListChangedType.ItemChanged, existing, LoadState.Loaded,
                            ownerRowset, (DataItem)ownerRowset.Rows[rowno], null, this);
                }
                // The pending flag is cleared on both the add and the merge path.
                refItem.ResetAddNew();
            }

            for (int i = 0; i < children.Count; i++)
            {
                RelationNode child = children[i];
                child.ApplyRowChange(rowno, refRow);
            }
        }

        /// <summary>
        /// Deletes are supported only by a writer with no writer below it; other actions go to the
        /// base.
        /// </summary>
        internal override bool IsSupported(ChangeAction action)
        {
            if (action is DeleteAction)
                return FindRootWriter() == null;
            return base.IsSupported(action);
        }

        /// <summary>
        /// At the lowest writer, changed and deleted rows are mapped onto the owner's complex
        /// diagram entity rowset. Everything else, including changes seen by writers that have
        /// writers below, goes to the base.
        /// </summary>
        internal override ChangeNotification CreateChangeSet(ChangeNotification ec)
        {
            if (ec.row == null
                || ((ec.changeType != ListChangedType.ItemChanged && ec.changeType != ListChangedType.ItemDeleted)
                    || FindRootWriter() != null))
                return base.CreateChangeSet(ec);

            ComplexEntityRowset dtb = (ComplexEntityRowset)ownerRowset;
            ComplexDiagramEntityRowset def = dtb.ComplexDiagramEntity;
            // The as-casts yield null when the source field, or its linked field, is not a
            // ReferencedField.
            ReferencedField info = ec.sourceField == null ? null : ec.sourceField as ReferencedField;
            ReferencedField dbInfo = info == null ? null : info.LinkedField as ReferencedField;
            // A change raised by a row of the diagram rowset itself is re-issued for that row when
            // it came through this reference or through a field linked to this node's referenced
            // rowset.
            if (def == ec.sourceRowset && ec.sourceRow != null)
                if (ec.sourceRef == this || (dbInfo != null && dbInfo.ReferencedRowset == referencedRowset))
                    return new ChangeNotification(def, ec.sourceRow, LoadState.Loaded,
                        ec.changeType, ec.sourceRowset, ec.sourceRow, ec.sourceField, ec.sourceRef);

            // Otherwise the first owner row that FindFirstRow returns is used; -1 means no
            // notification.
            int pr = FindFirstRow(ec.row.RowNo);
            if (pr == -1)
                return null;
            return new ChangeNotification(def, (DataItem)def.Rows[pr], LoadState.Loaded,
                ec.changeType, ec.sourceRowset, ec.sourceRow, ec.sourceField, ec.sourceRef);
        }

        /// <summary>
        /// Forwards the delete to the referenced rowset, at the row number stored in the owner row.
        /// </summary>
        internal void DeleteRow(InternalRowset rowset, int rowno, bool deletePhysical, bool deleteVirtualChildren)
        {
            SimpleEntityRowset rs = (SimpleEntityRowset)referencedRowset;
            StorageRow sdr = ownerRowset.GetStorageRow(rowno);
            int parentrow = (int)sdr[rowNoOrdinal];
            rs.DeleteRow(rowset, parentrow, deletePhysical, deleteVirtualChildren);
        }
    }

    #endregion

    #region class TimestampedRelationNode

    /// <summary>
    /// Read-only node that caches the resolved row number in the owner row, next to the timestamp
    /// it was resolved at. A row number of -1 means no related row, and a timestamp of -2 marks the
    /// cache invalid. Adds, rowset-level actions and HasRelatedRow are refused.
    /// </summary>
    internal class TimestampedRelationNode : RelationNode
    {
        /// <summary>
        /// Column holding the timestamp the cached row number was resolved at; -2 forces the next
        /// lookup to resolve again.
        /// </summary>
        private int timestampOrdinal;
        internal TimestampedRelationNode(
            InternalRowset ownerRowset,
            InternalRowset referencedRowset,
            TableView entity,
            int rowNoOrdinal,
            int timestampOrdinal,
            DataRelation referencedRelation,
            string refName
           )
            : base(ownerRowset, referencedRowset, entity, rowNoOrdinal, referencedRelation)
        {
            this.timestampOrdinal = timestampOrdinal;
            ReferenceName = refName;
        }

        /// <summary>
        /// rowno -1 refreshes every owner row; any other value refreshes only that row.
        /// </summary>
        internal override void NotifyRowRemoved(int rowno)
        {
            if (rowno == -1)
            {
                for (int i = 0; i < ownerRowset.Rows.Count; i++)
                {
                    UpdateTimestamp(i);
                }
                return;
            }
            UpdateTimestamp(rowno);
        }

        /// <summary>
        /// Refreshes the cache first, so the stored number read by the base is current.
        /// </summary>
        internal override int GetReferencedRowIndex(int rowno)
        {
            UpdateTimestamp(rowno);
            return base.GetReferencedRowIndex(rowno);
        }

        /// <summary>
        /// Takes the larger of this rowset's timestamp and the parent node's, recursing up the
        /// tree, so parentNode must be set. A cache stamped with exactly that value is returned
        /// unchanged. Otherwise the node follows the relation from the parent node's referenced row
        /// to its first live parent-table row, or -1, and stamps the result. With rowset 5, parent
        /// 8 and stored 8, nothing changes; with stored 6 the row is re-resolved and stamped 8.
        /// </summary>
        internal override long UpdateTimestamp(int rowno)
        {
            long maxTime = ReferencedRowset.Timestamp;
            long parentTime = parentNode.UpdateTimestamp(rowno);
            if (parentTime > maxTime)
                maxTime = parentTime;

            // A stored -2 never counts as current, even if the computed maximum were -2.
            long ownTime = ownerRowset.GetRowTimestamp(rowno, timestampOrdinal);
            if (ownTime != -2 && ownTime == maxTime)
                return maxTime;

            int childrow = (int)ownerRowset.GetStorageRow(rowno)[rowNoOrdinal];
            int newrow = -1;

            // The parent node's referenced row for the same owner row; -1 leaves newrow at -1.
            int parentrow = parentNode.GetReferencedRowIndex(rowno);
            if (parentrow != -1)
            {
                DataItem parentItem = (DataItem)parentNode.ReferencedRowset.Rows[parentrow];
                StorageRow parentData = parentItem.StorageRow;

                // GetParentRows returns the rows on the relation's parent side that relate to the
                // parent node's row, and the first one reporting IsLive is taken.
                DataRow[] ldr = parentData.GetParentRows(referencedRelation);
                StorageRow childData = null;
                for (int i = 0; i < ldr.Length; i++)
                {
                    childData = (StorageRow)ldr[i];
                    if (childData.IsLive)
                        break;
                    else
                        childData = null;
                }
                if (childData != null)
                    newrow = childData.RowNumber;
            }

            StorageRow childRow = ownerRowset.GetStorageRow(rowno);
            childRow[rowNoOrdinal] = newrow;
            childRow[timestampOrdinal] = maxTime;

            // If the resolved row changed while the owner row is being edited, the edit moves with
            // it: the old referenced row's edit is ended and the new one's begun. Each step runs
            // only for an index inside the storage, so -1 is skipped.
            if (newrow != childrow && childRow.HasVersion(DataRowVersion.Proposed))
            {
                if (childrow >= 0 && childrow < referencedRowset.Storage.Rows.Count)
                {
                    DataItem item = (DataItem)referencedRowset.Rows[childrow];
                    item.StorageRow.EndEdit();
                }

                if (newrow >= 0 && newrow < referencedRowset.Storage.Rows.Count)
                {
                    DataItem item = (DataItem)referencedRowset.Rows[newrow];
                    item.StorageRow.BeginEdit();
                }
            }

            return maxTime;
        }

        /// <summary>
        /// Invalidates the cache of the given row, or of every owner row when row is null. Returns
        /// true when anything was reset, which for a given row is always the case.
        /// </summary>
        internal override bool ReferencesRow(DataItem row)
        {
            if (row != null)
            {
                row.StorageRow[rowNoOrdinal] = -1;
                row.StorageRow[timestampOrdinal] = -2L;
                return true;
            }
            foreach (DataItem _row in ownerRowset.Rows)
            {
                _row.StorageRow[rowNoOrdinal] = -1;
                _row.StorageRow[timestampOrdinal] = -2L;
            }
            return (ownerRowset.Rows.Count != 0);
        }

        /// <summary>
        /// New owner rows start unresolved here, instead of getting a pending referenced row as in
        /// the base.
        /// </summary>
        internal override void ApplyFilter(StorageRow rowItem)
        {
            rowItem[rowNoOrdinal] = -1;
            rowItem[timestampOrdinal] = -2L;
        }

        /// <summary>
        /// Nothing is written at this node; children get the resolved referenced row, and nothing
        /// happens when none resolves.
        /// </summary>
        internal override void PropagateKeyValues(int rowno, StorageRow parent)
        {
            DataItem row = GetReferencedRow(rowno);
            if (row == null)
                return;

            for (int i = 0; i < children.Count; i++)
            {
                RelationNode child = children[i];
                child.PropagateKeyValues(rowno, row.StorageRow);
            }
        }

        /// <summary>
        /// Children get null when no row resolves, so writers below skip the key copy but still
        /// settle their pending rows.
        /// </summary>
        internal override void ApplyRowChange(int rowno, StorageRow parent)
        {
            DataItem parentde = GetReferencedRow(rowno);
            for (int i = 0; i < children.Count; i++)
            {
                RelationNode child = children[i];
                child.ApplyRowChange(rowno, (parentde == null ? null : parentde.StorageRow));
            }
        }

        /// <summary>
        /// Rowset-level actions and adds are refused at this node; others go to the base.
        /// </summary>
        internal override bool IsSupported(ChangeAction action)
        {
            if (action is RowsetAction || action is AddNewAction)
                return false;
            return base.IsSupported(action);
        }

        /// <summary>
        /// Never links a row through this node.
        /// </summary>
        internal override bool HasRelatedRow(DataItem parent, RowsetReference parentRowset, int childRowno)
        {
            return false;
        }

        internal int TimestampOrdinal
        {
            get { return timestampOrdinal; }
        }
    }

    #endregion

    /// <summary>
    /// Enumerator that starts before the first row and reads Count on each MoveNext, so rows added
    /// or removed during enumeration change how far it goes.
    /// </summary>
    internal class C1DataRowEnumerator : IEnumerator
    {
        private C1DataRowCollection collection;
        private int index;

        internal C1DataRowEnumerator(C1DataRowCollection collection)
        {
            this.collection = collection;
            index = -1;
        }

        /// <summary>
        /// Current is valid only after MoveNext has returned true, as index starts at -1.
        /// </summary>
        public bool MoveNext()
        {
            index++;
            return index < collection.Count;
        }

        public void Reset()
        {
            index = -1;
        }

        public object Current
        {
            get 
            {
                return collection[index];
            }
        }
    }

    /// <summary>
    /// Live read-only view over a rowset: Count and the indexer read rowset.Rows directly and
    /// return each DataItem's UserRow, so nothing is copied when the view is created.
    /// </summary>
    public class C1DataRowCollection : System.Collections.ICollection, System.Collections.IEnumerable
    {
        private InternalRowset rowset;

        internal C1DataRowCollection(InternalRowset rowset)
        {
            this.rowset = rowset;
        }

        public int Count
        {
            get { return rowset.Rows.Count; }
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get
            {
                return false;
            }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Copies rows in order starting at index; Array.SetValue throws when the target is too
        /// short or of the wrong element type.
        /// </summary>
        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            System.Collections.IEnumerator ide = ((System.Collections.IEnumerable)this).GetEnumerator();
            while (ide.MoveNext())
                array.SetValue(ide.Current, index++);
        }

        public void CopyTo(C1DataRow[] array, int index)
        {
            IEnumerator ide = ((System.Collections.IEnumerable)this).GetEnumerator();
            while (ide.MoveNext())
                array.SetValue(ide.Current, index++);
        }

        /// <summary>
        /// Matches on the row's RowItem, giving -1 when the row is not in this rowset.
        /// </summary>
        public int IndexOf(C1DataRow row)
        {
            return rowset.Rows.IndexOf(row.RowItem);
        }

        public bool Contains(C1DataRow row)
        {
            return IndexOf(row) >= 0;
        }

        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new C1DataRowEnumerator(this);
        }

        /// <summary>
        /// Wraps a single value as a one-column primary key.
        /// </summary>
        public C1DataRow Find(object key)
        {
            return Find(new object[] { key });
        }

        /// <summary>
        /// Returns null when FindByPrimaryKey reports -1.
        /// </summary>
        public C1DataRow Find(object[] keys)
        {
            int index = rowset.FindByPrimaryKey(keys);
            if (index == -1)
                return null;
            return this[index];
        }

        public C1DataRow this[int index]
        {
            get
            {
                return ((DataItem)rowset.Rows[index]).UserRow;
            }
        }
    }

}

namespace C1.Data.InternalImpl
{
    using App.Data;

    /// <summary>
    /// Holds every registered rowset and both DataSets their storage lives in. Bulk operations run
    /// over the rowsets in registration order, and each thread gets its own change context. It also
    /// tracks a shared timestamp, batched pending changes and the counters that hold back list
    /// notifications.
    /// </summary>
    public class RowsetSession
    {
        private C1DataSet dataSet;
        /// <summary>
        /// EnforceConstraints is applied to both DataSets, and SwapDataSets uses them to tell which
        /// one holds each rowset's storage.
        /// </summary>
        private DataSet sessionDataSet;
        private DataSet internalDataSet;
        private bool batching;
        private bool rejecting;
        /// <summary>
        /// Records the thread of the most recent RegisterSession call.
        /// </summary>
        private Thread ownerThread;
        /// <summary>
        /// Raised by IncrementTimestamp and wrapped back to 0 after reaching Int64.MaxValue.
        /// </summary>
        private long timestamp;
        private Stack contextStack;
        /// <summary>
        /// Row set by BeginRow and cleared by EndRow.
        /// </summary>
        private StorageRow currentRow;
        private ArrayList rowsets = new ArrayList();
        private ListChangedFlags notificationMode = ListChangedFlags.AdoNet;
        private ArrayList sessions = new ArrayList();
        /// <summary>
        /// Changes merged while batching; they run as one UpdateAction when Batching goes from true
        /// to false.
        /// </summary>
        private RowFieldCollection pendingChanges = new RowFieldCollection();
        /// <summary>
        /// Rowsets already notified for the current row; BeginRow and EndRow both clear it, so
        /// NotifyOnce fires at most once per rowset in between.
        /// </summary>
        private ArrayList notifiedRowsets = new ArrayList();

        internal RowsetSession(C1DataSet dataSet, DataSet sessionDataSet, DataSet internalDataSet)
        {
            this.dataSet = dataSet;
            this.sessionDataSet = sessionDataSet;
            this.internalDataSet = internalDataSet;
        }

        /// <summary>
        /// A rowset already registered is not added again.
        /// </summary>
        internal void RegisterRowset(InternalRowset rowset)
        {
            if (rowsets.IndexOf(rowset) == -1)
                rowsets.Add(rowset);
        }

        /// <summary>
        /// Also takes the notification flags from the C1DataSet when one is still attached.
        /// </summary>
        internal void PrepareAll(bool prepare)
        {
            foreach (InternalRowset rowset in rowsets)
                rowset.Prepare(prepare);
            if (dataSet != null)
                notificationMode = dataSet.NotificationFlags;
        }

        /// <summary>
        /// Detaches the C1DataSet afterwards, so later PrepareAll calls keep the current
        /// notification mode.
        /// </summary>
        internal void DeactivateAll()
        {
            foreach (InternalRowset rowset in rowsets)
            {
                rowset.Deactivate();
            }
            dataSet = null;
        }

        /// <summary>
        /// Holds the session lock while every rowset accepts its changes.
        /// </summary>
        internal void AcceptAllChanges()
        {
            Lock();
            try
            {
                foreach (InternalRowset rowset in rowsets)
                    rowset.AcceptChanges(false);
            }
            finally
            {
                Unlock();
            }
        }

        /// <summary>
        /// Under the lock, with constraints off and the rejecting flag on, every rowset runs its
        /// before-hook, then every rowset rejects, then every rowset runs its after-hook, and
        /// objects are rebuilt from storage. Both flags are restored even if a step throws, and
        /// only then is a Reset sent to each rowset.
        /// </summary>
        internal void RejectAllChanges()
        {
            bool enforce = EnforceConstraints;
            Lock();
            try
            {
                // The previous rejecting value is restored rather than false, so a reject nested
                // in another keeps the outer flag.
                bool r = rejecting;
                EnforceConstraints = false;
                rejecting = true;
                try
                {
                    foreach (InternalRowset rowset in rowsets)
                        rowset.BeforeRowsetRejected();
                    foreach (InternalRowset rowset in rowsets)
                        rowset.RejectChanges(false);
                    foreach (InternalRowset rowset in rowsets)
                        rowset.AfterRowsetRejected();
                    RestoreObjectsFromStorage(false);
                }
                finally
                {
                    rejecting = r;
                    EnforceConstraints = enforce;
                }

                // The Reset goes out after constraints and the flag are restored, but still inside
                // the lock.
                foreach (InternalRowset rowset in rowsets)
                    rowset.FireChangeNotification(ListChangedType.Reset, -1, LoadState.None, null, null, null, null);
            }
            finally
            {
                Unlock();
            }
        }

        /// <summary>
        /// The two loops run separately, so every rowset's objects are cleared before any rowset
        /// rebuilds its own.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void RestoreObjectsFromStorage(bool includeDeletedRows)
        {
            foreach (InternalRowset rowset in rowsets)
                rowset.ClearObjects();
            foreach (InternalRowset rowset in rowsets)
                rowset.RestoreObjectsFromStorage(includeDeletedRows);
        }

        /// <summary>
        /// Each rowset moves to the new DataSet matching whichever old one held its storage;
        /// rowsets found in neither keep their storage. Objects are then rebuilt from the new
        /// storage.
        /// </summary>
        internal void SwapDataSets(DataSet newSessionDataSet, DataSet newInternalDataSet)
        {
            foreach (InternalRowset rowset in rowsets)
            {
                if (sessionDataSet.Tables.IndexOf(rowset.Storage) != -1)
                    rowset.SetStorage(newSessionDataSet);
                else if (internalDataSet.Tables.IndexOf(rowset.Storage) != -1)
                    rowset.SetStorage(newInternalDataSet);
            }
            sessionDataSet = newSessionDataSet;
            internalDataSet = newInternalDataSet;
            RestoreObjectsFromStorage(false);
        }

        /// <summary>
        /// Invalidates linked row numbers and sends Reset to every rowset. It then removes, rowset
        /// by rowset, each proxy rowset whose parent row is suppressed.
        /// </summary>
        internal void RemoveOrphanProxies()
        {
            InvalidateLinkedRowNos();
            foreach (InternalRowset rowset in rowsets)
                rowset.FireChangeNotification(ListChangedType.Reset, -1, LoadState.None, null, null, null, null);

            foreach (InternalRowset rowset in rowsets)
            {
                bool removed = true;
                // The scan restarts after each removal instead of continuing the same enumeration,
                // and stops once a full pass removes nothing.
                while (removed)
                {
                    removed = false;
                    if (rowset.ProxyRowsets != null)
                    {
                        foreach (IDataRowHost proxy in rowset.ProxyRowsets)
                        {
                            if (proxy.ParentRow != null && proxy.ParentRow.IsSuppressed)
                            {
                                rowset.RemoveProxyRowset(proxy);
                                removed = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Constraints are off while each rowset is cleared and its virtual cache reset, and the
        /// finally block restores their prior value.
        /// </summary>
        internal void ClearAll()
        {
            bool enforce = EnforceConstraints;
            EnforceConstraints = false;
            try
            {
                foreach (InternalRowset rowset in rowsets)
                {
                    rowset.Clear();
                    if (rowset.VirtualCache != null)
                        rowset.VirtualCache.Reset();
                }
            }
            finally
            {
                EnforceConstraints = enforce;
            }
        }

        internal void InvalidateVirtualCaches()
        {
            foreach (InternalRowset rowset in rowsets)
            {
                if (rowset.VirtualCache != null)
                    rowset.VirtualCache.Reset();
            }
        }

        /// <summary>
        /// Monitor locks are reentrant, so a thread already holding the lock can take it again;
        /// each Lock needs an Unlock on the same thread.
        /// </summary>
        internal void Lock()
        {
            Monitor.Enter(this);
        }

        internal void Unlock()
        {
            Monitor.Exit(this);
        }

        /// <summary>
        /// At Int64.MaxValue the counter wraps to 0; that 0 is written into every rowset and their
        /// linked row numbers are invalidated, so values cached before the wrap are not compared
        /// with new ones.
        /// </summary>
        internal void IncrementTimestamp()
        {
            if (timestamp >= Int64.MaxValue)
            {
                timestamp = 0;
                foreach (InternalRowset rs in rowsets)
                {
                    rs.Timestamp = timestamp;
                    rs.InvalidateLinkedRowNo();
                }
            }
            else
            {
                timestamp++;
            }
        }

        /// <summary>
        /// Every rowset is called, with no early exit, and the result is true if any of them
        /// reported an invalidation.
        /// </summary>
        internal bool InvalidateLinkedRowNos()
        {
            bool result = false;
            foreach (InternalRowset rs in rowsets)
            {
                if (rs.InvalidateLinkedRowNo())
                    result = true;
            }
            return result;
        }

        internal void BeginRow(StorageRow rowData)
        {
            currentRow = rowData;
            notifiedRowsets.Clear();
        }

        internal void EndRow()
        {
            currentRow = null;
            notifiedRowsets.Clear();
        }

        /// <summary>
        /// Fires a rowset's notification only for its first request since the last BeginRow or
        /// EndRow.
        /// </summary>
        internal void NotifyOnce(InternalRowset sender, ListChangedType tc, int index, LoadState gcr, InternalRowset sec, DataItem sed, FieldBase spd, RowsetReference sr)
        {
            if (!notifiedRowsets.Contains(sender))
            {
                sender.FireChangeNotification(tc, index, gcr, sec, sed, spd, sr);
                notifiedRowsets.Add(sender);
            }
        }

        /// <summary>
        /// The context is matched later by its OwnerThread, and this thread becomes ownerThread.
        /// </summary>
        internal void RegisterSession(ChangeContext listener)
        {
            sessions.Add(listener);
            ownerThread = Thread.CurrentThread;
        }

        internal void UnregisterSession(ChangeContext listener)
        {
            sessions.Remove(listener);
        }

        /// <summary>
        /// Each thread has its own context. A thread with none reads ConnectionMode.Immediate, and
        /// writes from that thread are ignored.
        /// </summary>
        internal ChangeContext GetCurrentSession()
        {
            // Linear scan returning the first registered context owned by the calling thread.
            Thread c = Thread.CurrentThread;
            foreach (ChangeContext listener in sessions)
            {
                if (listener.OwnerThread == c)
                    return listener;
            }
            return null;
        }

        internal ConnectionMode CurrentContext
        {
            get
            {
                ChangeContext listener = GetCurrentSession();
                return listener == null ? ConnectionMode.Immediate : listener.CurrentMode;
            }
            set
            {
                ChangeContext listener = GetCurrentSession();
                if (listener == null)
                    return;
                listener.CurrentMode = value;
            }
        }

        /// <summary>
        /// There is one stack for the whole session, not one per thread. On a thread without a
        /// context, the pushed value is Immediate and the new mode is dropped, yet PopContext still
        /// pops it.
        /// </summary>
        internal void PushContext(ConnectionMode xpc)
        {
            if (contextStack == null)
                contextStack = new Stack();
            contextStack.Push(CurrentContext);
            CurrentContext = xpc;
        }

        /// <summary>
        /// Popping an empty or never-created stack does nothing.
        /// </summary>
        internal void PopContext()
        {
            if (contextStack == null || contextStack.Count == 0)
                return;
            CurrentContext = (ConnectionMode)contextStack.Pop();
        }

        internal void MergeChanges(RowFieldCollection updates)
        {
            pendingChanges.MergeFrom(updates);
        }

        /// <summary>
        /// Returns a new list on each call, so changing it does not register or remove rowsets.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public System.Collections.IList IRowsets
        {
            get
            {
                ArrayList result = new ArrayList();
                foreach (InternalRowset rowset in rowsets)
                    result.Add(rowset);
                return result;
            }
        }

        internal C1DataSet DataSet
        {
            get { return dataSet; }
            set { dataSet = value; }
        }

        internal ArrayList Rowsets
        {
            get { return rowsets; }
        }

        /// <summary>
        /// The setter runs under the session lock. Only a change from true to false with changes
        /// waiting flushes them: the calling thread's pending events are merged in first, then
        /// everything runs as one UpdateAction over all phases.
        /// </summary>
        internal bool Batching
        {
            get
            {
                return batching;
            }
            set
            {
                Lock();
                try
                {
                    // True only for the change from batching to not batching.
                    bool wasSuspended = batching && !value;
                    batching = value;
                    if (wasSuspended && pendingChanges.RowCount != 0)
                    {
                        ChangeContext listener = GetCurrentSession();
                        if (listener != null && listener.PendingEvents != null)
                        {
                            MergeChanges(listener.PendingEvents);
                            listener.PendingEvents = null;
                        }
                        UpdateAction cp = new UpdateAction(this, pendingChanges, App.Data.ParameterDirection.AllPhases);
                        pendingChanges.Clear();
                        cp.Execute();
                    }
                }
                finally
                {
                    Unlock();
                }
            }
        }

        internal bool IsRejecting
        {
            get
            {
                return rejecting;
            }
            set
            {
                rejecting = value;
            }
        }

        public ListChangedFlags NotificationMode
        {
            get
            {
                return notificationMode;
            }
            set
            {
                notificationMode = value;
            }
        }

        /// <summary>
        /// Reads only the session DataSet's flag but sets both DataSets.
        /// </summary>
        internal bool EnforceConstraints
        {
            get { return sessionDataSet.EnforceConstraints; }
            set
            {
                sessionDataSet.EnforceConstraints = value;
                internalDataSet.EnforceConstraints = value;
            }
        }

        internal long Timestamp
        {
            get { return timestamp; }
        }

        internal StorageRow CurrentRow
        {
            get { return currentRow; }
        }

        #region Notification brackets

        // reads in progress; what they change is not announced
        private int suppressionCount;
        // storage changes in progress; one Reset is sent when the last of them ends
        private int storageChangeCount;
        private bool delayChangeNotifications;

        /// <summary>
        /// Suppression is a plain counter, so calls must be balanced; ending it sends nothing,
        /// unlike EndStorageChange.
        /// </summary>
        internal void BeginChangeNotificationSuppression()
        {
            suppressionCount++;
        }

        internal void EndChangeNotificationSuppression()
        {
            suppressionCount--;
        }

        internal void BeginStorageChange()
        {
            storageChangeCount++;
        }

        /// <summary>
        /// The Reset goes out only when the count returns to 0: Begin, Begin, End leaves 1 and
        /// sends nothing, and the next End sends it.
        /// </summary>
        internal void EndStorageChange()
        {
            storageChangeCount--;
            if (storageChangeCount == 0)
                RefreshRowsets();
        }

        /// <summary>
        /// While set, bound lists hear nothing; clearing it sends them one Reset.
        /// </summary>
        internal bool DelayChangeNotifications
        {
            get { return delayChangeNotifications; }
            set
            {
                // Only a change from true to false sends the Reset; setting false again does
                // nothing.
                bool resume = delayChangeNotifications && !value;
                delayChangeNotifications = value;
                if (resume)
                    RefreshRowsets();
            }
        }

        /// <summary>
        /// True while any of the three is active: the delay flag, a suppression or a storage
        /// change.
        /// </summary>
        internal bool NotificationsSuppressed
        {
            get { return delayChangeNotifications || suppressionCount != 0 || storageChangeCount != 0; }
        }

        internal void RefreshRowsets()
        {
            foreach (InternalRowset rowset in rowsets)
                rowset.FireChangeNotification(ListChangedType.Reset, -1, LoadState.None, null, null, null, null);
        }

        /// <summary>
        /// Stops the background fetches of the rowsets, as the session is going away.
        /// </summary>
        internal void RequestAbort()
        {
            // Rowsets without a virtual cache are skipped.
            foreach (InternalRowset rowset in rowsets)
            {
                if (rowset.VirtualCache != null)
                    rowset.VirtualCache.CancelBackgroundLoad();
            }
        }

        #endregion
    }
}
