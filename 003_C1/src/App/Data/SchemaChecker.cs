/*
 * Validates a Schema and records each finding as one entry spread across three parallel lists: a
 * code, a detail object, and the schema object the finding concerns. Validate clears those lists
 * and counters and writes a start marker. It then walks tables, data set definitions, relations
 * and connections in that order, and ends with a marker that carries the error and warning totals.
 * AddScreenErrorCode is the only method that adds entries; it inserts a group header the first
 * time an object is reported, keeps the lists index-aligned, and tallies errors versus warnings.
 * Composite tables also get a graph check of their view relations through ValidateCompositeJoins
 * and TakeRootView, and relations are compared pairwise through HasSameJoins.
 */
using System;
using System.Collections;
using System.Globalization;
using C1.Data.SchemaObjects;

namespace App.Data
{
	#region Schema Checker
	/// <summary>
	/// Performs schema integrity check.
	/// </summary>
	public class SchemaChecker
	{
		/// <summary>
		/// Schema under test; set once by the constructor and read by Validate.
		/// </summary>
		Schema _schema;
		/// <summary>
		/// Detail object for each entry: the sender for header entries, otherwise the param passed
		/// in, which is often null. Shares its index with _errorObjects and _allObjects.
		/// </summary>
		ArrayList _arrayList = new ArrayList();
		/// <summary>
		/// Holds the boxed int code of each entry, in report order.
		/// </summary>
		ArrayList _errorObjects = new ArrayList();
		/// <summary>
		/// Schema object each entry belongs to; it also serves as the lookup that decides whether
		/// an object already has its header entry.
		/// </summary>
		ArrayList _allObjects = new ArrayList();
		/// <summary>
		/// Both counters are reset at the start of Validate and only change inside
		/// AddScreenErrorCode.
		/// </summary>
		int _errorCount = 0;
		int _warningCount = 0;

		#region ** internals

		/// <summary>
		/// Creates new schema integrity check instance.
		/// </summary>
		/// <param name="schema">Schema.</param>
		public SchemaChecker(Schema schema)
		{
			// Nothing is checked here; Validate must be called to fill the lists and counters.
			_schema = schema;
		}

		/// <summary>
		/// Add screen error code to error list. Checker just displays the screen errors in a sequential order.
		/// </summary>
		/// <param name="errorCode"></param>
		void AddScreenErrorCode(int errorCode, object sender)
		{
			// Shorthand for findings that carry no detail object.
			AddScreenErrorCode(errorCode, sender, null);
		}

		/// <summary>
		/// Add screen error code to error list. Checker just displays the screen errors in a sequential order.
		/// </summary>
		/// <param name="errorCode"></param>
		void AddScreenErrorCode(int errorCode, object sender, object param)
		{
			// Associate error code with the schema object (i.e. DataSetDefinition)
			if (_allObjects.IndexOf(sender) == -1 && errorCode != SchemaCodes.Code0 && errorCode != SchemaCodes.Code1000)
			{
				// Add the object header to the list
				int tempCode = SchemaCodes.Code0;
				// The header code is picked by the sender's type; a sender of none of these four
				// types keeps Code0.
				if(sender is Table)
				{
					tempCode = SchemaCodes.Code100;
				}
				else if(sender is DataSetDef)
				{
					tempCode = SchemaCodes.Code200;
				}
				else if(sender is Relation)
				{
					tempCode = SchemaCodes.Code300;
				}
				else if(sender is Connection)
				{
					tempCode = SchemaCodes.Code400;
				}
				// The header entry goes in before the sender's first finding, with the sender
				// itself as detail, so a reader can show the object once with its findings beneath
				// it. Because _allObjects now contains the sender, later findings for it skip this
				// block.
				_errorObjects.Add(tempCode);
				_arrayList.Add(sender);
				_allObjects.Add(sender);
			}

			// Each call adds one entry to each of the three lists, plus the header above on first
			// sight, so index i always refers to the same entry in all three.
			_errorObjects.Add(errorCode);
			_arrayList.Add(param);
			_allObjects.Add(sender);

			// Count the error or warnings.
			if (!IsContainerCode(errorCode))
			{
				// Only non-marker codes are tallied: codes below SchemaCodes.Code500 count as
				// errors and all others as warnings, so the range a constant falls in decides its
				// severity.
				if (errorCode < SchemaCodes.Code500)
					_errorCount++;
				else
					_warningCount++;
			}
		}

		/// <summary>
		/// True for the four group header codes and the start and end markers; these entries give
		/// the report its structure and are left out of the counts.
		/// </summary>
		internal bool IsContainerCode(int errorCode)
		{
			if(errorCode == SchemaCodes.Code100 ||
				errorCode == SchemaCodes.Code200 ||
				errorCode == SchemaCodes.Code300 ||
				errorCode == SchemaCodes.Code400)
				return true;

			if(errorCode == SchemaCodes.Code0 || errorCode == SchemaCodes.Code1000)
				return true;

			return false;
		}

