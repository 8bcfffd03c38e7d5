/*
 * Takes a snapshot of a virtual cursor's rowset and the tables it references, then merges that
 * snapshot back into the live session. The constructor copies the relevant internal and exposed
 * tables into two private DataSets. It also builds a list of sort keys (plus a parallel list of
 * primary keys when the cursor has key columns) from the diagram session's view rowset, and
 * GetRow, GetVisibleRow, FindRowIndex and FindPosition search those lists. Synchronize writes the
 * snapshotted parent rows into the session's exposed tables, reusing, updating or adding rows
 * while leaving pending edits alone. It then refills the cursor's rowset from the cache session,
 * links each row to its mapped parents, and puts back pending deletions and additions.
 * ReleaseDataSets disposes the two snapshot DataSets.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;

using C1.Data.SchemaObjects;

namespace App.Data
{
    /// <summary>
    /// Holds one snapshot taken at construction, so the sort-key lists and copied tables reflect
    /// the source rowset as it was then, not later changes.
    /// </summary>
    internal class RowsetSynchronizer
    {
        /// <summary>
        /// The virtual cursor that owns the snapshot; its Rowset, KeyColumns, MaxSegments and
        /// sessions drive both construction and Synchronize.
        /// </summary>
        private VirtualRowsetCursor cursor;
        private InternalRowset rowset;
        /// <summary>
        /// Built only when the cursor has key columns, and filled in the same loop as sortKeys, so
        /// entry i of each list describes the same source row.
        /// </summary>
        private System.Collections.ArrayList primaryKeys;
        private bool preserveRows;
        private bool preserveKeys;
        /// <summary>
        /// Set to the cursor's ChangeCount right after the constructor increments it.
        /// </summary>
        private int rowLimit;
        /// <summary>
        /// Private copy of the exposed tables; only tables referenced by the rowset carry rows, the
        /// rest are empty schema copies.
        /// </summary>
        private DataSet exposedData = new System.Data.DataSet();
        /// <summary>
        /// Private copy of the internal tables; only the cursor rowset's own table carries rows.
        /// </summary>
        private DataSet internalData = new System.Data.DataSet();
        /// <summary>
        /// One KeyValue per source row, in the order sourceRowset.Rows yields them; FindRowIndex
        /// runs a binary search over this list, so the search results are only meaningful if that
        /// order matches the sort order.
        /// </summary>
        private System.Collections.ArrayList sortKeys = new System.Collections.ArrayList();

        /// <summary>
        /// The cache parameter becomes the cursor, and bof and eof are stored as-is in preserveRows
        /// and preserveKeys. Locales are copied from the source DataSets so that string comparisons
        /// in the copies behave the same way.
        /// </summary>
        internal RowsetSynchronizer(VirtualRowsetCursor cache, C1.Data.InternalImpl.DiagramSession diagramSession, DataSet exposedDataSet, DataSet internalDataSet, bool bof, bool eof)
        {
            cursor = cache;
            rowset = cursor.Rowset;
            preserveRows = bof;
            preserveKeys = eof;
            exposedData.Locale = exposedDataSet.Locale;
            internalData.Locale = internalDataSet.Locale;
            // Copies every internal table's schema. Rows are copied only for the table named after
            // the cursor's rowset, so the other tables stay empty.
            foreach (DataTable dt in internalDataSet.Tables)
            {
                CopyTable(internalDataSet, internalData, dt.TableName, dt.TableName == rowset.Name);
            }
            {
                System.Collections.ArrayList list = new System.Collections.ArrayList();
                {
                    StringCollection tablNames = new StringCollection();
                    // Collects every rowset the cursor's rowset refers to, directly or indirectly.
                    // A name set is used because several references can point at the same rowset.
                    rowset.GetIndirectReferences(list, false);
                    foreach (RowsetReference r in list)
                    {
                        if (!tablNames.Contains(r.ReferencedRowset.Name))
                        {
                            tablNames.Add(r.ReferencedRowset.Name);
                        }
                    }
                    // Exposed tables named by a reference get their rows copied; every other
                    // exposed table gets its schema only. Synchronize later reads these rows back
                    // as the parent data to merge.
                    foreach (DataTable dt in exposedDataSet.Tables)
                    {
                        CopyTable(exposedDataSet, exposedData, dt.TableName, tablNames.Contains(dt.TableName));
                    }
                    {
                        // The source rows for the sort keys come from the diagram session's view
                        // of the cursor's table, not from the cursor's own rowset.
                        InternalRowset sourceRowset = diagramSession.GetViewRowset(cursor.Table);
                        if (cursor.KeyColumns != null)
                        {
                            primaryKeys = new System.Collections.ArrayList();
                        }
                        {
                            // Maps the cursor's key fields onto the source rowset's fields, so
                            // each KeyValue below holds values from those columns and compares
                            // them in KeyColumns order.
                            FieldBase[] udcs = cursor.MapKeyFields(sourceRowset);
                            {
                                KeyValue prevValue = null;
                                foreach (DataItem r in sourceRowset.Rows)
                                {
                                    KeyValue kvalue = new KeyValue(r, udcs);
                                    kvalue.SetSortOrder(cursor.KeyColumns);
                                    sortKeys.Add(kvalue);
                                    if (cursor.KeyColumns != null)
                                    {
                                        KeyValue pkv = new KeyValue(sourceRowset.GetPrimaryKeyValue(r.RowNo), rowset);
                                        primaryKeys.Add(pkv);
                                        // Only neighbouring keys are compared, so a duplicate is
                                        // caught only when it sits next to its twin in row order.
                                        // The check runs only when key columns are set, and it
                                        // throws SchemaException naming the cursor's table.
                                        if (prevValue != null && kvalue.CompareTo(prevValue) == 0)
                                        {
                                            throw new SchemaException(DataObjectsResources.FillSortUniqueKeyMessage, cursor.Table.Name, typeof(TableView));
                                        }
                                    }
                                    // Updated even when there are no key columns, but only read
                                    // when key columns are set.
                                    prevValue = kvalue;
                                }
                                // Bumps the cursor's change counter once per snapshot and records
                                // the new value as this snapshot's RowLimit.
                                cursor.IncrementChangeCount();
                                rowLimit = cursor.ChangeCount;
                            }
                        }
                    }
                }
            }
        }


        internal void ReleaseDataSets()
        {
            exposedData.Dispose();
            internalData.Dispose();
        }

        /// <summary>
        /// An index past the end is clamped to the last key, and an empty list yields null. For
        /// example, with 5 keys GetRow(9) returns the key at index 4. A negative index is passed
        /// straight to the ArrayList indexer, which throws ArgumentOutOfRangeException.
        /// </summary>
        internal KeyValue GetRow(int index)
        {
            if (index >= sortKeys.Count)
            {
                if (sortKeys.Count != 0)
                {
                    return GetRow(sortKeys.Count - 1);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return (KeyValue)sortKeys[index];
            }
        }

        /// <summary>
        /// Without key columns this is the same as GetRow over the sort keys. With key columns it
        /// reads the parallel primaryKeys list and clamps an index past the end to the last entry,
        /// so a visible row and a sort key share the same index.
        /// </summary>
        internal KeyValue GetVisibleRow(int index)
        {
            if (cursor.KeyColumns == null)
            {
                return GetRow(index);
            }
            else if (index >= primaryKeys.Count)
            {
                if (primaryKeys.Count != 0)
                {
                    return GetVisibleRow(primaryKeys.Count - 1);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return (KeyValue)primaryKeys[index];
            }
        }

        /// <summary>
        /// ArrayList.BinarySearch with the default comparer, so KeyValue's own comparison decides
        /// the order. A miss returns the bitwise complement of the index of the first larger key.
        /// </summary>
        internal int FindRowIndex(KeyValue key)
        {
            return sortKeys.BinarySearch(key);
        }

        /// <summary>
        /// exactMatch is both input and output. On entry, true means only an exact hit is
        /// acceptable; on return, it says whether the key was found. The result is not the row's
        /// index but its distance from the middle row, or -1 when there is no usable position.
        /// </summary>
        internal int FindPosition(KeyValue key, ref bool exactMatch)
        {
            bool exactOnly = exactMatch;
            int index;
            index = FindRowIndex(key);
            if (index < 0)
            {
                exactMatch = false;
                if (exactOnly)
                {
                    return -1;
                }
                // The complement turns a miss into the insertion point. Index 0 (before the first
                // key) and Count (after the last key) both give -1, so only a key that falls
                // between two existing keys gets a position.
                index = ~index;
                if (index <= 0 || index >= sortKeys.Count)
                {
                    return -1;
                }
            }
            else
            {
                exactMatch = true;
            }
            {
                // Distance from the midpoint, using integer division. With RowCount 10, index 2
                // gives 5-2=3 and index 8 gives 5-8=-3, which is returned as 3. With RowCount 7,
                // the midpoint is 3.
                int distance = RowCount / 2 - index;
                if (distance >= 0)
                {
                    return distance;
                }
                else
                {
                    return -distance;
                }
            }
        }

        /// <summary>
        /// append false means a full refresh: the rowset is cleared and rebuilt, and pending
        /// additions and deletions are put back afterwards. append true keeps the current rows and
        /// only adds source rows whose sort key is greater than afterKey, when afterKey is given.
        /// </summary>
        internal void Synchronize(bool append, KeyValue afterKey)
        {
            bool isSync = cursor.MaxSegments != 0;
            System.Collections.ArrayList keyList = null;
            System.Collections.ArrayList kvList = null;
            // Captures the rowset's pending added rows before the rowset is cleared further down.
            // The live row's values are used when the key still resolves, otherwise the values
            // cached on the key are used, and keys with neither are dropped. keyList and kvList
            // stay index-aligned for the re-add loop.
            if (!append)
            {
                keyList = new System.Collections.ArrayList();
                kvList = new System.Collections.ArrayList();
                System.Collections.ArrayList kvl = rowset.RowStatesHistory.GetAddedKeys();
                foreach (KeyValue kv in kvl)
                {
                    int no = rowset.FindByPrimaryKey(kv.Values);
                    if (no >= 0)
                    {
                        keyList.Add(((DataItem)rowset.Rows[no]).StorageRow.ItemArray);
                        kvList.Add(kv);
                    }
                    else if (kv.Cache != null)
                    {
                        keyList.Add(kv.Cache);
                        kvList.Add(kv);
                    }
                }
            }

            {
                // Maps an exposed table name to a list of RowMapping entries, one per snapshot row
                // and in snapshot row order, so a parent row's RowNo can be used as an index into
                // that list.
                System.Collections.Specialized.ListDictionary rowList = new System.Collections.Specialized.ListDictionary();
                {
                    System.Collections.ArrayList tableList = new System.Collections.ArrayList();
                    {
                        // Repeatedly adds any table whose child tables are all already listed,
                        // until a full pass adds nothing. Children therefore come before their
                        // parents. Tables caught in a relation cycle never get added.
                        bool changed = true;
                        while (changed)
                        {
                            changed = false;
                            foreach (DataTable dt in cursor.Session.ExposedDataSet.Tables)
                            {
                                if (!tableList.Contains(dt))
                                {
                                    bool doFlag = false;
                                    if (dt.ChildRelations != null)
                                    {
                                        foreach (DataRelation dr in dt.ChildRelations)
                                        {
                                            if (!tableList.Contains(dr.ChildTable))
                                            {
                                                doFlag = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (!doFlag)
                                    {
                                        tableList.Add(dt);
                                        changed = true;
                                    }
                                }
                            }
                        }
                        {
                            // allowDynamicSync compares a table's position in
                            // ExposedDataSet.Tables with this count. For example, with 4 exposed
                            // tables of which 3 were ordered, tables at positions 0 to 2 qualify,
                            // provided MaxSegments is non-zero.
                            int lastDynamicTableNumber = tableList.Count - 1;
                            for (int ti = 0; ti < cursor.Session.ExposedDataSet.Tables.Count; ti++)
                            {
                                DataTableStorage exposedTable = (DataTableStorage)cursor.Session.ExposedDataSet.Tables[ti];
                                System.Data.DataTable internalTable = exposedData.Tables[exposedTable.TableName];
                                // Tables with no snapshot rows are skipped entirely and get no
                                // entry in rowList.
                                if (internalTable.Rows.Count != 0)
                                {
                                    bool allowDynamicSync = ti <= lastDynamicTableNumber && cursor.MaxSegments != 0;
                                    SimpleEntityRowset iExTb = exposedTable.Rowset as SimpleEntityRowset;
                                    if (cursor.SortedViews != null)
                                    {
                                        System.Data.DataView dv = (System.Data.DataView)cursor.SortedViews[iExTb.Name];
                                    }


                                    System.Collections.ArrayList exposedRows = null;
                                    // One marker per live exposed row, indexed by row position.
                                    // Any row reachable from another rowset that has a virtual
                                    // cache is marked as matched, so the reuse pass below never
                                    // overwrites data another cursor is showing.
                                    if (allowDynamicSync)
                                    {
                                        exposedRows = new System.Collections.ArrayList();
                                        for (int ri = 0; ri < iExTb.Rows.Count; ri++)
                                        {
                                            RowMarker e = new RowMarker();
                                            exposedRows.Add(e);
                                            e.tableRow = iExTb.Rows[ri] as SimpleTableRow;
                                        }
                                        foreach (InternalRowset otherRowset in cursor.Session.RowsetSession.Rowsets)
                                        {
                                            if (otherRowset != rowset && otherRowset.VirtualCache != null)
                                            {
                                                System.Collections.ArrayList al = new System.Collections.ArrayList();
                                                otherRowset.GetIndirectReferences(al, true);
                                                RowsetReference dr = null;
                                                foreach (RowsetReference r in al)
                                                {
                                                    if (r.ReferencedRowset == iExTb)
                                                    {
                                                        dr = r;
                                                        break;
                                                    }
                                                }

                                                if (dr != null)
                                                {
                                                    foreach (DataItem row in otherRowset.Rows)
                                                    {
                                                        DataItem pi = row.FindRelatedRow(dr);
                                                        if (pi != null)
                                                        {
                                                            // The related row's RowNo is used directly as the
                                                            // position in exposedRows, so it must equal the
                                                            // row's position in iExTb.Rows.
                                                            RowMarker e = (RowMarker)exposedRows[pi.RowNo];
                                                            e.isMatched = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    System.Collections.ArrayList internalRows = new System.Collections.ArrayList();
                                    rowList.Add(internalTable.TableName, internalRows);
                                    foreach (System.Data.DataRow ir in internalTable.Rows)
                                    {
                                        // Every snapshot row gets a mapping, even deleted ones, so
                                        // that list positions keep matching snapshot RowNo values
                                        // for the lookup at the end of Synchronize.
                                        RowMapping irInfo = new RowMapping();
                                        internalRows.Add(irInfo);
                                        irInfo.sourceRow = ir;
                                        {
                                            // The snapshot's key values are mapped back to
                                            // original values through the row-state history, and
                                            // the state is looked up using those originals. The
                                            // lookup in the live table below uses the same
                                            // originals.
                                            object[] krs = GetPrimaryKeyValues(iExTb, ir);
                                            krs = iExTb.RowStatesHistory.GetOriginalValues(krs);
                                            DataRowStateEnum state = iExTb.RowStatesHistory.GetRowStateByValues(krs);
                                            if (state == DataRowStateEnum.Deleted)
                                            {
                                                // -2 marks a row pending deletion: it is never
                                                // written or reused, and child rows pointing at it
                                                // are not loaded.
                                                irInfo.targetIndex = -2;
                                                continue;
                                            }
                                            else
                                            {
                                                int versionInternalNo = iExTb.FindByPrimaryKey(krs);
                                                if (versionInternalNo != -1)
                                                {
                                                    irInfo.targetIndex = versionInternalNo;
                                                    // On a full refresh a live row found by key is
                                                    // claimed and cannot be reused. If it has no pending
                                                    // modification or addition, it is overwritten with
                                                    // the snapshot values and accepted, so it stays
                                                    // unchanged; modified or added rows keep the user's
                                                    // values. When append is true, the row is only
                                                    // mapped and left untouched.
                                                    if (!append)
                                                    {
                                                        SimpleTableRow eRow = iExTb.Rows[versionInternalNo] as SimpleTableRow;
                                                        if (allowDynamicSync)
                                                        {
                                                            RowMarker e = (RowMarker)exposedRows[versionInternalNo];
                                                            e.isMatched = true;
                                                        }
                                                        if (state != DataRowStateEnum.Modified && state != DataRowStateEnum.Added)
                                                        {
                                                            eRow.StorageRow.ItemArray = ir.ItemArray;
                                                            eRow.StorageRow.AcceptChanges();
                                                            continue;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Second pass over rows still at -1, meaning not found by key.
                                    // It is kept separate so that every key match above has
                                    // claimed its row before any unmatched row is offered for
                                    // reuse.
                                    int lastUInternalNo = -1;
                                    foreach (RowMapping irInfo in internalRows)
                                    {
                                        if (irInfo.targetIndex < 0 && irInfo.targetIndex != -2)
                                        {
                                            System.Data.DataRow ir = irInfo.sourceRow;
                                            bool caught = false;
                                            if (allowDynamicSync)
                                            {
                                                // Scans forward from just past the last reused row.
                                                // A live row is reused only if it is unclaimed, has
                                                // no edit in progress, is recorded as unchanged and
                                                // has no child rows in any child relation, so no
                                                // child loses its parent.
                                                for (int eInternalNo = lastUInternalNo + 1; eInternalNo < exposedRows.Count; eInternalNo++)
                                                {
                                                    RowMarker ure = exposedRows[eInternalNo] as RowMarker;
                                                    if (ure.isMatched == false)
                                                    {
                                                        SimpleTableRow eRow = ure.tableRow;
                                                        if (eRow.EditCount <= 0)
                                                        {
                                                            DataRowStateEnum versionState = eRow.Rowset.RowStatesHistory.GetRowState(new KeyValue(eRow, eRow.Rowset.PrimaryKey));
                                                            if (versionState == DataRowStateEnum.Unchanged)
                                                            {
                                                                bool hasChildren = false;
                                                                foreach (DataRelation r in iExTb.Storage.ChildRelations)
                                                                {
                                                                    DataRow[] rows = eRow.StorageRow.GetChildRows(r);
                                                                    if (rows != null && rows.Length != 0)
                                                                    {
                                                                        hasChildren = true;
                                                                        break;
                                                                    }
                                                                }

                                                                if (!hasChildren)
                                                                {
                                                                    eRow.StorageRow.ItemArray = ir.ItemArray;
                                                                    eRow.StorageRow.AcceptChanges();
                                                                    ure.isMatched = true;
                                                                    lastUInternalNo = eInternalNo;
                                                                    irInfo.targetIndex = eInternalNo;
                                                                    caught = true;
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            if (!caught)
                                            {
                                                if (allowDynamicSync)
                                                {
                                                    // After the first append the scan start moves past
                                                    // the end of exposedRows, so no later snapshot row
                                                    // of this table reuses a live row. For example, with
                                                    // 4 live rows, lastUInternalNo becomes 4 and the
                                                    // next scan starts at 5.
                                                    lastUInternalNo = exposedRows.Count;
                                                }
                                                // Rows that could not be reused are added as new
                                                // rows, and the new RowNo is recorded as their
                                                // target.
                                                irInfo.targetIndex = iExTb.AddRow(ir.ItemArray).RowNo;
                                            }
                                        }
                                    }
                                }
                            }

                            {
                                // DataTable.GetChanges returns a separate copy, or null when
                                // nothing is deleted, so the pending deletions survive the Clear
                                // below and can be restored at the end.
                                DataTable internalStorageDT = rowset.Storage.GetChanges(DataRowState.Deleted);
                                {
                                    // The rows to load come from the cache session's view of the
                                    // cursor's table, while the earlier sort keys came from the
                                    // diagram session.
                                    InternalRowset exSrc = cursor.CacheSession.GetViewRowset(cursor.Table);
                                    if (!append)
                                    {
                                        rowset.Clear();
                                    }
                                    {
                                        System.Collections.ArrayList rs = new System.Collections.ArrayList();
                                        rowset.GetIndirectReferences(rs, true);
                                        {
                                            int[] arr = new int[rs.Count];
                                            {
                                                FieldBase[] pkExDc = cursor.MapKeyFields(exSrc);
                                                foreach (DataItem row in exSrc.Rows)
                                                {
                                                    {
                                                        // When appending from a key, source rows at or
                                                        // before afterKey in sort order are skipped, because
                                                        // they are already loaded.
                                                        if (afterKey != null)
                                                        {
                                                            KeyValue kv = new KeyValue(row, pkExDc);
                                                            kv.SetSortOrder(cursor.KeyColumns);
                                                            if (kv.CompareTo(afterKey) <= 0)
                                                            {
                                                                continue;
                                                            }
                                                        }
                                                    }
                                                    {
                                                        bool caught = true;
                                                        // Resolves each reference to the exposed row that
                                                        // the parent was mapped to. A missing parent, a
                                                        // reference to something other than a
                                                        // SimpleEntityRowset, a deleted parent (-2) or an
                                                        // unmapped parent all give a negative value, and the
                                                        // source row is then not loaded.
                                                        for (int ri = 0; ri < rs.Count; ri++)
                                                        {
                                                            int val = -1;
                                                            RowsetReference ere = (RowsetReference)rs[ri];
                                                            if (ere.ReferencedRowset is SimpleEntityRowset)
                                                            {
                                                                string tableName = ere.ReferencedRowset.Name;
                                                                DataItem pRow = row.FindRelatedRow(ere);
                                                                if (pRow != null)
                                                                {
                                                                    int prPI = pRow.RowNo;
                                                                    System.Collections.ArrayList drl = (System.Collections.ArrayList)rowList[tableName];
                                                                    RowMapping entry = (RowMapping)drl[prPI];
                                                                    val = entry.targetIndex;
                                                                }
                                                            }
                                                            {
                                                                if (val < 0)
                                                                {
                                                                    caught = false;
                                                                    break;
                                                                }
                                                            }
                                                            arr[ri] = val;
                                                        }
                                                        {
                                                            if (caught)
                                                            {
                                                                // The row is added, each reference is linked to its
                                                                // mapped parent row index, and then the changes are
                                                                // accepted, so the freshly loaded row counts as
                                                                // unchanged rather than added.
                                                                DataItem nRow = rowset.AddRow(row.StorageRow.ItemArray);
                                                                for (int ri = 0; ri < rs.Count; ri++)
                                                                {
                                                                    RowsetReference ere = (RowsetReference)rs[ri];
                                                                    nRow.HasRelatedRow(ere, arr[ri]);
                                                                }
                                                                nRow.StorageRow.AcceptChanges();
                                                            }
                                                        }
                                                    }
                                                }
                                                if (!append)
                                                {
                                                    if (internalStorageDT != null)
                                                    {
                                                        // Rejecting changes on the copy brings the deleted
                                                        // rows back to readable values. Each one is then
                                                        // re-added, accepted and deleted again, so the
                                                        // rebuilt storage still holds it as a pending
                                                        // deletion.
                                                        internalStorageDT.RejectChanges();
                                                        foreach (System.Data.DataRow dr in internalStorageDT.Rows)
                                                        {
                                                            System.Data.DataRow dr1 = rowset.Storage.Rows.Add(dr.ItemArray);
                                                            dr1.AcceptChanges();
                                                            dr1.Delete();
                                                        }
                                                    }
                                                    if (keyList != null)
                                                    {
                                                        for (int ri = 0; ri < keyList.Count; ri++)
                                                        {
                                                            KeyValue kv = (KeyValue)kvList[ri];
                                                            // Pending additions captured at the start are
                                                            // re-added with their Locked flag, after the source
                                                            // rows have been loaded.
                                                            rowset.AddRow((object[])keyList[ri], kv.Locked);
                                                        }
                                                    }
                                                    // Called last, after the rows were added, linked and
                                                    // restored above.
                                                    rowset.InvalidateLinkedRowNo();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the entity's primary key values from a snapshot DataRow by storage ordinal, in the
        /// order the key fields are declared. An entity with no primary key throws SchemaException,
        /// because rows could not be matched by key.
        /// </summary>
        private static object[] GetPrimaryKeyValues(SimpleEntityRowset entityRowset, System.Data.DataRow row)
        {
            FieldBase[] pkNames = entityRowset.PrimaryKey;
            if (pkNames == null || pkNames.Length == 0)
            {
                throw new SchemaException(DataObjectsResources.VirtualPrimaryKeyMessage, entityRowset.SchemaEntity.Name, entityRowset.SchemaEntity.GetType());
            }
            else
            {
                object[] pkValues = new object[pkNames.Length];
                for (int ki = 0; ki < pkNames.Length; ki++)
                {
                    StorageField n = pkNames[ki] as StorageField;
                    pkValues[ki] = row[n.StorageOrdinal];
                }
                return pkValues;
            }
        }


        /// <summary>
        /// DataTable.Copy brings schema and rows, while Clone brings schema only. The cast expects
        /// the source table to be a DataTableStorage, whose type both methods preserve. The new
        /// table is added to the target set under the same name.
        /// </summary>
        private DataTable CopyTable(DataSet sourceSet, DataSet targetSet, string tableName, bool copyRows)
        {
            DataTable source = sourceSet.Tables[tableName];
            DataTableStorage sourceTable;
            if (copyRows)
            {
                sourceTable = (DataTableStorage)source.Copy();
            }
            else
            {
                sourceTable = (DataTableStorage)source.Clone();
            }
            targetSet.Tables.Add(sourceTable);
            return sourceTable;
        }


        internal DataSet ExposedData
        {
            get
            {
                // Snapshot of the exposed tables, read by Synchronize as the parent rows to merge.
                return exposedData;
            }
        }
        internal DataSet InternalData
        {
            get
            {
                // Snapshot of the internal tables; only the cursor rowset's own table holds rows.
                return internalData;
            }
        }

        internal int RowCount
        {
            get
            {
                // Number of sort keys taken at construction. FindPosition measures its distance
                // from the middle of this count.
                return sortKeys.Count;
            }
        }

        internal bool PreserveRows
        {
            get
            {
                return preserveRows;
            }
        }
        internal bool PreserveKeys
        {
            get
            {
                return preserveKeys;
            }
        }

        /// <summary>
        /// The cursor's ChangeCount as it stood just after construction incremented it.
        /// </summary>
        internal int RowLimit
        {
            get
            {
                return rowLimit;
            }
        }

        /// <summary>
        /// Tracks one live exposed row during Synchronize: isMatched becomes true once the row is
        /// claimed by a key match, by another cursor's reference, or by reuse.
        /// </summary>
        private class RowMarker
        {
            internal SimpleTableRow tableRow;
            internal bool isMatched;
        }

        /// <summary>
        /// Links one snapshot row to its target in the live exposed table: -1 while unresolved, -2
        /// for a pending deletion, otherwise the row index in the exposed rowset.
        /// </summary>
        private class RowMapping
        {
            internal System.Data.DataRow sourceRow;
            internal int targetIndex = -1;
        }
    }
}
