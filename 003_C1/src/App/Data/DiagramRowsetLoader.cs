/*
 * Builds the in-memory rowsets, relations and composite-view structures for the diagram that owns
 * a DiagramSession, then fills the view rowsets from their connections or from the session cache.
 * The constructor collects the diagram's related tables and relations once. BuildDiagram must run
 * before LoadTableViewRowsets, because loading looks up the view rowsets and composite node lists
 * that building registers in the session. Base table rowsets and relations sit in ExposedDataSet,
 * while view rowsets are activated against InternalDataSet. When a cache is present, loading holds
 * the cache's monitor and state lock, reads what it can from the cache, then stores newly fetched
 * data back.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Threading;
using System.Globalization;
using C1.Data.SchemaObjects;
using C1.Data.InternalImpl;

namespace App.Data
{
	/// <summary>
	/// Build a diagram associated with the DiagramSession as the Owner.
	/// </summary>
	internal class DiagramRowsetLoader
	{
		/// <summary>
		/// Session that owns the diagram; every rowset, field, relation and view-state mapping made
		/// here is registered on it and looked up through it later.
		/// </summary>
		private C1.Data.InternalImpl.DiagramSession m_DiagramSession;
		/// <summary>
		/// Tables and relations gathered by CollectRelatedTables in the constructor;
		/// BuildSchemaObjects turns them into rowsets and storage relations, and the cached load
		/// path checks their primary keys.
		/// </summary>
		private ArrayList m_Tables = new ArrayList();
		private ArrayList m_Relations = new ArrayList();

		/// <summary>
		/// Fills m_Tables and m_Relations from the owner diagram before any build method runs, so
		/// both lists reflect the diagram as it was at construction time.
		/// </summary>
		internal DiagramRowsetLoader(C1.Data.InternalImpl.DiagramSession session)
		{
			m_DiagramSession = session;
			m_DiagramSession.OwnerDiagram.CollectRelatedTables(m_Tables, m_Relations);
		}

		#region Internal methods

		/// <summary>
		/// Order matters: view rowsets look up the base table rowsets, composite views
		/// (CreateAssociations) need those rowsets and their data relations, and view relations
		/// need both view rowsets and the composite node lists. Reordering these loops would make
		/// the session lookups fail.
		/// </summary>
		internal void BuildDiagram()
		{
			BuildSchemaObjects(true);
			Diagram diagram = m_DiagramSession.OwnerDiagram;
			foreach (TableView tableView in diagram.TableViews)
				CreateDiagramEntityRowset(tableView);
			foreach (TableView tableView in diagram.TableViews)
				CreateAssociations(tableView);
			foreach (ViewRelation vr in diagram.ViewRelations)
				CreateDiagramRelation(vr);
		}

		/// <summary>
		/// Creates a rowset for each simple table, then a storage relation for each simple
		/// relation; the flag is passed through to CreateRelation.
		/// </summary>
		internal void BuildSchemaObjects(bool enforceConstraints)
		{
			foreach (Table t in m_Tables)
				CreateTableRowset(t);
			// Non-overridable relations go in pass 0 and overridable ones in pass 1, so an
			// overridable relation meets an already created matching relation and copies its
			// settings rather than being checked against it for conflicts.
			foreach (int pass in new int[] {0, 1})
				foreach (Relation r in m_Relations)
				{
					SimpleRelation sr = r as SimpleRelation;
					if (sr != null && ((!sr.Overridable && pass == 0) || (sr.Overridable && pass == 1)))
						CreateRelation(sr, enforceConstraints);
				}
		}

		/// <summary>
		/// Fills the view rowsets for the requested views: checks the cache, builds one reader per
		/// simple view and a segmented reader per composite view, opens every needed connection
		/// once, reads in fetch-index order, then validates filters, updates the cache and merges
		/// pending changes.
		/// </summary>
		internal void LoadTableViewRowsets(FilterConditions filterConditions,
			VirtualFetchInfo virtualFetchInfo,
			IList tableViews,
			C1.Data.SchemaObjects.ConnectionCollection overrideConnections, bool startTransaction)
		{
			Diagram owner = m_DiagramSession.OwnerDiagram;

			// A null list means every view of the owner diagram; a string array is resolved to the
			// views of those names.
			if (tableViews == null)
				tableViews = owner.TableViews;
			else if (tableViews is Array && ((Array)tableViews).Length > 0
				&& ((Array)tableViews).GetValue(0) is string)
			{
				// Only the leading run of strings is used: the scan stops at the first element
				// that is not a string, and names the owner diagram does not contain are skipped
				// without error.
				ArrayList tmp = new ArrayList();
				for (int i = 0;
					i < ((Array)tableViews).Length && ((Array)tableViews).GetValue(i) is string; i++)
				{
					string tableViewName = (string)((Array)tableViews).GetValue(i);
					if (owner.TableViews.Contains(tableViewName))
						tmp.Add(owner.TableViews[tableViewName]);
				}
				TableView[] tvArray = new TableView[tmp.Count];
				tmp.CopyTo(tvArray, 0);
				tableViews = tvArray;
			}

			ListDictionary cachedTables = null;
			ArrayList nonCachedTableViews = null;

			// The monitor taken here is released either in the else branch below, when the data
			// set is not cached, or in the outer finally; isCached is cleared in the first case so
			// it is never released twice.
			bool isCached = m_DiagramSession.Cache != null;
			if (isCached)
				Monitor.Enter(m_DiagramSession.Cache);
			try
			{
				if (isCached)
				{
					// Data is served from the cache only when the cache already knows this data
					// set; otherwise the load goes entirely to the connections.
					if (m_DiagramSession.Cache.IsCached(m_DiagramSession.DataSet))
					{
						// Locks the cache state under the hash of the diagram name; UnlockState in
						// the outer finally releases it.
						m_DiagramSession.Cache.LoadStateAndLock(
							owner.Name.GetHashCode());

						// Serving from the cache requires each related table to have at least one
						// primary key field; the first table without one stops the load with an
						// exception naming it.
						foreach (Table t in m_Tables)
						{
							bool hasPrimaryKey = false;
							foreach (Field f in t.Fields)
								if (f.PrimaryKey)
								{
									hasPrimaryKey = true;
									break;
								}
							if (!hasPrimaryKey)
								throw new SchemaException(
									DataObjectsResources.CachedTablePrimaryKeyMessage, t.Name,
									t.GetType());
						}

						// Views whose data comes back from the cache are kept here with their
						// cached data; the later loops skip them and the merge after the lock is
						// released applies them.
						cachedTables = new ListDictionary();
						// One stamp is taken for the whole load and passed with each view's cache
						// request.
						int operationStamp = m_DiagramSession.Cache.GetUniqueStamp();
						foreach (TableView tv in (IEnumerable) tableViews)
						{
							// Only static views can be served from the cache.
							if (tv.DataAccessMode != DataAccessModeEnum.Static)
								throw new SchemaException(
									DataObjectsResources.CachedViewAccessModeMessage, tv.Name,
									tv.GetType());
							// Memory-resident views are not looked up in the cache; they go
							// through the normal path, which leaves them alone once they hold
							// rows.
							if (IsMemoryResident(tv))
								continue;
							CachedDataSet cachedData = m_DiagramSession.Cache.GetData(
								owner.Name, filterConditions, tv.Name, operationStamp);
							if (cachedData != null)
								cachedTables.Add(tv, cachedData);
						}
					}
					else
					{
						// Not cached: release the monitor now and treat the rest of the load as
						// uncached.
						isCached = false;
						Monitor.Exit(m_DiagramSession.Cache);
					}
				}

				// Maps each view rowset to the reader that will fill it; sortedConnections holds
				// each distinct connection once, in first-use order, so each is opened only once.
				ListDictionary connections = new ListDictionary();
				ArrayList sortedConnections = new ArrayList();
				foreach (TableView tv in (IEnumerable) tableViews)
				{
					// For a virtual fetch only the view it names is read.
					if (virtualFetchInfo != null && virtualFetchInfo.TableViewName !=
						tv.Name)
						continue;
					SimpleTable st = tv.Table as SimpleTable;
					// Simple views that were not served from the cache get a reader here.
					if (st != null && (cachedTables == null || !(cachedTables.Contains(tv))))
					{
						SimpleDiagramEntityRowset simpleED =
							m_DiagramSession.GetViewRowset(tv) as
							SimpleDiagramEntityRowset;
						// A memory-resident view must be read-only with read-only sources, and is
						// not read again once it holds rows.
						if (IsMemoryResident(tv))
						{
							VerifyMemoryResidentReadOnly(simpleED);
							if (simpleED.Rows.Count != 0)
								continue;
						}
						Connection con = null;
						if (st is DbTable)
							con = ((DbTable) st).Connection;
						if (con != null)
						{
							// An override connection replaces the table's own connection when it
							// has the same name; with no match the table's connection is kept.
							if (overrideConnections != null)
							{
								Connection c = overrideConnections[con.Name];
								if (c != null)
									con = c;
							}
							if (!sortedConnections.Contains(con))
								sortedConnections.Add(con);
						}
						// A view with no database connection still gets a reader, created with a
						// null connection.
						DataReaderBase rowsetAdapter = new ErrorColumnReader(
							m_DiagramSession, tv, simpleED, con,
							simpleED.SimpleEntityRef);
						connections.Add(simpleED, rowsetAdapter);
						// With a cache present, views read from the connections are recorded so
						// their fresh data can be stored after the read.
						if (m_DiagramSession.Cache != null)
						{
							if (nonCachedTableViews == null)
								nonCachedTableViews = new ArrayList();
							nonCachedTableViews.Add(tv.Name);
						}
					}
				}
				{
					// Collects the reference names of enabled last main entities of composite
					// views; it is stored with the cached data set.
					StringCollection masterStringCache = null;
					foreach (TableView tv in (IEnumerable) tableViews)
					{
						if (virtualFetchInfo != null && virtualFetchInfo.TableViewName !=
							tv.Name)
							continue;
						CompositeTable ct = tv.Table as CompositeTable;
						if (ct != null && (cachedTables == null || !(cachedTables.Contains(tv))))
						{
							ComplexDiagramEntityRowset complexED =
								m_DiagramSession.GetViewRowset(tv) as
								ComplexDiagramEntityRowset;
							if (IsMemoryResident(tv))
							{
								VerifyMemoryResidentReadOnly(complexED);
								if (complexED.Rows.Count != 0)
									continue;
							}
							ComplexDataReader adapter = new ComplexDataReader(
								m_DiagramSession, tv, complexED);
							// The node list built by CreateAssociations gives the composite's
							// tables in order, root first; each node is assigned to a reader
							// segment by its connection.
							TableNodeList nodes =
								m_DiagramSession.GetViewState(tv);
							Connection conn = null;
							SegmentReader segment = null;
							int segmentIndex = 0;
							int segmentCount = 0;
							// Example: nodes A(conX), B(conX, parent A), C(conY, parent B) give
							// segment 0 for A and B and segment 1 for C, which needs
							// AllowMultipleConnections and forbids a virtual fetch limit.
							for (int i = 0; i < nodes.NodeCount; i++)
							{
								TableNode node = nodes.GetNode(i);
								Connection conI = null;
								DbTable dbTable = node.Table.Table as DbTable;
								if (dbTable != null)
									conI = dbTable.Connection;
								if (conI != null)
								{
									// if the table has a connection that is overridden,
									// use the overriding connection of the same name
									if (overrideConnections != null)
									{
										Connection overRideCon =
											overrideConnections[conI.Name];
										if (overRideCon != null)
											conI = overRideCon;
									}
									if (!sortedConnections.Contains(conI))
										sortedConnections.Add(conI);
								}
								// A new segment starts at the first node, at any node without a
								// connection, and whenever the connection differs by reference
								// from the previous node's.
								if (segment == null || conI == null || conI != conn)
								{
									segmentIndex = segmentCount++;
									// Any second segment means more than one connection, which the
									// composite table must allow.
									if (segmentIndex > 0 &&
										!ct.AllowMultipleConnections)
										throw new SchemaException(
											DataObjectsResources.CompositeConnectionsMessage,
											ct.Name, typeof(CompositeTable));
									// A composite with a virtual fetch limit must read as one
									// segment through a real connection.
									if (segmentIndex > 0 || conI == null)
									{
										if (tv.VirtualFetchLimit != 0)
											throw new SchemaException(
												DataObjectsResources.VirtualCompositeSingleConnectionMessage,
												ct.Name, typeof(CompositeTable));
									}
									segment = new SegmentReader(adapter, segmentIndex, conI);
									adapter.AddSegment(segment);
									node.Index = segmentIndex;
									conn = conI;
								}
								else
								{
									// A node joining the current segment must have its parent in
									// the same segment, since a join is built within one
									// connection.
									node.Index = segmentIndex;
									if (node.Parent.Index != segmentIndex)
										throw new SchemaException(
											DataObjectsResources.MultiConnectionJoinMessage,
											node.Table.Name, typeof(TableView));
								}
								// Parent-relation nodes and timestamped nodes are added to the
								// segment through different calls.
								if (node.Entity is ParentRelationNode)
									segment.AddRelation(node.Table, node.Relation,
										node.Parent == null ? null : node.Parent.Table,
										(ParentRelationNode) node.Entity);
								else
									segment.AddMarkedRelation(node.Table, node.Relation,
										node.Parent == null ? null : node.Parent.Table,
										(TimestampedRelationNode) node.Entity);
							}
							connections.Add(complexED, adapter);
							// The composite's data is stored in the cache after the read, together
							// with the reference name of its last main entity when that entity is
							// enabled.
							if (m_DiagramSession.Cache != null)
							{
								ParentRelationNode cachedRow = complexED.ComplexEntity.LastMainEntity();
								if (cachedRow != null && cachedRow.Enabled)
								{
									if (masterStringCache == null)
										masterStringCache = new StringCollection();
									masterStringCache.Add(cachedRow.ReferenceName);
								}
								if (nonCachedTableViews == null)
									nonCachedTableViews = new ArrayList();
								nonCachedTableViews.Add(tv.Name);
							}
						}
					}

					IDataReader reader = null;
					// Before- and after-read routing happens only for a full load, not a virtual
					// fetch; the reader set here is handed to the after-read call in the finally
					// below.
					if (virtualFetchInfo == null)
						m_DiagramSession.SchemaDef.RouteBeforeRead(m_DiagramSession,
							m_DiagramSession.OwnerDiagram.Name, null, filterConditions,
							DataSetEventStatusEnum.Continue, null, "", ref reader);
					try
					{
						Exception initEx = null;
						ArrayList conArray = new ArrayList();
						// One flag per entry of sortedConnections marks a transaction begun here;
						// since connections are added to conArray in the same order,
						// conArray.Count is that connection's index.
						BitArray bitArray = new BitArray(sortedConnections.Count, false);
						try
						{
							try
							{
							// Opens each connection and begins a transaction only when asked to
							// and none is already open; on failure, transactions begun so far are
							// rolled back before the exception is rethrown.
							foreach (Connection c in sortedConnections)
							{
								c.Open();
								if (startTransaction && !c.HasOpenTransaction)
								{
									c.BeginTransaction();
									bitArray[conArray.Count] = true;
								}
								conArray.Add(c);
							}
							}
							catch (Exception e)
							{
								// roll back the transactions already started before the failure
								for (int i = 0; i < sortedConnections.Count; i++)
									if (bitArray[i])
										try
										{
											((Connection) sortedConnections[i]).
												RollbackTransaction();
										}
										catch
										{
											// Eat exception here
										}
								// Recording the first error lets the finally below keep a close
								// error from replacing it.
								initEx = e;
								throw;
							}
						    // Reads every rowset; if any read fails, transactions begun here are
						    // rolled back before rethrowing.
						    try
						    {
						        // order the rowsets by their fetch index
						        ArrayList drls = new ArrayList();
						        ArrayList nrls = new ArrayList();

						        // Insertion sort by FetchIndex; the strict comparison keeps equal
						        // indexes in enumeration order. Example: indexes 2, 1, 2 end up as
						        // 1, 2, 2 with the first 2 ahead of the second.
						        IDictionaryEnumerator drlsEnum = connections.GetEnumerator();
						        while (drlsEnum.MoveNext())
						        {
						            DictionaryEntry de = (DictionaryEntry) drlsEnum.Current;
						            InternalRowset key = (InternalRowset) de.Key;
						            bool added = false;
						            for (int i = 0; i < drls.Count; i++)
						            {
						                InternalRowset ir = (InternalRowset) drls[i];
						                if (ir.UserRowsetObj.FetchIndex >
						                    key.UserRowsetObj.FetchIndex)
						                {
						                    // insert immediately before 
						                    drls.Insert(i, key);
						                    nrls.Insert(i, de.Value);
						                    added = true;
						                    break;
						                }
						            }
						            if (!added)
						            {
						                drls.Add(key);
						                nrls.Add(de.Value);
						            }
						        }
        
						        // All rowsets of one load share a single request time.
						        DateTime requestTime = DateTime.Now;
						        for (int i = 0; i < nrls.Count; i++)
						        {
						            FillRowsetFromAdapter((InternalRowset) drls[i],
						                (DataReaderBase) nrls[i], filterConditions,
						                virtualFetchInfo, requestTime);
						        }
						    }
						    catch (Exception e )
						    {
						        // roll back the transactions that were started
						        for (int i = 0; i < sortedConnections.Count; i++)
						            if (bitArray[i])
						                try
						                {
						                    ((Connection) sortedConnections[i]).
						                        RollbackTransaction();
						                }
						                catch
						                {
						                    // Eat exception here
						                }
						        // Kept so the finally does not throw a close error over this one.
						        initEx = e;
						        throw;
						    }
						    try
						    {
						        // Commits only the transactions begun in this call; transactions
						        // that were already open are left to their owner.
						        for (int i = 0; i < sortedConnections.Count; i++)
						            if (bitArray[i])
						                ((Connection) sortedConnections[i]).
						                    CommitTransaction();
						    }
						    catch (Exception e)
						    {
						        initEx = e;
						        throw;
						    }
						}
						finally
						{
							// Closes each connection whose flag is not set; close errors are kept
							// and the first one is thrown only when nothing failed earlier.
							Exception finalEx = null;
							for (int i = 0; i < sortedConnections.Count; i++)
							{
								if (!bitArray[i])
									try
									{
										((Connection)sortedConnections[i]).Close();
									}
									catch (Exception e)
									{
										if (finalEx == null)
											finalEx = e;
									}
							}
							if ((initEx == null) && (finalEx != null))
								throw finalEx;
						}
					}
					finally
					{
						// Pairs with the before-read routing above and runs even when the read
						// fails.
						if (virtualFetchInfo == null)
							m_DiagramSession.SchemaDef.RouteAfterRead(m_DiagramSession,
								m_DiagramSession.OwnerDiagram.Name, null,
								filterConditions, DataSetEventStatusEnum.Continue, null, "",
								reader);
					}
					// After a full load, a non-custom filter on a non-cached, non-memory-resident
					// view that was not both sorted and filtered by the read is an error when the
					// view is composite, or a database table with a connection and table name but
					// no select command text.
					if (virtualFetchInfo == null)
						foreach (FilterCondition f in filterConditions)
							if (!f.IsCustom && f.TableView != null
								&& !IsMemoryResident(f.TableView))
								if (!f.isSorted || !f.isFiltered)
									if (cachedTables == null || !cachedTables.Contains(f.TableView))
									{
										DbTable dbTable = f.TableView.Table as DbTable;
										if (f.TableView.Table is CompositeTable ||
											(dbTable != null && dbTable.Connection != null &&
											dbTable.DbTableName.Length != 0 &&
											dbTable.SelectCommandText.Length == 0))
											throw new ArgumentException(
												DataObjectsResources.UnmatchedFilterMessage);
									}
					// Stores the whole data set, both exposed and internal parts, under the
					// diagram name, the filters and the names of the views just read, then saves
					// the cache state while still holding the lock.
					if (isCached && nonCachedTableViews != null)
					{
						CachedDataSet newCachedData =
							new CachedDataSet(
							new SerializableDataSet(m_DiagramSession.ExposedDataSet,
							m_DiagramSession.InternalDataSet),
							new CachedDataSetInfo(masterStringCache));
						m_DiagramSession.Cache.Add(owner.Name, filterConditions,
							(string[]) nonCachedTableViews.ToArray(typeof(string)),
							newCachedData);
						m_DiagramSession.Cache.SaveState();
					}
				}
			}
			finally
			{
				// Releases the state lock and the monitor taken at the start; skipped when the
				// uncached branch already released the monitor.
				if (isCached)
				{
					m_DiagramSession.Cache.UnlockState();
					Monitor.Exit(m_DiagramSession.Cache);
				}
			}
			// Outside the lock, cached view data is merged into the rowsets and any pending
			// changes for the data set are reapplied; the synchronizer is created only when one of
			// them has work.
			if (isCached)
			{
				DataSetChanges dataSetChanges =
					m_DiagramSession.ChangesCache.GetChanges(m_DiagramSession.DataSet);
				ChangeSynchronizer synchronizer = null;
				if (cachedTables != null || dataSetChanges != null)
					synchronizer = new ChangeSynchronizer(m_DiagramSession);
				if (cachedTables != null)
					synchronizer.MergeDiagramChanges(cachedTables, dataSetChanges);
				if (dataSetChanges != null)
					synchronizer.ApplyChanges(dataSetChanges);
			}
		}

		#endregion //Internal methods

		#region Private methods

		/// <summary>
		/// Non-simple tables get no rowset. For a simple table the rowset is registered on the
		/// session, filled with the fields a query builder lists for the table's node, keyed on its
		/// primary key fields, then activated on ExposedDataSet.
		/// </summary>
		private void CreateTableRowset(Table t)
		{
			SimpleTable simpleTable = t as SimpleTable;
			if (simpleTable == null)
				return;
			SimpleEntityRowset simpleEntityRowset = new SimpleEntityRowset(
				simpleTable.Name,
				simpleTable);
			m_DiagramSession.AddTableMapping(simpleTable, simpleEntityRowset);
			SimpleTableReader simpleRowsetAdapter = new SimpleTableReader(
				m_DiagramSession, null, simpleTable, simpleEntityRowset,
				null);
			// The query builder is used only to list the table's fields through its first node.
			QueryBuilderBase sra = new QueryBuilderBase(
				simpleRowsetAdapter, null, null, null, 0, 0);
			sra.AddTableNode(simpleTable);
			ArrayList primaryKeys = new ArrayList();
			foreach (ReaderField fe in ((ReaderNode)(sra.Nodes[0])).Fields)
			{
				StorageField en = (StorageField) simpleEntityRowset.AddField(fe.Field);
				m_DiagramSession.AddTableFieldMapping((SimpleTable)(fe.Field.Table), fe.Field,
					en);
				if (fe.Field.PrimaryKey)
					primaryKeys.Add(en);
			}
			// A table without primary key fields gets no key on its rowset.
			if (primaryKeys.Count != 0)
				simpleEntityRowset.SetPrimaryKey((StorageField[])primaryKeys.ToArray(typeof(StorageField)));
			simpleEntityRowset.Activate(
				m_DiagramSession.RowsetSession,
				m_DiagramSession.ExposedDataSet);
		}

		/// <summary>
		/// Builds an order-independent key for a set of columns: qualified names are sorted and
		/// joined without a separator. Example: Orders.ID and Orders.CustomerID give
		/// "Orders.CustomerIDOrders.ID".
		/// </summary>
		private string ToString(DataColumn [] dcs)
		{
			ArrayList fq = new ArrayList();
			for (int i = 0; i < dcs.Length; i++)
			{
				DataColumn dc = dcs[i];
				fq.Add(dc.Table.TableName + "." + dc.ColumnName);
			}
			fq.Sort();
			string str = "";
			for (int i = 0; i < fq.Count; i++)
				str += fq[i];
			return str;
		}

		/// <summary>
		/// Turns a simple relation into a storage relation between the two table rowsets, reusing
		/// an existing relation on the same column sets or creating one, then registers it on the
		/// session and on both rowsets.
		/// </summary>
		private void CreateRelation(SimpleRelation r, bool enforceConstraints)
		{
			if (!(r.Parent is SimpleTable) || !(r.Child is SimpleTable))
				throw new SchemaException(DataObjectsResources.InvalidRelationParentChildMessage + r.Name,
					r.Name, typeof(SimpleRelation));
			SimpleEntityRowset parent = m_DiagramSession.GetRowset((SimpleTable)(r.Parent))
				as SimpleEntityRowset;

			SimpleEntityRowset child = m_DiagramSession.GetRowset((SimpleTable)(r.Child))
				as SimpleEntityRowset;

			// A relation with no join conditions is skipped in express schemas and is an error
			// otherwise.
			if (r.Joins.Count == 0)
			{
				if (r.Schema.IsExpress)
					return;
				throw new SchemaException(DataObjectsResources.NoJoinConditionMessage + r.Name,
					r.Name, typeof(SimpleRelation));
			}

			DataColumn [] parentDcs = new DataColumn[r.Joins.Count];
			DataColumn [] childDcs = new DataColumn[r.Joins.Count];
			for (int i = 0; i < r.Joins.Count; i++)
			{
				JoinCondition j = r.Joins[i];
				StorageField parentEn = m_DiagramSession.GetTableField((SimpleTable)(j.ParentField.Table),
					j.ParentField) as StorageField;
				StorageField childEn = m_DiagramSession.GetTableField((SimpleTable)(j.ChildField.Table),
					j.ChildField) as StorageField;
				parentDcs[i] = parent.Storage.Columns[parentEn.StorageOrdinal];
				childDcs[i] = child.Storage.Columns[childEn.StorageOrdinal];
			}
			// For many-to-one the column arrays are swapped, so parentDcs always hold the "one"
			// side.
			if (r.Cardinality == RelationCardinalityEnum.ManyToOne)
			{
				System.Data.DataColumn [] temp = childDcs;
				childDcs = parentDcs;
				parentDcs = temp;
			}
			StorageRelation dr = null;
			bool reverse = false;
			// The sorted-name keys let an existing relation match regardless of the order in which
			// join columns are listed.
			string key = ToString(parentDcs);
			string key2 = ToString(childDcs);
			// A match with the same sides is reused; a match with the sides swapped means the two
			// relations disagree on cardinality and is rejected below.
			foreach (StorageRelation tdr in m_DiagramSession.ExposedDataSet.Relations)
			{
				string key1 = ToString(tdr.ParentColumns);
				string key3 = ToString(tdr.ChildColumns);
				if (key == key1 && key2 == key3)
				{
					dr = tdr;
					break;
				}
				if (key == key3 && key2 == key1)
				{
					reverse = true;
					dr = tdr;
					break;
				}
			}
			if (dr != null)
			{
				SimpleRelation tr = dr.RelationSource;
				if (reverse)
					throw new SchemaException(
						DataObjectsResources.ConflictingCardinalityMessage + r.Name + ", " + tr.Name, "",
						typeof(SimpleRelation));
				// An overridable relation takes the existing relation's rules; any other relation
				// must agree with it on constraints and every cascade rule, or loading stops.
				if (r.Overridable)
				{
					// The relevant settings of the newer, overriding relation r, should
					// be updated to reflect those of the existing relation tr
					r.EnforceConstraints = tr.EnforceConstraints;
					r.DeleteCascadeRule = tr.DeleteCascadeRule;
					r.UpdateCascadeRule = tr.UpdateCascadeRule;
					r.UpdateCascadeServer = tr.UpdateCascadeServer;
				}
				else if (r.EnforceConstraints != tr.EnforceConstraints)
					throw new SchemaException(
						DataObjectsResources.ConflictingEnforceConstraintsMessage + r.Name + ", " + tr.Name,
						"", typeof(SimpleRelation));
				else if (r.DeleteCascadeRule != tr.DeleteCascadeRule)
					throw new SchemaException(
						DataObjectsResources.ConflictingDeleteCascadeMessage + r.Name + ", " + tr.Name,
						"", typeof(SimpleRelation));
				else if (r.UpdateCascadeRule != tr.UpdateCascadeRule)
					throw new SchemaException(
						DataObjectsResources.ConflictingUpdateCascadeMessage + r.Name + ", " + tr.Name,
						"", typeof(SimpleRelation));
				else if (r.UpdateCascadeServer != tr.UpdateCascadeServer)
					throw new SchemaException(
						DataObjectsResources.ConflictingUpdateCascadeServerMessage + r.Name + ", " + tr.Name,
						"", typeof(SimpleRelation));
			}
			else
			{
				// Otherwise we must create a new data relation in the ExposedDataSet.
				reverse = false;
				// With enforcement off the constraint is still created but its rules are set to
				// None; with enforcement on, a relation that does not enforce constraints gets
				// none. Example: enforceConstraints false gives eConstraints true and None rules.
				bool eConstraints = (r.EnforceConstraints || !enforceConstraints);
				dr = new StorageRelation(r, r.Name, parentDcs, childDcs, eConstraints);
				m_DiagramSession.ExposedDataSet.Relations.Add(dr);

				// The relation's cascade rules are mapped onto the child key constraint only when
				// constraints are enforced.
				if (eConstraints == true)
				{
					ForeignKeyConstraint fkc = dr.ChildKeyConstraint;
					if (!enforceConstraints)
					{
						fkc.UpdateRule = Rule.None;
						fkc.DeleteRule = Rule.None;
					}
					else
					{
						switch (r.UpdateCascadeRule)
						{
							case ReferentialIntegrityRuleEnum.Cascade:
								fkc.UpdateRule = Rule.Cascade;
								break;
							case ReferentialIntegrityRuleEnum.None:
								fkc.UpdateRule = Rule.None;
								break;
							case ReferentialIntegrityRuleEnum.SetDefault:
								fkc.UpdateRule = Rule.SetDefault;
								break;
							case ReferentialIntegrityRuleEnum.SetNull:
								fkc.UpdateRule = Rule.SetNull;
								break;
						}
						switch (r.DeleteCascadeRule)
						{
							case ReferentialIntegrityRuleEnum.Cascade:
								fkc.DeleteRule = Rule.Cascade;
								break;
							case ReferentialIntegrityRuleEnum.None:
								fkc.DeleteRule = Rule.None;
								break;
							case ReferentialIntegrityRuleEnum.SetDefault:
								fkc.DeleteRule = Rule.SetDefault;
								break;
							case ReferentialIntegrityRuleEnum.SetNull:
								fkc.DeleteRule = Rule.SetNull;
								break;
						}
					}
				}
			}

			// topLeft is true when the relation was given many-to-one, matching the column swap
			// above.
			bool topLeft = (r.Cardinality == RelationCardinalityEnum.ManyToOne);
			if (reverse)
				topLeft = !topLeft;

			m_DiagramSession.AddRelationMapping(r, dr, topLeft);
			SimpleRelation2 sroOut = new
				SimpleRelation2(parent, child,
				r.Name, dr, topLeft);
			parent.AddRelation(sroOut);
			child.AddRelation(sroOut);
			sroOut.Initialize();
		}

		/// <summary>
		/// A view of a simple table gets a rowset over the table's base rowset; fields backed by a
		/// table field wrap its storage field, other fields are stored in the view rowset itself.
		/// Non-simple views are handled by CreateAssociations.
		/// </summary>
		private void CreateDiagramEntityRowset(TableView tableView)
		{
			SimpleTable simpleTable = tableView.Table as SimpleTable;
			if (simpleTable == null)
				return;
			SimpleEntityRowset baseSimpleEntityRowset =
				m_DiagramSession.GetRowset(simpleTable)
				as SimpleEntityRowset;
			SimpleDiagramEntityRowset simpleDiagramEntityRowset =
				new SimpleDiagramEntityRowset(
				baseSimpleEntityRowset, tableView.Name, tableView);
			m_DiagramSession.AddTableViewMapping(tableView, simpleDiagramEntityRowset);
			TableViewField tableViewField;
			for (IEnumerator tableFields = tableView.Fields.GetEnumerator();
				tableFields.MoveNext(); )
			{
				tableViewField = (TableViewField) tableFields.Current;
				FieldBase field;
				if (tableViewField.TableField != null)
				{
					StorageField baseField = m_DiagramSession.GetTableField(
						simpleTable, tableViewField.TableField)
						as StorageField;
					field = simpleDiagramEntityRowset.AddField(tableViewField, baseField);
				}
				else
					field = simpleDiagramEntityRowset.AddStoredField(tableViewField);

				m_DiagramSession.AddViewFieldMapping(tableView, tableViewField, field);
			}
			// View rowsets are activated on InternalDataSet, unlike table rowsets.
			simpleDiagramEntityRowset.Activate(
				m_DiagramSession.RowsetSession,
				m_DiagramSession.InternalDataSet);
		}

		/// <summary>
		/// Links two view rowsets: either an event-driven relation with no base data relation, or
		/// one that follows the storage relation behind the view relation, with the row-number
		/// ordinals of the entities it joins.
		/// </summary>
		private void CreateDiagramRelation(ViewRelation viewRelation)
		{
			TableView parentTV = viewRelation.Parent;
			TableView childTV = viewRelation.Child;
			InternalRowset parentList = m_DiagramSession.GetViewRowset(parentTV);
			InternalRowset childList = m_DiagramSession.GetViewRowset(childTV);
			// Event-driven relations carry no data relation and use -1 for both ordinals.
			if (viewRelation.GetRowsEvent)
			{
				OrdinalRelation relation = new
					OrdinalRelation(
					parentList, childList, viewRelation.Name,
					null, -1, -1, false, true, viewRelation.OneWay);
				parentList.AddRelation(relation);
				childList.AddRelation(relation);
				relation.Initialize();
			}
			else
			{
				Relation r = viewRelation.Relation;
				if (r == null)
					throw new SchemaException(
						DataObjectsResources.InvalidViewRelationMessage + viewRelation.Name,
						viewRelation.Name, typeof(ViewRelation));
				if (viewRelation.Parent == null || viewRelation.Child == null)
					throw new SchemaException(
						DataObjectsResources.InvalidRelationParentChildMessage + viewRelation.Name,
						viewRelation.Name, typeof(ViewRelation));
				SimpleRelation sr = r as SimpleRelation;
				CompositeRelation cr = r as CompositeRelation;
				// For a composite relation the underlying simple relation supplies the data
				// relation and its orientation.
				Relation baseRelation = cr == null
					? r
					: cr.SimpleRelation;
				bool parentAtTop;
				DataRelation baseDataRelation = m_DiagramSession.GetDataRelation(
					baseRelation, out parentAtTop);
				Table parentBase = parentTV.Table;
				Table childBase = childTV.Table;
				bool ReverseBaseDataRelation = false;
				// Orientation flips for a simple relation whose parent is the child view's table.
				// For a composite relation it flips when either end differs on a non-composite
				// side (the && pairs bind before ||), or, with both ends composite, when the child
				// table view's table is the base parent.
				if (cr == null)
					ReverseBaseDataRelation = (baseRelation.Parent == childBase);
				else if (baseRelation.Parent != parentBase &&
					!(parentBase is CompositeTable) ||
					baseRelation.Child != childBase &&
					!(childBase is CompositeTable))
					ReverseBaseDataRelation = true;
				else if (childBase is CompositeTable && parentBase is CompositeTable &&
					cr.ChildTableView != null)
					ReverseBaseDataRelation = (cr.ChildTableView.Table ==
						baseRelation.Parent);
				if (ReverseBaseDataRelation)
					parentAtTop = !parentAtTop;
				// Ordinals stay -1 when the relation is neither simple nor composite.
				int pBaseei = -1;
				int cBaseei = -1;
				if (sr != null)
				{
					if (!(parentList is SimpleDiagramEntityRowset) ||
						!(childList is SimpleDiagramEntityRowset))
						throw new SchemaException(
							DataObjectsResources.InvalidRelationParentChildMessage + viewRelation.Name,
							viewRelation.Name, typeof(ViewRelation));
					pBaseei = ((SimpleDiagramEntityRowset)(parentList)).SimpleEntityRef.RowNoOrdinal;
					cBaseei = ((SimpleDiagramEntityRowset)(childList)).SimpleEntityRef.RowNoOrdinal;
				}
				else if (cr != null)
				{
					// With the orientation flipped, the composite's child and parent views swap
					// roles; a named view is found in the composite's node list, otherwise the
					// simple rowset's row ordinal is used.
					TableView ptv = ReverseBaseDataRelation
						? cr.ChildTableView
						: cr.ParentTableView;
					TableView ctv = ReverseBaseDataRelation
						? cr.ParentTableView
						: cr.ChildTableView;
					if (ptv != null)
					{
						TableNodeList parentNodes = m_DiagramSession.GetViewState(
							parentTV);
						TableNode parentNode = parentNodes.FindNode(ptv);
						pBaseei = parentNode.Entity.RowNoOrdinal;
					}
					else
						pBaseei = ((SimpleDiagramEntityRowset)(parentList)).SimpleEntityRef.RowNoOrdinal;
					if (ctv != null)
					{
						TableNodeList childNodes = m_DiagramSession.GetViewState(
							childTV);
						TableNode childNode = childNodes.FindNode(ctv);
						cBaseei = childNode.Entity.RowNoOrdinal;
					}
					else
						cBaseei = ((SimpleDiagramEntityRowset)(childList)).SimpleEntityRef.RowNoOrdinal;
				}
				// Registered on both rowsets before Initialize.
				OrdinalRelation relation = new OrdinalRelation(
					parentList, childList, viewRelation.Name,
					baseDataRelation, pBaseei, cBaseei,
					parentAtTop, false, false);
				parentList.AddRelation(relation);
				childList.AddRelation(relation);
				relation.Initialize();

				// When either end is composite, a second relation links the underlying composite
				// entities, or the plain table rowset on a simple end, using -1 as the ordinal for
				// a simple end.
				if (cr != null && !viewRelation.GetRowsEvent)
				{
					ComplexDiagramEntityRowset complexParentEntityRowset =
						parentList as ComplexDiagramEntityRowset;
					ComplexDiagramEntityRowset complexChildEntityRowset =
						childList as ComplexDiagramEntityRowset;
					InternalRowset baseComplexParentEntityRowset = (complexParentEntityRowset !=
						null)
						? complexParentEntityRowset.ComplexEntity
						: m_DiagramSession.GetRowset(parentBase);
					InternalRowset baseComplexChildEntityRowset = (complexChildEntityRowset !=
						null)
						? complexChildEntityRowset.ComplexEntity
						: m_DiagramSession.GetRowset(childBase);

					if (complexParentEntityRowset != null ||
						complexChildEntityRowset != null)
					{
						OrdinalRelation complexRelation = new
							OrdinalRelation(
							baseComplexParentEntityRowset,
							baseComplexChildEntityRowset, cr.Name, baseDataRelation,
							(complexParentEntityRowset != null)
							? pBaseei
							: -1,
							(complexChildEntityRowset != null)
							? cBaseei
							: -1,
							parentAtTop, false, false);
						baseComplexParentEntityRowset.AddRelation(complexRelation);
						baseComplexChildEntityRowset.AddRelation(complexRelation);
						complexRelation.Initialize();
					}
				}
			}
		}

		/// <summary>
		/// For a composite view, builds the composite rowset and a node tree of the composite's own
		/// diagram: a single root, every other view reached from its one parent, each node tied to
		/// an entity and relation, then maps composite and view fields and activates the rowset.
		/// </summary>
		private void CreateAssociations(TableView tableView)
		{
			CompositeTable ct = tableView.Table as CompositeTable;
			if (ct == null)
				return;
			ComplexDiagramEntityRowset complexDiagramEntityRowset = new
				ComplexDiagramEntityRowset(
				tableView.Name, tableView);
			m_DiagramSession.AddTableViewMapping(tableView, complexDiagramEntityRowset);
			// The node list is stored as the view state; loading and view relations read it back
			// later.
			TableNodeList cti = new TableNodeList(tableView);
			m_DiagramSession.SetViewState(tableView, cti);
			Diagram ctDef = ct.CompositeTableDef;
			// An empty composite diagram is rejected.
			if (ctDef.TableViews.Count == 0)
				throw new SchemaException(
					DataObjectsResources.NoTableViewsInCompositeMessage + ct.Name,
					ct.Name, typeof(CompositeTable));
			// The walk follows first parents upward. Returning to any visited view means a cycle,
			// which leaves the root with parents and triggers the exception.
			TableView root = ctDef.TableViews[0];
			// Example: with views A and B, where A's only parent is B and B's only parent is A,
			// the walk returns to A, leaves root with parents and fails.
			ArrayList visitedViews = new ArrayList();
			while (root.Parents.Count != 0)
			{
				visitedViews.Add(root);
				root = root.Parents[0].Parent;
				if (visitedViews.Contains(root)) break;
			}
			if (root.Parents.Count != 0)
				throw new SchemaException(
					DataObjectsResources.CompositeDiagramLoopsMessage + ct.Name,
					ct.Name, typeof(CompositeTable));
			// Each view may have at most one parent, so the nodes form a tree.
			foreach (TableView tv in ctDef.TableViews)
				if (tv.Parents.Count > 1)
					throw new SchemaException(
						DataObjectsResources.MultipleParentsMessage + ct.Name,
						ct.Name, typeof(CompositeTable));
			// Counter appended to the entity reference names: the root uses 0, each added node the
			// next number.
			int nextAI = 0;
			{
				TableNode rootE = cti.AddNode();
				rootE.Table = root;
				rootE.Parent = null;
				SimpleEntityRowset baseEntityRowset =
					m_DiagramSession.GetRowset(
					(SimpleTable)(root.Table)) as SimpleEntityRowset;
				string rootName = DataObjectsResources.ComplexRefName + nextAI.ToString(
					CultureInfo.InvariantCulture) + tableView.Name;
				rootE.Entity = complexDiagramEntityRowset.ComplexEntity.AddMainEntity(
					baseEntityRowset, null, root, null, rootName);
				rootE.Relation = null;
				// Pass 0 repeats sweeps that add views whose parent relation is many-to-one as
				// linked entities until none is added; pass 1 makes one sweep adding the other
				// views as main entities. If pass 1 added anything, both passes run again.
				for (bool loopDone = true; loopDone; )
				{
					for (int passes = 0; passes <= 1; passes++)
					{
						loopDone = true;
						while (loopDone)
						{
							loopDone = false;
							foreach (TableView tv in ctDef.TableViews)
							{
								TableNode entity = cti.FindNode(tv);
								if (entity == null)
								{
									if (tv.Parents.Count != 1)
										throw new SchemaException(
											DataObjectsResources.NonFirstTableViewParentMessage + ct.Name,
											ct.Name, typeof(CompositeTable));
									ViewRelation pvr = tv.Parents[0];
									if (pvr == null || pvr.Relation == null ||
										!(pvr.Relation is SimpleRelation))
										throw new SchemaException(
											DataObjectsResources.InvalidCompositeViewRelationMessage +
											tv.Name, tv.Name,
											typeof(TableView));
									// Example: root A, B joined to A many-to-one, C joined to B
									// otherwise: pass 0 adds B, pass 1 adds C, the next round adds
									// nothing and the loop ends.
									if ((passes == 0) ==
										(pvr.Cardinality == RelationCardinalityEnum.ManyToOne))
									{
										TableView ptv = pvr.Parent;
										TableNode pe = cti.FindNode(ptv);
										if (pe != null)
										{
											TableNode childE = cti.AddNode();
											childE.Table = tv;
											childE.Parent = pe;
											childE.Relation = pvr;
											SimpleEntityRowset childBaseEntityRowset =
												m_DiagramSession.GetRowset(
												(SimpleTable)(tv.Table)) as SimpleEntityRowset;
											bool parentAtTop;
											DataRelation parentChildER =
												m_DiagramSession.GetDataRelation(
												pvr.Relation, out parentAtTop);
											// A node is added only once its parent node exists; a
											// view whose parent follows it in the list is picked
											// up by a later sweep.
											string s = DataObjectsResources.ComplexRefName + (++nextAI).
												ToString(CultureInfo.InvariantCulture)
												+ tableView.Name;
											// The pass decides whether the child entity is linked
											// or main.
											if (passes == 0)
												childE.Entity =
													complexDiagramEntityRowset.ComplexEntity.
													AddLinkedEntity(childBaseEntityRowset,
													pe.Entity, tv, parentChildER, s);
											else
												childE.Entity =
													complexDiagramEntityRowset.ComplexEntity.
													AddMainEntity(childBaseEntityRowset,
													pe.Entity, tv, parentChildER, s);
											loopDone = true;
										}
									}
								}
							}
							// Pass 1 does a single sweep; its result decides whether the outer
							// loop runs again.
							if (passes == 1)
								break;
						}
					}
				}

				// check for any composite views with unresolved relationships
				foreach (TableView tv in ctDef.TableViews)
					if (cti.FindNode(tv) == null)
						throw new SchemaException(
							DataObjectsResources.CompositeDiagramUnrelatedMessage + ct.Name,
							ct.Name, typeof(CompositeTable));

				// Every field of the composite table must be a composite field; one backed by a
				// view field maps to the base table field and the entity of that view's node, the
				// others are stored fields.
				foreach (TableField baseTableField in ct.Fields)
				{
					CompositeTableField compositeTableField = baseTableField as
						CompositeTableField;
					if (compositeTableField == null)
						throw new SchemaException(
							DataObjectsResources.CompositeFieldTypeMessage, ct.Name + "." +
							baseTableField.Name, typeof(TableField));
					// The node lookup can yield null, in which case no entity is passed.
					if (compositeTableField.TableViewField != null)
					{
						FieldBase baseEn = m_DiagramSession.GetTableField((SimpleTable)
							(compositeTableField.TableViewField.TableField.Table),
							compositeTableField.TableViewField.TableField);
						TableNode cte = cti.FindNode(
							compositeTableField.TableViewField.TableView);
						complexDiagramEntityRowset.ComplexEntity.AddField(
							compositeTableField, baseEn,
							(cte == null)
							? null
							: cte.Entity);
					}
					else
						complexDiagramEntityRowset.ComplexEntity.AddStoredField(
							compositeTableField);
				}

				// View fields backed by a table field bind to the composite entity field carrying
				// the same table field; if none matches, the view field is added with a null base
				// field.
				foreach (TableViewField tableViewField in tableView.Fields)
				{
					FieldBase field;
					if (tableViewField.TableField != null)
					{
						// find the field on the underlying row created by TableField
						FieldBase baseEn = null;
						foreach (FieldBase en in complexDiagramEntityRowset.ComplexEntity.Fields)
							if (en.EntityField == tableViewField.TableField)
							{
								baseEn = en;
								break;
							}
						field = complexDiagramEntityRowset.AddField(tableViewField, baseEn);
					}
					else
						field = complexDiagramEntityRowset.AddStoredField(tableViewField);
					m_DiagramSession.AddViewFieldMapping(tableView, tableViewField, field);
				}
				// Activated on InternalDataSet like the simple view rowsets.
				complexDiagramEntityRowset.Activate(
					m_DiagramSession.RowsetSession,
					m_DiagramSession.InternalDataSet);
			}
		}

		/// <summary>
		/// Reads one rowset through its reader; the fetch may replace the virtual fetch info
		/// through the ref argument.
		/// </summary>
		private void FillRowsetFromAdapter(InternalRowset ir, DataReaderBase adapter,
			FilterConditions filterConditions,
			VirtualFetchInfo virtualFetchInfo,
			DateTime requestTime)
		{
			VirtualFetchInfo vfi = virtualFetchInfo;
			// Decided before the fetch: only a full load into a rowset with a virtual cache
			// applies the filters and sort afterwards.
			bool cacheResult = (ir.VirtualCache != null && virtualFetchInfo == null);
			adapter.FetchSegments(filterConditions, ref vfi, requestTime);
			if (cacheResult)
				ir.VirtualCache.ApplyFilter(filterConditions, vfi, vfi.Sort);
		}

		/// <summary>
		/// Without a data set no view counts as memory-resident.
		/// </summary>
		private bool IsMemoryResident(TableView tableView)
		{
			if (m_DiagramSession.DataSet == null)
				return false;
			return m_DiagramSession.DataSet.IsMemoryResident(tableView);
		}

		/// <summary>
		/// A memory-resident view must be read-only, as must each source rowset it refers to,
		/// directly or not; a failure reports the view's own entity even when a source is the
		/// cause.
		/// </summary>
		private void VerifyMemoryResidentReadOnly(InternalRowset rowset)
		{
			if (!rowset.ReadOnly)
				throw new SchemaException(
					DataObjectsResources.MemoryResidentViewMessage,
					rowset.SchemaEntity.Name, rowset.SchemaEntity.GetType());
			ArrayList rowsets = new ArrayList();
			rowset.GetIndirectReferences(rowsets, /*sourcesOnly:*/ true);
			foreach (RowsetReference f in rowsets)
			{
				InternalRowset ir = f.ReferencedRowset;
				if (!ir.ReadOnly)
					throw new SchemaException(
						DataObjectsResources.MemoryResidentViewMessage,
						rowset.SchemaEntity.Name, rowset.SchemaEntity.GetType());
			}
		}

		#endregion //Private methods

	}
}
