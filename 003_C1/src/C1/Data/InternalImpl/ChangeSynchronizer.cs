/*
 * Moves row changes between a session's in-memory rowsets and data sets. MergeDiagramChanges
 * copies cached rows into each table view's rowset storage. In doing so it turns each remaining
 * reference column from a row index in the cached referenced table into the row number of a
 * matching row in the referenced rowset, copying referenced rows in as needed. ExtractChanges
 * packs the exposed data set into a DataSetChanges of adds and modifies, deletes and new diagram
 * rows. ApplyChanges replays such an object. MergeDiagramChanges reads the deletes of one to hold
 * back user-deleted rows.
 */
namespace C1.Data.InternalImpl
{
	using System;
	using System.Collections;
	using System.Collections.Specialized;
	using System.Data;
	using System.Globalization;

	using App.Data;
	using C1.Data.SchemaObjects;

	// synchronize changes between in-memory rowsets and CachedDataSet
	internal class ChangeSynchronizer
	{
		/// <summary>
		/// The only state all methods share; every rowset, storage table and exposed data set is
		/// reached through it.
		/// </summary>
		private DiagramSession session;
		
		internal ChangeSynchronizer(DiagramSession diagramSession)
		{
			session = diagramSession;
		}

		// lookup data for the rows of a referenced rowset
		private class RowLookup
		{
			internal DataRowCollection rows;
			internal DataRowCollection existingRows;
			internal DataColumn[] keyColumns;
			/// <summary>
			/// Reused for every Find on this referenced table, so no array is allocated per row;
			/// its contents are overwritten before each lookup.
			/// </summary>
			internal object[] keyBuffer;
			/// <summary>
			/// Copy of the key last matched, paired with lastRow, so consecutive entity rows
			/// pointing at the same key skip Find; stays null until the first match.
			/// </summary>
			internal object[] lastKey;
			internal StorageRow lastRow;
			/// <summary>
			/// When true, no existing row is searched for and a copy of the referenced row is
			/// always appended.
			/// </summary>
			internal bool noLookup;
		}

