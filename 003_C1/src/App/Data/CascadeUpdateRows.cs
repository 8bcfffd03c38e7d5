/*
 * Finds, for one relation whose update rule is Cascade and which cascades updates on the server,
 * the parent and child row pairs that were related before an edit and still match after it. The
 * constructor does all the work: it resolves the join fields of both tables, scans the child
 * rowset and stores matching pairs. Create hands the object out only when that work reached the
 * ready flag. For a many-to-one relation the roles are swapped, so the Child members always
 * describe the side whose rows appear as CascadeRowPair.ChildRow. CascadeRowPair then reports
 * whether such a child row also changed outside its join fields.
 */
using System.Data;
using System;
using System.Collections;

using C1.Data.SchemaObjects;
using C1.Data.InternalImpl;

namespace App.Data
{
	internal class CascadeUpdateRows
	{
		private DiagramSession _theSession;
		private SimpleRelation _theRel;

		private InternalRowset _theParentRowset;
		private InternalRowset _theChildRowset;
		private DbTable _theParentTable;
		private DbTable _theChildTable;

		/// <summary>
		/// Set only after every join field of both tables has resolved; IsReady returns it and
		/// Create discards the object while it is false.
		/// </summary>
		private bool _theIsDataFetched = false;

		/// <summary>
		/// The four field lists run in parallel, one entry per join condition in the order of the
		/// relation's Joins, so index i of a parent list pairs with index i of the matching child
		/// list.
		/// </summary>
		private ArrayList _theParentFields = new ArrayList();
		private ArrayList _theChildFields = new ArrayList();
		private ArrayList _theParentFieldInfos = new ArrayList();
		private ArrayList _theChildFieldInfos = new ArrayList();
		/// <summary>
		/// Holds CascadeRowPair objects, not bare rows; it is exposed as MatchedRows.
		/// </summary>
		private ArrayList _theChildRows = new ArrayList();

