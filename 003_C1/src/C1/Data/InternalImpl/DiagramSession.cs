/*
 * Holds one diagram's in-memory data in two DataSets, exposed and internal, and maps the diagram's
 * tables, table views and relations to the rowsets and DataRelations that hold them. FillData
 * builds the structure through DiagramRowsetLoader and loads rows, either locally with connections
 * open or through FillRemote and LoadRemoteData. UpdateData collects pending rows with
 * GetChangeSet and tags them with MarkChangedRows. It then runs the update remotely, or on a fresh
 * session filled by MergeChangeSet, and writes the results back with ApplyUpdateResults. Bulk
 * steps bracket their work with rowsetSession Lock/Unlock and turn constraint enforcement off,
 * restoring it afterwards. The mapping lists are filled by the Add*Mapping methods while the
 * structure is built and are searched linearly by every lookup.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using C1.Data.SchemaObjects;
using System.Globalization;

namespace C1.Data.InternalImpl
{
	using App.Data;

	// This class ties various pieces of a diagram's data together. Datasets, schema def, diagram.
	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DiagramSession
	{
		/// <summary>
		/// Owning data set. Close sets it to null, and the properties at the end treat null as "no
		/// server address", "not running at server" and "no cache".
		/// </summary>
		private C1DataSet ownerDataSet;
		private C1SchemaDef schemaDefinition;
		private Diagram ownerDiagram;
		/// <summary>
		/// TableMapping entries in registration order. IndexOfTable returns a position in this
		/// list, and GetTableRowsetAt takes that position.
		/// </summary>
		private ArrayList tableMaps = new ArrayList();
		/// <summary>
		/// RelationMapping entries; AddRelationMapping skips a relation that is already registered,
		/// so each relation appears at most once.
		/// </summary>
		private ArrayList relationMaps = new ArrayList();
		/// <summary>
		/// TableViewMapping entries in registration order. IndexOfTableView and
		/// GetTableViewRowsetAt use positions in this list.
		/// </summary>
		private ArrayList tableViewMaps = new ArrayList();
		/// <summary>
		/// Both DataSets are handed to the RowsetSession in the constructor. SetDataSets replaces
		/// them and informs the session; the ExposedDataSet and InternalDataSet setters replace
		/// only the field.
		/// </summary>
		private DataSet exposedData = new DataSet();
		private DataSet internalData = new DataSet();
		private RowsetSession rowsetSession;
		/// <summary>
		/// Set by FillData, FillRemote and MergeChangeSet. Close resets dataFilled but leaves
		/// structureCreated as it is.
		/// </summary>
		private bool structureCreated;
		private bool dataFilled;

		/// <summary>
		/// The rowset session is created over the two empty DataSets before any settings are
		/// copied. With a null data set they keep the DataSet defaults for locale, case sensitivity
		/// and constraint enforcement.
		/// </summary>
		internal DiagramSession( C1DataSet dataSet, C1SchemaDef schemaDef, Diagram diagram )
		{
			ownerDataSet = dataSet;
			schemaDefinition = schemaDef;
			ownerDiagram = diagram;
			rowsetSession = new RowsetSession( ownerDataSet, exposedData, internalData );

			if ( ownerDataSet != null )
			{
				rowsetSession.EnforceConstraints = ownerDataSet.EnforceConstraints;
				exposedData.Locale = ownerDataSet.Locale;
				internalData.Locale = ownerDataSet.Locale;
				internalData.CaseSensitive = dataSet.CaseSensitive;
				exposedData.CaseSensitive = dataSet.CaseSensitive;
			}
		}
		/// <summary>
		/// Name of the Int32 column that MarkChangedRows adds to change-set tables. It holds the
		/// row position in the matching exposed table, or -1 when no row matched.
		/// </summary>
		internal const string MarkColumnName = "_C1Data_MarkColumn";

		/// <summary>
		/// Resolves the filter conditions and optionally rebuilds the structure. Without create, it
		/// clears existing rows for the named views, or for all views when none are named. When
		/// data is true it loads rows. A null conditions argument becomes an empty
		/// FilterConditions.
		/// </summary>
		internal void FillData( FilterConditions conditions, 
			bool create, bool data, VirtualFetchInfo virtualFetchInfo, string[] tableNames, ConnectionCollection connections, RemoteDataService remoteDataService )
		{
			if ( conditions == null )
				conditions = new FilterConditions();
			
			// Loading needs each condition bound to a TableView; custom conditions are left
			// unresolved.
			foreach ( FilterCondition condition in conditions )
				if ( condition.TableView == null && !condition.IsCustom )
					condition.ResolveTableView( ownerDiagram );

			if ( create )
				schemaDefinition.RefreshSchema();

			// The local path is taken when there is no owner data set or the owner reports no
			// server address; otherwise FillRemote does all the work.
			if ( HasNoServerAddress )
			{
				// Names are converted to the diagram's own view names, and names with no matching
				// view are dropped. A null argument yields every view not marked FillIgnore.
				string[] tableNamesEx = GetTableViewNames( tableNames );
				// Unwinding runs in reverse order of setup: constraints are restored, then
				// connections are closed, then the session is unlocked. The finally blocks
				// guarantee each step even when loading throws.
				rowsetSession.Lock();

				try
				{
					schemaDefinition.Schema.OpenConnections();
					
					try
					{
						// Both constraint states are saved and turned off, so rows can be added in
						// any order without unique or relation checks firing mid-load.
						bool prevWriteStateCSForEmbedded = exposedData.EnforceConstraints;
						bool prevWriteStateCSForCompound = internalData.EnforceConstraints;
						exposedData.EnforceConstraints = false;
						internalData.EnforceConstraints = false;

						try
						{
							DiagramRowsetLoader assembler = new DiagramRowsetLoader( this );

							if ( create )
							{
								assembler.BuildDiagram();

								if ( IsNotRunningAtServer )
									schemaDefinition.AssignRowsets( this );

								rowsetSession.PrepareAll( IsNotRunningAtServer );
							}
							else
							{
								// Without create, old rows are cleared first. tableNamesEx is
								// passed only when the caller named tables; null clears every
								// rowset except memory-resident ones, because fromClear is false.
								ClearRowsets( tableNames != null ? tableNamesEx : null, false );
							}

							// Both flags are set before rows are loaded. dataFilled records
							// whether this call asked for rows.
							structureCreated = true;
							dataFilled = data;

							if ( data )
							{
								// When the caller supplied neither a service nor virtual fetch
								// info, a non-empty DataLibrary on the owner switches loading to
								// the owner's remote data service.
								if ( remoteDataService == null && virtualFetchInfo == null && ownerDataSet != null && ownerDataSet.DataLibrary.Length > 0 )
									remoteDataService = ownerDataSet.RemoteDataService;

								if ( remoteDataService != null && virtualFetchInfo == null )
								{
									// The loader is exposed on the owner only for the duration of
									// the service's Fill and is cleared in the finally.
									ownerDataSet.ExecutionStateStore = assembler;

									try
									{
										remoteDataService.Fill( ownerDataSet, conditions, tableNamesEx, connections, false );
									}
									finally
									{
										ownerDataSet.ExecutionStateStore = null;
									}
								}
								else
								{
									// Otherwise the loader reads rows itself; this is also the
									// path whenever virtualFetchInfo is given.
									assembler.LoadTableViewRowsets( conditions, virtualFetchInfo, tableNamesEx, connections, false );
								}
							}
						}
						finally
						{
							try
							{
								// Re-enabling enforcement validates every loaded row. On failure,
								// the catch walks the tables with errors and pushes each row error
								// to its rowset through UpdateRowErrors. It then throws
								// C1DataException with the resource message followed by the table
								// names, e.g. "A, B".
								exposedData.EnforceConstraints = prevWriteStateCSForEmbedded;
							}
							catch ( Exception e )
							{
								string badRowsets = "";

								try
								{					
									badRowsets = "";

									// Every table in the exposed set is cast to DataTableStorage
									// here.
									foreach ( DataTableStorage table in exposedData.Tables )
									{
										if ( table.HasErrors )
										{
											InternalRowset internalRowset = table.Rowset;

											foreach ( DataItem item in internalRowset.Rows )
											{
												string itemError = item.StorageRow.RowError;

												if ( !ValueConverter.IsNullOrEmpty( itemError ) )
													internalRowset.UpdateRowErrors( item, false );
											}
 
											if ( badRowsets.Length != 0 )
												badRowsets += ", ";

											badRowsets += internalRowset.Name;
										}
									}
								}
								finally
								{			
									// Placed in finally, so the wrapping exception is thrown even
									// if collecting the bad rowset names throws part way.
									badRowsets = DataObjectsResources.EnableConstraintsFailedMessage + badRowsets;
									throw new C1DataException( badRowsets, e );
								}
							}

							internalData.EnforceConstraints = prevWriteStateCSForCompound;
						}
					}
					finally
					{
						// Connections are closed only after both constraint states have been
						// handled.
						schemaDefinition.Schema.CloseConnections();
					}
				}
				finally
				{
					rowsetSession.Unlock();
				}
			}
			else
			{
				FillRemote( conditions, create, data, virtualFetchInfo, tableNames, connections );
			}
		}

		/// <summary>
		/// For example, names {"Orders", "X"} with only an "Orders" view give {"Orders"}. An empty
		/// array gives an empty result, while null means every view without FillIgnore.
		/// </summary>
		internal string[] GetTableViewNames( string[] tableNames )
		{
			// Utility function - returns the table view names as they are defined in the diagram
			ArrayList res = new ArrayList();

			if ( tableNames == null )
			{
				foreach ( TableView tableView in ownerDiagram.TableViews )	
					if ( !tableView.FillIgnore )
						res.Add( tableView.Name );
			}
			else
			{
				foreach ( string tableName in tableNames )
				{
					int index = ownerDiagram.TableViews.IndexOf( tableName );

					if ( index != -1 )
						res.Add( ownerDiagram.TableViews[index].Name );
				}
			}
			string[] tableNames2 = new string[res.Count];
			res.CopyTo( tableNames2 );

			return tableNames2;
		}

		/// <summary>
		/// Clears all rowsets (memory-resident ones are kept, since fromClear is false),
		/// deactivates them and detaches the owner and schema definition. The diagram and the
		/// mapping lists stay, and IsCreated is not reset.
		/// </summary>
		internal void Close()
		{
			ClearRowsets( null, false );
			rowsetSession.DeactivateAll();
			ownerDataSet = null;
			schemaDefinition = null;
			dataFilled = false;
		}

		/// <summary>
		/// Unlike the clearing inside FillData and Close, this passes fromClear true, so a null
		/// argument clears memory-resident rowsets as well.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void Clear( string[] diagEntityNames )
		{
			ClearRowsets( diagEntityNames, true );
		}

		/// <summary>
		/// Constraint enforcement on the exposed set is off while rows are removed, so clearing a
		/// parent before its children cannot fail. Only the exposed set is touched here; the
		/// internal set's enforcement is left as it is.
		/// </summary>
		internal void ClearRowsets( string[] diagEntityNames, bool fromClear )
		{
			bool prevWriteStateCSForEmbedded = exposedData.EnforceConstraints;
			exposedData.EnforceConstraints = false;

			try
			{
				if ( diagEntityNames != null )
				{
					foreach ( string name in diagEntityNames )
					{
						int entityIndex = IndexOfTableView( name, true );

						if ( entityIndex != -1 )
						{
							InternalRowset internalRowset = GetTableViewRowsetAt( entityIndex );

							// With an owner data set, a memory-resident view is skipped entirely,
							// together with its referenced rowsets.
							if ( ownerDataSet == null || !ownerDataSet.IsMemoryResident( (TableView) internalRowset.SchemaEntity ) )
							{
								internalRowset.Clear();
								internalRowset.RowStatesHistory.ClearTracking();

								ArrayList referencedRowsets = internalRowset.RowsetReferences;
								ArrayList nonCascadedReferences = new ArrayList();

								// A referenced SimpleEntityRowset parent is kept when another
								// rowset that references it is not being cleared. The names are
								// compared without regard to case. Example: views A and B both
								// reference P. Clearing only A keeps P; clearing A and B clears P.
								foreach ( RowsetReference rowsetReference in referencedRowsets )
								{
									InternalRowset parent = rowsetReference.ReferencedRowset;

									if ( parent is SimpleEntityRowset )
									{
										ArrayList referencingRowsets = parent.ReferencingRowsets;

										for ( int k = 0; k < referencingRowsets.Count; k++ )
										{
											RowsetReference rowsetReference2 = (RowsetReference) referencingRowsets[k];

											if ( rowsetReference2.OwnerRowset.StorageRowset != internalRowset )
											{
												bool childIsClearing = false;

												for ( int x = 0; x < diagEntityNames.Length; x++ )
												{
													if ( string.Compare( rowsetReference2.OwnerRowset.StorageRowset.Name, diagEntityNames[x], true ) == 0 )
													{
														childIsClearing = true;
														break;
													}
												}
												if ( !childIsClearing )
												{
													nonCascadedReferences.Add( parent );
													break;
												}
											}
										}
									}
								}
								// Every referenced rowset not protected above is cleared,
								// including parents that are not SimpleEntityRowset, which are
								// never protected.
								for ( int position = 0; position < referencedRowsets.Count; position++ )
								{
									RowsetReference rowsetReference = (RowsetReference) referencedRowsets[position];

									if ( nonCascadedReferences.IndexOf( rowsetReference.ReferencedRowset ) == -1 )
									{
										rowsetReference.ReferencedRowset.Clear();
										rowsetReference.ReferencedRowset.RowStatesHistory.ClearTracking();
									}
								}
							}
						}
					}
				}
				else
				{
					// find in-memory resident tables and their indirect parents
					ArrayList inMemResidentIndirParents = null;

					// For a full clear from FillData or Close, each memory-resident view is kept
					// along with every rowset it reaches through GetIndirectReferences. Kept
					// rowsets get InvalidateLinkedRowNo called on them.
					if ( !fromClear )
					{
						ArrayList list = new ArrayList();

						foreach ( TableView tableView in ownerDiagram.TableViews )
						{
							InternalRowset internalRowset = GetViewRowset( tableView );
							
							if ( ownerDataSet != null && internalRowset != null && ownerDataSet.IsMemoryResident( tableView ) )
							{
								if ( inMemResidentIndirParents == null )
									inMemResidentIndirParents = new ArrayList();

								inMemResidentIndirParents.Add( internalRowset );
								internalRowset.InvalidateLinkedRowNo();

								list.Clear();
								internalRowset.GetIndirectReferences( list, true );

								foreach ( RowsetReference rowsetReference in list )
								{
									if ( !inMemResidentIndirParents.Contains( rowsetReference.ReferencedRowset ) )
										inMemResidentIndirParents.Add( rowsetReference.ReferencedRowset );
								}
							}
						}
					}
					
					foreach ( InternalRowset internalRowset2 in rowsetSession.Rowsets )
					{
						// A rowset survives when it, or its storage rowset, is in the kept list. A
						// null list means nothing was kept, so every rowset is cleared.
						if ( inMemResidentIndirParents == null || 
							!inMemResidentIndirParents.Contains( internalRowset2 ) && 
							!inMemResidentIndirParents.Contains( internalRowset2.StorageRowset ) )
						{
							internalRowset2.Clear();
							internalRowset2.RowStatesHistory.ClearTracking();
						}
					}
				}
			}
			finally
			{
				exposedData.EnforceConstraints = prevWriteStateCSForEmbedded;
			}
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public DataSetChanges GetChanges()
		{
			return new ChangeSynchronizer( this ).ExtractChanges();
		}

		/// <summary>
		/// Reached only when HasNoServerAddress is false, which implies an owner data set. The
		/// structure is built locally with PrepareAll(true); rows come from GetDataRemote. The
		/// conditions and connections are serialized, and case sensitivity is sent as "1" or "0".
		/// </summary>
		private void FillRemote( FilterConditions conditions, 
			bool create, bool data, VirtualFetchInfo virtualFetchInfo, string[] tableNames, ConnectionCollection connections )
		{
			if ( create )
			{
				DiagramRowsetLoader assembler = new DiagramRowsetLoader( this );
				assembler.BuildDiagram();
				schemaDefinition.AssignRowsets( this );
				rowsetSession.PrepareAll( true );

				structureCreated = true;
				dataFilled = data;
			}

			if ( !data )
				return;

			PropertyCollection options = new PropertyCollection();
			options.Add( "CaseSensitive", ownerDataSet.CaseSensitive ? "1" : "0" );

			SerializableDataSet serDataSet = ownerDataSet.RemoteDataService.GetDataRemote( ownerDataSet.SchemaTypeName, ownerDiagram.Name,
				new SerializableFilterConditions( conditions ).ToXml(), virtualFetchInfo, tableNames, new SerializableConnections( connections ).ToXmlString(), ownerDataSet.ExtendedProperties, options );

			// The server's Bof and Eof are copied back into the caller's virtualFetchInfo.
			if ( virtualFetchInfo != null )
			{
				virtualFetchInfo.Bof = serDataSet.Bof;
				virtualFetchInfo.Eof = serDataSet.Eof;
			}

			string[] tableNames2 = GetTableViewNames( tableNames );

			rowsetSession.Lock();

			try
			{
				// This goes through Clear, which passes fromClear true, so a full reload here also
				// empties memory-resident rowsets.
				if ( !create )
					Clear( tableNames != null ? tableNames2 : null );

				// LoadRemoteData receives the caller's original names, not the normalized
				// tableNames2.
				LoadRemoteData( serDataSet.ExposedDataSet, serDataSet.InternalDataSet, tableNames );
				rowsetSession.RestoreObjectsFromStorage( false );
			}
			finally
			{
				rowsetSession.Unlock();
			}

			// Outside a virtual fetch, each view rowset with a virtual cache reapplies the filter
			// using the sort key that GetFillSort derives for that view.
			foreach ( TableViewMapping mapping in tableViewMaps )
			{
				InternalRowset internalRowset = mapping.Rowset;

				if ( internalRowset.VirtualCache != null && virtualFetchInfo == null )
				{
					string rhsCacheKey = FilterConditions.GetFillSort( conditions, (TableView) internalRowset.SchemaEntity );
					internalRowset.VirtualCache.ApplyFilter( conditions, null, rhsCacheKey );
				}
			}

			rowsetSession.RemoveOrphanProxies();
		}

		/// <summary>
		/// With named tables, the received sets are wrapped as a CachedDataSet and merged per view
		/// by ChangeSynchronizer; a repeated view makes ListDictionary.Add throw ArgumentException.
		/// Without names, rows are appended to the local tables and accepted.
		/// </summary>
		private void LoadRemoteData( DataSet exposedDataSet, DataSet internalDataSet, string[] tableNames )
		{
			bool prevWriteStateCSForEmbedded = exposedData.EnforceConstraints;
			bool prevWriteStateCSForCompound = internalData.EnforceConstraints;
			exposedData.EnforceConstraints = false;
			internalData.EnforceConstraints = false;

			try
			{
				if ( tableNames != null )
				{
					SerializableDataSet data = new SerializableDataSet( exposedDataSet, internalDataSet );
					CachedDataSet cachedDataSet = new CachedDataSet( data, new CachedDataSetInfo( null ) );

					ListDictionary diagEntityMap = new ListDictionary();

					foreach ( string tableName in tableNames )
					{
						TableView tableView = ownerDiagram.TableViews[tableName];
						diagEntityMap.Add( tableView, cachedDataSet );
					}

					ChangeSynchronizer changesApplier = new ChangeSynchronizer( this );
					changesApplier.MergeDiagramChanges( diagEntityMap, null );
				}
				else
				{
					if ( exposedDataSet != null )
					{
						foreach ( DataTable table in exposedDataSet.Tables )
						{
							// Each incoming table must exist locally under the same name. Values
							// are copied positionally through ItemArray, so column order must
							// match.
							DataTable localTable = exposedData.Tables[table.TableName];

							foreach ( DataRow row in table.Rows )
								localTable.Rows.Add( row.ItemArray );
						}
					}

					// AcceptChanges makes the copied rows Unchanged, so they are not reported as
					// pending changes later.
					exposedData.AcceptChanges();

					if ( internalDataSet != null )
					{
						foreach ( DataTable table in internalDataSet.Tables )
						{
							DataTable localTable = internalData.Tables[table.TableName];

							foreach ( DataRow row in table.Rows )
								localTable.Rows.Add( row.ItemArray );
						}
					}	

					internalData.AcceptChanges();
				}
			}
			finally 
			{
				exposedData.EnforceConstraints = prevWriteStateCSForEmbedded;
				internalData.EnforceConstraints = prevWriteStateCSForCompound;
			}
		}

		/// <summary>
		/// Pending edits are ended first so their values reach storage. With no changes, the edits
		/// are reopened and true is returned. Otherwise non-updatable columns are removed, rows are
		/// marked, the update runs, and results are applied and accepted on success.
		/// </summary>
		internal bool UpdateData( ref string extendedError, string[] tableNames, ConnectionCollection connections )
		{
			bool succeeded = true;
			ArrayList editingItems = new ArrayList();

			// GetViewRowset is dereferenced for every view in the diagram, so each view must have
			// a mapped rowset.
			foreach ( TableView tableView in ownerDiagram.TableViews )
			{
				InternalRowset internalRowset = GetViewRowset( tableView );

				foreach ( DataItem item in internalRowset.RowsEditing )
					editingItems.Add( item );
			}

			foreach ( DataItem item in editingItems )
				( (IEditableObject) item ).EndEdit();

			// A list is created only when tables are named. GetChangeSet fills it with the rowsets
			// that had changes, and those rowsets alone are accepted after success.
			ArrayList internalRowsets = tableNames == null ? null : new ArrayList();
			DataSet changeSet = GetChangeSet( tableNames, DataRowStateEnum.Added | DataRowStateEnum.Deleted | DataRowStateEnum.Modified, internalRowsets );

			if ( changeSet == null )
			{
				foreach ( DataItem item in editingItems )
					( (IEditableObject) item ).BeginEdit();

				return succeeded;
			}

			foreach ( Table table in ownerDiagram.Schema.Tables )
			{
				if ( table is SimpleTable )
				{
					InternalRowset internalRowset = GetRowset( table );

					if ( internalRowset != null && changeSet.Tables.IndexOf( internalRowset.Storage.TableName ) != -1 )
					{
						DataTable dataTable = changeSet.Tables[internalRowset.Storage.TableName];

						// The loop runs backwards so removing column k leaves the lower ordinals
						// unchanged. Column k is kept only when some StorageField with
						// StorageOrdinal k does not have IgnoresUpdate set.
						for ( int k = dataTable.Columns.Count - 1; k >= 0; k-- )
						{
							// remove columns that are not present in the structure

							bool foundInFields = false;

							foreach ( FieldBase field in internalRowset.Fields )
							{
								StorageField storageField = field as StorageField;

								if ( storageField != null && storageField.StorageOrdinal == k && !storageField.IgnoresUpdate )
								{
									foundInFields = true;
									break;
								}
							}

							if ( !foundInFields )
							{
								try
								{
									dataTable.Columns.Remove( dataTable.Columns[k] );
								}
								catch
								{}
							}
						}
					}
				}
			}

			MarkChangedRows( changeSet );

			DataSet exposedDataSet;

			// With a server address, the marked change set goes to UpdateDataRemote, which returns
			// the result DataSet.
			if ( !HasNoServerAddress )
			{
				exposedDataSet = ownerDataSet.RemoteDataService.UpdateDataRemote( ownerDataSet.SchemaTypeName, ownerDiagram.Name,
					changeSet, ref extendedError, new SerializableConnections( connections ).ToXmlString(), ownerDataSet.ExtendedProperties );
			}
			else
			{
				// The update runs on a separate session rebuilt from the change set, not on this
				// session's rows. Its ExposedDataSet becomes the result.
				DiagramSession diagSession = new DiagramSession( ownerDataSet, schemaDefinition, ownerDiagram );
				diagSession.MergeChangeSet( changeSet );

				rowsetSession.Lock();

				try
				{
					schemaDefinition.Schema.OpenConnections();
					
					try
					{
						RemoteDataService updateService = null;

						// A non-empty DataLibrary with RunsAt set to TwoTierClient or WebForms
						// routes the update through the remote data service. The copy is published
						// in PendingDiagramSession meanwhile; otherwise an UpdateCoordinator runs
						// it and disposes its adapters.
						if ( ownerDataSet != null && ownerDataSet.DataLibrary.Length > 0 && ownerDataSet.SchemaDefComp != null )
							if ( ownerDataSet.SchemaDefComp.RunsAt == RunsAtEnum.TwoTierClient || ownerDataSet.SchemaDefComp.RunsAt == RunsAtEnum.WebForms )
								updateService = ownerDataSet.RemoteDataService;

						if ( updateService != null )
						{
							ownerDataSet.PendingDiagramSession = diagSession;

							try
							{
								updateService.Update( ownerDataSet, connections, true );
							}
							finally
							{
								ownerDataSet.PendingDiagramSession = null;
							}
						}
						else
						{
							UpdateCoordinator updater = new UpdateCoordinator( diagSession );

							try
							{
								updater.Update( connections, ref extendedError, true );
							}
							finally
							{
								updater.DisposeAdapters();
							}
						}
					}
					finally
					{
						schemaDefinition.Schema.CloseConnections();
					}
				}
				finally
				{
					rowsetSession.Unlock();
				}

				exposedDataSet = diagSession.ExposedDataSet;
			}

			// Reset here so that an exception inside ApplyUpdateResults leaves the result false.
			succeeded = false;

			rowsetSession.Lock();
			try
			{
				try
				{
					succeeded = ApplyUpdateResults( exposedDataSet );
				}
				finally
				{
					// The result set is disposed even if applying it throws.
					exposedDataSet.Dispose();
				}

				// On failure nothing is accepted, so rows keep their pending states. On success,
				// either all rowsets or only those listed by GetChangeSet are accepted.
				if ( succeeded )
				{
					if ( tableNames == null )
						rowsetSession.AcceptAllChanges();
					else
					{
						foreach ( InternalRowset internalRowset in internalRowsets )
							internalRowset.AcceptChanges( true );
					}
				}

				// Runs whether or not the update succeeded.
				rowsetSession.RestoreObjectsFromStorage( false );
				rowsetSession.RemoveOrphanProxies();
			}
			finally
			{
				rowsetSession.Unlock();
			}

			return succeeded;
		}

		/// <summary>
		/// Without names, this returns DataSet.GetChanges for the requested states, which is null
		/// when nothing changed. With names, each must be a SimpleTable with a mapped rowset and no
		/// ParentRelationNode referencing it; anything else throws. Tables with changes are
		/// collected, and none gives null.
		/// </summary>
		internal DataSet GetChangeSet( string[] tableNames, DataRowStateEnum rowStates, ArrayList internalRowsets )
		{
			DataSet changeSet;

			if ( tableNames == null )
				changeSet = exposedData.GetChanges( DataRowEnumConverter.ToDataRowState( rowStates ) );
			else
			{
				bool nonNullTableFound = false;

				changeSet = new DataSet();
				changeSet.Locale = CultureInfo.InvariantCulture;

				foreach ( string tableName in tableNames )
				{
					Table table = ownerDiagram.Schema.Tables[tableName];

					if ( table == null )
						throw new InvalidDataOperationException( DataObjectsResources.SimpleTableNotFoundMessage + tableName );

					if ( !( table is SimpleTable ) )
						throw new InvalidDataOperationException( DataObjectsResources.UpdateCompositeNotAllowedMessage );

					InternalRowset internalRowset = GetRowset( table );

					if ( internalRowset == null )
						throw new InvalidDataOperationException( DataObjectsResources.SimpleTableNotFoundMessage + tableName );

					foreach ( RowsetReference rowsetReference2 in internalRowset.ReferencingRowsets )
					{
						if ( rowsetReference2 is ParentRelationNode )
							throw new InvalidDataOperationException( DataObjectsResources.UpdateOneToManyNotAllowedMessage );
					}

					// A name listed twice yields a second table with the same name, and Tables.Add
					// throws on that duplicate.
					DataTable dataTable = internalRowset.Storage.GetChanges( DataRowEnumConverter.ToDataRowState( rowStates ) );

					if ( dataTable != null && dataTable.Rows.Count != 0 )
					{
						changeSet.Tables.Add( dataTable );
						nonNullTableFound = true;

						if ( internalRowsets != null )
							internalRowsets.Add( internalRowset );
					}

				}

				if ( !nonNullTableFound )
					changeSet = null;
			}

			return changeSet;
		}

		/// <summary>
		/// Called on the fresh session that UpdateData builds. The structure is rebuilt from a
		/// refreshed schema, and the marked change set is merged into the exposed set. Child rows
		/// that DeleteCascade relations leave unmatched are then pruned.
		/// </summary>
		internal void MergeChangeSet( DataSet changeSet )
		{
			schemaDefinition.RefreshSchema();
			DiagramRowsetLoader assembler = new DiagramRowsetLoader( this );
			assembler.BuildSchemaObjects( true );
			schemaDefinition.AssignRowsets( this );
			rowsetSession.PrepareAll( false );
			
			// Create mark cols in the existing tables
			
			foreach ( DataTable dataTable in changeSet.Tables )
			{
				// Only tables whose incoming copy carries marks get the column. Existing columns
				// are made nullable first, because columns stripped from the change set arrive as
				// nulls.
				if ( dataTable.Columns.IndexOf( MarkColumnName ) != -1 )
				{
					int tablePos = exposedData.Tables.IndexOf( dataTable.TableName );
					DataTable table = exposedData.Tables[tablePos];

					foreach ( DataColumn column in table.Columns )
					{
						column.AllowDBNull = true;
					}

					table.Columns.Add( MarkColumnName, typeof( Int32 ) );
				}
			}

			// Both sets are left with enforcement off when this method returns, so merged rows
			// lacking parents or values are accepted.
			exposedData.EnforceConstraints = false;
			internalData.EnforceConstraints = false;

			exposedData.Merge( changeSet );

			rowsetSession.RestoreObjectsFromStorage( true );

			// Remove child records in DeleteCascade relations that have no corresponding parent

			ArrayList savedUpdateRules = new ArrayList();
			ArrayList relationsChanged = new ArrayList();

			// Each relation with a delete rule gets its update rule set to None for the pruning
			// below. savedUpdateRules[i] and relationsChanged[i] pair each relation with its old
			// rule for the restore in the finally.
			foreach ( DataRelation relation in exposedData.Relations )
			{
				if ( relation.ChildKeyConstraint != null && relation.ChildKeyConstraint.DeleteRule != Rule.None )
				{
					savedUpdateRules.Add( relation );
					relationsChanged.Add( relation.ChildKeyConstraint.UpdateRule );
					relation.ChildKeyConstraint.UpdateRule = Rule.None;
				}
			}

			try
			{
				bool childrenDeleted = false;

				// For each relation, matched child rows that carry no changes beyond their keys
				// are removed from the child's storage.
				foreach ( Relation relation in ownerDiagram.Schema.Relations )
				{
					CascadeUpdateRows relationMarker = CascadeUpdateRows.Create( this, relation );

					if ( relationMarker != null )
						foreach ( CascadeRowPair childRecordMarker in relationMarker.MatchedRows )
							if ( !childRecordMarker.HasNonKeyChanges )
							{
								relationMarker.ChildRowset.Storage.Rows.Remove( childRecordMarker.ChildRow.StorageRow );
								childrenDeleted = true;
							}
				}

				// Passes repeat until one removes nothing. An Unchanged row stays only if it has a
				// parent where its table is a child, or children where it is a parent. A table in
				// no relation loses every Unchanged row. Example: P whose only child C was pruned
				// is removed on the next pass.
				if ( childrenDeleted )
				{
					bool childrenDeletedInCycle = true;

					while ( childrenDeletedInCycle )
					{
						childrenDeletedInCycle = false;

						foreach ( Table table in ownerDiagram.Schema.Tables )
						{
							if ( table is SimpleTable )
							{
								InternalRowset internalRowset = GetRowset( table );

								if ( internalRowset != null )
									foreach ( DataItem dataItem in internalRowset.Rows )
									{
										if ( dataItem.RowStatus == DataRowStateEnum.Unchanged )
										{
											bool exists = false;

											foreach ( Relation relation in ownerDiagram.Schema.Relations )
											{
												if ( relation.Child == table )
												{
													int parentIdx = internalRowset.GetParentRow( relation.Name, dataItem.RowNo );
													exists = parentIdx != -1;
												}
												else if ( relation.Parent == table )
												{
													int[] childMarkers = internalRowset.GetChildRows( relation.Name, dataItem.RowNo );													
													exists = childMarkers != null && childMarkers.Length != 0;
												}

												if ( exists )
													break;
											}

											if ( !exists )
											{
												internalRowset.Storage.Rows.Remove( dataItem.StorageRow );
												childrenDeletedInCycle = true;
											}
										}
									}
							}
						}
					}
				}

				// Rowset objects are rebuilt from storage once more, since rows were removed after
				// the first restore.
				if ( childrenDeleted )
					rowsetSession.RestoreObjectsFromStorage( true );
			}
			finally
			{
				for ( int i = 0; i < savedUpdateRules.Count; i++ )
				{
					DataRelation relation = (DataRelation) savedUpdateRules[i];
					relation.ChildKeyConstraint.UpdateRule = (Rule) relationsChanged[i];
				}
			}

			structureCreated = true;
			dataFilled = true;
		}

		internal void MarkChangedRows( DataSet changeSet )
		{
			/* For every table in ExposedDataSet that exists in changeSet, add a column for marking edited rows. Set the marker column value of every row in
			 * the changeSet table to point to the row in the ExposedDataSet table that has identical PK as the changeSet's row it is going
			 * to be compared with.
			 */ 

			foreach ( DataTable editedTable in changeSet.Tables )
			{
				int ourTablePos = exposedData.Tables.IndexOf( editedTable.TableName );

				if ( ourTablePos != -1 )
				{
					// Don't mark again if already marked

					if ( !editedTable.Columns.Contains( MarkColumnName ) )
					{
						// Each edited table gets a marker column once; the Contains check skips
						// tables that were already marked.
						DataTableStorage ourTable = exposedData.Tables[editedTable.TableName] as DataTableStorage;
						InternalRowset internalRowset = ourTable.Rowset;
						int changeCount = 0;

						foreach ( DataRow editedRow in editedTable.Rows )
						{
							if ( editedRow.RowState != DataRowState.Unchanged )
								changeCount += 1;
						}

						if ( changeCount > 0 )
						{
							FieldBase[] primaryKey = internalRowset.PrimaryKey;

							// Marking needs a primary key made entirely of StorageFields whose
							// columns also exist in the edited table. Otherwise primaryKey2
							// becomes null, the loop stops, and the table stays unmarked.
							if ( primaryKey != null && primaryKey.Length > 0 )
							{
								StorageField[] primaryKey2 = new StorageField[primaryKey.Length];
								int[] primaryKeyPositions = new int[primaryKey.Length];

								for ( int j = 0; primaryKey2 != null && j < primaryKey.Length; j++ )
								{
									primaryKey2[j] = primaryKey[j] as StorageField;

									if ( primaryKey2[j] == null )
										primaryKey2 = null;
									else
									{
										int index = primaryKey2[j].StorageOrdinal;
										string columnName = ourTable.Columns[index].ColumnName;
										primaryKeyPositions[j] = editedTable.Columns.IndexOf( columnName );

										if ( primaryKeyPositions[j] == -1 )
											primaryKey2 = null;
									}
								}
								if ( primaryKey2 != null )
								{
									object[] values = new object[primaryKey.Length];

									// Initialize marker column
									int changeMarkerColumnPos = editedTable.Columns.Add( MarkColumnName, typeof( Int32 ) ).Ordinal;

									// Deleted rows cannot be written, so they get no -1 and keep a
									// null marker.
									foreach ( DataRow editedRow in editedTable.Rows )
									{
										if ( editedRow.RowState != DataRowState.Deleted )
											editedRow[changeMarkerColumnPos] = -1;
									}

									// Each changed, non-deleted local row is matched on key
									// values, using Original for modified rows and Default for
									// added ones. The first edited row whose values match gets the
									// local row position. Example: local row 5 with original key
									// 42 sets marker 5 on the edited row with original key 42.
									for ( int ourRowPos = 0; ourRowPos < ourTable.Rows.Count; ourRowPos++ )
									{
										DataRow ourRow = ourTable.Rows[ourRowPos];

										if ( ourRow.RowState != DataRowState.Unchanged && ourRow.RowState != DataRowState.Deleted )
										{
											DataRowVersion dataRowVersion = DataRowVersion.Original;

											if ( ourRow.RowState == DataRowState.Added )
												dataRowVersion = DataRowVersion.Default;

											for ( int j = 0; j < primaryKey.Length; j++ )
												values[j] = ourRow[primaryKey2[j].StorageOrdinal, dataRowVersion];

											foreach ( DataRow editedRow in editedTable.Rows )
											{
												// An added edited row has no Original version, so it
												// can only match an added local row.
												if ( editedRow.HasVersion( dataRowVersion ) )
												{
													bool thisOne = true;

													for ( int j = 0; thisOne && j < primaryKey.Length; j++ )
													{
														object value2 = editedRow[primaryKeyPositions[j], dataRowVersion];

														// The comparison uses object.Equals on boxed values,
														// so a boxed Int32 42 and Int64 42 do not match.
														if ( !value2.Equals( values[j] ) )
															thisOne = false;
													}
													if ( thisOne )
													{
														editedRow[changeMarkerColumnPos] = ourRowPos;
														break;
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
		}

		/// <summary>
		/// Each returned row carrying a valid marker is copied onto the marked local row, and its
		/// error and values are taken over. Rows applied this way are removed from the result; the
		/// remainder is merged. The result is true only when no row error or copy failure occurred.
		/// </summary>
		internal bool ApplyUpdateResults( DataSet exposedDataSet )
		{
			bool succeeded = true;

			bool prevWriteStateCSForEmbedded = exposedData.EnforceConstraints;
			exposedData.EnforceConstraints = false;

			// Applied rows are removed from the result below: its relations must not delete their
			// child rows with them (the result is disposed afterwards).
			foreach ( DataRelation relation in exposedDataSet.Relations )
				if ( relation.ChildKeyConstraint != null )
					relation.ChildKeyConstraint.DeleteRule = Rule.None;

			ArrayList updatedRowsets = new ArrayList();

			foreach ( DataTable uploadedTable in exposedDataSet.Tables )
			{
				if ( exposedData.Tables.IndexOf( uploadedTable.TableName ) != -1 )
				{
					DataTable ourTable = exposedData.Tables[uploadedTable.TableName];

					int changeMarkerColumnPos = uploadedTable.Columns.IndexOf( DiagramSession.MarkColumnName );

					if ( changeMarkerColumnPos != -1 ) // if auto. update succeeded
					{
						// For a simple rowset with virtual referencing, each updated item stores
						// its key first. ProcessStoredPkChanged is called on all of them after the
						// merge.
						int internalRowsetPos = IndexOfTable( ourTable.TableName, true );
						SimpleEntityRowset simpleRowset = ( internalRowsetPos >= 0 ? GetTableRowsetAt( internalRowsetPos ) : null ) as SimpleEntityRowset;
						bool isVirtual = simpleRowset != null && simpleRowset.HasVirtualReferencing();

						foreach ( DataRow uploadedRow in uploadedTable.Rows )
						{
							if ( uploadedRow.RowState != DataRowState.Unchanged && uploadedRow.RowState != DataRowState.Deleted )
							{
								object ourInclusiveRowPosObject = uploadedRow[changeMarkerColumnPos];

								// A marker that is not an Int32, such as DBNull, is set to -1, so
								// the row is merged below instead of being removed.
								if ( !( ourInclusiveRowPosObject is Int32 ) )
								{
									uploadedRow[changeMarkerColumnPos] = -1;
									continue;
								}
								int ourInclusiveRowPos = (int) ourInclusiveRowPosObject;

								if ( ourInclusiveRowPos < 0 || ourInclusiveRowPos >= ourTable.Rows.Count )
								{
									uploadedRow[changeMarkerColumnPos] = -1; // prevent deleting new added rows that have marker equal to the row pos of a deleted row
									continue;
								}

								StorageRow ourRow = (StorageRow) ourTable.Rows[ourInclusiveRowPos];

								// The error is copied even when empty, which clears an earlier
								// error on the local row.
								ourRow.RowError = uploadedRow.RowError;

								if ( !ValueConverter.IsNullOrEmpty( ourRow.RowError ) )
									succeeded = false;

								try
								{
									if ( isVirtual && ourRow.RowNumber >= 0 && ourRow.RowNumber < simpleRowset.Rows.Count )
									{
										DataItem item = (DataItem) simpleRowset.Rows[ourRow.RowNumber];
										item.StorePkValueDefault();
										updatedRowsets.Add( item );
									}

									// An added local row takes every non-null returned value, so
									// values the server supplies, such as generated keys, reach
									// it. Other rows take only values that differ. Columns missing
									// locally are skipped.
									bool ourRecordAdded = ourRow.RowState == DataRowState.Added;

									foreach( DataColumn column in uploadedTable.Columns )
									{
										int ourColumnIndex = ourTable.Columns.IndexOf( column.ColumnName );

										if ( ourColumnIndex != -1 )
										{
											DataColumn ourColumn = ourTable.Columns[ourColumnIndex];

											object newValue = uploadedRow[column];

											if ( !ourRecordAdded )
											{
												if ( newValue.Equals( ourRow[ourColumn] ) )
													continue;
											}
											else
											{
												if ( Convert.IsDBNull( newValue ) )
													continue;
											}

											ourRow[ourColumn] = newValue;
										}
									}
								}
								catch( Exception e )
								{
									succeeded = false;

									// A failed assignment fails the update and records the
									// exception message, unless the row already has an error.
									if ( ValueConverter.IsNullOrEmpty( ourRow.RowError ) )
										ourRow.RowError = e.Message;
								}
							}
						}

						// Iterating backwards keeps indices valid while rows are removed. Every
						// row meeting the condition holds an Int32 here, because the first loop
						// wrote -1 into the invalid ones.
						for ( int i = uploadedTable.Rows.Count - 1; i >= 0; i-- )
						{
							DataRow uploadedRow = uploadedTable.Rows[i];

							if ( uploadedRow.RowState != DataRowState.Unchanged && uploadedRow.RowState != DataRowState.Deleted && (int) uploadedRow[changeMarkerColumnPos] != -1 )
								uploadedTable.Rows.RemoveAt( i );
						}
					}
				}
			}

			// Merging with preserveChanges false and MissingSchemaAction.Ignore overwrites
			// matching local rows. Result tables and columns with no local counterpart, such as
			// the marker column, are ignored.
			exposedData.Merge(
				exposedDataSet, 
				false, 
				MissingSchemaAction.Ignore );

			exposedData.EnforceConstraints = prevWriteStateCSForEmbedded;

			// The remaining result rows were merged rather than applied; any error on them also
			// fails the update.
			if ( succeeded )
			{
				foreach ( DataTable uploadedTable in exposedDataSet.Tables )
				{
					if ( succeeded )
					{
						foreach ( DataRow uploadedRow in uploadedTable.Rows )
						{
							if ( !ValueConverter.IsNullOrEmpty( uploadedRow.RowError ) )
							{
								succeeded = false;
								break;
							}
						}
					}
				}
			}

			foreach ( DataItem item in updatedRowsets )
				item.ProcessStoredPkChanged();

			return succeeded;
		}

		/// <summary>
		/// Unlike the property setters, this also hands the new sets to the rowset session.
		/// </summary>
		internal void SetDataSets( DataSet embeddedDataSet, DataSet compoundDataSet )
		{
			exposedData = embeddedDataSet;
			internalData = compoundDataSet;
			rowsetSession.SwapDataSets( exposedData, internalData );
		}

		/// <summary>
		/// Linear search with InvariantCulture comparison; the first match wins, and -1 means none.
		/// The index is meant for GetTableRowsetAt.
		/// </summary>
		internal int IndexOfTable( string tableName, bool ignoreCase )
		{
			for ( int i = 0; i < tableMaps.Count; i++ )
			{
				TableMapping r = (TableMapping) tableMaps[i];

				if ( string.Compare( r.Table.Name, tableName, ignoreCase, CultureInfo.InvariantCulture ) == 0 )
					return i;
			}
			return -1;
		}

		internal InternalRowset GetTableRowsetAt( int internalRowsetIndex )
		{
			TableMapping r = (TableMapping) tableMaps[internalRowsetIndex];

			return r.Rowset;
		}

		/// <summary>
		/// Each mapping decides whether it owns the table, and the first non-null rowset is
		/// returned.
		/// </summary>
		internal InternalRowset GetRowset( Table table )
		{
			foreach ( TableMapping r in tableMaps )
			{
				InternalRowset ir = r.GetRowset( table );

				if ( ir != null )
					return ir;
			}
			return null;
		}

		internal int IndexOfTableView( string diagEntityName, bool ignoreCase )
		{
			for ( int i = 0; i < tableViewMaps.Count; i++ )
			{
				TableViewMapping r = (TableViewMapping) tableViewMaps[i];

				if ( string.Compare( r.TableView.Name, diagEntityName, ignoreCase, CultureInfo.InvariantCulture ) == 0 )
					return i;
			}
			return -1;
		}

		internal InternalRowset GetTableViewRowsetAt( int diagEntityIndex )
		{
			TableViewMapping r = (TableViewMapping) tableViewMaps[diagEntityIndex];

			return r.Rowset;
		}

		internal InternalRowset GetViewRowset( TableView tableView )
		{
			foreach ( TableViewMapping r in tableViewMaps )
			{
				InternalRowset ir = r.GetRowset( tableView );

				if ( ir != null )
					return ir;
			}
			return null;
		}

		internal TableNodeList GetViewState( TableView tableView )
		{
			foreach ( TableViewMapping r in tableViewMaps )
			{
				TableNodeList rse = r.GetViewState( tableView );

				if ( rse != null )
					return rse;
			}
			return null;
		}

		/// <summary>
		/// The search stops at the first mapping that owns the table, even if FindRowsetField
		/// returns null there.
		/// </summary>
		internal FieldBase GetTableField( Table table, Field field )
		{
			foreach ( TableMapping r in tableMaps )
				if ( r.GetRowset( table ) != null )
					return r.FindRowsetField( field );
			return null;
		}

		internal FieldBase GetViewField( TableView tableView, Field field )
		{
			foreach ( TableViewMapping r in tableViewMaps )
				if ( r.GetRowset( tableView ) != null )
					return r.FindRowsetField( field );
			return null;
		}

		/// <summary>
		/// Returns the first mapping's DataRelation. When none matches, parentIsDiagEntity is set
		/// to false and null is returned.
		/// </summary>
		internal DataRelation GetDataRelation( Relation relation, out bool parentIsDiagEntity )
		{
			foreach ( RelationMapping r in relationMaps )
			{
				DataRelation ret = r.GetDataRelation( relation, out parentIsDiagEntity );

				if ( ret != null )
					return ret;
			}
			parentIsDiagEntity = false;
			return null;
		}

		/// <summary>
		/// Registration is ignored when the table is already mapped, so the first rowset registered
		/// for it stays.
		/// </summary>
		internal void AddTableMapping( Table table, InternalRowset internalRowset )
		{
			if ( GetRowset( table ) == null )
				tableMaps.Add( new TableMapping( table, internalRowset ) );
		}

		internal void AddTableViewMapping( TableView tableView, InternalRowset internalRowset )
		{
			if ( GetViewRowset( tableView ) == null )
				tableViewMaps.Add( new TableViewMapping( tableView, internalRowset ) );
		}

		internal void AddTableFieldMapping( Table table, Field field, FieldBase rowsetField )
		{
			foreach ( TableMapping r in tableMaps )
			{
				if ( r.GetRowset( table ) != null )
				{
					r.AddFieldMapping( field, rowsetField );

					break;
				}
			}
		}

		internal void AddViewFieldMapping( TableView tableView, Field field, FieldBase rowsetField )
		{
			foreach ( TableViewMapping r in tableViewMaps )
			{
				if ( r.GetRowset( tableView ) != null )
				{
					r.AddFieldMapping( field, rowsetField );

					break;
				}
			}
		}

		/// <summary>
		/// A relation already mapped keeps its first DataRelation; the looked-up flag is discarded.
		/// </summary>
		internal void AddRelationMapping( Relation modelRelationRef, DataRelation dataRelation, bool parentIsDiagEntity )
		{
			bool parentIsDiagEntity2;

			if ( GetDataRelation( modelRelationRef, out parentIsDiagEntity2 ) == null )
				relationMaps.Add( new RelationMapping( modelRelationRef, dataRelation, parentIsDiagEntity ) );
		}

		internal void SetViewState( TableView tableView, TableNodeList sourceEnumeration )
		{
			foreach ( TableViewMapping r in tableViewMaps )
			{
				if ( r.GetRowset( tableView ) != null )
				{
					r.SetViewState( sourceEnumeration );

					break;
				}
			}
		}

		[EditorBrowsable( EditorBrowsableState.Never ), Browsable( false )]
		public Diagram OwnerDiagram
		{
			get
			{
				return ownerDiagram;
			}
		}

		[EditorBrowsable( EditorBrowsableState.Never ), Browsable( false )]
		public C1DataSet DataSet
		{
			get
			{
				return ownerDataSet;
			}
			// Setting a data set also takes its SchemaDefComp as the schema definition and
			// registers this session on it. Setting null only detaches the rowset session and
			// keeps the current schema definition.
			set
			{
				ownerDataSet = value;

				if (  rowsetSession != null )
					rowsetSession.DataSet = ownerDataSet;

				if ( ownerDataSet != null )
				{
					schemaDefinition = ownerDataSet.SchemaDefComp;
					ownerDataSet.DiagramSession = this;
				}
			}
		}
		internal Schema Schema
		{
			get
			{
				return ownerDiagram.Schema;
			}
		}

		internal C1SchemaDef SchemaDef
		{
			get
			{
				return schemaDefinition;
			}
			set
			{
				schemaDefinition = value;
			}
		}
		
		[EditorBrowsable( EditorBrowsableState.Never )]
		public RowsetSession RowsetSession
		{
			get
			{
				return rowsetSession;
			}
		}
		
		[EditorBrowsable( EditorBrowsableState.Never )]
		public DataSet ExposedDataSet
		{
			get
			{
				return exposedData;
			}
			set
			{
				exposedData = value;
			}
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public DataSet InternalDataSet
		{
			get
			{
				return internalData;
			}
			set
			{
				internalData = value;
			}
		}
		
		internal int TableCount
		{
			get
			{
				return tableMaps.Count;
			}
		}

		internal int TableViewCount
		{
			get
			{
				return tableViewMaps.Count;
			}
		}

		internal bool IsCreated
		{
			get
			{
				return structureCreated;
			}
		}

		internal bool IsDataFilled
		{
			get
			{
				return dataFilled;
			}
		}

		/// <summary>
		/// False without an owner data set.
		/// </summary>
		internal bool IsNotRunningAtServer 
		{
			get
			{
				return ownerDataSet != null && ownerDataSet.IsNotRunningAtServer;
			}
		}

		/// <summary>
		/// True without an owner data set, which makes FillData and UpdateData take their local
		/// paths.
		/// </summary>
		internal bool HasNoServerAddress
		{
			get
			{
				return ownerDataSet == null || ownerDataSet.HasNoServerAddress;
			}
		}
		
		/// <summary>
		/// Null when no owner data set is attached, e.g. after Close.
		/// </summary>
		internal IC1DataCache Cache
		{
			get
			{
				if ( ownerDataSet == null )
					return null;

				return ownerDataSet.Cache;
			}
		}
		
		internal IC1DataChangesCache ChangesCache
		{
			get
			{
				if ( ownerDataSet == null )
					return null;
			
				return ownerDataSet.ChangesCache;
			}
		}
	}
}