		internal void Validate()
		{
			// Resetting here makes a repeated call report only the schema's current state rather
			// than adding to earlier results.
			_errorCount = 0;
			_warningCount = 0;

			_allObjects.Clear();
			_arrayList.Clear();
			_errorObjects.Clear();

			// Start marker; because its sender is null, it also puts null into _allObjects.
			AddScreenErrorCode(SchemaCodes.Code0, null);		//base code

			#region Check tables on the schema level.
			for (int i=0; i<_schema.Tables.Count; i++)
			{
				Table table = (Table)_schema.Tables[i];

				// TABLE_NAME - Table name is missing.
				if (table.Name.Trim().Length == 0)
				{
					AddScreenErrorCode(SchemaCodes.Code101, table);
				}

				// OBJECT_NAME - Name of the object already exists.
				for (int j=i+1; j<_schema.Tables.Count; j++)
				{
					// Case-insensitive, culture-invariant comparison against later tables only;
					// the break reports each table at most once, on the earlier of a clashing
					// pair. With three tables named Orders, orders and ORDERS, the first and
					// second are flagged and the last is not.
					if (String.Compare(_schema.Tables[j].Name, table.Name, true, CultureInfo.InvariantCulture) == 0)
					{
						AddScreenErrorCode(SchemaCodes.Code117, table);
						break;
					}
				}

				if (_schema.Tables[i] is DbTable)
				{
					#region Data mode specific checks
					// Check data mode specific requirements for specific properties on the data source.
					DbTable dbTable = (DbTable)(_schema.Tables[i] as DbTable);
					// Trimmed so a whitespace-only DbTableName counts as absent.
					string tableName = dbTable.DbTableName.Trim();
					// Each data mode demands a different combination: Bound needs both a
					// DbTableName and a Connection, SqlBased needs a Connection but no
					// DbTableName, and Unbound needs neither. Any other mode value is not checked.
					switch (dbTable.DataMode)
					{
						case DataModeEnum.Bound:
							if (tableName.Length == 0 || dbTable.Connection == null)
							{
								AddScreenErrorCode(SchemaCodes.Code102, table);
							}
							break;

						case DataModeEnum.SqlBased:
							if (tableName.Length != 0 || dbTable.Connection == null)
							{
								AddScreenErrorCode(SchemaCodes.Code103, table);
							}
							break;

						case DataModeEnum.Unbound:
							if (tableName.Length != 0 || dbTable.Connection != null)
							{
								AddScreenErrorCode(SchemaCodes.Code104, table);
							}
							break;

					}
					// A select command text is accepted only on SqlBased tables.
					if (dbTable.SelectCommandText.Length != 0 && dbTable.DataMode != DataModeEnum.SqlBased)
					{
						AddScreenErrorCode(SchemaCodes.Code122, table);
					}

					#endregion
				}

				// NO_PRIMARY_KEY - Table has no primary key.
				if (table.PrimaryKey.Length == 0 && !table.ReadOnly)
				{
					// A missing primary key is reported only for tables that are not ReadOnly.
					AddScreenErrorCode(SchemaCodes.Code118, table);
				}

				#region Check field level constraints on the table level.
				foreach(ConstraintInfo constraint in table.ConstraintsFieldLevel)
				{
					// Blank or whitespace-only constraint expressions are reported with a text
					// detail naming the collection they came from.
					if(constraint.Expression.Trim().Length == 0)
						AddScreenErrorCode(SchemaCodes.Code121, table, "ConstraintsFieldLevel");
				}
				#endregion

				#region Check record level constraints on the table level.
				foreach(ConstraintInfo constraint in table.ConstraintsRecordLevel)
				{
					if(constraint.Expression.Trim().Length == 0)
						AddScreenErrorCode(SchemaCodes.Code121, table, "ConstraintsRecordLevel");
				}
				#endregion

				#region Check calculations at field level and field level constraints, which expression cannot be null.
				foreach (TableField field in table.Fields)
				{
					// Table field calculations.
					foreach (FieldCalculationInfo cal in field.Calculations)
					{
						// The detail text is the field name plus the collection, for example
						// Price.Calculations.
						if (cal.Expression.Trim().Length == 0)
							AddScreenErrorCode(SchemaCodes.Code121, table, field.Name + ".Calculations");
					}

					// Table field constraints.
					foreach (ConstraintInfo constraint in field.Constraints)
					{
						if (constraint.Expression.Trim().Length == 0)
							AddScreenErrorCode(SchemaCodes.Code121, table, field.Name + ".Constraints");
					}
				}
				#endregion

				#region Check composite table inconsistency
				if( _schema.Tables[i] is CompositeTable)
				{
					CompositeTable compositeTable = (CompositeTable)_schema.Tables[i];
					for( int j=0; j<compositeTable.CompositeTableDef.TableViews.Count; j++)
					{
						// TABLEVIEW_NAME_NOT_PRESENT
						string tableViewName = compositeTable.CompositeTableDef.TableViews[j].Name;
						// Unlike the table name, this name is not trimmed, so only a zero-length
						// view name is reported here.
						if(tableViewName.Length == 0)
						{
							AddScreenErrorCode(SchemaCodes.Code113, compositeTable, compositeTable.CompositeTableDef.TableViews[j]);
						}

						for( int k=j+1; k<compositeTable.CompositeTableDef.TableViews.Count; k++)
						{
							// Duplicate view names are reported at most once per view, with the
							// later duplicate as detail.
							if (String.Compare(tableViewName, compositeTable.CompositeTableDef.TableViews[k].Name, true, CultureInfo.InvariantCulture) == 0)
							{
								AddScreenErrorCode(SchemaCodes.Code114, compositeTable, compositeTable.CompositeTableDef.TableViews[k]);
								break;
							}
						}

						// TABLENAME_NOT4TABLEVIEW
						if(compositeTable.CompositeTableDef.TableViews[j].Table == null)
						{
							AddScreenErrorCode(SchemaCodes.Code111, compositeTable, compositeTable.CompositeTableDef.TableViews[j]);
						}

						// MEMORYRESIDENT_READONLY
						if(compositeTable.CompositeTableDef.TableViews[j].MemoryResident)
						{
							bool tableViewRO = compositeTable.CompositeTableDef.TableViews[j].ReadOnly;
							// A view without a table counts as read-only on the table side, so
							// then only the view's own flag decides. A memory-resident view must
							// be read-only both itself and in its table.
							bool tableRO = true;
							if(compositeTable.CompositeTableDef.TableViews[j].Table != null)
								tableRO = compositeTable.CompositeTableDef.TableViews[j].Table.ReadOnly;

							if(!tableViewRO || !tableRO)
							{
								AddScreenErrorCode(SchemaCodes.Code125, compositeTable, compositeTable.CompositeTableDef.TableViews[j]);
							}
						}
					}

					// EMPTYMDFTABLE4VIEWRELATION
					for( int j=0; j<compositeTable.CompositeTableDef.ViewRelations.Count; j++)
					{
						// Inside a composite table, every view relation needs an underlying
						// relation; there is no GetRowsEvent exemption here as there is for data
						// sets.
						if (compositeTable.CompositeTableDef.ViewRelations[j].Relation == null)
						{
							AddScreenErrorCode(SchemaCodes.Code203, compositeTable, compositeTable.CompositeTableDef.ViewRelations[j]);
						}
					}

					// Check composite table - data mode, primary key and connectioning.
					ArrayList helperConns = new ArrayList();
					// Collects the distinct connections used by the views' tables; views whose
					// table is not a DbTable are skipped entirely.
					for( int j=0; j<compositeTable.CompositeTableDef.TableViews.Count; j++)
					{
						DbTable dbTable = compositeTable.CompositeTableDef.TableViews[j].Table as DbTable;
						if (dbTable != null)
						{
							// Every DbTable behind a composite view must be Bound and have a
							// primary key; each failure is reported with that table as detail.
							if (dbTable.DataMode != DataModeEnum.Bound)
							{
								AddScreenErrorCode(SchemaCodes.Code119, compositeTable, dbTable);
							}

							if (dbTable.PrimaryKey.Length == 0)
							{
								AddScreenErrorCode(SchemaCodes.Code120, compositeTable, dbTable);
							}

							if (dbTable.Connection != null && helperConns.IndexOf(dbTable.Connection) == -1)
							{
								helperConns.Add(dbTable.Connection);
							}
						}
					}

					// Two or more distinct connections are allowed only when
					// AllowMultipleConnections is set on the composite table.
					if (helperConns.Count > 1 && !compositeTable.AllowMultipleConnections )
					{
						AddScreenErrorCode(SchemaCodes.Code123, compositeTable);
					}

					// Check relation inconsistency
					if (_allObjects.IndexOf(compositeTable) == -1)
					{
						// Join validation runs only if no finding has been recorded for this
						// composite table yet in this pass, because _allObjects holds the sender
						// of every entry; any earlier problem on it, even a name error, skips the
						// graph check.
						ValidateCompositeJoins(compositeTable.CompositeTableDef);
					}
				}
				#endregion

				// FIELDS_REQUIRED
				if (((Table)_schema.Tables[i]).Fields.Count == 0)
				{
					// Tables with no fields get Code501; whether it counts as an error or a
					// warning depends on where Code501 falls against Code500.
					AddScreenErrorCode(SchemaCodes.Code501, _schema.Tables[i]);
				}

			}
			#endregion

			#region Check DataSetDefinition on the schema levele
			for (int i=0; i<_schema.DataSetDefs.Count; i++)
			{
				DataSetDef dataSet = _schema.DataSetDefs[i];

				// NAME_NOT_PRESENT
				if (dataSet.Name.Trim().Length == 0)
				{
					AddScreenErrorCode(SchemaCodes.Code201, dataSet);
				}

				// OBJECT_NAME
				for (int j=i+1; j<_schema.DataSetDefs.Count; j++)
				{
					if (String.Compare(_schema.DataSetDefs[j].Name, _schema.DataSetDefs[i].Name, true, CultureInfo.InvariantCulture) == 0)
					{
						// The data set itself is passed as the detail object here.
						AddScreenErrorCode(SchemaCodes.Code208, dataSet, dataSet);
						break;
					}
				}

				//CHECK tableviews inside the dataset.
				for (int j=0; j<dataSet.TableViews.Count; j++)
				{
					TableView tableView = dataSet.TableViews[j];
					
					// Table view name is missing.
					if (ValueConverter.IsNullOrEmpty(tableView.Name))
					{
						// A missing view name is reported without a detail object.
						AddScreenErrorCode(SchemaCodes.Code204, dataSet);
					}

					//OBJNAME_NOTPRESENT3DATASETDEFTABLEVIEWS
					for (int k=j+1; k<dataSet.TableViews.Count; k++)
					{
						if (String.Compare(tableView.Name, dataSet.TableViews[k].Name, true, CultureInfo.InvariantCulture) == 0)
						{
							AddScreenErrorCode(SchemaCodes.Code205, dataSet, dataSet.TableViews[k]);
							break;
						}
					}
					
					//TABLENAME_NOT4TABLEVIEW
					if(tableView.Table == null)
					{
						AddScreenErrorCode(SchemaCodes.Code202, dataSet, tableView);
					}

					#region Check field level constraints for dataset table views.
					foreach(ConstraintInfo constraint in tableView.ConstraintsFieldLevel)
					{
						if(constraint.Expression.Trim().Length == 0)
							AddScreenErrorCode(SchemaCodes.Code209, dataSet, tableView.Name + ".ConstraintsFieldLevel");
					}
					#endregion

					#region Check record level constraints for dataset table views.
					foreach(ConstraintInfo constraint in tableView.ConstraintsRecordLevel)
					{
						if(constraint.Expression.Trim().Length == 0)
							AddScreenErrorCode(SchemaCodes.Code209, dataSet, tableView.Name + ".ConstraintsRecordLevel");
					}
					#endregion

					#region Check tableview primary key: required
					// The view needs at least one field flagged PrimaryKey unless its access mode
					// is Static.
					bool primaryKey = false;
					foreach (TableViewField field in tableView.Fields)
					{
						if (field.PrimaryKey)
							primaryKey = true;

						// Table field calculations.
						foreach (FieldCalculationInfo cal in field.Calculations)
						{
							// The detail text is view, field and collection joined with dots, for
							// example Orders.Total.Calculations.
							if (cal.Expression.Trim().Length == 0)
								AddScreenErrorCode(SchemaCodes.Code209, dataSet, tableView.Name + "." + field.Name + ".Calculations");
						}

						// Table field constraints.
						foreach (ConstraintInfo constraint in field.Constraints)
						{
							if (constraint.Expression.Trim().Length == 0)
								AddScreenErrorCode(SchemaCodes.Code209, dataSet, tableView.Name + "." + field.Name + ".Constraints");
						}
					}
					if (!primaryKey && tableView.DataAccessMode != DataAccessModeEnum.Static)
					{
						AddScreenErrorCode(SchemaCodes.Code210, dataSet, tableView);
					}
					#endregion

					//MEMORYRESIDENT_READONLY
					if(tableView.MemoryResident)
					{
						bool tableViewRO = tableView.ReadOnly;
						bool tableRO = true;
						if(tableView.Table != null)
							tableRO = tableView.Table.ReadOnly;

						if(!tableViewRO || !tableRO)
						{
							AddScreenErrorCode(SchemaCodes.Code211, dataSet, tableView);
						}
					}

					// Cached data sets add two rules per view: the access mode must be Static, and
					// the view's PrimaryKey must be set.
					if ((dataSet.CacheProperties.CacheMode != CacheModeEnum.NotCached))
					{
						// REMOTEORCACHEDIT_READONLY
						if (tableView.DataAccessMode != DataAccessModeEnum.Static && (dataSet.CacheProperties.CacheMode != CacheModeEnum.NotCached))
						{
							AddScreenErrorCode(SchemaCodes.Code212, dataSet, tableView);
						}

						//PRIMARYKEYEMTYP3REMOTEORCACHEDIT
						if (ValueConverter.IsNullOrEmpty(tableView.PrimaryKey))
						{
							AddScreenErrorCode(SchemaCodes.Code213, dataSet, tableView);
						}
					}
				}

				// FIELD_REQUIRED
				if (dataSet.TableViews.Count == 0)
				{
					// Code601 marks a data set with no table views.
					AddScreenErrorCode(SchemaCodes.Code601, dataSet);
				}

				// CHECK viewrelations inside the dataset
				for (int j=0; j<dataSet.ViewRelations.Count; j++)
				{	
					ViewRelation viewRelation = dataSet.ViewRelations[j];
					// RELATIONVIEW_NAME_NOT_PRESENT
					if (ValueConverter.IsNullOrEmpty(viewRelation))
					{
						AddScreenErrorCode(SchemaCodes.Code206, dataSet);
					}

					// OBJNAME_NOTPRESENT3DATASETDEFVW
					for( int k=j+1; k<dataSet.ViewRelations.Count; k++)
					{
						if (String.Compare(viewRelation.Name, dataSet.ViewRelations[k].Name, true, CultureInfo.InvariantCulture) == 0)
						{
							AddScreenErrorCode(SchemaCodes.Code207, dataSet, dataSet.ViewRelations[k]);
							break;
						}
					}

					// EMPTYMDFTABLE4VIEWRELATION
					if (viewRelation.Relation == null && !viewRelation.GetRowsEvent)
					{
						// A view relation without an underlying relation is accepted only when it
						// uses GetRowsEvent.
						AddScreenErrorCode(SchemaCodes.Code203, dataSet, dataSet.ViewRelations[j]);
					}
				}
			}
			#endregion

			#region Check Relations on the schema level
			// Check relations
			for (int i=0; i<_schema.Relations.Count; i++)
			{
				Relation relation = _schema.Relations[i];
				// RELATION_NAME - Name of the relation is missing
				if (_schema.Relations[i].Name.Trim().Length == 0)
				{
					AddScreenErrorCode(SchemaCodes.Code301, relation);
				}

				// OBJECT_NAME
				for (int j=i+1; j<_schema.Relations.Count; j++)
				{
					if (String.Compare(_schema.Relations[i].Name, _schema.Relations[j].Name, true, CultureInfo.InvariantCulture) == 0)
					{
						AddScreenErrorCode(SchemaCodes.Code308, relation);
						break;
					}
				}

				// PARENTTABLE_NAME_MISSING
				if (_schema.Relations[i].Parent == null)
				{
					// Parent and child are checked independently, so a relation missing both gets
					// two findings.
					AddScreenErrorCode(SchemaCodes.Code302, relation);
				}

				// CHILDTABLE_NAME_MISSING
				if (_schema.Relations[i].Child == null)
				{
					AddScreenErrorCode(SchemaCodes.Code303, relation);
				}

				// TABLEVIEW_NAME_MISSING1
				if (_schema.Relations[i] is CompositeRelation && 
					((CompositeRelation)_schema.Relations[i]).ParentTableView == null &&
					_schema.Relations[i].Parent is CompositeTable)
				{
					// For composite relations, a parent that is a composite table also needs a
					// parent table view; the child side is checked the same way next.
					AddScreenErrorCode(SchemaCodes.Code304, relation);
				}

				// TABLEVIEW_NAME_MISSING2
				if (_schema.Relations[i] is CompositeRelation && 
					((CompositeRelation)_schema.Relations[i]).ChildTableView == null &&
					_schema.Relations[i].Child is CompositeTable)
				{
					AddScreenErrorCode(SchemaCodes.Code305, relation);
				}

				#region Specific to SimpleRelation
				if (_schema.Relations[i] is SimpleRelation)
				{
					SimpleRelation sr = (SimpleRelation)relation;
					// REALTIONINFO_COLLECTION_NAMESIBIG4SIMPLERELATION
					if (sr.Joins.Count == 0)
					{
						// A simple relation with no joins is reported, and the join loop below
						// then does nothing.
						AddScreenErrorCode(SchemaCodes.Code701, relation);
					}

					for ( int j=0; j<sr.Joins.Count; j++)
					{
						Type type1 = null, type2 = null;

						// REALTIONINFO_LINKEDFIELD_NAME1
						if (sr.Joins[j].ParentField == null)
						{
							AddScreenErrorCode(SchemaCodes.Code306, relation, sr.Joins[j]);
						}
						else
						{
							// Field types are kept only for join sides that exist, so the
							// compatibility check below is skipped for a join that already has a
							// missing-field finding.
							type1 = sr.Joins[j].ParentField.Type; 
						}

						// REALTIONINFO_LINKEDFIELD_NAME2
						if (sr.Joins[j].ChildField == null)
						{
							AddScreenErrorCode(SchemaCodes.Code307, relation, sr.Joins[j]);
						}
						else
						{
							type2 = sr.Joins[j].ChildField.Type;
						}

						// TWO_LINKED_FIELDS_NOT_COMPATIBLE
						if (type1 != null && type2 != null && type1 != type2)
						{
							// Types must be exactly equal; for example, Int32 against Int64 is
							// reported.
							AddScreenErrorCode(SchemaCodes.Code309, relation, sr.Joins[j]);
						}
					}
				}
				#endregion

				#region Check relation conflicts
				for( int k=i+1; k<_schema.Relations.Count; k++)
				{
					Relation relation2 = _schema.Relations[k];

					// Only relations of the same runtime type are compared, and only with later
					// ones; the first duplicate found is reported on the earlier relation, with
					// the later one as detail.
					if(relation.GetType().Equals(relation2.GetType()) && IsDuplicateRelation(relation, relation2))
					{
						AddScreenErrorCode(SchemaCodes.Code310, relation, relation2);
						break;
					}
				}
				#endregion
			}
			#endregion

			#region Check Connections
			// Check connections
			for (int i=0; i<_schema.Connections.Count; i++)
			{
				// NAME_NOT_PRESNET
				if (_schema.Connections[i].Name.Trim().Length == 0)
				{
					AddScreenErrorCode(SchemaCodes.Code401, _schema.Connections[i]);
				}

				// OBJECT_NAME_EXISTS
				for (int j=i+1; j<_schema.Connections.Count; j++)
				{
					if (String.Compare(_schema.Connections[i].Name, _schema.Connections[j].Name, true, CultureInfo.InvariantCulture) == 0)
					{
						// Unlike the other name checks there is no break here, so a connection is
						// reported once per later connection with the same name. With three equal
						// names, the first gets two Code402 entries and the second gets one.
						AddScreenErrorCode(SchemaCodes.Code402, _schema.Connections[i]);
					}
				}

				// CONN_NOT_PRESENT
				if (_schema.Connections[i].ConnectionString.Trim().Length == 0)
				{
					// A blank or whitespace-only connection string is reported under its own code.
					AddScreenErrorCode(SchemaCodes.Code801, _schema.Connections[i]);
				}
			}
			#endregion

			// End marker; its detail boxes the error and warning totals as they stand now, and as
			// a marker code it leaves them unchanged.
			AddScreenErrorCode(SchemaCodes.Code1000, null, new object[] {_errorCount, _warningCount});		//END CODE
		}