		/// <summary>
		/// Each early return leaves the ready flag false, including when either rowset has no rows
		/// or any join field cannot be resolved.
		/// </summary>
		private CascadeUpdateRows(DiagramSession session, C1.Data.SchemaObjects.Relation rel)
		{
			_theSession = session;
			_theRel = rel as SimpleRelation;

			if (_theRel == null)
			{
				return;
			}
			if (!_theRel.UpdateCascadeServer)
			{
				return;
			}

			_theParentTable = _theRel.Parent as DbTable;
			_theChildTable = _theRel.Child as DbTable;
			if (_theParentTable == null || _theChildTable == null)
			{
				return;
			}

			_theParentRowset = _theSession.GetRowset(_theParentTable);
			_theChildRowset = _theSession.GetRowset(_theChildTable);
			if (_theParentRowset == null || _theChildRowset == null || _theParentRowset.Rows.Count == 0 || _theChildRowset.Rows.Count == 0)
			{
				return;
			}

			DbTableField dbField = null;
			FieldBase fieldInfo = null;
			// A side that does not resolve stops the loop, so the lists may be left partly filled;
			// this is harmless only because the object then never becomes ready.
			foreach (JoinCondition joinCondition in _theRel.Joins)
			{
				dbField = joinCondition.ParentField as DbTableField;
				if (dbField == null)
				{
					return;
				}
				_theParentFields.Add(dbField);
				fieldInfo = _theSession.GetTableField(_theParentTable, dbField);
				if (fieldInfo == null)
				{
					return;
				}
				_theParentFieldInfos.Add(fieldInfo);

				dbField = joinCondition.ChildField as DbTableField;
				if (dbField == null)
				{
					return;
				}
				_theChildFields.Add(dbField);
				fieldInfo = _theSession.GetTableField(_theChildTable, dbField);
				if (fieldInfo == null)
				{
					return;
				}
				_theChildFieldInfos.Add(fieldInfo);
			}

			// The object is set ready before the row scan, so it stays usable even when no pair
			// matches.
			_theIsDataFetched = true;

			DataItem childRow = null;
			DataItem parentRow = null;

			StorageRow realChildRow = null;
			StorageRow realParentRow = null;

			int parRowPos = 0;

			foreach (DataItem childRow_ in _theChildRowset.Rows)
			{
				if (childRow_.IsSuppressed || childRow_.RowStatus == DataRowStateEnum.Deleted)
				{
					continue;
				}

				childRow = childRow_;
				realChildRow = childRow.StorageRow;
				// GetParentRow returns -1 when the child has no parent row for this relation.
				parRowPos = _theChildRowset.GetParentRow(_theRel.Name, childRow.RowNo);
				if (parRowPos == -1)
				{
					continue;
				}
				parentRow = (DataItem)_theParentRowset.Rows[parRowPos];
				realParentRow = parentRow.StorageRow;

				// Both rows must be Modified and must keep their original versions, or there is no
				// before-and-after to compare.
				if (realParentRow.RowState != realChildRow.RowState || realParentRow.RowState != DataRowState.Modified ||
					!realParentRow.HasVersion(DataRowVersion.Original) || !realChildRow.HasVersion(DataRowVersion.Original))
				{
					continue;
				}

				// The original keys must be equal, meaning the rows were related before the edit.
				if (!AreEqual(GetParentKeyValues(parentRow, DataRowVersionEnum.Original), GetChildKeyValues(childRow, DataRowVersionEnum.Original)))
				{
					continue;
				}

				// The current keys must also be equal. For example, if the parent key went from 5
				// to 7 and the child's reference also went from 5 to 7, the pair is kept. If the
				// child still holds 5, it is skipped.
				if (!AreEqual(GetParentKeyValues(parentRow, DataRowVersionEnum.Current), GetChildKeyValues(childRow, DataRowVersionEnum.Current)))
				{
					continue;
				}

				// For many-to-one the relation's parent row becomes the pair's child row, matching
				// the role swap below.
				if (_theRel.Cardinality == RelationCardinalityEnum.ManyToOne)
				{
					_theChildRows.Add(new CascadeRowPair(this, childRow, parentRow));
				}
				else
				{
					_theChildRows.Add(new CascadeRowPair(this, parentRow, childRow));
				}
			}

			// The swap runs after the scan because the key comparisons above need the relation's
			// own parent and child field lists.
			if (_theRel.Cardinality == RelationCardinalityEnum.ManyToOne)
			{
				InternalRowset tmpRowset = _theParentRowset;
				_theParentRowset = _theChildRowset;
				_theChildRowset = tmpRowset;
				DbTable tmpTable = _theParentTable;
				_theParentTable = _theChildTable;
				_theChildTable = tmpTable;
				ArrayList tmpList = _theParentFields;
				_theParentFields = _theChildFields;
				_theChildFields = tmpList;
				tmpList = _theParentFieldInfos;
				_theParentFieldInfos = _theChildFieldInfos;
				_theChildFieldInfos = tmpList;
			}
		}

		/// <summary>
		/// Returns null for a relation that is not a SimpleRelation, whose update rule is not
		/// Cascade, or whose constructor did not reach the ready state.
		/// </summary>
		internal static CascadeUpdateRows Create(DiagramSession session, C1.Data.SchemaObjects.Relation rel) 
		{
			SimpleRelation simpleRel = rel as SimpleRelation;
			if (simpleRel == null || simpleRel.UpdateCascadeRule != ReferentialIntegrityRuleEnum.Cascade)
			{
				return null;
			}

			CascadeUpdateRows retVal = new CascadeUpdateRows(session, rel);
			if (!retVal.IsReady)
			{
				return null;
			}
			else
			{
				return retVal;
			}
		}