		/// <summary>
		/// For each changed table view, appends one storage row per cached row, holding only
		/// reference row numbers. Rows whose referenced key appears in the user's deletes are added
		/// and then removed again at the end of the loop.
		/// </summary>
		internal void MergeDiagramChanges(ListDictionary changedDiagEntities, DataSetChanges userChanges)
		{
			// Created on first use and shared across all table views in this call, so a rowset
			// reached through a TimestampedRelationNode is filled once per cached data set.
			ListDictionary copiedEntities = null;

			// for each table
			foreach (TableView tableView in changedDiagEntities.Keys)
			{
				CachedDataSet data = (CachedDataSet)changedDiagEntities[tableView];
				SerializableDataSet cachedDataSet	= data.Data;
				CachedDataSetInfo cachedDataSetInfo = data.Info;

				InternalRowset entityRowset = session.GetViewRowset(tableView);
				DataTable entityCachedTable = entityRowset.Storage;
				// Source rows are matched by table name and taken from the internal data set,
				// while referenced tables below come from the exposed data set.
				DataTable entityCachedTableActual = cachedDataSet.InternalDataSet.Tables[entityCachedTable.TableName];

				// Null when no user changes were passed; every user-delete check below is then
				// skipped.
				DataSet updatesUserData = userChanges == null ? null : userChanges.EntityDeletes;

				ArrayList refRowsets = new ArrayList();
				entityRowset.GetIndirectReferences(refRowsets, false);

				IList tabColl = entityRowset.GetDirectReferences();

				// Walks backwards so RemoveAt(i) does not shift entries still to be visited.
				for (int i = refRowsets.Count - 1; i >= 0 ; i--)
				{
					RowNumberBinding relToAll = refRowsets[i] as RowNumberBinding;

					// These references are filled by copying the whole referenced table and are
					// removed from refRowsets, so the per-row mapping below never sees them.
					if (relToAll is TimestampedRelationNode)
					{
						//propagate 'all' reference
						refRowsets.RemoveAt(i);

						InternalRowset relRowset = relToAll.ReferencedRowset;

						if (copiedEntities == null)
							copiedEntities = new ListDictionary();
						
						if (copiedEntities[relRowset] != cachedDataSet)
						{
							copiedEntities[relRowset] = cachedDataSet;
							DataTable newRelTable		= relRowset.Storage;
							DataTable newRelTableActual	= cachedDataSet.ExposedDataSet.Tables[newRelTable.TableName];

							DataRowCollection newRels		= newRelTable.Rows;
							DataRowCollection newRelsActual = newRelTableActual.Rows;
							DataColumn[] relRowsetKey		= newRelTableActual.PrimaryKey;

							object[] relRowsetKeyValue = new object[relRowsetKey.Length];
							DataRowCollection userDelRels=(updatesUserData == null) ? null : updatesUserData.Tables[newRelTable.TableName].Rows;

							// Copies each cached referenced row whose key is missing and not
							// user-deleted, accepted so it reads as unchanged. With 5 rowset items
							// and 8 storage rows, the copy gets RowNumber and BackupRowNo 5 and
							// ProposedRowNo 8.
							for(int irow = 0; irow < newRelsActual.Count; irow ++)
							{
								DataRow relationRow = newRelsActual[irow];

								for(int c = 0; c < relRowsetKey.Length; c ++)
									relRowsetKeyValue[c] = relationRow[relRowsetKey[c]];

								// if the following relation row exists, it was already defined through a dup key
								// in a base entity rowset, so we keep the temp value
								if (newRels.Find(relRowsetKeyValue) == null)
								{
									// add the row only if it was not deleted by the user
									if(userDelRels == null || !userDelRels.Contains(relRowsetKeyValue))
									{
										StorageRow newRelRow = (StorageRow)newRels.Add(newRelsActual[irow].ItemArray);
										newRelRow.AcceptChanges();
										newRelRow.RowNumber = relRowset.Rows.Count;
										newRelRow.BackupRowNo = newRelRow.RowNumber;
										newRelRow.ProposedRowNo = newRels.Count - 1;
										relRowset.AddRowObj(newRelRow);

									}

								}

							}
						}
					}
				}

				// prepare lookup data for each referenced rowset
				RowLookup[] lookups = new RowLookup[refRowsets.Count];
				// Lookups are built in refRowsets order, so lookups[j] below always belongs to
				// refRowsets[j].
				for (int k = 0; k < refRowsets.Count; k++)
				{
					RowNumberBinding binding = refRowsets[k] as RowNumberBinding;
					string relTableName = binding.ReferencedRowset.Storage.TableName;
					DataTable relTableActual = cachedDataSet.ExposedDataSet.Tables[relTableName];

					lookups[k] = new RowLookup();
					lookups[k].rows = relTableActual.Rows;
					DataColumn[] relKey = relTableActual.PrimaryKey;
					lookups[k].keyColumns = relKey;
					lookups[k].keyBuffer = new object[relKey.Length];
					if (updatesUserData != null)
						lookups[k].existingRows = updatesUserData.Tables[relTableName].Rows;
					else
						lookups[k].existingRows = null;

					bool noLookup = false;
					// An empty referenced rowset has nothing to find, so a required binding, or a
					// parent relation listed in the cache info's distinct references, skips Find
					// and always appends.
					if (binding.ReferencedRowset.Rows.Count == 0)
					{
						if (binding is RequiredRowNumberBinding)
						{
							noLookup = true;
						}
						else if (binding is ParentRelationNode && cachedDataSetInfo._distinctRefs != null
							&& cachedDataSetInfo._distinctRefs.Contains(binding.ReferenceName))
						{
							noLookup = true;
						}
					}
					lookups[k].noLookup = noLookup;
				}

				// create new rows
				int colCount = entityCachedTable.Columns.Count;
				// Apart from the slots written at each RowNoOrdinal, both arrays stay DBNull.
				// rowValsNew gets rowset row numbers; rowValsUpd, present only with user changes,
				// gets storage positions.
				object[] rowValsNew = new object[colCount];
				object[] rowValsUpd = updatesUserData == null ? null : new object[colCount];

				//loop
				for(int i = 0; i < rowValsNew.Length; i ++)
				{
					rowValsNew[i] = System.Convert.DBNull;
					if (rowValsUpd != null)
					{
						rowValsUpd[i] = System.Convert.DBNull;
					}
				}

				// for all new or updated rows
				for(int i = 0; i < entityCachedTableActual.Rows.Count; i ++)
				{
					// Cleared once a referenced key is found among the user's deletes; later
					// references of the same row then skip the delete check.
					bool bAggRelSoAddNewRow = true;		// is newly added row relevant to dataset's view
					for(int j = 0; j < refRowsets.Count;j ++)
					{
						// The slot at RowNoOrdinal is reset in both arrays, where the value is
						// later written; both arrays are also cleared up front.
						RowNumberBinding eR = (RowNumberBinding)refRowsets[j];
						rowValsNew[eR.RowNoOrdinal] = System.Convert.DBNull;	// initially set it to dbnull
						if (rowValsUpd != null)
							rowValsUpd[eR.RowNoOrdinal] = System.Convert.DBNull;
						InternalRowset relRowset = eR.ReferencedRowset;
						DataRowCollection relRowsActual = relRowset.Storage.Rows;

						// Row index into the cached referenced table; -1 leaves this reference
						// DBNull.
						int  relRowidx = (int)entityCachedTableActual.Rows[i][eR.RowNoOrdinal];
						// if it is a new entity, we don't have a parent entity for it so we skip
						if (relRowidx != -1)
						{
							RowLookup nodeInfo = lookups[j];
							DataRow relRowNew = nodeInfo.rows[relRowidx];

							bool newItem = nodeInfo.noLookup;
							object[] entityKeyValueNew=null;
							// The key is needed both for Find and for the user-delete check.
							if(!newItem || updatesUserData != null)
							{
								entityKeyValueNew = nodeInfo.keyBuffer;
								for(int c = 0; c < nodeInfo.keyColumns.Length; c ++)
									entityKeyValueNew[c] = relRowNew[nodeInfo.keyColumns[c]];
							}

							bool userDelete = false;
							if (bAggRelSoAddNewRow && updatesUserData != null)  
							{
								DataRowCollection userDelRelRows = nodeInfo.existingRows;
								if (userDelRelRows != null && userDelRelRows.Contains(entityKeyValueNew))
								{
									userDelete = true;
									bAggRelSoAddNewRow = false;
								}
							}

							StorageRow newRelRow = null;
							if (!newItem)
							{
								bool retVal = false;
								// If entity rows 0 and 1 both reference key 7, row 1 matches
								// lastKey and reuses lastRow without calling Find.
								if(nodeInfo.lastKey != null)
								{
									retVal = true;
									for(int c = 0; retVal && c < nodeInfo.keyColumns.Length; c ++)
									{
										if(!entityKeyValueNew[c].Equals(nodeInfo.lastKey[c]))
											retVal = false;
									}
								}

								if(retVal)
								{
									newRelRow = nodeInfo.lastRow;
								}
								else
								{
									newRelRow = (StorageRow)relRowsActual.Find(entityKeyValueNew);
								}
							}

							// A copied row is accepted. When its key was user-deleted it stays in
							// storage but is not added to the rowset, and its RowNumber becomes
							// its storage position.
							if (newRelRow == null)	
							{	//if not found
								newRelRow = (StorageRow)relRowsActual.Add(relRowNew.ItemArray);
								newRelRow.AcceptChanges();

								newRelRow.BackupRowNo = relRowsActual.Count - 1;
								newRelRow.ProposedRowNo = newRelRow.BackupRowNo;
								if (!userDelete)
								{
									newRelRow.RowNumber = relRowset.Rows.Count;
									relRowset.AddRowObj(newRelRow);
								}
								else
								{
									newRelRow.RowNumber = newRelRow.BackupRowNo;
								}
							}
							
							rowValsNew[eR.RowNoOrdinal] = newRelRow.RowNumber;

							// apply similar key changes to UPD values
							if (rowValsUpd != null)
								rowValsUpd[eR.RowNoOrdinal] = newRelRow.BackupRowNo;

							// The key is copied out because keyBuffer is overwritten on the next
							// row.
							if (!newItem)
							{
								if (nodeInfo.lastKey == null)
								{
									nodeInfo.lastKey = new object[nodeInfo.keyColumns.Length];
								}

								entityKeyValueNew.CopyTo(nodeInfo.lastKey, 0);

								nodeInfo.lastRow = newRelRow;
							}
						}
					}

					// create new entity row

					StorageRow newRow;

					// With user changes the row is added with storage positions, accepted, then
					// overwritten with rowset row numbers. Its original version therefore holds
					// the positions and the row reads as modified.
					if (rowValsUpd != null)
					{
						newRow = (StorageRow)entityCachedTable.Rows.Add(rowValsUpd);
					}
					else
					{
						newRow = (StorageRow)entityCachedTable.Rows.Add(rowValsNew);
					}
					
					// RowNumber is the next rowset index, read before AddRowObj; BackupRowNo is
					// the row's storage position.
					newRow.RowNumber = entityRowset.Rows.Count;
					newRow.BackupRowNo = entityCachedTable.Rows.Count - 1;
					newRow.ProposedRowNo = newRow.BackupRowNo;

					DataItem entityItem = entityRowset.AddRowObj(newRow);

					entityItem.IsReferencedByRowset();
					newRow.AcceptChanges();

					if (rowValsUpd != null)
					{
						newRow.ItemArray = rowValsNew;
						entityItem.IsReferencedByRowset();
					}

					// Undoes the add: deletes the storage row and drops the last rowset item. When
					// direct references exist, it also drops the last item of each referenced
					// rowset.
					if (!bAggRelSoAddNewRow)
					{
						newRow.Delete();

						entityRowset.Rows.Items.RemoveAt(entityRowset.Rows.Count - 1);

						if (tabColl != null)		// tab -> shuttle situation
						{
							foreach(RowsetReference eR in tabColl)
							{
								eR.ReferencedRowset.Rows.Items.RemoveAt(eR.ReferencedRowset.Rows.Count - 1);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Built from the exposed data set: added and modified rows, deleted rows rebuilt from
		/// original values, and added diagram rows keyed by the simple-entity rows they reference.
		/// </summary>
		internal DataSetChanges ExtractChanges()
		{
			DataSet addsAndModifies =  session.ExposedDataSet.GetChanges(
				DataRowState.Added|DataRowState.Modified);

			if (addsAndModifies != null)
			{
				// Relations and foreign key constraints are removed from the copy so its tables
				// stand alone.
				addsAndModifies.Relations.Clear();
				
				// remove all foreign keys constraints
				foreach(DataTable dt in addsAndModifies.Tables)
				{
					// Backwards so RemoveAt does not skip the next constraint.
					for (int i = dt.Constraints.Count - 1; i >= 0;i --)
					{
						ForeignKeyConstraint fkConstraint = dt.Constraints[i] as ForeignKeyConstraint;

						if(fkConstraint != null)
							dt.Constraints.RemoveAt(i);
					}

					DataTableStorage expTable = session.ExposedDataSet.Tables[dt.TableName] as DataTableStorage;
					InternalRowset entityRowset = expTable.Rowset;

					foreach(FieldBase entityField in entityRowset.Fields)
					{
						foreach(IRowCollection rowsetRef in entityField.Observers)
						{
							// The value from each observer's GetRowCount is used as a column
							// index, and that column is set to RowMarker.Base in every changed
							// row.
							int colindex = rowsetRef.GetRowCount();

							foreach(DataRow dr in dt.Rows)
							{
								dr[colindex] = RowMarker.Base;
							}
						}
					}
				}
			}

			// Built on the first deleted row, cloning every exposed table without foreign keys;
			// stays null when nothing was deleted.
			DataSet deletes = null;

			foreach(DataTable dtActual in session.ExposedDataSet.Tables)
			{
				DataTable dtDelete = null;
				if (deletes != null)
				{
					dtDelete = deletes.Tables[dtActual.TableName];
				}

				// Reused for every deleted row of this table, since Rows.Add builds a new row from
				// the values; it holds every column, not only the key.
				object[] pk = new object[dtActual.Columns.Count];
				for(int i = 0; i < dtActual.Rows.Count;i ++)
				{
					DataRow dr = dtActual.Rows[i];

					if (dr.RowState == DataRowState.Deleted)
					{
						if (deletes == null)
						{
							deletes = new DataSet();
							deletes.Locale = CultureInfo.InvariantCulture;

							foreach(DataTable dataTable in session.ExposedDataSet.Tables)
							{
								DataTable newDataTable = dataTable.Clone();
								for (int j = newDataTable.Constraints.Count - 1;j >= 0 ;j --)
								{
									ForeignKeyConstraint fkConstraint = newDataTable.Constraints[j] as ForeignKeyConstraint;

									if(fkConstraint != null)
										newDataTable.Constraints.RemoveAt(j);
								}
								deletes.Tables.Add(newDataTable);
							}

							deletes.Relations.Clear();
							dtDelete = deletes.Tables[dtActual.TableName];
						}

						for(int index = 0; index < dtActual.Columns.Count; index ++)
						{
							// A deleted row has only an Original version, so the default version
							// cannot be read.
							pk[index] = dr[index, DataRowVersion.Original];
						}

						dtDelete.Rows.Add(pk);
					}
				}
			}

			DataSetChanges dsc = new DataSetChanges(addsAndModifies,deletes);

			// find all new entities added to diagram
			foreach(TableView viewTab in session.OwnerDiagram.TableViews)
			{
				InternalRowset entityRowset = session.GetViewRowset(viewTab);

				// Only rowsets flagged RowsAdded are scanned. Each Added row records one key array
				// per simple reference, and a row with any reference set to -1 is left out.
				if (entityRowset.RowsAdded)		// new rows added to rowset
				{
					IList tabcoll = GetSimpleReferences(entityRowset);	// linked sets to include in output

					foreach (DataItem entityItem in entityRowset.Rows)
					{
						DataRow entityRow = entityItem.StorageRow;

						if(entityRow.RowState == DataRowState.Added)	// find new rows added to diagram
						{
							bool retValue = true;

							object[]keys = new object[tabcoll.Count];
							for(int i = 0; retValue && i < tabcoll.Count; i ++)
							{
								RowNumberBinding relation = tabcoll[i] as RowNumberBinding;
								System.Data.DataTable tableAgg = relation.ReferencedRowset.Storage;
								int aggRowId = (int)entityRow[relation.RowNoOrdinal];

								if(aggRowId == -1)
								{
									retValue = false;
								}
								else
								{
									object[] aggKeys = GetKeyValues(tableAgg, aggRowId);
									keys[i] = aggKeys;	// key to find in main rowset to filter calculated fields
								}
							}

							if(retValue)
							{
								dsc.AddDiagEntity(viewTab.Name, keys, null);
							}
						}
					}
				}
			}

			return dsc;
		}

		// add additional adds from user changes
		internal void ApplyChanges(DataSetChanges c)
		{
			// Adds and updates are matched by primary key: a found row is overwritten. A missing
			// row is appended only if its state is Added, so a modified row with no match is
			// dropped.
			if (c.EntityAddsAndUpdates != null)
			{
				foreach(System.Data.DataTable dt in c.EntityAddsAndUpdates.Tables)
				{
					DataTableStorage expTable = (DataTableStorage)session.ExposedDataSet.Tables[dt.TableName];

					for(int i = 0; i < dt.Rows.Count; i ++)
					{
						System.Data.DataRow dr = dt.Rows[i];
						object[] keys = this.GetKeyValues(dt, i);

						System.Data.DataRow actualDr = expTable.Rows.Find(keys);
						if (actualDr != null)
						{
							actualDr.ItemArray = dr.ItemArray;
						}
						else
						{
							if (dr.RowState == DataRowState.Added)
							{
								expTable.Rowset.AddRow(dr.ItemArray, false);
							}
						}
					}
				}
			}

			if (c.EntityDeletes != null)
			{
				foreach(System.Data.DataTable dt in c.EntityDeletes.Tables)
				{
					System.Data.DataTable actualTable = session.ExposedDataSet.Tables[dt.TableName];

					for(int i = 0; i < dt.Rows.Count; i ++)
					{
						object[] keys = this.GetKeyValues(dt, i);

						// Keys with no matching row are ignored.
						System.Data.DataRow actualDr = actualTable.Rows.Find(keys);
						if (actualDr != null)
						{
							actualDr.Delete();
						}
					}
				}
			}

			if (c.DiagEntityAdds != null)
			{
				foreach(DictionaryEntry de in c.DiagEntityAdds)	// collection of diagram entities
				{
					string diagEntityName = (String)de.Key;
					InternalRowset entityRowset	= session.GetViewRowset(session.OwnerDiagram.TableViews[diagEntityName]);
					IList referenceTable = GetSimpleReferences(entityRowset);

					System.Data.DataTable entityTable = entityRowset.Storage;
					// Reused per row and reset to DBNull, so only reference columns get values.
					object[] rowData = new object[entityTable.Columns.Count];
					IList rows = (IList)de.Value;		// collection of rows to add of single table (with changed ID)
					// load new rows to memory
					foreach (DataSetChanges.DiagramEntityRow entityChanges in rows)
					{
						for(int i = 0; i < rowData.Length; i ++)
						{
							rowData[i] = System.Convert.DBNull;
						}

						bool retValue		= true;

						// Each stored key array is matched to the reference at the same position,
						// so GetSimpleReferences must return the same order as when ExtractChanges
						// recorded the keys. One missing referenced row skips the whole entity
						// row.
						for(int i = 0; i < referenceTable.Count; i ++)	// check for table
						{
							RowNumberBinding entityRel = referenceTable[i] as RowNumberBinding;
							System.Data.DataTable entityAggTable = entityRel.ReferencedRowset.Storage;
							object[] aggKeys = (object[])entityChanges.MainEntityKeys[i];

							StorageRow erow = entityAggTable.Rows.Find(aggKeys) as StorageRow;
							if (erow == null)
							{
								retValue = false;
							}
							else	// found
							{
								// The reference row number goes in at the column given by
								// RowNoOrdinal.
								rowData[entityRel.RowNoOrdinal] = erow.RowNumber;
							}
						}

						if(retValue)
						{
							DataItem di = entityRowset.AddRow(rowData, false);
							di.IsReferencedByRowset();
							entityRowset.RowsAdded = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the row's values in PrimaryKey order; a table without a primary key yields an
		/// empty array.
		/// </summary>
		private object[] GetKeyValues(System.Data.DataTable dt, int index)
		{
			System.Data.DataRow dr = dt.Rows[index];
			System.Data.DataColumn[] pk = dt.PrimaryKey;

			object[] test = new object[pk.Length];
			for(int i = 0; i < test.Length; i ++)
			{
				test[i] = dr[pk[i]];
			}
			return test;
		}
		
		// Get table tree for rowset by filtering out only tab->agg related tables
		private IList GetSimpleReferences(InternalRowset ir)
		{
			ArrayList relTablesAll = new ArrayList();
			
			ir.GetIndirectReferences(relTablesAll, true);

			// Keeps only references to a SimpleEntityRowset, in the order GetIndirectReferences
			// gave; walking backwards keeps removals from skipping entries.
			for(int count = relTablesAll.Count - 1; count >= 0; count --)
			{
				RowsetReference refer = (RowsetReference)relTablesAll[count];
				if (!(refer.ReferencedRowset is SimpleEntityRowset))
				{
					relTablesAll.RemoveAt(count);
				}
			}
			
			return relTablesAll;
		}
	}

}
