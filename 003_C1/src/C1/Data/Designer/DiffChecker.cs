/*
 * Compares a design schema against the live database behind one connection and reports each
 * difference as a node in a Windows Forms tree. Execute first opens a SchemaImporter, which
 * supplies the database's tables as DataTables and its relations as RelationInfo entries. It then
 * matches database tables to schema DbTables, compares their columns and properties, and checks
 * SQL-based and missing tables. Finally it matches database relations to SimpleRelations in both
 * directions. Each result node and progress message is posted to the tree with BeginInvoke, and
 * error and warning counts build up in two fields until a closing summary node reports them.
 */
using System;
using System.Collections;
using System.Globalization;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using App.Data;
using C1.Data.SchemaObjects;
using C1.Data.Design;
namespace C1.Data.Designer
{
	using C1.Data.Designer.Gui;

	/// <summary>
	/// Callers construct it, set the Show/Check properties and ImportObjects, then call Execute
	/// once per run; Execute resets the counters and calls Open itself.
	/// </summary>
	public class DiffChecker
	{

		/// <summary>
		/// The two flags decide which phases Execute runs: the table comparison, the relation
		/// comparison, or both.
		/// </summary>
		public DiffChecker (Schema schema, Connection connection, bool checkTables, bool checkRelations)
		{
			m_connection = connection;
			m_schema = schema;
			m_checkRelations = checkRelations;
			m_checkTables = checkTables;
		}

		/// <summary>
		/// ImportObjects gives the checked table types, so it must be set before this runs for the
		/// filter to apply. m_si is replaced on every call, and Execute reads InternalDataSet and
		/// Relations from that new instance.
		/// </summary>
		public void Open ()
		{
			m_si = new SchemaImporter (m_schema, m_connection.ConnectionType);
			m_si.Connection = m_connection;
			m_si.TableTypes.SetCheckedIndices(m_importObjects);
			m_si.Open (m_connection.ConnectionString);
		}

		private bool m_checkRelations = true;
		private bool m_checkTables = true;
		/// <summary>
		/// Both counters are reset at the start of Execute. Every reported problem adds one, and
		/// the final ComparisonFinished node shows the totals.
		/// </summary>
		private int m_errors = 0;
		private int m_warnings = 0;