		/// <summary>
		/// Compares by reference and returns the first pair whose child is the given row, or null.
		/// </summary>
		internal CascadeRowPair FindPairByChild(DataItem row)
		{
			foreach (CascadeRowPair childRow in _theChildRows)
			{
				if (childRow.ChildRow == row)
				{
					return childRow;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns one value per join field, in join order, read at the given row version. After a
		/// many-to-one swap it reads the other table's fields.
		/// </summary>
		internal object[] GetParentKeyValues(DataItem row, DataRowVersionEnum version)
		{
			object[] retVal = new object[_theParentFieldInfos.Count];

			int i = 0;
			foreach (FieldBase fieldInfo in _theParentFieldInfos)
			{
				retVal[i++] = row.GetFieldValue(fieldInfo.FieldOrdinal, true, version, false);
			}

			return retVal;
		}

		internal object[] GetChildKeyValues(DataItem row, DataRowVersionEnum version)
		{
			object[] retVal = new object[_theChildFieldInfos.Count];

			int i = 0;
			foreach (FieldBase fieldInfo in _theChildFieldInfos)
			{
				retVal[i++] = row.GetFieldValue(fieldInfo.FieldOrdinal, true, version, false);
			}

			return retVal;
		}

		/// <summary>
		/// Arrays of different lengths are unequal. Otherwise elements are compared with the first
		/// array's Equals, so boxed values of different types, such as an int 5 and a long 5, count
		/// as unequal.
		/// </summary>
		private static bool AreEqual(object[] v1, object[] v2)
		{
			if (v1.Length != v2.Length)
			{
				return false;
			}

			for (int i = 0; i < v1.Length; i++)
			{
				if (!(v1[i].Equals(v2[i])))
				{
					return false;
				}
			}

			return true;
		}

		internal bool IsReady
		{
			get
			{
				return _theIsDataFetched;
			}
		}
		/// <summary>
		/// After a many-to-one swap these members describe the relation's parent table.
		/// </summary>
		internal InternalRowset ChildRowset
		{
			get
			{
				return _theChildRowset;
			}
		}
		internal DbTable ChildTable
		{
			get
			{
				return _theChildTable;
			}
		}
		internal ArrayList ChildJoinFields
		{
			get
			{
				return _theChildFields;
			}
		}
		internal ArrayList ChildJoinEntries
		{
			get
			{
				return _theChildFieldInfos;
			}
		}
		internal ArrayList MatchedRows
		{
			get
			{
				return _theChildRows;
			}
		}
	}

	/// <summary>
	/// Keeps a reference to its CascadeUpdateRows so that it can read that object's child rowset
	/// fields and join field entries.
	/// </summary>
	internal class CascadeRowPair
	{
		private CascadeUpdateRows _theCascadeRelation;
		private DataItem _theParentRow;
		private DataItem _theChildRow;

		internal CascadeRowPair(CascadeUpdateRows cascadeRelation, DataItem parentRow, DataItem childRow)
		{
			_theCascadeRelation = cascadeRelation;
			_theParentRow = parentRow;
			_theChildRow = childRow;
		}

		internal DataItem ChildRow
		{
			get
			{
				return _theChildRow;
			}
		}

		internal bool IsDeletedOrDetached
		{
			get
			{
				return ((_theChildRow.StorageRow.RowState == DataRowState.Deleted) || (_theChildRow.StorageRow.RowState == DataRowState.Detached));
			}
		}

		/// <summary>
		/// Returns false for a deleted or detached row. Returns true when there is no original
		/// version to compare against. Otherwise it returns true at the first storage field whose
		/// original and current values differ.
		/// </summary>
		internal bool HasNonKeyChanges
		{
			get
			{
				if (IsDeletedOrDetached)
				{
					return false;
				}

				if (!_theChildRow.StorageRow.HasVersion(DataRowVersion.Original))
				{
					return true;
				}

				StorageField storageField;
				object val1;
				object val2;
				foreach (FieldBase field in _theCascadeRelation.ChildRowset.Fields)
				{
					storageField = field as StorageField;
					// Non-storage fields, fields marked IgnoresUpdate and join fields are skipped;
					// join fields are expected to differ because the cascade itself changes them.
					if (storageField == null || storageField.IgnoresUpdate || _theCascadeRelation.ChildJoinEntries.IndexOf(storageField) != -1)
					{
						continue;
					}

					val1 = _theChildRow.GetFieldValue(storageField.FieldOrdinal, true, DataRowVersionEnum.Original, false);
					val2 = _theChildRow.GetFieldValue(storageField.FieldOrdinal, true, DataRowVersionEnum.Current, false);
					if (!val1.Equals(val2))
					{
						return true;
					}
				}

				return false;
			}
		}
	}
}
