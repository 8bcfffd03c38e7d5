/*
 * Holds copies of schema objects (tables, diagrams, table views with their view relations, fields,
 * relations, connections or plain DataTables) and pastes them into a chosen destination. Each
 * Copy* method first calls Clear, so in practice only one kind of content is held at a time. Paste
 * picks the first branch whose destination type matches a non-empty list. Most objects are
 * duplicated through an XML serialize/deserialize round trip, once when copied and again on every
 * paste, so repeated pastes give independent objects. Check mode runs the same branch tests
 * without changing anything, so callers can enable or disable a paste command.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using C1.Data.SchemaObjects;
using SchemaObjects = C1.Data.SchemaObjects;
using System.Xml;
using System.Xml.Serialization;

using C1.Util.Xml.Serialization;

namespace App.Data
{
	/// <summary>
	/// Clipboard for copying schema objects.
	/// </summary>
	public class SchemaClipboard
	{
		private ArrayList m_EntityList;
		private ArrayList m_DiagramList;
		private ArrayList m_ConnectionList;
		private ArrayList m_FieldList;
		/// <summary>
		/// Parallel to m_DiagramEntityFieldList: entry i holds the name of the table field behind
		/// view field i, so a paste can rebind it by name.
		/// </summary>
		private StringCollection m_DiagramEntityFieldNameList;
		private ArrayList m_DiagramEntityFieldList;
		private ArrayList m_RelationshipList;
		/// <summary>
		/// Container for copied table views and view relations; the copies are deserialized against
		/// it so they have a diagram parent while on the clipboard.
		/// </summary>
		private DataSetDef m_DataView;
		/// <summary>
		/// Holds column-level copies of DataTables made by CopyDataTables.
		/// </summary>
		private DataSet m_DataSet;

		/// <summary>
		/// Constructor
		/// </summary>
		public SchemaClipboard()
		{
			Clear();
		}

		/// <summary>
		/// Empties every store, creating it on first use. Existing instances are reused, so the
		/// DataSetDef and DataSet keep their identity across copies. The invariant locale is
		/// applied on each call.
		/// </summary>
		private void Clear()
		{
			if (m_EntityList == null)
			{
				m_EntityList = new ArrayList();
			}
			else
			{
				m_EntityList.Clear();
			}

			if (m_DiagramList == null)
			{
				m_DiagramList = new ArrayList();
			}
			else
			{
				m_DiagramList.Clear();
			}

			if (m_ConnectionList == null)
			{
				m_ConnectionList = new ArrayList();
			}
			else
			{
				m_ConnectionList.Clear();
			}

			if (m_FieldList == null)
			{
				m_FieldList = new ArrayList();
			}
			else
			{
				m_FieldList.Clear();
			}

			if (m_DiagramEntityFieldList == null)
			{
				m_DiagramEntityFieldList = new ArrayList();
			}
			else
			{
				m_DiagramEntityFieldList.Clear();
			}

			if (m_DiagramEntityFieldNameList == null)
			{
				m_DiagramEntityFieldNameList = new StringCollection();
			}
			else
			{
				m_DiagramEntityFieldNameList.Clear();
			}

			if (m_RelationshipList == null)
			{
				m_RelationshipList = new ArrayList();
			}
			else
			{
				m_RelationshipList.Clear();
			}

			if (m_DataView == null)
			{
				m_DataView = new DataSetDef();
			}
			else
			{
				m_DataView.TableViews.Clear();
				m_DataView.ViewRelations.Clear();
			}

			if (m_DataSet == null)
			{
				m_DataSet = new DataSet();
			}
			else
			{
				m_DataSet.Tables.Clear();
			}
			// Applied on every call, so the clipboard DataSet keeps the invariant culture even if
			// it was changed between copies.
			m_DataSet.Locale = CultureInfo.InvariantCulture;
		}

		/// <summary>
		/// Creates copy of the object. 
		/// </summary>
		public object CreateObjectCopy(
			object obj, 
			object afterDeserParam)
		{
			// Deep copy by writing obj as XML into memory, rewinding and reading it back as the
			// same runtime type. The result shares no object references with the source.
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			System.Xml.XmlTextWriter writer;
			C1.Util.Xml.Serialization.Serializer ser = new C1.Util.Xml.Serialization.Serializer();
			
			ser.Serialize(ms, obj, null, out writer);

			Type type = obj.GetType();
			
			// The stream is left at its end after writing, so it must be rewound before it is
			// read.
			ms.Position = 0;
			object res = ser.Deserialize(ms, type);

			// The writer is closed only after reading. If it wraps the memory stream, closing it
			// first would close the stream before deserialization.
			writer.Close();

			return res;

		}

		/// <summary>
		/// Inserts objects in clipboard to the specified parent object. 
		/// </summary>
		public bool Paste(Schema schema, object destObj)
		{
			// Default drop position is (10, 10).
			return Paste(schema, destObj, 10, 10, false);
		}
		
		/// <summary>
		/// Inserts objects in clipboard to the specified parent object. 
		/// </summary>
		public bool Paste(Schema schema, object destObj, int x, int y)
		{
			return Paste(schema, destObj, x, y, false);
		}

		/// <summary>
		/// Checks whether specified Paste can be successfully done.
		/// </summary>
		public bool Paste(Schema schema, object destObj, bool checkMode)
		{
			// Position is irrelevant here: every check-mode path returns before x or y is used.
			return Paste(schema, destObj, 0, 0, checkMode);
		}

		/// <summary>
		/// Sends the closing change notification with null, except in check mode, and always
		/// returns true. Each successful branch ends through it.
		/// </summary>
		private bool CompletePaste(Schema schema, bool checkMode)
		{
			if (!checkMode && 
				schema.Provider != null)
			{
				schema.Provider.OnSchemaObjectChanged(null);
			}
			return true;
		}
        
		/// <summary>
		/// Also checks whether specified Paste can be successfully done.
		/// </summary>
		public bool Paste(Schema schema, object destObj, int x, int y, bool checkMode)
		{
			// Opening notification names the destination; CompletePaste later sends null.
			if (!checkMode && 
				schema.Provider != null)
			{
				schema.Provider.OnSchemaObjectChanged(destObj);
			}
			// Entities pasted into the schema's table collection. Each copy gets a name unique
			// within schema.Tables and is added before AfterDeserialize runs against the schema.
			// No position is set.
			if (destObj == schema.Tables && 
				m_EntityList.Count > 0)
			{
				if (checkMode)
				{
					return true;
				}
				for (int i = 0; i < m_EntityList.Count; i++)
				{
					string oldName = ((SchemaObjects.Table)m_EntityList[i]).Name;

					object copy = CreateObjectCopy(m_EntityList[i], schema);

					((SchemaObjects.Table)copy).Name = Schema.GetUniqueName(schema.Tables, oldName + "_", oldName);

					if (copy is CompositeTable)
					{
						CompositeTable composite = (CompositeTable)copy;
						// A composite table's definition name is kept equal to the table's new
						// unique name.
						composite.CompositeTableDef.CompositeTableName = composite.Name;
					}

					schema.Tables.Add((SchemaObjects.Table)copy);
					((SchemaObjects.Table)copy).AfterDeserialize(schema);
				}

				return CompletePaste(schema, checkMode);
			}

			// Entities dropped on the schema itself. Unlike the branch above, each copy is placed
			// at (x, y) and given an owning schema. Every entity in one paste gets the same
			// position.
			if (destObj == schema && 
				m_EntityList.Count > 0)
			{
				if (checkMode)
				{
					return true;
				}
				for (int i = 0; i < m_EntityList.Count; i++)
				{
					string oldName = ((SchemaObjects.Table)m_EntityList[i]).Name;

					object copy = CreateObjectCopy(m_EntityList[i], schema);

					((SchemaObjects.Table)copy).Name = Schema.GetUniqueName(schema.Tables, oldName + "_", oldName);

					((SchemaObjects.Table)copy).DesignInfo.Left = x;
					((SchemaObjects.Table)copy).DesignInfo.Top = y;

					((SchemaObjects.Table)copy).OwningSchema = schema;

					schema.Tables.Add((SchemaObjects.Table)copy);
					((SchemaObjects.Table)copy).AfterDeserialize(schema);
				}

				return CompletePaste(schema, checkMode);
			}

			// Entities dropped on a diagram become table views that point to the live schema table
			// with the same name, not to the clipboard copy.
			if (destObj is SchemaObjects.Diagram && 
				m_EntityList.Count > 0)
			{
				///Check CompositeTable[s] existence.
				bool containsCompositeTable = false;

				// Only composite tables are checked for here. One is enough to refuse a paste into
				// a composite definition.
				for (int j = 0; j < m_EntityList.Count; j++)
				{
					if (m_EntityList[j] is CompositeTable)
					{
						containsCompositeTable = true;
						break;
					}
				}

				///Cannot place CompositeTable into CompositeEntityDefine.
				if (destObj is CompositeTableDef)
				{
					if (containsCompositeTable)
					{
						return false;
					}
				}

				int added = 0;
				
				SchemaObjects.Diagram dgm = (SchemaObjects.Diagram)destObj;
				
				for(int i = 0; i < m_EntityList.Count; i++)
				{
					SchemaObjects.Table entity = ((SchemaObjects.Table)m_EntityList[i]);
					string tableName = entity.Name;

					// Looks up by name, so the result is null when the copied table is not in this
					// schema.
					SchemaObjects.Table entityFromSchema = schema.Tables[tableName];
					
					///Paste from data schema to CompositeEntityDefine is prohibited.
					if (entityFromSchema == null && 
						destObj is CompositeTableDef)
					{
						continue;
					}
					
					added++;
					
					// Check mode succeeds as soon as one entity would be added.
					if (checkMode)
					{
						return true;
					}
					
					if (!checkMode)
					{
						SchemaObjects.TableView tableView;

						// A composite definition gets the composite view type; any other diagram
						// gets a plain TableView.
						if (dgm is CompositeTableDef)
						{
							tableView = new CompositeDefView(dgm, null);
						}
						else
						{
							tableView = new SchemaObjects.TableView(dgm, null);
						}

						tableView.Table = entityFromSchema;
						tableView.DesignInfo.Left = x;
						tableView.DesignInfo.Top = y;
						tableView.Name = Schema.GetUniqueName(dgm.TableViews, tableName + "_", tableName);
					}
				}

				// Reached in check mode only when every entity was skipped.
				if (checkMode)
				{
					return false;
				}

				return CompletePaste(schema, checkMode);
			}

			// Exactly one entity dropped on a table view rebinds that view to the clipboard entity
			// object itself, then reloads its fields.
			if (destObj is SchemaObjects.TableView && 
				m_EntityList.Count == 1)
			{
				SchemaObjects.TableView tableView = (SchemaObjects.TableView)destObj;
				
				// A composite table cannot back a view inside a composite definition.
				if (tableView.Diagram is CompositeTableDef && m_EntityList[0] is CompositeTable)
				{
					return false;
				}

				if (checkMode)
				{
					return true;
				}
				
				SchemaObjects.Table originalTable = tableView.Table;
				tableView.Table = (SchemaObjects.Table)m_EntityList[0];

				tableView.RetrieveFields();

				return CompletePaste(schema, checkMode);
			}

			// Table views (and possibly view relations) copied from a diagram are pasted into
			// another diagram as fresh copies placed at (x, y).
			if (destObj is SchemaObjects.Diagram && 
				m_DataView.TableViews.Count > 0)
			{
				SchemaObjects.Diagram targetDgm = (SchemaObjects.Diagram)destObj;
				
				///Cannot place CompositeTableView into CompositeEntityDefine.
				if (destObj is CompositeTableDef)
				{
					bool containsCompositeTableView = false;
					for (int i = 0; i < m_DataView.TableViews.Count; i++)
					{
						if (m_DataView.TableViews[i].Table is CompositeTable)
						{
							containsCompositeTableView = true;
							break;
						}
					}
                    
					// Refused paste still sends the closing notification before returning false.
					if (containsCompositeTableView)
					{
						CompletePaste(schema, checkMode);
						return false;
					}
				}
				
				if (checkMode)
				{
					return true;
				}

				// A single view is copied, renamed against the target diagram and positioned. Any
				// view relations are not pasted in this case.
				if (m_DataView.TableViews.Count == 1)
				{	
					object copy = CreateObjectCopy(m_DataView.TableViews[0], 
						targetDgm);

					SchemaObjects.TableView tableView = (SchemaObjects.TableView)copy;

					tableView.Name = Schema.GetUniqueName(targetDgm.TableViews, m_DataView.TableViews[0].Name + "_", m_DataView.TableViews[0].Name);

					tableView.DesignInfo.Left = x;
					tableView.DesignInfo.Top = y;

					tableView.AfterDeserialize(targetDgm);

					targetDgm.TableViews.Add(tableView);
				}
				else
				{
					// With several views, both views and the relations between them are copied.
					SchemaObjects.TableViewCollection javafixhelper_tblViewsOfProcessedDataSet = m_DataView.TableViews;
					SchemaObjects.ViewRelationCollection javafixhelper_viewRelationsOfProcessedDataSet = m_DataView.ViewRelations;

					// The two lists grow in step, so an original view's index gives its copy's
					// index. This lets relation endpoints be remapped below.
					ArrayList origTableViewList = new ArrayList();
					ArrayList copiedTableViewList = new ArrayList();

					for (int i = 0; i < javafixhelper_tblViewsOfProcessedDataSet.Count; i++)
					{
						object copy = CreateObjectCopy(javafixhelper_tblViewsOfProcessedDataSet[i],
							targetDgm);

						SchemaObjects.TableView copiedTableView = (SchemaObjects.TableView)copy;

						origTableViewList.Add(javafixhelper_tblViewsOfProcessedDataSet[i]);
						copiedTableViewList.Add(copiedTableView);

						// Multiple views keep their copied positions; only names are made unique.
						copiedTableView.Name = Schema.GetUniqueName(targetDgm.TableViews, javafixhelper_tblViewsOfProcessedDataSet[i].Name + "_", javafixhelper_tblViewsOfProcessedDataSet[i].Name);

						targetDgm.TableViews.Add(copiedTableView);

						copiedTableView.AfterDeserialize(targetDgm);
					}

					for (int i = 0; i < javafixhelper_viewRelationsOfProcessedDataSet.Count; i++)
					{
						object copy = CreateObjectCopy(javafixhelper_viewRelationsOfProcessedDataSet[i],
							targetDgm);

						SchemaObjects.ViewRelation copiedViewRelation = (SchemaObjects.ViewRelation)copy;

						copiedViewRelation.Name = Schema.GetUniqueName(targetDgm.ViewRelations, javafixhelper_viewRelationsOfProcessedDataSet[i].Name + "_", javafixhelper_viewRelationsOfProcessedDataSet[i].Name);

						targetDgm.ViewRelations.Add(copiedViewRelation);

						copiedViewRelation.AfterDeserialize(targetDgm);

						SchemaObjects.TableView child = null;
						SchemaObjects.TableView parent = null;

						object origParent = javafixhelper_viewRelationsOfProcessedDataSet[i].Parent;
						// Locates the original endpoint among the copied originals. A result of -1
						// means the endpoint was not part of the copied set.
						int parentOrigIndex = origTableViewList.IndexOf(origParent);

						if (parentOrigIndex > -1)
						{
							parent = (SchemaObjects.TableView)copiedTableViewList[parentOrigIndex];
						}

						object origChild = javafixhelper_viewRelationsOfProcessedDataSet[i].Child;
						int childOrigIndex = origTableViewList.IndexOf(origChild);

						if (childOrigIndex > -1)
						{
							child = (SchemaObjects.TableView)copiedTableViewList[childOrigIndex];
						}

						///Additional check that Parent and Child are resolved from copied tableViewList.
						if (parentOrigIndex > -1 && 
							childOrigIndex > -1)
						{
							copiedViewRelation.Child = child;
							copiedViewRelation.Parent = parent;

							// If the view's table no longer matches the side of the underlying
							// relation, the relation link is cleared. Example: the parent view
							// wraps table A but the relation's parent is B, so Relation becomes
							// null. The child check below works the same way.
							if (copiedViewRelation.Parent != null && 
								copiedViewRelation.Relation != null &&
								copiedViewRelation.Parent.Table != null &&
								copiedViewRelation.Relation.Parent != null && 
								copiedViewRelation.Parent.Table != copiedViewRelation.Relation.Parent)
							{
								copiedViewRelation.Relation = null;
							}
							
							if (copiedViewRelation.Child != null && 
								copiedViewRelation.Relation != null &&
								copiedViewRelation.Child.Table != null &&
								copiedViewRelation.Relation.Child != null && 
								copiedViewRelation.Child.Table != copiedViewRelation.Relation.Child)
							{
								copiedViewRelation.Relation = null;
							}
						}
					}
				}
				return CompletePaste(schema, checkMode);
			}

			// Table fields pasted into a table, or into its field collection, whose owning table
			// is resolved first. Each copy is renamed unique within that table's fields.
			if ((destObj is SchemaObjects.TableFieldCollection || 
				destObj is SchemaObjects.Table) && 
				m_FieldList.Count > 0)
			{
				if (checkMode)
				{
					return true;
				}
				
				SchemaObjects.Table entity = null;

				if(destObj is SchemaObjects.TableFieldCollection)
				{
					entity = ((SchemaObjects.TableFieldCollection)destObj).Table;
				}
				else
				{
					entity = (SchemaObjects.Table)destObj;
				}

				for(int i = 0; i < m_FieldList.Count;i++)
				{
					object copy = CreateObjectCopy(m_FieldList[i],
						entity);

					SchemaObjects.TableField field = (SchemaObjects.TableField)copy;
					
					field.Name = Schema.GetUniqueName(entity.Fields, field.Name + "_", field.Name);

					// AfterDeserialize runs before the field is added to the collection.
					field.AfterDeserialize(entity);

					entity.Fields.Add(field);
				}

				return CompletePaste(schema, checkMode);
			}


			// View fields copied from one table view pasted into another. Each field is rebound to
			// the destination table's field with the same name, if any.
			if (
				(destObj is SchemaObjects.TableViewFieldCollection || 
				destObj is SchemaObjects.TableView) && 
				m_DiagramEntityFieldList.Count > 0)
			{
				/*
				 * Copies fields from TableView to another TableView.
				 */
				SchemaObjects.TableView dgmEntity = null;

				if(destObj is SchemaObjects.TableView)
				{
					dgmEntity = (SchemaObjects.TableView)destObj;
				}
				else
				{
					dgmEntity = ((SchemaObjects.TableViewFieldCollection)destObj).TableView;
				}

				//Prohibits adding fields to CompositeDefView
				if (dgmEntity.Diagram is CompositeTableDef)
				{
					return false;
				}

				if (checkMode)
				{
					return true;
				}
                
				for(int i = 0; i < m_DiagramEntityFieldList.Count;i++)
				{
					object copy = CreateObjectCopy(
						m_DiagramEntityFieldList[i],
						dgmEntity);

					SchemaObjects.TableViewField dgmField = (SchemaObjects.TableViewField)copy;

					string oldFieldName = ((SchemaObjects.TableViewField)m_DiagramEntityFieldList[i]).Name;
					
					dgmField.Name = Schema.GetUniqueName(dgmEntity.Fields, oldFieldName + "_", oldFieldName);

					dgmField.AfterDeserialize(dgmEntity);

					if (dgmEntity.Table != null)
					{
						// Uses the parallel name list, since the copied field's own link was not
						// carried over by name.
						int index = dgmEntity.Table.Fields.IndexOf(m_DiagramEntityFieldNameList[i]);
                        
						if (index > -1)
						{
							dgmField.TableField = dgmEntity.Table.Fields[index];
						}
					}

					dgmEntity.Fields.Add(dgmField);
				}
								
				return CompletePaste(schema, checkMode);			
			}


			// Plain table fields dropped on a table view produce new view fields that take the
			// source name and type. Each is linked to the destination table's same-named field
			// when one exists.
			if (
				(destObj is SchemaObjects.TableViewFieldCollection || 
				destObj is SchemaObjects.TableView) && 
				m_FieldList.Count > 0)
			{
				SchemaObjects.TableView dgmEntity = null;

				if(destObj is SchemaObjects.TableView)
				{
					dgmEntity = (SchemaObjects.TableView)destObj;
				}
				else
				{
					dgmEntity = ((SchemaObjects.TableViewFieldCollection)destObj).TableView;
				}

				//Prohibits adding fields to CompositeDefView
				if (dgmEntity.Diagram is CompositeTableDef)
				{
					return false;
				}
				
				if (checkMode)
				{
					return true;
				}

				for(int i = 0; i < m_FieldList.Count;i++)
				{
					string oldName = ((SchemaObjects.TableField)m_FieldList[i]).Name;
					SchemaObjects.TableViewField dgmField = new SchemaObjects.TableViewField(dgmEntity);

					dgmField.Name = Schema.GetUniqueName(dgmEntity.Fields, oldName + "_", oldName);
					dgmField.Type = ((SchemaObjects.TableField)m_FieldList[i]).Type;
					
					if (dgmEntity.Table != null)
					{
						int index = dgmEntity.Table.Fields.IndexOf(oldName);
                        
						if (index > -1)
						{
							dgmField.TableField = dgmEntity.Table.Fields[index];
						}
					}
				}
								
				return CompletePaste(schema, checkMode);
			}


			// Relations are stored by reference when copied. The serialized copy is made here,
			// renamed unique within schema.Relations and initialized against the schema before
			// being added.
			if (destObj is SchemaObjects.RelationCollection &&
				m_RelationshipList.Count > 0)
			{
				if (checkMode)
				{
					return true;
				}

				for(int i = 0; i < m_RelationshipList.Count; i++)
				{
					string oldName = ((SchemaObjects.Relation)m_RelationshipList[i]).Name;

					object copy = CreateObjectCopy(m_RelationshipList[i], schema);

                    SchemaObjects.Relation relationship = (SchemaObjects.Relation)copy;
					
					relationship.Name = Schema.GetUniqueName(schema.Relations, oldName + "_", oldName);

					relationship.AfterDeserialize(schema);

					schema.Relations.Add(relationship);
				}

				return CompletePaste(schema, checkMode);
			}


			// Connections follow the same pattern as relations: reference on copy, serialized copy
			// on paste, unique name within schema.Connections.
			if (destObj is SchemaObjects.ConnectionCollection &&
				m_ConnectionList.Count > 0)
			{
				if (checkMode)
				{
					return true;
				}

				for (int i = 0; i < m_ConnectionList.Count; i++)
				{
					string oldName = ((SchemaObjects.Connection)m_ConnectionList[i]).Name;

					object copy = CreateObjectCopy(m_ConnectionList[i], schema);

					SchemaObjects.Connection connection = (SchemaObjects.Connection)copy;

					connection.Name = Schema.GetUniqueName(schema.Connections, oldName + "_", oldName);

					connection.AfterDeserialize(schema);

					schema.Connections.Add(connection);
				}

				return CompletePaste(schema, checkMode);
			}


			// Each clipboard DataTable becomes a new DbTable whose fields are built from its
			// columns.
			if ((destObj is SchemaObjects.TableCollection || 
				destObj is SchemaObjects.Schema) && 
				m_DataSet.Tables.Count > 0)
			{
				if (checkMode)
				{
					return true;
				}

				for(int i = 0; i < m_DataSet.Tables.Count; i++)
				{
					SchemaObjects.DbTable Table = new SchemaObjects.DbTable(null, null);
					
					// Tables are cascaded 10 units apart. Example: x = 100, third table (i = 2)
					// gives Left = 120. A table collection destination starts at 10 instead of x.
					if (destObj is SchemaObjects.Schema)
					{
						Table.DesignInfo.Left = x + i * 10;
						Table.DesignInfo.Top = y + i * 10;
					}
					else
					{
						Table.DesignInfo.Left = 10 + i * 10;
						Table.DesignInfo.Top = 10 + i* 10;
					}

					Table.Name = Schema.GetUniqueName(schema.Tables, m_DataSet.Tables[i].TableName + "_", m_DataSet.Tables[i].TableName);
					Table.DbTableName = m_DataSet.Tables[i].TableName;

					// A "DbTableName" extended property, if present, overrides the table name as
					// the database name.
					if (m_DataSet.Tables[i].ExtendedProperties.Contains("DbTableName"))
					{
						Table.DbTableName = (string)m_DataSet.Tables[i].ExtendedProperties["DbTableName"];
					}

					for(int j = 0; j < m_DataSet.Tables[i].Columns.Count; j++)
					{
						SchemaObjects.DbTableField field = new SchemaObjects.DbTableField(Table);
						
						DataColumn column = m_DataSet.Tables[i].Columns[j];

						// Assign properties to tabel field.
						C1.Data.Design.SchemaImporter.AssignFieldProperties(field, column);
					}

					Table.OwningSchema = schema;
					schema.Tables.Add(Table);
				}

				return CompletePaste(schema, checkMode);
			}


			// A single DataTable dropped on a DbTable adds its columns as fields, but only when
			// the database table names match exactly.
			if (destObj is SchemaObjects.DbTable && 
				m_DataSet.Tables.Count == 1)
			{
				SchemaObjects.DbTable Table = (SchemaObjects.DbTable)destObj;
				if (Table.DbTableName == m_DataSet.Tables[0].TableName)
				{
					if (checkMode)
					{
						return true;
					}

					for(int j = 0; j < m_DataSet.Tables[0].Columns.Count; j++)
					{
						SchemaObjects.DbTableField field = new SchemaObjects.DbTableField(Table);
						field.Type = m_DataSet.Tables[0].Columns[j].DataType;

						// Field names are made unique within the table; the database field name
						// keeps the raw column name.
						field.Name = Schema.GetUniqueName(Table.Fields, m_DataSet.Tables[0].Columns[j].ColumnName + "_", m_DataSet.Tables[0].Columns[j].ColumnName);
						field.DbFieldName = m_DataSet.Tables[0].Columns[j].ColumnName;
					}
					return CompletePaste(schema, checkMode);
				}

				// On a name mismatch this sends the closing notification and falls through to the
				// remaining checks.
				CompletePaste(schema, checkMode);
			}


			// Diagrams pasted into the dataset definition collection. Each copy is cast to
			// DataSetDef, renamed unique and initialized before being added.
			if (destObj is SchemaObjects.DataSetDefCollection &&
				m_DiagramList.Count > 0)
			{
				if (checkMode)
				{
					return true;
				}

				for(int i = 0; i < m_DiagramList.Count; i++)
				{
					string oldName = ((SchemaObjects.Diagram)m_DiagramList[i]).Name;

					object copy = CreateObjectCopy(m_DiagramList[i], schema);

					SchemaObjects.DataSetDef diagram = (SchemaObjects.DataSetDef)copy;

					diagram.Name = Schema.GetUniqueName(schema.DataSetDefs, oldName + "_", oldName);

					diagram.AfterDeserialize(schema);

					schema.DataSetDefs.Add(diagram);
				}

				return CompletePaste(schema, checkMode);
			}

			// No branch matched: send the closing notification (except in check mode) and report
			// failure.
			if (!checkMode && 
				schema.Provider != null)
			{
				schema.Provider.OnSchemaObjectChanged(null);
			}
			return false;
		}

		/// <summary>
		/// Copies List of Tables.
		/// </summary>
		public void CopyEntities(ArrayList ec)
		{
			Clear();
            
			for (int i = 0; i < ec.Count; i++)
			{
				object copy = CreateObjectCopy(ec[i], null);

				SchemaObjects.Table entity = (SchemaObjects.Table)copy;

				entity.AfterDeserialize(((SchemaObjects.Table)ec[i]).Schema);

				m_EntityList.Add(entity);
			}
		}
        
		/// <summary>
		/// Copies List of Diagrams.
		/// </summary>
		public void CopyDiagrams(ArrayList dc)
		{
			Clear();
            
			for(int i = 0; i < dc.Count; i++)
			{
				object copy = CreateObjectCopy(dc[i], null);

				SchemaObjects.Diagram diagram = (SchemaObjects.Diagram)copy;

				diagram.AfterDeserialize(((SchemaObjects.Diagram)dc[i]).Schema);

				m_DiagramList.Add(diagram);
			}
		}


		/// <summary>
		/// Copies table view fields and, in the parallel name list, the name of each one's table
		/// field.
		/// </summary>
		public void CopyDiagramEntityFields(ArrayList dfc)
		{
			Clear();
			
			for(int i = 0; i < dfc.Count; i++)
			{
				object copy = CreateObjectCopy(
					dfc[i], 
					null);

				// A placeholder entry is added when there is no table field, so both lists keep
				// the same indexes.
				m_DiagramEntityFieldNameList.Add(((SchemaObjects.TableViewField)dfc[i]).TableField != null?((SchemaObjects.TableViewField)dfc[i]).TableField.Name:"");

				SchemaObjects.TableViewField tableField = (SchemaObjects.TableViewField)copy;

				tableField.AfterDeserialize(null);
				m_DiagramEntityFieldList.Add(tableField);
			}
		}

		/// <summary>
		/// Copies table views into the clipboard DataSetDef, then copies only those view relations
		/// whose both endpoints were copied.
		/// </summary>
		public void CopyDiagramElements(ArrayList dec, ArrayList drc)
		{
			Clear();
            
			for(int i = 0; i < dec.Count; i++)
			{
				object copy = CreateObjectCopy(
					dec[i], 
					m_DataView);

				SchemaObjects.TableView tableView = (SchemaObjects.TableView)copy;

				tableView.AfterDeserialize(m_DataView);

				// The copy is pointed back at the original's live table rather than a serialized
				// duplicate.
				tableView.Table = ((SchemaObjects.TableView)dec[i]).Table;

				m_DataView.TableViews.Add(tableView);
			}

			for(int i = 0; i < drc.Count; i++)
			{
				bool isOK = true;

				SchemaObjects.ViewRelation viewRelation = (SchemaObjects.ViewRelation)drc[i];

				// Endpoints are matched by name against the views already copied into m_DataView.
				// A null endpoint or a missing name rejects the relation.
				for (int j = 0; j < dec.Count; j++)
				{
					if (viewRelation.Parent == null)
					{
						isOK = false;
					}
					else if(m_DataView.TableViews.IndexOf(viewRelation.Parent.Name) < 0)
					{
						isOK = false;
					}

					if(viewRelation.Child == null)
					{
						isOK = false;
					}
					else if(m_DataView.TableViews.IndexOf(viewRelation.Child.Name) < 0)
					{
						isOK = false;
					}
				}

				if(isOK)
				{
					object copy = CreateObjectCopy(
						drc[i], 
						m_DataView);

					SchemaObjects.ViewRelation viewRelationCopy = (SchemaObjects.ViewRelation)copy;

					viewRelationCopy.AfterDeserialize(m_DataView);

					// The copy keeps a reference to the original's underlying relation.
					viewRelationCopy.Relation = viewRelation.Relation;

					m_DataView.ViewRelations.Add(viewRelationCopy);
				}
			}
		}

		/// <summary>
		/// Copies List of Relationships.
		/// </summary>
		public void CopyRelationships(ArrayList rc)
		{
			Clear();
            
			for(int i = 0; i < rc.Count; i++)
			{
				m_RelationshipList.Add(rc[i]);
			}
		}		

		/// <summary>
		/// Copies List of Connections.
		/// </summary>
		public void CopyConnections(ArrayList scc)
		{
			Clear();
            
			for(int i = 0; i < scc.Count; i++)
			{
				m_ConnectionList.Add(scc[i]);
			}
		}

		/// <summary>
		/// Copies List of Entity Fields.
		/// </summary>
		public void CopyEntityFields(ArrayList fc)
		{
			Clear();
            
			for(int i = 0; i < fc.Count; i++)
			{
				object copy = CreateObjectCopy(
					fc[i], 
					null);

				SchemaObjects.TableField tableField = (SchemaObjects.TableField)copy;

				tableField.AfterDeserialize(null);
				m_FieldList.Add(tableField);
			}
		}

		/// <summary>
		/// Copies List of Tables.
		/// </summary>
		public void CopyDataTables(ArrayList dtc)
		{
			Clear();
            
			for(int i = 0; i < dtc.Count; i++)
			{
				DataTable table = m_DataSet.Tables.Add();

				DataTable originalTable = (DataTable)dtc[i];
				table.TableName = originalTable.TableName;

				IDictionaryEnumerator e2 = originalTable.ExtendedProperties.GetEnumerator();
				while(e2.MoveNext())
				{
					table.ExtendedProperties.Add(e2.Key, e2.Value);
				}

				for (int j = 0; j < originalTable.Columns.Count; j++)
				{
					DataColumn column = originalTable.Columns[j];
					DataColumn eo = new DataColumn();

					eo.ColumnName = column.ColumnName;
					eo.DataType = column.DataType;
					eo.Unique = column.Unique;

					IDictionaryEnumerator e = 
						column.ExtendedProperties.GetEnumerator();
					while(e.MoveNext())
					{
						eo.ExtendedProperties.Add(e.Key, e.Value);
					}

					table.Columns.Add(eo);
				}

				//Assign Primary Keys
				for(int j = 0; j < originalTable.PrimaryKey.GetLength(0);j++)
				{
					string sp = originalTable.PrimaryKey[j].ColumnName;
					if(table.Columns[sp] != null)
					{
						table.Columns[sp].Unique = true;
					}
				}

				// The key is rebuilt from the copy's columns matched by name, so it refers to
				// columns of the new table.
				DataColumn[] keys = new DataColumn[originalTable.PrimaryKey.Length];

				for(int j = 0; j < originalTable.PrimaryKey.Length;j++)
				{
					keys[j] = table.Columns[originalTable.PrimaryKey[j].ColumnName];
				}

				table.PrimaryKey = keys;
			}
		}


		/// <summary>
		/// Reports what the clipboard holds by checking the stores in a fixed order; the first
		/// non-empty entity, field, relation, connection or view-field list decides.
		/// </summary>
		public Type StoredDataType
		{
			get
			{
				if (m_EntityList.Count > 0)
				{
					return m_EntityList[0].GetType();
				}
				else if(m_FieldList.Count > 0)
				{
					return m_FieldList.GetType();
				}
				else if(m_RelationshipList.Count > 0)
				{
					return m_RelationshipList[0].GetType();
				}
				else if(m_ConnectionList.Count > 0)
				{
					return m_ConnectionList[0].GetType();
				}
				else if(m_DiagramEntityFieldList.Count > 0)
				{
					return m_DiagramEntityFieldList[0].GetType();
				}
				else if(m_DataView != null)
				{
					return m_DataView.GetType();
				}
				else if(m_DataSet != null)
				{
					return m_DataSet.GetType();
				}
				else
				{
					return null;
				}
			}
		}
	}
}