		/// <summary>
		/// Finds the first view in tableViewUnchecked that is not the child of any view relation
		/// whose two ends are both still in the list, removes it, and returns it; returns null when
		/// there is no such view. Called repeatedly, it peels views off parents first, so views
		/// left over lie on a cycle or below one. With A→B and B→C, the calls return A, B, C, then
		/// null; with A→B and B→A, it returns null at once and both views stay.
		/// </summary>
		internal TableView TakeRootView(Diagram diagramDef, ref ArrayList tableViewUnchecked)
		{
			for ( int i=0; i<tableViewUnchecked.Count; i++)
			{
				TableView tempTableView = (TableView)tableViewUnchecked[i];
				bool isTerminality = true;
				for(int j=0; j<diagramDef.ViewRelations.Count; j++)
				{
					if (tableViewUnchecked.IndexOf(diagramDef.ViewRelations[j].Parent) > -1 &&
						tableViewUnchecked.IndexOf(diagramDef.ViewRelations[j].Child) > -1 &&
						diagramDef.ViewRelations[j].Child == tempTableView)
					{
						isTerminality = false;
						break;
					}
				}

				if (isTerminality)
				{
					tableViewUnchecked.Remove(tempTableView);
					return tempTableView;
				}
			}

			return null;
		}

		#region * Check relation direction of each table (including tableviews inside and relation between them) inside the diagram (including dataset and composite table).

