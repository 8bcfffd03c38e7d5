/*
 * Holds an internal rowset's fields and relations, and the relations that map a row in one rowset
 * to its related rows in another. FieldCollection keeps fields in the order they were added and
 * finds them by name without regard to case. It passes rule setup, rule application and
 * row-removal notices on to every field, and it finds ReferencedField links. Each Relation2 pairs
 * a parent rowset with a child rowset. SimpleRelation2 follows a DataRelation between their
 * storage rows directly, while OrdinalRelation can first hop through integer row-number columns or
 * ask the rows' GetParentRow and GetChildRows events. Both turn storage rows back into row
 * numbers, treat rows that are not live as missing, and copy the parent's key values into a child
 * row.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;

namespace App.Data
{
    /// <summary>
    /// 字段集合。
    /// </summary>
    internal class FieldCollection : CollectionBase
    {
        /// <summary>
        /// The owning rowset; AddField passes it to each new field so that the field's name can be
        /// made unique within it.
        /// </summary>
        private InternalRowset m_internalRowset;

        /// <summary>
        /// 构造方法。
        /// </summary>
        /// <param name="rowset">内部记录集对象。</param>
        internal FieldCollection(InternalRowset rowset)
        {
            m_internalRowset = rowset;
        }

        /// <summary>
        /// 取指定序号的字段。
        /// </summary>
        internal FieldBase this[int ordinal]
        {
            get
            {
                return (FieldBase)List[ordinal];
            }
        }

        /// <summary>
        /// 取指定名称的字段。
        /// </summary>
        internal FieldBase this[string name]
        {
            get
            {
                // Looks the name up with IndexOfField, so the match ignores case and returns the
                // first field with that name.
                return (FieldBase)List[IndexOfField(name)];
            }
        }

        /// <summary>
        /// 取指定名称的字段的序号。
        /// </summary>
        /// <param name="name">字段名称。</param>
        /// <returns>字段序号。</returns>
        internal int IndexOfField(string name)
        {
            // Scans linearly and compares names ignoring case under the invariant culture, so "ID"
            // and "id" match; when two fields share a name, the lower index wins, and -1 means no
            // field matched.
            for (int i = 0; i < Count; i++)
            {
                if (string.Compare(this[i].FieldName, name, true, CultureInfo.InvariantCulture) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// 添加一个字段。
        /// </summary>
        /// <param name="field">字段。</param>
        internal void AddField(FieldBase field)
        {
            // The field is appended before EnsureUniqueName runs, so the ordinal it receives,
            // List.Count - 1, is the field's own position; with three fields already present it
            // gets 3.
            List.Add(field);
            field.EnsureUniqueName(m_internalRowset, List.Count - 1);
        }

        /// <summary>
        /// 初始化所有字段的规则。
        /// </summary>
        internal void InitializeFields()
        {
            foreach (FieldBase field in this)
            {
                field.InitializeRules();
            }
        }

        /// <summary>
        /// 应用所有字段的规则。
        /// </summary>
        internal void LoadFields()
        {
            foreach (FieldBase field in this)
            {
                field.ApplyRules();
            }
        }

        /// <summary>
        /// 通知所有字段指定行已被移除。
        /// </summary>
        /// <param name="rowNo">行序号。</param>
        internal void NotifyRowChanged(int rowNo)
        {
            // Passes the row number to every field's NotifyRowRemoved, in the collection's
            // enumeration order.
            foreach (FieldBase field in this)
            {
                field.NotifyRowRemoved(rowNo);
            }
        }

        /// <summary>
        /// 查找引用指定字段的引用字段。
        /// </summary>
        /// <param name="field">被引用的字段。</param>
        /// <param name="reference">记录集引用，为空时不限定。</param>
        /// <returns>引用字段，找不到时为空。</returns>
        internal ReferencedField FindLink(FieldBase field, RowsetReference reference)
        {
            // Returns the first ReferencedField whose LinkedField is the given field; fields of
            // any other type are skipped.
            foreach (FieldBase item in this)
            {
                ReferencedField link = item as ReferencedField;
                if (link != null && link.LinkedField == field)
                {
                    // A null reference accepts a link from any RowsetReference; otherwise the
                    // link's Reference must be that same reference.
                    if (reference == null || link.Reference == reference)
                    {
                        return link;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 查找引用各个指定字段的引用字段。
        /// </summary>
        /// <param name="fields">被引用的字段数组。</param>
        /// <param name="reference">记录集引用，为空时不限定。</param>
        /// <returns>与字段数组一一对应的引用字段数组。</returns>
        internal ReferencedField[] FindLinks(FieldBase[] fields, RowsetReference reference)
        {
            // Null or empty input gives null rather than an empty array, so callers must check for
            // null.
            if (fields == null || fields.Length == 0)
            {
                return null;
            }

            // The result lines up with the input by index; an entry stays null when FindLink finds
            // no link for that field.
            ReferencedField[] links = new ReferencedField[fields.Length];
            for (int i = 0; i < fields.Length; i++)
            {
                links[i] = FindLink(fields[i], reference);
            }

            return links;
        }
    }


    /// <summary>
    /// 关系集合。
    /// </summary>
    internal class RelationCollection2 : CollectionBase
    {
        /// <summary>
        /// 取指定序号的关系。
        /// </summary>
        internal Relation2 this[int ordinal]
        {
            get
            {
                return (Relation2)List[ordinal];
            }
        }

        /// <summary>
        /// 取指定名称的关系的序号。
        /// </summary>
        /// <param name="name">关系名。</param>
        /// <returns>关系序号。</returns>
        internal int IndexOfRelation(string name)
        {
            for (int i = 0; i < Count; i++)
            {
                // Same lookup rule as IndexOfField: case-insensitive invariant comparison, first
                // match wins, -1 when nothing matches.
                if (string.Compare(this[i].RelationName, name, true, CultureInfo.InvariantCulture) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// 添加一个关系。
        /// </summary>
        /// <param name="relation">关系。</param>
        internal void AddRelation(Relation2 relation)
        {
            List.Add(relation);
        }
    }


    /// <summary>
    /// 内部关系类。
    /// </summary>
    internal abstract class Relation2
    {
        /// <summary>
        /// 父内部记录集对象。
        /// </summary>
        protected InternalRowset ParentStore;

        /// <summary>
        /// 子内部记录集对象。
        /// </summary>
        protected InternalRowset ChildStore;

        /// <summary>
        /// 关系名。
        /// </summary>
        protected string RelationNameValue = "";

        /// <summary>
        /// 构造方法。
        /// </summary>
        /// <param name="parent">父内部记录集对象。</param>
        /// <param name="child">子内部记录集对象。</param>
        /// <param name="relationName">关系名。</param>
        internal Relation2(InternalRowset parent, InternalRowset child, string relationName)
        {
            ParentStore = parent;
            ChildStore = child;
            RelationNameValue = relationName;
        }

        /// <summary>
        /// 父内部记录集对象。
        /// </summary>
        internal InternalRowset Parent
        {
            get
            {
                return ParentStore;
            }
        }

        /// <summary>
        /// 子内部记录集对象。
        /// </summary>
        internal InternalRowset Child
        {
            get
            {
                return ChildStore;
            }
        }

        /// <summary>
        /// 关系名。
        /// </summary>
        internal string RelationName
        {
            get
            {
                return RelationNameValue;
            }
        }

        /// <summary>
        /// Prepares whatever lookup state a relation needs before its row-mapping methods are
        /// called; SimpleRelation2 needs nothing, while OrdinalRelation builds sorted views here.
        /// </summary>
        internal abstract void Initialize();

        /// <summary>
        /// 取指定行的父行的指针。
        /// </summary>
        /// <param name="row">子行指针，实际上也就是序号。</param>
        /// <returns>父行指针。</returns>
        internal abstract int GetParentIndex(int row);

        /// <summary>
        /// 取指定行的子行的指针。
        /// </summary>
        /// <param name="row">父行指针。</param>
        /// <returns>子行指针。</returns>
        internal abstract int[] GetChildIndexes(int row);

        /// <summary>
        /// 取指定行的子行的指针列表。
        /// </summary>
        /// <param name="row">父行指针。</param>
        /// <returns>子行指针列表。</returns>
        internal abstract int[] GetRelatedIndexes(int row);

        /// <summary>
        /// 子记录集在跟随父记录集移动时设置主/外键字段为父记录集中的主/外键字段的值。
        /// </summary>
        /// <param name="outerRow">父记录行。</param>
        /// <param name="row">子记录行。</param>
        internal abstract void SetChildParentRow(DataItem outerRow, DataItem row);

        /// <summary>
        /// 取得关系的父方的字段集合。
        /// </summary>
        /// <returns>父方的字段集合。</returns>
        internal abstract ICollection GetParentFields();

        /// <summary>
        /// 取得关系的子方的字段集合。
        /// </summary>
        /// <returns>子方的字段集合。</returns>
        internal abstract ICollection GetChildFields();
    }

    /// <summary>
    /// 简单表关系类。
    /// </summary>
    internal class SimpleRelation2 : Relation2
    {
        /// <summary>
        /// The DataRelation linking the two rowsets' storage tables; both navigation and key
        /// copying go through its parent and child columns.
        /// </summary>
        private DataRelation m_dataRelation;
        /// <summary>
        /// When true, the parent and child roles of the DataRelation are swapped, so moving to the
        /// parent means calling GetChildRows and moving to the children means calling
        /// GetParentRows.
        /// </summary>
        private bool m_inverse;

        /// <summary>
        /// 构造方法。
        /// </summary>
        /// <param name="parent">父内部记录集对象。</param>
        /// <param name="child">子内部记录集对象。</param>
        /// <param name="relName">关系名。</param>
        /// <param name="dataRelation">数据关系对象。</param>
        /// <param name="inverse">主从关系是否反向设置。</param>
        internal SimpleRelation2(SimpleEntityRowset parent, SimpleEntityRowset child, string relName, DataRelation dataRelation, bool inverse) : base(parent, child, relName)
        {
            m_dataRelation = dataRelation;
            m_inverse = inverse;
        }

        internal override void Initialize()
        {
        }

        internal override int GetParentIndex(int row)
        {
            DataRow a = ChildStore.GetStorageRow(row);

            DataRow p = null;
            if (m_inverse)
            {
                // In inverse mode the row's relation children act as parents; only the first one
                // is used, and an empty or null result leaves p null.
                DataRow[] ps = a.GetChildRows(m_dataRelation);

                if (ps != null && ps.Length > 0)
                {
                    p = ps[0];
                }
            }
            else
            {
                p = a.GetParentRow(m_dataRelation);
            }

            if (p == null)
            {
                return -1;
            }

            // Each storage row is a StorageRow, which carries the rowset row number and the live
            // flag used here.
            StorageRow d = (StorageRow)p;

            // A parent row that is not live counts as missing, so the result is -1 just as when
            // there is no parent.
            if (!d.IsLive)
            {
                return -1;
            }

            return d.RowNumber;
        }

        internal override int[] GetChildIndexes(int row)
        {
            DataRow a = ChildStore.GetStorageRow(row);

            // In inverse mode every row from GetChildRows is mapped to its RowNumber; in the other
            // mode the result holds at most one entry, the parent's row number, and only when that
            // parent is live.
            if (m_inverse)
            {
                DataRow[] aps = a.GetChildRows(m_dataRelation);
                if (aps == null)
                {
                    return new int[0];
                }

                int[] ip = new int[aps.Length];
                for (int i = 0; i < aps.Length; i++)
                {
                    StorageRow dp = (StorageRow)aps[i];

                    ip[i] = dp.RowNumber;
                }

                return ip;
            }
            else
            {
                DataRow p = a.GetParentRow(m_dataRelation);
                if (p == null)
                {
                    return new int[0];
                }

                StorageRow dp = (StorageRow)p;
                if (!dp.IsLive)
                {
                    return new int[0];
                }

                int[] ip = new int[1];
                ip[0] = dp.RowNumber;
                return ip;
            }
        }

        internal override int[] GetRelatedIndexes(int row)
        {
            DataRow p = ParentStore.GetStorageRow(row);

            // From the parent side the direction flips as well: inverse uses GetParentRows and
            // normal mode uses GetChildRows.
            DataRow[] aisp = m_inverse ? p.GetParentRows(m_dataRelation) : p.GetChildRows(m_dataRelation);

            if (aisp == null)
            {
                return new int[0];
            }

            // The buffer is sized for every related row and filled only with live ones; c counts
            // how many were kept.
            int[] iiisp = new int[aisp.Length];
            int c = 0;

            for (int i = 0; i < aisp.Length; i++)
            {
                StorageRow di = (StorageRow)aisp[i];
                if (di.IsLive)
                {
                    iiisp[c++] = di.RowNumber;
                }
            }

            // When every row was live the buffer is returned as it is; otherwise it is cut down,
            // for example 5 related rows with 2 not live give c = 3, and only the first 3 entries
            // are copied.
            if (c == aisp.Length)
            {
                return iiisp;
            }

            int[] iii = new int[c];
            Array.Copy(iiisp, iii, c);

            return iii;
        }

        internal override void SetChildParentRow(DataItem outerRow, DataItem row)
        {
            // A DataRelation always has as many child columns as parent columns, so
            // ParentColumns.Length bounds both sides.
            for (int i = 0; i < m_dataRelation.ParentColumns.Length; i++)
            {
                // Copies each parent-side key value into the matching child-side column; in
                // inverse mode the columns swap roles, so the value of ChildColumns[i] in outerRow
                // goes into ParentColumns[i] in row.
                row.StorageRow[m_inverse ? m_dataRelation.ParentColumns[i] : m_dataRelation.ChildColumns[i]]
                    = outerRow.StorageRow[m_inverse ? m_dataRelation.ChildColumns[i] : m_dataRelation.ParentColumns[i]];
            }

            // The child rowset's timestamp is raised after the key columns have been written.
            ChildStore.IncrementTimestamp();
        }

        internal override ICollection GetParentFields()
        {
            return GetRelationFields(m_dataRelation, true, m_inverse);
        }

        internal override ICollection GetChildFields()
        {
            return GetRelationFields(m_dataRelation, false, m_inverse);
        }

        /// <summary>
        /// Gives the rowset fields whose storage columns belong to one side of the relation;
        /// getParent chooses the side and inverse flips that choice, so (true, inverse) reads the
        /// DataRelation's child table.
        /// </summary>
        internal static ICollection GetRelationFields(DataRelation dataRelation, bool getParent, bool inverse)
        {
            ArrayList alf = new ArrayList();
            if (inverse)
                getParent = !getParent;

            // The table found on the DataRelation is cast to DataTableStorage so that its owning
            // rowset's fields can be listed.
            DataTableStorage aset2 = (DataTableStorage)(getParent ? dataRelation.ParentTable : dataRelation.ChildTable);
            DataColumn[] dc = getParent ? dataRelation.ParentColumns : dataRelation.ChildColumns;
            InternalRowset rowset2 = aset2.Rowset;

            // The result follows the rowset's field order, not the order of the relation's
            // columns, and each field is added once even if its column would match twice.
            foreach (FieldBase i in rowset2.Fields)
            {
                StorageField field = i as StorageField;
                DataColumn column2 = aset2.Columns[field.StorageOrdinal];
                foreach (DataColumn c in dc)
                {
                    if (c == column2)
                    {
                        alf.Add(field);
                        break;
                    }
                }
            }

            return alf;
        }
    }

    /// <summary>
    /// Relation whose rows can be reached indirectly: an integer row-number column holds a row
    /// number into a table of the DataRelation, and sorted DataViews turn row numbers back into
    /// rows. It can also be driven entirely by the rows' GetParentRow and GetChildRows events.
    /// </summary>
    internal class OrdinalRelation : Relation2
    {
        private DataRelation m_dataRelation;
        private bool m_inverse;
        /// <summary>
        /// Ordinal of the parent's row-number column, or -1 when parent rows are used directly;
        /// when it is set, the parent's related rows are found through this column and
        /// m_parentView.
        /// </summary>
        private int m_parentRowNoOrdinal;
        /// <summary>
        /// Ordinal of the child's row-number column, or -1 when child rows are used directly; when
        /// it is set, m_childView is searched on it.
        /// </summary>
        private int m_childRowNoOrdinal;
        private DataView m_parentView;
        private DataView m_childView;
        /// <summary>
        /// When true, parent and child rows come from the row events, and the DataRelation and
        /// row-number columns are not used for navigation.
        /// </summary>
        private bool m_getRowsEvent;
        /// <summary>
        /// With the row events in use, this blocks the child-to-parent direction: GetParentIndex
        /// throws instead of raising the event.
        /// </summary>
        private bool m_oneWay;

        internal OrdinalRelation(InternalRowset parent, InternalRowset child, string relName, DataRelation dataRelation, int parentRowNoOrdinal, int childRowNoOrdinal, bool inverse, bool getRowsEvent, bool oneWay) : base(parent, child, relName)
        {
            m_dataRelation = dataRelation;
            m_parentRowNoOrdinal = parentRowNoOrdinal;
            m_childRowNoOrdinal = childRowNoOrdinal;
            m_inverse = inverse;
            m_getRowsEvent = getRowsEvent;
            m_oneWay = oneWay;
        }

        internal override void Initialize()
        {
            // Each view is sorted on its row-number column so that DataView.Find(rowNumber) can
            // locate the rows holding that value; a view stays null while its ordinal is -1.
            if (m_parentRowNoOrdinal != -1)
            {
                m_parentView = new DataView((DataTable)ParentStore.Storage);
                m_parentView.Sort = ParentStore.Storage.Columns[m_parentRowNoOrdinal].ColumnName;
            }

            if (m_childRowNoOrdinal != -1)
            {
                m_childView = new DataView((DataTable)ChildStore.Storage);
                m_childView.Sort = ChildStore.Storage.Columns[m_childRowNoOrdinal].ColumnName;
            }
        }

        internal override int GetParentIndex(int row)
        {
            if (m_getRowsEvent)
            {
                if (m_oneWay)
                {
                    // In one-way mode a child cannot name its parent, so the request fails with
                    // the relation name added to the message.
                    throw new C1DataException(DataObjectsResources.RelationNoGetParentRowMessage + RelationNameValue, ChildStore.UserRowsetObj);
                }

                DataItem di = (DataItem)ChildStore.Rows[row];

                C1DataRow parentRow = di.OnGetParentRow(RelationNameValue);
                if (parentRow == null)
                {
                    return -1;
                }

                DataItem dip = parentRow.RowItem;

                // The event must return a row from this relation's parent rowset; a row from any
                // other rowset raises an exception instead of giving a row number.
                if (dip.Rowset != ParentStore)
                {
                    throw new C1DataException(DataObjectsResources.GetParentRowNotInParentViewMessage, ChildStore.UserRowsetObj, null, null, parentRow);
                }
                return dip.RowNo;
            }

            DataRow r = ChildStore.GetStorageRow(row);

            // The child's row-number column points into the DataRelation's child table, or its
            // parent table when inverse; a negative value means the row has no link.
            if (m_childRowNoOrdinal != -1)
            {
                int r1No = (int)r[m_childRowNoOrdinal];
                if (r1No < 0)
                {
                    return -1;
                }

                DataTableStorage jtp1 = (DataTableStorage)(m_inverse ? m_dataRelation.ParentTable : m_dataRelation.ChildTable);

                r = jtp1.Rowset.GetStorageRow(r1No);

                if (r == null)
                    return -1;
            }

            // From here the relation is followed as in SimpleRelation2, taking the first row on
            // the inverse side, and a missing or non-live parent gives -1.
            StorageRow dp = null;
            if (m_inverse)
            {
                DataRow[] ps = r.GetChildRows(m_dataRelation);

                if (ps != null && ps.Length > 0)
                {
                    dp = (StorageRow)ps[0];
                }
            }
            else
            {
                dp = r.GetParentRow(m_dataRelation) as StorageRow;
            }

            if (dp == null)
            {
                return -1;
            }

            if (!dp.IsLive)
            {
                return -1;
            }

            int rNo = dp.RowNumber;

            // Without a parent row-number column, the relation's row number is already the answer.
            // With one, the sorted parent view maps it back: if the relation reaches storage row 2
            // and the ParentStore row holding 2 in that column is row 5, the result is 5.
            if (m_parentRowNoOrdinal == -1)
            {
                return rNo;
            }
            else
            {
                // RefreshRowNoPointers runs on ParentStore before m_parentView is searched on the
                // row-number column.
                ParentStore.RefreshRowNoPointers();

                int index = m_parentView.Find(rNo);
                if (index < 0)
                {
                    return -1;
                }

                StorageRow diRowNo = (StorageRow)m_parentView[index].Row;
                return diRowNo.RowNumber;
            }
        }

        internal override int[] GetChildIndexes(int row)
        {
            if (m_getRowsEvent)
            {
                // In event mode no child-to-parent mapping is produced here, so the result is
                // always empty.
                return new int[0];
            }
            StorageRow di = ChildStore.GetStorageRow(row);

            // The same row-number hop as in GetParentIndex: a negative value or an unresolved row
            // ends with an empty array.
            if (m_childRowNoOrdinal != -1)
            {
                int ciNo = (int)di[m_childRowNoOrdinal];
                if (ciNo < 0)
                {
                    return new int[0];
                }

                DataTableStorage jtp2 = (DataTableStorage)(m_inverse ? m_dataRelation.ParentTable : m_dataRelation.ChildTable);
                di = jtp2.Rowset.GetStorageRow(ciNo);
                if (di == null)
                {
                    return new int[0];
                }
            }

            if (m_parentRowNoOrdinal != -1)
            {
                ParentStore.RefreshRowNoPointers();
            }

            DataRow[] dps = null;

            if (m_inverse)
            {
                dps = di.GetChildRows(m_dataRelation);
            }
            else
            {
                StorageRow ddp = di.GetParentRow(m_dataRelation) as StorageRow;
                if (ddp == null)
                {
                    dps = new DataRow[0];
                }
                else
                {
                    dps = new DataRow[1];
                    dps[0] = ddp;
                }
            }

            if (dps == null)
            {
                return new int[0];
            }
            else
            {
                // Unlike SimpleRelation2.GetRelatedIndexes, rows that are not live or not found
                // keep their slot with -1, so the array's length equals the number of rows the
                // relation returned.
                int[] intSub = new int[dps.Length];

                for (int i = 0; i < dps.Length; i++)
                {
                    StorageRow ie = (StorageRow)dps[i];
                    if (!ie.IsLive)
                    {
                        intSub[i] = -1;
                    }
                    else
                    {
                        int rNo = ie.RowNumber;
                        if (m_parentRowNoOrdinal == -1)
                        {
                            intSub[i] = rNo;
                        }
                        else
                        {
                            // The parent view is sorted on the parent row-number column, so Find
                            // returns the position of a view row holding rNo, and that row's
                            // RowNumber is stored.
                            int index = m_parentView.Find(rNo);
                            if (index < 0)
                            {
                                intSub[i] = -1;
                                continue;
                            }

                            StorageRow ddi = (StorageRow)m_parentView[index].Row;
                            intSub[i] = ddi.RowNumber;
                        }
                    }
                }
                return intSub;
            }
        }

        internal override int[] GetRelatedIndexes(int row)
        {
            if (m_getRowsEvent)
            {
                DataItem di = (DataItem)ParentStore.Rows[row];

                ArrayList list = new ArrayList();

                // The event fills the list; each entry must be a C1DataRow from ChildStore, and
                // its RowNo is collected in the order given.
                di.OnGetChildRows(ref list, RelationNameValue);

                ArrayList cMapping = new ArrayList();

                foreach (object o in list)
                {
                    C1DataRow r = (o as C1DataRow);
                    if (r == null)
                    {
                        throw new C1DataException(DataObjectsResources.GetChildRowsInvalidRowMessage, ParentStore.UserRowsetObj);
                    }

                    DataItem cdi = r.RowItem;

                    if (cdi.Rowset != ChildStore)
                    {
                        throw new C1DataException(DataObjectsResources.GetChildRowsNotInChildViewMessage, ParentStore.UserRowsetObj, null, null, r);
                    }
                    cMapping.Add(cdi.RowNo);
                }

                // ToArray(typeof(int)) gives a typed int[], which is why the boxed row numbers can
                // be cast back to int[].
                return (int[])(cMapping.ToArray(typeof(int)));
            }
            else
            {
                StorageRow di = ParentStore.GetStorageRow(row);

                if (m_parentRowNoOrdinal != -1)
                {
                    // With a parent row-number column, the parent row is replaced by the row it
                    // points to in the relation's parent table, or its child table when inverse; a
                    // negative value makes the result null, not an empty array.
                    int piNo = (int)di[m_parentRowNoOrdinal];
                    if (piNo < 0)
                    {
                        return null;
                    }

                    DataTableStorage jtp = (DataTableStorage)(m_inverse ? m_dataRelation.ChildTable : m_dataRelation.ParentTable);

                    di = jtp.Rowset.GetStorageRow(piNo);
                }

                // A pointer that resolves to no storage row also gives null, so callers of this
                // method must handle both null and empty arrays.
                if (di == null)
                    return null;

                if (m_childRowNoOrdinal != -1)
                {
                    ChildStore.RefreshRowNoPointers();
                }
                DataRow[] dcs = m_inverse ? di.GetParentRows(m_dataRelation) : di.GetChildRows(m_dataRelation);
                if (dcs == null)
                {
                    return new int[0];
                }

                ArrayList intSubSpecial = new ArrayList();
                for (int i = 0; i < dcs.Length; i++)
                {
                    StorageRow diChild = (StorageRow)dcs[i];

                    // Related rows that are not live are skipped, so they add nothing to the
                    // result.
                    if (!diChild.IsLive)
                    {
                        continue;
                    }

                    int rowNo = diChild.RowNumber;

                    if (m_childRowNoOrdinal == -1)
                    {
                        intSubSpecial.Add(rowNo);
                        continue;
                    }

                    // The child view is sorted on the child row-number column, and several child
                    // rows can hold the same value.
                    int index = m_childView.Find(rowNo);
                    if (index < 0)
                    {
                        continue;
                    }
                    // Walks back to the first entry equal to rowNo, so the forward scan covers the
                    // whole run whatever index Find returned; a non-int value such as DBNull also
                    // ends the walk.
                    for (int childIndex = index - 1; childIndex >= 0; childIndex--)
                    {
                        StorageRow rowNoDi = (StorageRow)m_childView[childIndex].Row;
                        object rowNo0 = rowNoDi[m_childRowNoOrdinal];
                        if (!(rowNo0 is int) || (int)(rowNo0) != rowNo)
                        {
                            break;
                        }

                        index = childIndex;
                    }

                    // Collects every row in the run; for example, with sorted values [1,3,3,3,5]
                    // and rowNo = 3, the walks settle on index 1 and collect indexes 1, 2 and 3,
                    // stopping at 5.
                    for (int childIndex = index; childIndex < m_childView.Count; childIndex++)
                    {
                        StorageRow rowNoDi = (StorageRow)m_childView[childIndex].Row;
                        object rowNo0 = rowNoDi[m_childRowNoOrdinal];
                        if (!(rowNo0 is int) || (int)(rowNo0) != rowNo)
                        {
                            break;
                        }

                        intSubSpecial.Add(rowNoDi.RowNumber);
                    }
                }
                return (int[])(intSubSpecial.ToArray(typeof(int)));
            }
        }

        internal override void SetChildParentRow(DataItem pRow, DataItem row)
        {
            // In event mode there are no row-number columns or key copying, so the call does
            // nothing.
            if (m_getRowsEvent)
                return;
            int pno = (int)(pRow.StorageRow[m_parentRowNoOrdinal]);
            int cno = (int)(row.StorageRow[m_childRowNoOrdinal]);
            // A negative pointer on either side means the row has no linked row, and nothing is
            // written.
            if (pno < 0 || cno < 0)
            {
                return;
            }

            // Parent and child rows are resolved in the relation's own tables, swapped when
            // inverse, before the key values are copied between them.
            DataTableStorage jtParent = (DataTableStorage)(m_inverse ? m_dataRelation.ChildTable : m_dataRelation.ParentTable);
            DataTableStorage jtChild = (DataTableStorage)(m_inverse ? m_dataRelation.ParentTable : m_dataRelation.ChildTable);

            StorageRow dp1 = jtParent.Rowset.GetStorageRow(pno);
            StorageRow dp2 = jtChild.Rowset.GetStorageRow(cno);

            // Here the child rowset's timestamp is raised before the key columns are written,
            // while SimpleRelation2 raises it afterwards.
            jtChild.Rowset.IncrementTimestamp();

            for (int i = 0; i < m_dataRelation.ParentColumns.Length; i++)
            {
                dp2[m_inverse ? m_dataRelation.ParentColumns[i] : m_dataRelation.ChildColumns[i]]
                    = dp1[m_inverse ? m_dataRelation.ChildColumns[i] : m_dataRelation.ParentColumns[i]];
            }
        }

        internal override ICollection GetParentFields()
        {
            // In event mode the relation has no key columns, so both field lists are empty
            // FieldBase arrays.
            if (m_getRowsEvent)
                return new FieldBase[0];
            return SimpleRelation2.GetRelationFields(m_dataRelation, true, m_inverse);
        }

        internal override ICollection GetChildFields()
        {
            if (m_getRowsEvent)
                return new FieldBase[0];
            return SimpleRelation2.GetRelationFields(m_dataRelation, false, m_inverse);
        }
    }
}
