/*
 * Refills the rowsets of a diagram session, either from their own storage or from rows supplied
 * per table view. The constructor puts the rowset session into rejecting mode and resets every
 * rowset timestamp. After that, BeginSession runs once, any number of FillView calls follow, and
 * EndSession runs once to restore the mode and remove orphan proxies. When persistence is
 * requested, EndSession also refills each static view that FillView was not given, using rows from
 * GetViewRows. GetViewRows enumerates a composite view by walking a tree of EntityNode objects,
 * one per related table.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Specialized;

using C1.Data.SchemaObjects;
using C1.Data.InternalImpl;

namespace App.Data
{
	#region SessionFiller

	internal class SessionFiller
	{
		DiagramSession				_diagramSession;
		RowsetSession				_rowsetSession;
		C1.Data.SchemaObjects.Diagram			_diagram;
		bool						_bKeepCurrentMode;

		bool						_isPreparing;
		bool						_isRestoring;
		bool						_isFillOnRuntime;

		StringCollection			_tableViewsFillOnRuntime = new StringCollection();

		internal SessionFiller(DiagramSession diagramSession)
		{
			_diagramSession = diagramSession;
			_diagram = _diagramSession.OwnerDiagram;
			_rowsetSession = diagramSession.RowsetSession;

			// The previous mode is saved so that EndSession turns rejecting off only if it was off
			// before.
			_bKeepCurrentMode = _rowsetSession.IsRejecting;
			_rowsetSession.IsRejecting = true;

			foreach (InternalRowset rowset in _rowsetSession.Rowsets)
				rowset.Timestamp = 0;
		}

		/// <summary>
		/// A second BeginSession, or one after EndSession, throws. Every simple entity rowset is
		/// cleared before any of them is restored from storage, in two separate passes.
		/// </summary>
		internal void BeginSession(bool isPersistenceRequested)
		{
			if (_isRestoring)
				throw new InvalidOperationException(DataObjectsResources.StorageChangeEndTwiceMessage);
			
			if (_isPreparing)
				throw new InvalidOperationException(DataObjectsResources.StorageChangedTwiceMessage);

			_isPreparing = true;

			foreach (InternalRowset rowset in _rowsetSession.Rowsets)
			{
				if (rowset is SimpleEntityRowset)
					rowset.ClearObjects();
			}

			foreach (InternalRowset rowset in _rowsetSession.Rowsets)
			{
				if (rowset is SimpleEntityRowset)
					rowset.RestoreObjectsFromStorage(false);
			}

			// Rowsets without a virtual cache are emptied here, and the fill-on-runtime flag makes
			// FillView skip its own Clear and lets EndSession refill the views it was not given.
			if (isPersistenceRequested)
			{
				foreach (InternalRowset rowset in _rowsetSession.Rowsets)
				{
					if (!(rowset is SimpleEntityRowset) && rowset.VirtualCache == null)
						rowset.Clear();
				}

				_isFillOnRuntime = true;
			}
		}
		
		internal void EndSession()
		{
			if (!_isPreparing)
				throw new InvalidOperationException(DataObjectsResources.StorageChangedTwiceMessage);
			
			if (_isRestoring)
				throw new InvalidOperationException(DataObjectsResources.StorageChangeEndTwiceMessage);

			_isRestoring = true;

			if (_isFillOnRuntime)
			{
				foreach (C1.Data.SchemaObjects.TableView diagramEntity in _diagram.TableViews)
				{
					// Skips views already filled through FillView, and views that are not
					// static.
					if (
						_tableViewsFillOnRuntime.Contains(diagramEntity.Name)
						|| diagramEntity.DataAccessMode != DataAccessModeEnum.Static)
						continue;

					// The view's current rows are read back and refilled, ordered by its FillSort,
					// or by its primary key when that sort is empty.
					ArrayList				diagramRecs = GetViewRows(diagramEntity.Name);
					string					sort = diagramEntity.FillSort;
					if (sort == null || sort.Length == 0)
						sort = diagramEntity.PrimaryKey;

					FillView(diagramEntity.Name, diagramRecs, sort);
				}
			}

			if (_rowsetSession.IsRejecting && !_bKeepCurrentMode)
				_rowsetSession.IsRejecting = false;

			_rowsetSession.RemoveOrphanProxies();
		}

		/// <summary>
		/// Returns one entry per row: a C1DataRow for a simple view, or a C1DataRow array with one
		/// row per table for a composite view. An unknown name throws ArgumentOutOfRangeException,
		/// while a missing table or rowset, or a virtual cache, throws InvalidOperationException.
		/// Any other kind of rowset gives an empty list.
		/// </summary>
		internal ArrayList GetViewRows(string tableViewName)
		{
			TableView				diagramEntity = GetDiagramEntity(tableViewName);
			InternalRowset			rowset = GetInternalRowset(tableViewName);

			if (diagramEntity == null)
				throw new ArgumentOutOfRangeException();

			if (diagramEntity.Table == null || rowset == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);

			if (rowset.VirtualCache != null)
				throw new InvalidOperationException(DataObjectsResources.VirtualDefaultRowsMessage);

			if (rowset is ComplexDiagramEntityRowset)
			{
				ArrayList				records = new ArrayList();
				ParentRelationNode		rootRef = ((ComplexDiagramEntityRowset)rowset).ComplexEntity.RootSimpleEntity;
				EntityNode				rootNode = new EntityNode(null, rootRef);
			
				// The table count and the level order both come from following FindRootWriter from
				// the root until it returns null.
				int						tableNum = 0;
				for (ParentRelationNode r = rootRef; r != null; r = r.FindRootWriter())
					tableNum ++;

				_oprtWalkFamily = new EntityNode[tableNum];
				ParentRelationNode		tableRef = rootRef;
				for (int i = 0; i < tableNum; i ++)
				{
					_oprtWalkFamily[i] = rootNode.FindNode(tableRef);
					tableRef = tableRef.FindRootWriter();
				}

				// _afiledCSR is the deepest level that holds a row. Positioning stops at the first
				// level with no row and leaves the cursor one level above it. If level 0 has no
				// row, the cursor is -1 and no record is produced.
				_afiledCSR = tableNum - 1;
				for (int i = 0; i < tableNum; i ++)
				{
					if (!_oprtWalkFamily[i].MoveToFirstRow())
					{
						_afiledCSR = i - 1;
						break;
					}
				}


				if (_afiledCSR == tableNum - 1)
				{
					C1DataRow[]			recordFields = new C1DataRow[tableNum];
					for (int i = 0; i < tableNum; i ++)
						recordFields[i] = _oprtWalkFamily[i].CurrentRow.UserRow;
					records.Add(recordFields);
				}

				// This is an odometer walk. Advance the deepest positioned level; on failure step
				// up one level; on success reset each deeper level to its first row and emit only
				// if all of them found one. Example with two levels: root rows A and B, level-1
				// rows a1 and a2 under A, none under B. The walk emits [A,a1] and [A,a2]; then the
				// cursor drops to 0, B finds no level-1 row, and the root runs out, so the result
				// is 2 records.
				while (_afiledCSR >= 0)
				{
					EntityNode				op = _oprtWalkFamily[_afiledCSR];
					if (!op.MoveToNextRow())
					{
						_afiledCSR --;
						continue;
					}

					bool					isComplete = true;
					for (int i = _afiledCSR + 1; i < tableNum; i ++)
					{
						if (!_oprtWalkFamily[i].MoveToFirstRow())
						{
							isComplete = false;
							_afiledCSR = i - 1;
							break;
						}
					}

					if (isComplete)
					{
						_afiledCSR = tableNum - 1;

						C1DataRow[]			recordFields = new C1DataRow[tableNum];
						for (int i = 0; i < tableNum; i ++)
							recordFields[i] = _oprtWalkFamily[i].CurrentRow.UserRow;
						records.Add(recordFields);
					}
				}
			
				return records;
			}
			else if (rowset is SimpleDiagramEntityRowset)
			{
				RequiredRowNumberBinding	entityRef = ((SimpleDiagramEntityRowset)rowset).SimpleEntityRef;
				InternalRowset			physicalRowset = entityRef.ReferencedRowset;

				ArrayList				records = new ArrayList(physicalRowset.UserRowsetObj.Rows);

				return records;
			}

			return new ArrayList();
		}

		internal ArrayList GetAllRows(string tableViewName)
		{
			TableView				diagramEntity = GetDiagramEntity(tableViewName);
			InternalRowset			rowset = GetInternalRowset(tableViewName);

			if (diagramEntity == null)
				throw new ArgumentOutOfRangeException();

			if (diagramEntity.Table == null || rowset == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);

			if (rowset.VirtualCache != null)
				throw new InvalidOperationException(DataObjectsResources.VirtualDefaultRowsMessage);

			return new ArrayList(rowset.UserRowsetObj.Rows);
		}

		/// <summary>
		/// Each element must be a C1DataRow, accepted only when the view has exactly one base
		/// table, or a collection with one C1DataRow per base table in reference order. Anything
		/// else throws.
		/// </summary>
		internal void FillView(string tableViewName, ICollection restoredColumn, string fillSort)
		{
			if (restoredColumn == null)
				throw new ArgumentOutOfRangeException();

			TableView				diagramEntity = GetDiagramEntity(tableViewName);
			InternalRowset			rowset = GetInternalRowset(tableViewName);

			if (diagramEntity == null)
				throw new ArgumentOutOfRangeException();

			if (diagramEntity.Table == null || rowset == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);

			// The name is recorded before the virtual-cache check, so EndSession skips this view
			// even if this call then throws.
			_tableViewsFillOnRuntime.Add(diagramEntity.Name);

			if (rowset.VirtualCache != null)
				throw new InvalidOperationException(DataObjectsResources.VirtualSetRowsMessage);

			if (!_isFillOnRuntime)
				rowset.Clear();

			ArrayList			bBaseTableLists = new ArrayList();
			rowset.GetIndirectReferences(bBaseTableLists, true);
			DataItem[]			items = new DataItem[bBaseTableLists.Count];
			C1DataRow[]			itemRows = new C1DataRow[bBaseTableLists.Count];
	

			// One field array is reused for every new row. All columns start as DBNull, and each
			// record overwrites only the row-number column of each base-table binding.
			DataTable			storageDataTable = rowset.Storage;
			object[]			fields = new object[storageDataTable.Columns.Count];

			for (int c = 0; c < fields.Length; c ++)
				fields[c] = Convert.DBNull;


			foreach (object record in restoredColumn)
			{
				bool				isMulti = false;

				if (record is C1DataRow)
				{
					if (bBaseTableLists.Count != 1)
						throw new InvalidOperationException(DataObjectsResources.CompositeRowsArrayMessage);

					items[0] = ((C1DataRow)record).RowItem;
				}
				else
				{
					isMulti = true;

					ICollection			restoredRecord = record as ICollection;
					if (restoredRecord == null)
						throw new InvalidOperationException(DataObjectsResources.TableRowsElementTypeMessage);

					if (bBaseTableLists.Count != restoredRecord.Count)
						throw new InvalidOperationException(DataObjectsResources.TableRowsCountMessage);

					restoredRecord.CopyTo(itemRows, 0);
					for (int j = 0; j < bBaseTableLists.Count; j ++)
						items[j] = itemRows[j].RowItem;

				}

				for (int j = 0; j < bBaseTableLists.Count; j ++)
				{
					RowNumberBinding	refF = (RowNumberBinding)bBaseTableLists[j];
					fields[refF.RowNoOrdinal] = items[j].RowNo;
				}

				
				DataItem	item = rowset.AddRow(fields, true);
				if (isMulti)
					item.IsReferencedByRowset();
			}
		
			// To sort, the added rows are read back through a sorted InternalView and mapped to
			// their base rows. The rowset is then emptied and refilled in that order by a
			// recursive call with no sort, which ends the recursion. A row with any base row
			// missing is dropped.
			if (fillSort != null && fillSort.Length > 0)
			{
				ArrayList			bFilteredRecords = new ArrayList();
				InternalView		diagView = new InternalView(_diagramSession.DataSet, diagramEntity, null, false, null, null);
				diagView.SortState = fillSort;
				diagView.Build();
				
				int					nRows = diagView.Count;

				for (int i = 0; i < nRows; i ++)
				{
					DataItem			item = (DataItem)diagView[i];
					C1DataRow[]			itemFields = null;

					if (bBaseTableLists.Count > 1)
						itemFields = new C1DataRow[bBaseTableLists.Count];

					DataItem			itemBase = null;
					for (int j = 0; j < bBaseTableLists.Count; j ++)
					{
						RowNumberBinding	refF = (RowNumberBinding)bBaseTableLists[j];
						itemBase = refF.GetReferencedRowFor(item);
						if (itemBase == null)
							break;

						if (bBaseTableLists.Count > 1)
							itemFields[j] = itemBase.UserRow;
					}

					if (itemBase != null)
					{
						if (bBaseTableLists.Count == 1)
							bFilteredRecords.Add(itemBase.UserRow);
						else
							bFilteredRecords.Add(itemFields);
					}
				}
				rowset.Clear();
				diagView.Teardown();

				FillView(tableViewName, bFilteredRecords, null);
			}
		}

		#region Private Methods
		private TableView GetDiagramEntity(string tableViewName)
		{
			if (_diagram == null || _diagramSession.OwnerDiagram == null)
				return null;

			return _diagramSession.OwnerDiagram.TableViews[tableViewName];
		}

		private InternalRowset GetInternalRowset(string tableViewName)
		{
			TableView				diagramEntity = GetDiagramEntity(tableViewName);
			if (diagramEntity == null)
				return null;

			return _diagramSession.GetViewRowset(diagramEntity);
		}

		#region class EntityNode
		/// <summary>
		/// One node per relation reference, built recursively from the root. Each node holds the
		/// current row of its table and the child row indexes of that row, which a child node steps
		/// through.
		/// </summary>
		private class EntityNode
		{
			internal EntityNode(EntityNode parent, RelationNode reference)
			{
				_parent = parent;
				_reference = reference;
				_rowset = _reference.ReferencedRowset;
				_allRows = _rowset.Rows;

				for (int i = 0; i < _reference.ChildCount; i ++)
				{
					RelationNode familyRef = _reference.GetChild(i);
					_descendents.Add(new EntityNode(this, familyRef));
				}
			}

			/// <summary>
			/// The root starts at row 0. A child has its parent load the parent's child rows for
			/// this relation and takes the first; no parent row or no child rows gives null. A
			/// found row also updates timestamped descendants.
			/// </summary>
			internal bool MoveToFirstRow()
			{
				if (_parent != null)
				{
					_parent.SetChildRow(_reference.Relation.RelationName);

					int						familyIndx = _parent.CurrentIndex;
					if (familyIndx == -1)
						_recordItem = null;
					else
						_recordItem = (DataItem)_allRows[familyIndx];
				}
				else
				{
					if (_allRows.Count == 0)
						_recordItem = null;
					else
						_recordItem = (DataItem)_allRows[0];
				}

				if (_recordItem != null)
					RefreshTheWholeFamily();

				return _recordItem != null;
			}

			/// <summary>
			/// A child takes the parent's next child row index. The root moves to RowNo + 1, so it
			/// must already hold a row, and it gives null past the last row.
			/// </summary>
			internal bool MoveToNextRow()
			{
				if (_parent != null)
				{
					int			familyIndx = _parent.LocateChildRow();
					if (familyIndx == -1)
						_recordItem = null;
					else
						_recordItem = (DataItem)_allRows[familyIndx];
				}
				else
				{
					int			nextPos = _recordItem.RowNo + 1;
					if (nextPos >= _allRows.Count)
						_recordItem = null;
					else
						_recordItem = (DataItem)_allRows[nextPos];
				}
				
				if (_recordItem != null)
					RefreshTheWholeFamily();

				return _recordItem != null;
			}

			internal EntityNode		FindNode(RelationNode toBeFind)
			{
				if (_reference == toBeFind)
					return this;

				foreach (EntityNode	descendent in _descendents)
				{
					EntityNode			wanted = descendent.FindNode(toBeFind);
					if (wanted != null) 
						return wanted;
				}

				return null;
			}

			private void SetChildRow(string currentRelationName)
			{
				if (_recordItem == null)
				{
					_achilRows = null;
					_childRowCSR = -1;
				}
				else
				{
					_achilRows = _rowset.GetChildRows(currentRelationName, _recordItem.RowNo);
					if (_achilRows == null || _achilRows.Length == 0)
						_childRowCSR = -1;
					else
						_childRowCSR = 0;
				}
			}

			/// <summary>
			/// The cursor is incremented before reading. After SetChildRow sets it to 0, the first
			/// call returns the second index, because MoveToFirstRow reads the first one through
			/// CurrentIndex.
			/// </summary>
			private int LocateChildRow()
			{
				if (_achilRows == null)
					return -1;

				_childRowCSR ++;
				if (_childRowCSR >= _achilRows.Length)
					return -1;
				
				return _achilRows[_childRowCSR];
			}

			/// <summary>
			/// Descendants reached through a TimestampedRelationNode are not walked on their own.
			/// Each is set to the parent row matching this node's current row, or null if there is
			/// none, and the update continues down its own descendants.
			/// </summary>
			private void RefreshTheWholeFamily()
			{
				foreach(EntityNode descendent in _descendents)
				{
					if (descendent._reference is TimestampedRelationNode && _recordItem != null)
					{
						int				parentRowIndx = _rowset.GetParentRow(descendent._reference.Relation.RelationName, _recordItem.RowNo);
						if (parentRowIndx == -1)
							descendent._recordItem = null;
						else
							descendent._recordItem = (DataItem)(descendent._allRows)[parentRowIndx];
						
						descendent.RefreshTheWholeFamily();
					}
				}
			}

			internal DataItem CurrentRow
			{
				get
				{
					return _recordItem;
				}
			}

			private int CurrentIndex
			{
				get
				{
					if (_achilRows == null || _childRowCSR < 0)
						return -1;

					return _achilRows[_childRowCSR];
				}
			}

			
			private EntityNode				_parent;
			private ArrayList				_descendents = new ArrayList();
			private RelationNode			_reference;
			private InternalRowset			_rowset;
			private RowList					_allRows;
			private DataItem				_recordItem;
			
			private int []					_achilRows;
			private int						_childRowCSR = -1;
		}
		#endregion
		/// <summary>
		/// Walk state for GetViewRows: the nodes in level order and the deepest level positioned on
		/// a row.
		/// </summary>
		private EntityNode []			_oprtWalkFamily;
		private int						_afiledCSR;
		#endregion
	}
	#endregion
}