		/********************
		* Valid cases:
		* case 1: should be directed
		*    composite relation
		*        0....+        0<---+
		*        |              |
		*       1         1   |
		*        V              |
		*        ...............+
		*        
		* case 2: should be directed
		*     terminal case
		*        1....0
		*        |
		*        0
		*        V
		*        ...............
		*****************************/
		// Summary:
		//		Check relation direction of each table (including tableviews inside and relation between them) 
		//		inside the diagram (including dataset and composite table).
		internal void ValidateCompositeJoins(Diagram diagramDef)
		{
			if( !(diagramDef is CompositeTableDef) )
				return;	//Only composite table diagrams are checked.
			if(diagramDef.TableViews.Count < 2)
				return;	//Series single table view don't have this inconsistency.

			// Recursively check root relations and elimiate them in the diagram recurrently.
			CompositeTableDef compositeTableDef = (CompositeTableDef)diagramDef;
			bool inconsistent = false;	//Indicator of any inconsistency in recursion procedure.

			// Tree traversal technique to find root: 
			// store the tableviews are processed and check no processed tableviews at the loop end;
			// find relations involved processed tableviews and store the relations are processed;

			//First add a TableView as the starting point which is assumed to be checked.
			ArrayList tableViewChecked = new ArrayList();
			// The first view seeds a reachability walk that ignores relation direction.
			tableViewChecked.Add(diagramDef.TableViews[0]);
			bool changedCheck = true;
			ArrayList tableViewRelationChecked = new ArrayList();

			// Each pass adds one new view, reached through a relation with one end inside the
			// checked set and the other outside, then restarts the scan; the loop ends when a full
			// scan adds nothing.
			while (changedCheck)
			{
				changedCheck = false;
				//Iterate relation to check processed tableviews.
				for (int j=0; j<diagramDef.ViewRelations.Count; j++)
				{
					TableView tableParent = diagramDef.ViewRelations[j].Parent;
					TableView tableChild = diagramDef.ViewRelations[j].Child;
					// XOR operation - Connect processed table (view) and unprocessed one.
					if ((tableViewChecked.IndexOf(tableParent) >= 0 && tableViewChecked.IndexOf(tableChild) < 0) ||
						(tableViewChecked.IndexOf(tableParent) < 0 && tableViewChecked.IndexOf(tableChild) >= 0))
					{
						tableViewRelationChecked.Add(diagramDef.ViewRelations[j]);
						tableViewChecked.Add((tableViewChecked.IndexOf(tableParent) < 0) ? tableParent : tableChild);
						changedCheck = true;
						break;
					}
				}
			}

			//Check if all tables (views) are processed.
			for (int i=0; i<diagramDef.TableViews.Count; i++)
			{
				// Any view not reached means the views are not all connected; Code107 is reported
				// once.
				if (tableViewChecked.IndexOf(diagramDef.TableViews[i]) < 0)
				{
					AddScreenErrorCode(SchemaCodes.Code107, compositeTableDef.CompositeTable);
					inconsistent = true;
					break;
				}
			}

			// Root condition: must be no more than one "1" in the end of relations. 
			// Elimiate terminality tableview and unprocessed ralations until no instance left.
			// Clone the list of tableview without referring the original ways of these two lists being changed at the same time.
			ArrayList tableViewUnCheck = new ArrayList();
			// A copy, so TakeRootView can remove views without touching diagramDef.TableViews.
			for (int i=0; i<diagramDef.TableViews.Count; i++)
			{
				tableViewUnCheck.Add(diagramDef.TableViews[i]);
			}
			// Peels root views until none can be taken; any view still in the copy afterwards lies
			// on a relation cycle or below one and is reported as Code108.
			TableView parent = TakeRootView(diagramDef, ref tableViewUnCheck);
			while (parent != null)
			{
				parent = TakeRootView(diagramDef, ref tableViewUnCheck);
			}
			
			if (tableViewUnCheck.Count > 0)
			{
				AddScreenErrorCode(SchemaCodes.Code108, compositeTableDef.CompositeTable);
				inconsistent = true;
			}

			// A connectivity or cycle finding ends the check here; the steps below run only on a
			// connected diagram without cycles.
			if (inconsistent)
				return;

			// Recursive checking for each relation.
			// Add the head (here should be only one) processed tableview as the starting point which is assumed to be checked.
			ArrayList tableViewAfterChecking = new ArrayList();
			ArrayList viewRelation_List = new ArrayList();
			int numTerminalCases = 0;
			// The head is the first view that is not the child of any view relation; only one head
			// is taken.
			for ( int i=0; i<diagramDef.TableViews.Count; i++)
			{
				TableView tableView = diagramDef.TableViews[i];
				// the head one must not be referred as child by any other tableview.
				bool isTheHead = true;
				for(int j=0; j<diagramDef.ViewRelations.Count; j++)
				{
					if (diagramDef.ViewRelations[j].Child == tableView)
					{
						isTheHead = false;
					}
				}
				if (isTheHead)
				{
					tableViewAfterChecking.Add(tableView);
					break;
				}
			}

			// Recursive check
			inconsistent = false;
			bool recheck;
			while (true)
			{
				// Check composite table first.
				recheck = true;
				// Grows the processed set from the head along ManyToOne relations, parent to
				// child, one view per scan, until a scan adds nothing.
				while (recheck)
				{
					recheck = false;
					for (int i=0; i<diagramDef.ViewRelations.Count; i++)
					{
						ViewRelation viewRelationTemp = diagramDef.ViewRelations[i];
						// XOR operation - Connect processed table view and unprocessed one with relation many-to-one.
						if (tableViewAfterChecking.IndexOf(viewRelationTemp.Parent) >= 0 &&
							tableViewAfterChecking.IndexOf(viewRelationTemp.Child) < 0 &&
							viewRelationTemp.Cardinality == RelationCardinalityEnum.ManyToOne)
						{
							tableViewAfterChecking.Add(viewRelationTemp.Child);
							viewRelation_List.Add(diagramDef.ViewRelations[i]);
							recheck = true;
							break;
						}
					}
				}
	
				// Then check one-to-one table.
				numTerminalCases = 0;
				ViewRelation teminalCase = null;
				ArrayList conflictingViews = new ArrayList();
				// Counts ManyToOne relations not yet taken whose parent is processed and whose
				// child is not; each child goes into conflictingViews, and the last such relation
				// is kept in teminalCase.
				for (int i=0; i<diagramDef.ViewRelations.Count; i++)
				{
					ViewRelation viewRelationTemp = diagramDef.ViewRelations[i];
					if (viewRelation_List.IndexOf(viewRelationTemp) == -1 && 
						tableViewAfterChecking.IndexOf(viewRelationTemp.Parent) >= 0 &&
						tableViewAfterChecking.IndexOf(viewRelationTemp.Child) == -1 &&
						viewRelationTemp.Cardinality == RelationCardinalityEnum.ManyToOne)
					{
						numTerminalCases++;
						conflictingViews.Add(viewRelationTemp.Child);
						teminalCase = viewRelationTemp;
					}
				}
	
				// More than one such relation reports Code110 with the first two children as
				// detail and ends the walk.
				if (numTerminalCases > 1)
				{
					AddScreenErrorCode(SchemaCodes.Code110, compositeTableDef.CompositeTable, new object[]{conflictingViews[0], conflictingViews[1]});			
					inconsistent = true;
					break;
				}
	
				// A single candidate is added to the processed set before the coverage check.
				if (teminalCase != null)
				{
					tableViewAfterChecking.Add(teminalCase.Child);
					viewRelation_List.Add(teminalCase);
				}
	
				//Check unprocessrelation and tableview after categorized operation.
				bool isUncheckedTable = false;
				for (int i=0; i<diagramDef.TableViews.Count; i++)
				{
					if (tableViewAfterChecking.IndexOf(diagramDef.TableViews[i]) == -1)
					{
						isUncheckedTable = true;
						break;
					}
				}	
	
				// If views remain unprocessed and no candidate was found this round, Code107 is
				// reported and the walk stops; otherwise another round starts. Once every view is
				// processed, the loop ends.
				if (isUncheckedTable)
				{
					if (numTerminalCases == 0)
					{
						AddScreenErrorCode(SchemaCodes.Code107, compositeTableDef.CompositeTable);
						inconsistent = true;
						break;
					}
					continue;
				}		
				break;
			}

			if (inconsistent)
				return;
			
			// Check cascade update rule where table view has parent (the right of tableviews) and Enforce constraints and update rule cascade.
			/********************
				* Valid case: cascade update rule required.
				* case 1: tableview has parent (right side table view).
				*        parent....1
				*         |
				*         0
				*         V
				*        child (1)....1  1..0 other child
				*          |                |
				*         0                0
				*         V                V
				*        ...............  .....................
				*****************************/
			for (int i=0; i<diagramDef.TableViews.Count; i++)
			{
				// Only views whose first parent relation is ManyToOne and backed by a
				// SimpleRelation, in a writable composite table with a writable parent view, are
				// examined; all others are skipped.
				TableView tableView = diagramDef.TableViews[i];
				if (tableView.Parents.Count == 0 || compositeTableDef.CompositeTable.ReadOnly)
					continue;
				
				ViewRelation tableViewRelation = tableView.Parents[0];
				if (tableViewRelation.Cardinality != RelationCardinalityEnum.ManyToOne)
					continue;
				
				SimpleRelation simpleRelation = (tableViewRelation.Relation as SimpleRelation);
				if ( simpleRelation == null)
				{
					continue;
				}
				
				TableView parentTableView = tableViewRelation.Parent;
				if (parentTableView == null || parentTableView.ReadOnly)
					continue;

				// A join qualifies when its parent field is writable, appears among the parent
				// view's fields, and is exposed through a writable composite table field; one
				// qualifying join is enough.
				bool hasReadWriteField = false;
				//Check if writable field exists.
				for (int j=0; j<simpleRelation.Joins.Count; j++)
				{
					TableField tableField = simpleRelation.Joins[j].ParentField;
					if(tableField == null || tableField.ReadOnly)
						continue;

					//Check if parent table view has this field.
					TableViewField tableViewField = null;
					for ( int k=0; k<parentTableView.Fields.Count; k++)
					{
						if (parentTableView.Fields[k].TableField == tableField)
						{
							tableViewField = parentTableView.Fields[k];
							break;
						}
					}

					if(tableViewField == null)
						continue;

					//Check if composite table has this field.
					CompositeTableField compositeTableField = null;
					for( int k=0; k<compositeTableDef.CompositeTable.Fields.Count; k++)
					{
						CompositeTableField compositeKeyTemp = (CompositeTableField)compositeTableDef.CompositeTable.Fields[k];
						if (compositeKeyTemp.TableViewField == tableViewField)
						{
							compositeTableField = compositeKeyTemp;
							break;
						}
					}

					if(compositeTableField == null || compositeTableField.ReadOnly)
						continue;

					hasReadWriteField = true;
					break;
				}

				if (!hasReadWriteField)
					continue;
				
				// When such a writable key exists, the relation must enforce constraints with a
				// Cascade update rule; otherwise Code124 is reported with the relation as detail.
				if (!simpleRelation.EnforceConstraints || simpleRelation.UpdateCascadeRule != ReferentialIntegrityRuleEnum.Cascade)
				{
					AddScreenErrorCode(SchemaCodes.Code124, compositeTableDef.CompositeTable, simpleRelation);
				}
			}
		}
		#endregion