		/// <summary>
		/// Catches the one case the column loop in Execute cannot see, a schema field whose
		/// DbFieldName is not among the imported columns, and adds it as an error under tableNode.
		/// Fields with an empty DbFieldName are skipped. Non-DbTable tables, unbound tables and
		/// tables on another connection add nothing.
		/// </summary>
		public void CheckExtraSchemaTableElements (Table t1, System.Data.DataTable table, DiffNode tableNode)
		{
			if (t1 is DbTable )
			{
				DbTable dbt = (DbTable)t1;
				// Only Bound tables on this connection map directly onto database
				// columns. SQL-based tables are checked separately against their query result.
				if (dbt.DataMode == DataModeEnum.Bound && dbt.Connection == m_connection) 
				{
					for (int i = 0; i < dbt.Fields.Count; i ++)
					{
						DbTableField fld = (DbTableField)dbt.Fields[i];
						if (fld.DbFieldName.Length > 0)
						{
							// The lookup is by the field's database name, so a column renamed in
							// the database is caught here. The loop in Execute only catches the
							// reverse case, a column missing from the schema.
							System.Data.DataColumn dataColumn = table.Columns[fld.DbFieldName];
							if (dataColumn == null)
							{
								DiffNode node = tableNode.Add (Consts.IconIndex1, ComparisonMessages.BoundFieldInvalidDbFieldName, fld);
								node.Tag = fld.Table;
								m_errors ++;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Every tree update is posted with BeginInvoke to the thread that owns outputControl.
		/// ThreadAbortException is always rethrown, so aborting the running thread stops the
		/// comparison, while any other exception becomes an error node. Phases run in a fixed
		/// order: connect, tables, missing tables, relations, other relations, then the summary.
		/// </summary>
		public void Execute(TreeView outputControl)
		{
			m_errors = 0;
			m_warnings = 0;
			outputControl.BeginInvoke(new TreeViewEventHandler (MainForm.AddDiffNode), new object [] {null, new TreeViewEventArgs( new DiffNode (Consts.IconIndex10, ComparisonMessages.ComparingObjects, m_connection))});
			outputControl.BeginInvoke(new DiffProgressStatusEventHandler (MainForm.ReportDiffProgress), new Object [] {null, new DiffProgressEventArgs (ComparisonMessages.ConnectingToDatabase)} );
			// If the connection fails, Execute returns after posting the ConnectionFailed node, so
			// neither the summary node nor StopDiffThread is posted on that path.
			try 
			{
				Open ();
			}
			catch (Exception ex)
			{
				if (!(ex is System.Threading.ThreadAbortException))
				{
					DiffNode connectNode = new DiffNode (Consts.IconIndex1, ComparisonMessages.ConnectionFailed, m_connection.Name, ex.Message);
					outputControl.BeginInvoke(new TreeViewEventHandler (MainForm.AddDiffNode), new object [] {null, new TreeViewEventArgs( connectNode)});
					return;
				}
				else
					throw ex;
			}

			if (m_checkTables)
			{
				//
				//	Tables
				//
				outputControl.BeginInvoke(new DiffProgressStatusEventHandler (MainForm.ReportDiffProgress), new Object [] {null, new DiffProgressEventArgs (ComparisonMessages.ComparingTables)} );
				// Collects every schema table matched to an imported database table. The
				// missing-tables pass then treats any schema table not in this list as absent from
				// the database.
				ArrayList  importedTables = new ArrayList ();
				for (int i = 0; i < m_si.InternalDataSet.Tables.Count; i ++)
				{
					try 
					{
						System.Data.DataTable table = m_si.InternalDataSet.Tables[i];
						int tablesCounter = 0;
						// One database table can be matched by several schema tables. Each pass
						// passes importedTables back to GetDBTable and then adds the table it
						// found, and the loop ends when GetDBTable returns null.
						for (;;)
						{
							DiffNode tableNode = new DiffNode ();
							string tableName = table.TableName;
							// The DbTableName extended property, when present, is used instead of
							// the DataTable name to look up the schema table.
							if (table.ExtendedProperties.Contains ("DbTableName"))
								tableName = (string)table.ExtendedProperties["DbTableName"];
							DbTable t1 = C1DataSchemaManager.GetDBTable (m_connection, tableName, importedTables); 
							if (t1 == null)
							{
								// A database table is reported missing from the schema only when
								// no schema table matched it at all (tablesCounter still 0) and
								// ShowMissingTables is set. After one or more matches, a null
								// simply ends the loop.
								if (tablesCounter != 0 || !ShowMissingTables)
									break;
								tableNode.Init (Consts.IconIndex2, ComparisonMessages.TableMissingInSchema, table); 
								m_warnings ++;
								outputControl.BeginInvoke(new TreeViewEventHandler (MainForm.AddDiffNode), new object [] {null, new TreeViewEventArgs( tableNode)});
								break;
							}
							tablesCounter ++;
							importedTables.Add (t1);
							// Walks the database columns and reports those with no schema field.
							// For matched fields, when CheckColumnProperties is set, it compares
							// every property named in dataFieldPropNames.
							for (int j = 0; j < table.Columns.Count; j ++)
							{
								DbTableField fld = C1DataSchemaManager.GetDBTableField (t1, table.Columns[j].ColumnName);
								if (fld == null)
								{
									if (ShowMissingFields)
									{
										DiffNode node = tableNode.Add (Consts.IconIndex2, ComparisonMessages.FieldMissingInSchemaTable, table, table.Columns[j].ColumnName);
										node.Tag = t1;
										m_warnings ++;
									}
								}
								else
								{
									if (CheckColumnProperties)
									{
										for (int k = 0; k < dataFieldPropNames.Count; k ++)
										{
											string propName = dataFieldPropNames[k].ToString ();

											// A property name that the field's runtime type does
											// not have gives a null PropertyInfo and is skipped,
											// with no warning.
											PropertyInfo pi = fld.GetType().GetProperty (propName);
											if (pi != null)
											{
												if (propName == "DefaultValue") 
													pi = fld.GetType().GetProperty ("DefaultValueString");

												object currValue = pi.GetValue (fld, new Object [] {});
												object metaValue = SchemaImporter.GetColumnProperty (table.Columns[j], propName);
												// A null metaValue means the database gave no value
												// for that property, so no comparison is made.
												if (metaValue != null)
												{
													// sValue is only the text shown in the warning; the
													// comparison itself uses the raw currValue and
													// metaValue objects.
													string sValue = metaValue.ToString ();
													if (propName == "NativeDbType") 
													{
														if (metaValue.Equals (-1))
															sValue = "Any(-1)";
														// For NativeDbType the display text is the enum
														// member name with the number in brackets, for
														// example "Name(5)". When the field has no
														// connection or enum type, "?(5)" is shown instead.
														Type nativeDbType = (fld.Connection != null) ? fld.Connection.NativeDBTypeEnum : null;
														if (nativeDbType == null)
															sValue = "?(" + metaValue.ToString () + ")";
														else
															sValue = Enum.GetName (nativeDbType, metaValue) + "(" + metaValue.ToString () + ")";
															
													}
													else
													{ 
														// Other values are shown through their TypeConverter
														// in the current UI culture, so a number or bool
														// appears as the user would write it.
														TypeConverter tc = TypeDescriptor.GetConverter (metaValue);
														if (tc != null &&
															tc.CanConvertTo (typeof (string)))
															sValue = tc.ConvertToString (null, CultureInfo.CurrentUICulture, metaValue);
													}
													if (currValue != null && !(currValue.Equals (metaValue)))
													{
														DiffNode node = tableNode.Add (Consts.IconIndex2, ComparisonMessages.FieldPropertyInconsistent, fld, propName, sValue);
														node.Tag = t1;
														m_warnings ++;
													}
												}
											}
										}
										// Only one direction of a nullability mismatch is
										// reported: the database forbids nulls while the schema
										// field allows them. A schema field that forbids nulls on
										// a nullable column produces no warning.
										object allowDbNull = SchemaImporter.GetColumnProperty (table.Columns[j], "AllowDbNull");
										if (allowDbNull != null)
										{
											bool bAllowDbNull = (bool)allowDbNull;
											if (!bAllowDbNull && fld.AllowDbNull == true)
											{
												DiffNode node = tableNode.Add (Consts.IconIndex2, ComparisonMessages.FieldPropertyInconsistent, fld, "AllowDbNull", bAllowDbNull.ToString (CultureInfo.CurrentUICulture));
												node.Tag = t1;
												m_warnings ++;
											}
										}
									}
								}
							}
							// Runs after the column loop so its errors land under the same table
							// node. The node's final icon and message then depend on whether any
							// child was added.
							CheckExtraSchemaTableElements (t1, table, tableNode);
							if (tableNode.Nodes.Count > 0)
								tableNode.Init (Consts.IconIndex3, ComparisonMessages.TableErrorsWarnings, t1.DbTableName, t1.Name);
							else
								tableNode.Init (Consts.IconIndex8, ComparisonMessages.TableOk, t1.DbTableName, t1.Name);
							tableNode.Tag = t1;
							outputControl.BeginInvoke(new TreeViewEventHandler (MainForm.AddDiffNode), new object [] {null, new TreeViewEventArgs( tableNode)});
						}
					}
					catch (Exception ex)
					{
						if (!(ex is System.Threading.ThreadAbortException))
						{
							DiffNode node = new DiffNode (Consts.IconIndex1, ComparisonMessages.GenericError, ex.Message);
							outputControl.BeginInvoke(new TreeViewEventHandler (MainForm.AddDiffNode), new object [] {null, new TreeViewEventArgs( node)});
							m_errors ++;
						}
						else
							throw ex;
					}
				}

				//
				//	Missing tables
				//
				for (int i = 0; i < m_schema.Tables.Count; i ++)
				{
					try
					{
						if (importedTables.IndexOf (m_schema.Tables[i]) == -1 && m_schema.Tables[i] is DbTable)
						{
							DbTable t1 = (DbTable)m_schema.Tables[i];
							if (t1.Connection != m_connection)
								continue;
							if (t1.DataMode == DataModeEnum.SqlBased)
							{
								// The node starts as TableOk and is re-initialised with
								// TableErrorsWarnings if any child is added later. An empty select
								// command ends the check early with a single warning when
								// ShowWarningForEmptyCommandText is set.
								DiffNode tableNode = new DiffNode (Consts.IconIndex8, ComparisonMessages.TableOk, Consts.SqlSuffix, t1.Name);
								if (ValueConverter.IsNullOrEmpty (t1.SelectCommandText) && this.ShowWarningForEmptyCommandText)
								{
									tableNode.Init (Consts.IconIndex3, ComparisonMessages.TableErrorsWarnings, Consts.SqlSuffix, t1); 
									tableNode.Tag = t1;
									tableNode.Add (Consts.IconIndex2, ComparisonMessages.EmptySelectCommandText, t1);
									outputControl.BeginInvoke(new TreeViewEventHandler (MainForm.AddDiffNode), new object [] {null, new TreeViewEventArgs( tableNode)});
									m_warnings ++;
									continue;
								}
								System.Data.DataTable schemaDataTable = null;
								try 
								{
									// The DataTable returned here is read row by row with each
									// row's "ColumnName" value, so each row describes one result
									// column of the table's command. If the call fails, only an
									// error node is posted for this table and its table node is
									// never shown.
									schemaDataTable = SchemaImporter.GetSqlSchemaTable (t1, null, CommandTypeEnum.Text);
								}
								catch (Exception ex)
								{
									if (!(ex is System.Threading.ThreadAbortException))
									{
										DiffNode node = new DiffNode (Consts.IconIndex1, ComparisonMessages.FieldRetrieveError, t1, ex.Message);
										outputControl.BeginInvoke(new TreeViewEventHandler (MainForm.AddDiffNode), new object [] {null, new TreeViewEventArgs( node)});
										m_errors ++;
									}
									else
										throw ex;
								}
								if (schemaDataTable != null)
								{
									// Holds the schema fields that matched a result column. The
									// loop after the column pass uses it to flag schema fields
									// that the query no longer returns.
									ArrayList importedFields = new ArrayList ();
									for (int j = 0; j < schemaDataTable.Rows.Count; j ++)
									{
										System.Data.DataRow schemaRow = schemaDataTable.Rows [j];
										string fieldName = (string) schemaRow ["ColumnName"];
										DbTableField fld = (DbTableField) t1.Fields [fieldName];
										if (fld != null && !CheckColumnProperties)
											importedFields.Add (fld);
										else if (fld != null && CheckColumnProperties)
										{
											importedFields.Add (fld);
											// For SQL-based tables the property list is
											// safeAppendedProps, which holds every name in
											// dataFieldPropNames except PrimaryKey.
											for (int k = 0; k < safeAppendedProps.Count; k ++)
											{
												string propName = safeAppendedProps[k].ToString ();
												PropertyInfo pi = fld.GetType().GetProperty (propName);
												if (pi != null)
												{
													object currValue = pi.GetValue (fld, new Object [] {});
													object metaValue = SchemaImporter.GetSchemaRowProperty (schemaRow, propName);
													if (metaValue != null)
													{
														string sValue = metaValue.ToString ();
														if (dataFieldPropNames[k].Equals ("NativeDbType")) 
														{
															if (metaValue.Equals (-1))
																sValue = "Any(-1)";
															Type nativeDbType = (fld.Connection != null) ? fld.Connection.NativeDBTypeEnum : null;
															if (nativeDbType == null)
																sValue = "?(" + metaValue.ToString () + ")";
															else
																sValue = Enum.GetName (nativeDbType, metaValue) + "(" + metaValue.ToString () + ")";
															
														}
														else
														{ 
															TypeConverter tc = TypeDescriptor.GetConverter (metaValue);
															if (tc != null &&
																tc.CanConvertTo (typeof (string)))
																sValue = tc.ConvertToString (null, CultureInfo.CurrentUICulture, metaValue);
														}
														if (currValue != null && !(currValue.Equals(metaValue)))
														{
															DiffNode node = tableNode.Add (Consts.IconIndex2, ComparisonMessages.FieldPropertyInconsistent, fld, propName, sValue);
															node.Tag = t1;
															m_warnings ++;
														}
													}
												}
											}

											// Same nullability rule as for bound tables: only
											// "database NOT NULL, schema nullable" is reported.
											object allowDbNull = SchemaImporter.GetSchemaRowProperty (schemaRow, "AllowDbNull");
											if (allowDbNull != null)
											{
												bool bAllowDbNull = (bool)allowDbNull;
												if (!bAllowDbNull && fld.AllowDbNull == true)
												{
													DiffNode node = tableNode.Add (Consts.IconIndex2, ComparisonMessages.FieldPropertyInconsistent, fld, "AllowDbNull", bAllowDbNull.ToString (CultureInfo.CurrentUICulture));
													node.Tag = t1;
													m_warnings ++;
												}
											}
										}
										else
										{
											// A result column with no schema field is reported
											// under the SQL suffix label, and only when
											// ShowMissingFields is set.
											if (ShowMissingFields)
											{
												tableNode.Add (Consts.IconIndex2, ComparisonMessages.FieldMissingInSchemaTable, Consts.SqlSuffix, fieldName);
												m_warnings ++;
											}
										}
									}
									// Any schema field not collected in importedFields has no
									// matching result column and counts as an error, not a
									// warning.
									for (int j = 0; j < t1.Fields.Count; j ++)
									{
										if (importedFields.IndexOf(t1.Fields[j]) < 0)
										{
											DiffNode node = tableNode.Add (Consts.IconIndex1, ComparisonMessages.SqlFieldInvalidDbFieldName, t1.Fields[j]);
											node.Tag = t1;
											m_errors ++;
										}
									}
									if (tableNode.Nodes.Count > 0)
										tableNode.Init (Consts.IconIndex3, ComparisonMessages.TableErrorsWarnings, Consts.SqlSuffix, t1.Name);
									outputControl.BeginInvoke(new TreeViewEventHandler (MainForm.AddDiffNode), new object [] {null, new TreeViewEventArgs( tableNode)});
								}
							}
							else if (t1.DataMode == DataModeEnum.Bound)
							{
								// A Bound schema table that no database table matched is an error,
								// because its data source does not exist on this connection.
								DiffNode tableNode = new DiffNode (Consts.IconIndex3, ComparisonMessages.BoundTableMissingInDatabase, t1, t1.DbTableName);
								m_errors ++;
								outputControl.BeginInvoke(new TreeViewEventHandler (MainForm.AddDiffNode), new object [] {null, new TreeViewEventArgs( tableNode)});
							}
						}
					}
					catch (Exception ex)
					{
						if (!(ex is System.Threading.ThreadAbortException))
						{
							DiffNode node = new DiffNode (Consts.IconIndex1, ComparisonMessages.GenericError, ex.Message);
							outputControl.BeginInvoke(new TreeViewEventHandler (MainForm.AddDiffNode), new object [] {null, new TreeViewEventArgs( node)});
							m_errors ++;
						}
						else
							throw ex;
					}
				}
			}

			if (m_checkRelations)
			{
				//
				//	Simple relations
				//
				outputControl.BeginInvoke(new DiffProgressStatusEventHandler (MainForm.ReportDiffProgress), new Object [] {null, new DiffProgressEventArgs (ComparisonMessages.ComparingRelations)} );
				// Holds the schema SimpleRelations that matched a database relation exactly. The
				// "Other relations" pass reports every SimpleRelation not in this list, with
				// details.
				ArrayList importedSimpleRelations = new ArrayList ();
				foreach (SchemaImporter.RelationInfo simpleRelationDef in m_si.Relations.Values)
				{
					try 
					{
						string relationName = simpleRelationDef.RelationName;
						int relationCounter = 0;
						ArrayList importedParents = new ArrayList ();
						ArrayList importedChildren = new ArrayList ();
						// As with tables, several schema tables may map onto the parent (or child)
						// database table. Each list is filled by passing it back to GetDBTable
						// until GetDBTable returns null.
						DbTable ip = C1DataSchemaManager.GetDBTable (m_connection, simpleRelationDef.ParentTableName); 
						while (ip != null)
						{
							importedParents.Add (ip);
							ip = C1DataSchemaManager.GetDBTable (m_connection, simpleRelationDef.ParentTableName, importedParents); 
						}
						DbTable ic = C1DataSchemaManager.GetDBTable (m_connection, simpleRelationDef.ChildTableName); 
						while (ic != null)
						{
							importedChildren.Add (ic);
							ic = C1DataSchemaManager.GetDBTable (m_connection, simpleRelationDef.ChildTableName, importedChildren); 
						}
						// Every parent and child schema-table pair is checked, so with 2 parent
						// tables and 3 child tables, 6 pairs are examined against all schema
						// relations.
						for (int j = 0; j < importedParents.Count; j ++)
						{
							for (int k = 0; k < importedChildren.Count; k ++)
							{
								int sr = 0;
								DbTable parent = (DbTable)importedParents[j];
								DbTable child = (DbTable)importedChildren[k];
								SimpleRelation _sr = null;
								for (int l = 0; l < m_schema.Relations.Count; l ++)
								{
									if (m_schema.Relations[l] is SimpleRelation)
									{
										SimpleRelation r = (SimpleRelation)m_schema.Relations[l];
										// The check against importedSimpleRelations stops one
										// schema relation from being matched to two database
										// relations.
										if (r.Parent == parent &&
											r.Child == child &&
											importedSimpleRelations.IndexOf (r) == -1 && 
											parent != null && 
											child != null)
										{
											sr ++;
											_sr = (SimpleRelation)m_schema.Relations[l];
											bool ok = true;
											DiffNode relationNode = new DiffNode ();
											// With a null node this call only tests. A relation
											// whose joins differ is not added to
											// importedSimpleRelations, so the "Other relations"
											// pass reports it later with its differences listed.
											ok = MatchesImportRelation (_sr, simpleRelationDef, null); 
											if (ok)
											{
												relationNode.Init (Consts.IconIndex9, ComparisonMessages.RelationOk, relationName ,_sr.Name);
												outputControl.BeginInvoke(new TreeViewEventHandler (MainForm.AddDiffNode), new object [] {null, new TreeViewEventArgs( relationNode)});
												importedSimpleRelations.Add (_sr);
												relationCounter ++;
											}
										}
									}
								}
								// The sr count includes near matches whose joins differ, so
								// "missing between tables" is reported only when the schema has no
								// relation at all between this parent and child.
								if (sr == 0 && ShowMissingRelations)
								{
									DiffNode relationNode = new DiffNode (Consts.IconIndex2, ComparisonMessages.DatabaseRelationBetweenTablesMissing, parent.Name, child.Name, relationName);
									for (int l = 0; l < simpleRelationDef.ParentColumns.Count; l ++)
									{
										// Each child line shows one column pair of the database
										// relation in the form Parent.Col = Child.Col, using
										// ParentColumns and ChildColumns at the same index.
										string[] fc = {simpleRelationDef.ParentTableName, ".", simpleRelationDef.ParentColumns[l], " = ", simpleRelationDef.ChildTableName, ".", simpleRelationDef.ChildColumns[l]};
										relationNode.Add (Consts.IconIndex2, String.Concat (fc), simpleRelationDef); 
									}
									outputControl.BeginInvoke(new TreeViewEventHandler (MainForm.AddDiffNode), new object [] {null, new TreeViewEventArgs( relationNode)});
									m_warnings ++;
								}
							}
						}
						// Reports a database relation as absent from the schema only when one of
						// its two tables has no schema counterpart. When both tables exist, the
						// pair loop above has already reported what was missing.
						if (relationCounter == 0)
						{
							if(importedParents.Count == 0 || importedChildren.Count == 0)
							{
                                if (ShowMissingRelations)
                                {
                                    DiffNode relationNode = new DiffNode(Consts.IconIndex2, ComparisonMessages.DatabaseRelationNotInSchema, relationName);
                                    for (int j = 0; j < simpleRelationDef.ParentColumns.Count; j++)
                                    {
                                        string[] fc = { simpleRelationDef.ParentTableName, ".", simpleRelationDef.ParentColumns[j], " = ", simpleRelationDef.ChildTableName, ".", simpleRelationDef.ChildColumns[j] };
                                        relationNode.Add(Consts.IconIndex2, String.Concat(fc), simpleRelationDef);
                                    }
                                    outputControl.BeginInvoke(new TreeViewEventHandler(MainForm.AddDiffNode), new object[] { null, new TreeViewEventArgs(relationNode) });
                                    m_warnings++;
                                }
							}
						}

					}
					catch (Exception ex)
					{
						if (!(ex is System.Threading.ThreadAbortException))
						{
							DiffNode node = new DiffNode (Consts.IconIndex1, ComparisonMessages.GenericError, ex.Message);
							outputControl.BeginInvoke(new TreeViewEventHandler (MainForm.AddDiffNode), new object [] {null, new TreeViewEventArgs( node)});
							m_errors ++;
						}
						else
							throw ex;
					}
				}								

				//
				//	Other relations
				//
				for (int i = 0; i < m_schema.Relations.Count; i ++)
				{
					// Each relation has its own catch, so a failure adds a GenericError node and
					// the next relation is still checked.
					try
					{
						if (m_schema.Relations[i] is SimpleRelation && importedSimpleRelations.IndexOf (m_schema.Relations[i]) == -1)
						{
							SimpleRelation r = (SimpleRelation)m_schema.Relations[i];
							DbTable parent = (DbTable)r.Parent;
							DbTable child = (DbTable)r.Child;
							// A relation with an unset end is reported only when its set end
							// belongs to this connection, so relations of other connections stay
							// silent.
							if (parent == null || child == null )
							{
								if (child != null && child.Connection == m_connection || parent != null && parent.Connection == m_connection)
								{
									DiffNode relationNode = new DiffNode (Consts.IconIndex5, ComparisonMessages.RelationTableNotSpecified, r);
									outputControl.BeginInvoke(new TreeViewEventHandler (MainForm.AddDiffNode), new object [] {null, new TreeViewEventArgs( relationNode)});
									m_warnings ++;
								}
								continue;
							}

							// A relation with exactly one end on this connection cannot exist in
							// this database as one relationship, so it is reported and skipped.
							if (parent.Connection != m_connection && child.Connection == m_connection ||
								child.Connection != m_connection && parent.Connection == m_connection)
							{
								DiffNode relationNode = new DiffNode (Consts.IconIndex5, ComparisonMessages.RelationDifferentConnections, r);
								outputControl.BeginInvoke(new TreeViewEventHandler (MainForm.AddDiffNode), new object [] {null, new TreeViewEventArgs( relationNode)});
								m_warnings ++;
								continue;
							}
							DiffNode relNode = null;
							foreach (SchemaImporter.RelationInfo simpleRelationDef in m_si.Relations.Values)
							{
								// Database relations are matched by parent and child table names,
								// ignoring case and culture. If several database relations join
								// the same two tables, each creates a new node, and only the node
								// from the last match is posted.
								if (String.Compare (parent.DbTableName, simpleRelationDef.ParentTableName, true, CultureInfo.InvariantCulture) == 0 && 
									String.Compare (child.DbTableName, simpleRelationDef.ChildTableName, true, CultureInfo.InvariantCulture) == 0)
								{
									relNode = new DiffNode (Consts.IconIndex5, ComparisonMessages.RelationErrorsWarnings, r, simpleRelationDef.RelationName);
									MatchesImportRelation (r, simpleRelationDef, relNode);
								}
							}
							// No database relation joins these tables, so the schema relation is
							// reported as absent from the database.
							if (relNode == null)
							{
								relNode = new DiffNode (Consts.IconIndex5, ComparisonMessages.SchemaRelationNotInDatabase, r);
								m_warnings ++;
							}
							outputControl.BeginInvoke(new TreeViewEventHandler (MainForm.AddDiffNode), new object [] {null, new TreeViewEventArgs( relNode)});
						}
					}
					catch (Exception ex)
					{
						if (!(ex is System.Threading.ThreadAbortException))
						{
							DiffNode node = new DiffNode (Consts.IconIndex1, ComparisonMessages.GenericError, ex.Message);
							outputControl.BeginInvoke(new TreeViewEventHandler (MainForm.AddDiffNode), new object [] {null, new TreeViewEventArgs( node)});
							m_errors ++;
						}
						else
							throw ex;
					}
				}
			}
			
			//
			//	Return 
			//
			{
				// Always the last node posted when Execute runs to the end. StopDiffThread is then
				// posted with null arguments, after the summary in the queue.
				DiffNode retStatusNode = new DiffNode ();
				retStatusNode.Init (Consts.IconIndex7, ComparisonMessages.ComparisonFinished, m_errors, m_warnings);
				outputControl.BeginInvoke(new TreeViewEventHandler (MainForm.AddDiffNode), new object [] {null, new TreeViewEventArgs( retStatusNode)});
				outputControl.BeginInvoke(new System.ComponentModel.CancelEventHandler (MainForm.StopDiffThread), new object [] {null, null} );
			}
		}

		/// <summary>
		/// Returns true when the schema relation's joins equal the database relation's column pairs
		/// and the cardinality is OneToMany. With a null node it only tests. With a node it adds one
		/// warning child per difference and counts it.
		/// </summary>
		internal bool MatchesImportRelation (SimpleRelation sr, SchemaImporter.RelationInfo simpleRelationDef, DiffNode tableNode)
		{
			// The casts assume both ends are DbTables; an end of another type throws
			// InvalidCastException, which Execute's per-relation catch turns into a GenericError
			// node.
			DbTable parent = (DbTable)sr.Parent;
			DbTable child = (DbTable)sr.Child;
			bool ok = true;
			// First direction: every database column pair must appear as a schema join. Example:
			// database columns (A,B) to (X,Y) with the single schema join A=X leave B=Y unmatched,
			// giving one RelationConditionMissing warning, and ok becomes false.
			for (int j=0; j < simpleRelationDef.ParentColumns.Count; j ++)
			{
				DbTableField parentField = C1DataSchemaManager.GetDBTableField (parent, simpleRelationDef.ParentColumns[j]);
				DbTableField childField = C1DataSchemaManager.GetDBTableField ( child, simpleRelationDef.ChildColumns[j]);
				bool good = false;
				for (int k = 0; k < sr.Joins.Count; k ++)
				{
					// Fields are compared by reference, so a join counts only if it points at the
					// very field objects that GetDBTableField returned for those column names.
					if (parentField == sr.Joins[k].ParentField && 
						childField == sr.Joins[k].ChildField)
					{
						good = true;
						break;
					}
				}
				if (!good)
				{
					ok = false;
					if (tableNode != null)
					{
						string[] fc = {simpleRelationDef.ParentTableName, ".", simpleRelationDef.ParentColumns[j], " = ", simpleRelationDef.ChildTableName, ".", simpleRelationDef.ChildColumns[j]};
						string s = String.Concat (fc);
						tableNode.Add (Consts.IconIndex2, ComparisonMessages.RelationConditionMissing, sr, s); 
						m_warnings ++;
					}
				}
			}
			// 
			// Check on extra join conditions
			//
			for (int j = 0; j < sr.Joins.Count; j ++)
			{
				JoinCondition jc = sr.Joins[j];
				if (jc.ParentField is DbTableField &&
					jc.ChildField is DbTableField)
				{
					string jcParentName = ((DbTableField)jc.ParentField).DbFieldName;
					string jcChildName = ((DbTableField)jc.ChildField).DbFieldName;
					int parentFieldIndex = simpleRelationDef.ParentColumns.IndexOf (jcParentName);
					int childFieldIndex = simpleRelationDef.ChildColumns.IndexOf (jcChildName);
					if (parentFieldIndex == -1 || childFieldIndex == -1 || parentFieldIndex != childFieldIndex)
					{
						ok = false;
						if (tableNode != null)
						{
							DiffNode node = tableNode.Add (Consts.IconIndex2, ComparisonMessages.SchemaJoinConditionMissing, jc.ToString ()) ;
							node.Tag = sr;
							m_warnings ++;
						}
					}
				}
				else
				{
					ok = false;
					if (tableNode != null)
					{
						DiffNode node = tableNode.Add (Consts.IconIndex2, ComparisonMessages.SchemaJoinConditionMissing, jc.ToString ()) ;
						node.Tag = sr;
						m_warnings ++;
					}
				}
			}

			// Cardinality is checked only when the joins match. A database relationship is one to
			// many, so any other cardinality counts as inconsistent, and it is an error rather than
			// a warning.
			if (ok && sr.Cardinality != RelationCardinalityEnum.OneToMany)
			{
				ok = false;
				if (tableNode != null)
				{
					tableNode.Add (Consts.IconIndex1, ComparisonMessages.CardinalityInconsistent, sr); 
					m_errors ++;
				}
			}
			return ok;
		}


		#region Properties
		/// <summary>
		/// The list is passed to SetCheckedIndices on the importer's TableTypes in Open, so it must
		/// hold indices of table types to import.
		/// </summary>
		public ArrayList ImportObjects
		{
			get
			{
				return m_importObjects;
			}
			set
			{
				m_importObjects = value;
			}
		}
		/// <summary>
		/// When false, database tables with no schema counterpart produce no node and no warning.
		/// </summary>
		public bool ShowMissingTables 
		{
			get
			{
				return m_showMissingTables;
			}
			set
			{
				m_showMissingTables = value;
			}
		}
		/// <summary>
		/// Covers both bound tables and SQL-based tables: columns present in the database but
		/// absent from the schema table.
		/// </summary>
		public bool ShowMissingFields 
		{
			get
			{
				return m_showMissingFields;
			}
			set
			{
				m_showMissingFields = value;
			}
		}
		/// <summary>
		/// When false, matched fields are neither compared by property nor checked for nullability,
		/// but missing fields are still reported.
		/// </summary>
		public bool CheckColumnProperties 
		{
			get
			{
				return m_checkColumnProperties;
			}
			set
			{
				m_checkColumnProperties = value;
			}
		}
		/// <summary>
		/// Controls the two database-relation-missing reports in the simple-relations pass. Schema
		/// relations absent from the database are still reported in the later pass.
		/// </summary>
		public bool ShowMissingRelations 
		{
			get
			{
				return m_showMissingRelations;
			}
			set
			{
				m_showMissingRelations = value;
			}
		}
		/// <summary>
		/// When false, a SQL-based table with an empty command text goes on to schema retrieval
		/// like any other.
		/// </summary>
		public bool ShowWarningForEmptyCommandText
		{
			get
			{
				return m_showWarningForEmptyCommandText;
			}
			set
			{
				m_showWarningForEmptyCommandText = value;
			}
		}
		#endregion

		#region private
		private  Connection m_connection;
		private  Schema m_schema;
		private  SchemaImporter m_si;
		private  bool m_showMissingTables = true;
		private  bool m_showMissingRelations = true;
		private  bool m_showMissingFields = true;
		private  bool m_checkColumnProperties = true;
		private  bool m_showWarningForEmptyCommandText = true;


		private  ArrayList m_importObjects	  = new ArrayList ();
		#endregion

		/// <summary>
		/// The order of the two lists sets the order of property warnings under each field. The
		/// first list has eight names and the second has the same names without PrimaryKey.
		/// </summary>
		static DiffChecker ()
		{
			dataFieldPropNames = new ArrayList ();
			dataFieldPropNames.Add ("Type");
			dataFieldPropNames.Add ("NativeDbType");
			dataFieldPropNames.Add ("PrimaryKey");
			dataFieldPropNames.Add ("AutoIncrement");
			dataFieldPropNames.Add ("DataSourceReadOnly");
			dataFieldPropNames.Add ("Precision");
			
			dataFieldPropNames.Add ("Scale");
			dataFieldPropNames.Add ("MaxLength");

			safeAppendedProps = new ArrayList ();
			safeAppendedProps.Add ("Type");
			safeAppendedProps.Add ("NativeDbType");
			safeAppendedProps.Add ("AutoIncrement");
			safeAppendedProps.Add ("DataSourceReadOnly");
			safeAppendedProps.Add ("Precision");
			safeAppendedProps.Add ("Scale");
			safeAppendedProps.Add ("MaxLength");
		}
		/// <summary>
		/// Property names compared for fields of bound tables, read from the field by reflection
		/// and from the DataColumn through SchemaImporter.GetColumnProperty.
		/// </summary>
		private static ArrayList dataFieldPropNames;
		/// <summary>
		/// Property names compared for fields of SQL-based tables, read from the query's schema row
		/// through SchemaImporter.GetSchemaRowProperty.
		/// </summary>
		private static ArrayList safeAppendedProps;
	}
}