		#region Compare redundant relation
		/// <summary>
		/// Treats two simple relations as the same when they join the same fields, regardless of
		/// join order or which side is parent. Each side's fields become Table.Field strings (with
		/// an empty table part when the field has no table), which are sorted, concatenated and
		/// compared either straight or swapped. For example, sr1 with parent Customers.Id and child
		/// Orders.CustId, and sr2 with parent Orders.CustId and child Customers.Id, match when
		/// swapped. Different join counts, or zero joins, return false; null fields are left out of
		/// the strings.
		/// </summary>
		internal bool HasSameJoins( SimpleRelation sr1, SimpleRelation sr2 )
		{
			if ( sr1.Joins.Count != sr2.Joins.Count || sr1.Joins.Count == 0 )
				return false;

			ArrayList strParentField1 = new ArrayList();
			ArrayList strChildField1 = new ArrayList();
			ArrayList strParentField2 = new ArrayList();
			ArrayList strChildField2 = new ArrayList();

			string strParentField1Sort = "";
			string strChildField1Sort = "";
			string strParentField2Sort = "";
			string strChildField2Sort = "";

			for (int i=0; i<sr1.Joins.Count; i++)
			{
				if (sr1.Joins[i].ParentField != null)
				{
					TableField tempTableField = sr1.Joins[i].ParentField;
					strParentField1.Add((tempTableField.Table != null ? tempTableField.Table.Name : "") + "." + tempTableField.Name);
				}

				if (sr1.Joins[i].ChildField != null)
				{
					TableField tempTableField = sr1.Joins[i].ChildField;
					strChildField1.Add((tempTableField.Table != null ? tempTableField.Table.Name : "") + "." + tempTableField.Name);
				}

				if (sr2.Joins[i].ParentField != null)
				{
					TableField tempTableField = sr2.Joins[i].ParentField;
					strParentField2.Add((tempTableField.Table != null ? tempTableField.Table.Name : "") + "." + tempTableField.Name);
				}

				if (sr2.Joins[i].ChildField != null)
				{
					TableField tempTableField = sr2.Joins[i].ChildField;
					strChildField2.Add((tempTableField.Table != null ? tempTableField.Table.Name : "") + "." + tempTableField.Name);
				}
			}

			// Sorting removes the effect of join order before the lists are concatenated.
			strParentField1.Sort();
			 strChildField1.Sort();
			 strParentField2.Sort();
			strChildField2.Sort();
			
			
			for( int i=0; i<strParentField1.Count; i++)
				strParentField1Sort += strParentField1[i].ToString();
			for( int i=0; i<strChildField1.Count; i++)
				strChildField1Sort += strChildField1[i].ToString();
			for( int i=0; i<strParentField2.Count; i++)
				strParentField2Sort += strParentField2[i].ToString();
			for( int i=0; i<strChildField2.Count; i++)
				strChildField2Sort += strChildField2[i].ToString();

			// The first pair compares the relations in the same direction; the second pair
			// compares them with parent and child reversed.
			if(	(strParentField1Sort == strParentField2Sort && strChildField1Sort == strChildField2Sort) ||
				(strParentField1Sort == strChildField2Sort && strChildField1Sort == strParentField2Sort))
				return true;
		
			return false;
		}

		/// <summary>
		/// Only a pair of SimpleRelations can be duplicates; every other combination returns false.
		/// </summary>
		internal bool IsDuplicateRelation(Relation relation1, Relation relation2)
		{
			if( relation1 is SimpleRelation && relation2 is SimpleRelation)
				return HasSameJoins((SimpleRelation)relation1, (SimpleRelation)relation2);
	
			return false;
		}
		#endregion * Compare redundant relation

		#endregion ** internals

		#region ** List

		/// <summary>
		/// Detail object of each entry; index i lines up with CodeDetails and SourceDetails. The
		/// live list is returned, and the next Validate clears it.
		/// </summary>
		internal ArrayList ObjectDetails
		{
			get { return _arrayList; }
		}

		/// <summary>
		/// Boxed int codes in report order, including header and marker codes.
		/// </summary>
		internal ArrayList CodeDetails
		{
			get { return _errorObjects; }
		}

		/// <summary>
		/// Schema object of each entry; it is null for the start and end markers.
		/// </summary>
		internal ArrayList SourceDetails
		{
			get { return _allObjects; }
		}

		/// <summary>
		/// Get number of error in the schema design
		/// </summary>
		public int ErrorCount
		{
			// Number of non-marker codes below Code500 from the last Validate; zero before
			// Validate has run.
			get { return _errorCount; }
		}

		/// <summary>
		/// Get number of warning in the schema design
		/// </summary>
		public int WarningCount
		{
			// Number of non-marker codes at or above Code500 from the last Validate; zero before
			// Validate has run.
			get { return _warningCount; }
		}
		#endregion
	}
	#endregion
}
