/*
 * Keeps a schema's tables, fields, relations and table views in step with imported database
 * metadata and with a connection's express tables, and copies schema objects between schemas. The
 * RefreshSimpleTable overloads find or create a DbTable by name, fill its fields from DataColumns
 * in the importer's InternalDataSet through SchemaImporter.AssignFieldProperties, and drop fields
 * that match no column. RemoveUnusedSchemaElements prunes tables first, then relations through
 * RemoveUnusedRelations, then the table views of the first DataSetDef, so each pass sees what the
 * one before it left. CopyTable, CopyRelation, CopyTableView and CopyTableViewField call one
 * another and resolve references by name in the destination schema.
 */
using C1.Data.Design;
using C1.Data.SchemaObjects;
using C1.Util.Xml.Serialization;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using SchemaImporter = C1.Data.Design.SchemaImporter;

namespace C1.Data.Express.InternalImpl
{
  /// <summary>
  /// Holds only static helpers and no state, so each method works solely on the objects passed to
  /// it.
  /// </summary>
  public sealed class C1ExpressServices
  {
    /// <summary>
    /// Returns null when either name is null or empty. Otherwise it reuses the table and field
    /// found by name or builds them. A new table gets tableName as both Name and DbTableName, and a
    /// new field uses fieldName for both names with a default type of string. A field that already
    /// exists is returned unchanged.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static DbTableField RefreshSimpleTable(Schema schema, string tableName, string fieldName)
    {
      if (tableName == null || tableName.Length == 0 || (fieldName == null || fieldName.Length == 0))
        return null;
      DbTable table = schema.Tables[tableName] as DbTable;
      if (table == null)
      {
        table = new DbTable(schema);
        table.Name = tableName;
        table.DbTableName = tableName;
      }
      DbTableField field = table.Fields[fieldName] as DbTableField;
      if (field == null)
      {
        field = new DbTableField(table);
        field.Name = fieldName;
        field.DbFieldName = fieldName;
        field.Type = typeof (string);
      }
      return field;
    }

    /// <summary>
    /// Builds or finds the field through the overload above, then overwrites its properties from
    /// the imported column only when the importer's DataSet has a table named tableName. For
    /// example, if "Orders" is absent there, the field keeps its current or default string type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static DbTableField RefreshSimpleTable(Schema schema, SchemaImporter importer, string tableName, string fieldName)
    {
      DbTableField simpleTable = C1ExpressServices.RefreshSimpleTable(schema, tableName, fieldName);
      if (importer.InternalDataSet.Tables.IndexOf(tableName) > -1)
        SchemaImporter.AssignFieldProperties(simpleTable, importer.InternalDataSet.Tables[tableName].Columns[fieldName]);
      return simpleTable;
    }

    /// <summary>
    /// The table is looked up by the column's DataTable name, so the schema must already hold a
    /// DbTable of that name. The field is matched by ColumnName or created, and its properties are
    /// always overwritten from the column.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public static DbTableField RefreshSimpleTable(Schema schema, SchemaImporter importer, DataColumn col)
    {
      DataTable table = col.Table;
      DbTable dbTable = schema.Tables[table.TableName] as DbTable;
      DbTableField dbTableField = dbTable.Fields[col.ColumnName] as DbTableField;
      if (dbTableField == null)
        dbTableField = new DbTableField(dbTable);
      SchemaImporter.AssignFieldProperties(dbTableField, col);
      return dbTableField;
    }

    /// <summary>
    /// Refreshes only the table fields used by a TableView. The lookup tries the DataTable name
    /// first, then a case-insensitive match on the "DbTableName" extended property. For example,
    /// "orders" finds a DataTable whose DbTableName is "Orders". Returns null when neither lookup
    /// finds a table.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public static DbTable RefreshSimpleTable(Schema schema, SchemaImporter importer, string tableName, TableView fields)
    {
      DataTable importedTable = importer.InternalDataSet.Tables[tableName];
      if (importedTable == null)
      {
        for (int index = 0; index < importer.Tables.Count; ++index)
        {
          DataTable candidate = importer.InternalDataSet.Tables[index];
          if (candidate.ExtendedProperties.Contains("DbTableName") && string.Compare((string) candidate.ExtendedProperties["DbTableName"], tableName, true, CultureInfo.InvariantCulture) == 0)
          {
            importedTable = candidate;
            break;
          }
        }
      }
      if (importedTable == null)
        return null;
      DbTable table = (DbTable) schema.Tables[tableName];
      if (table == null)
      {
        table = new DbTable(schema);
        table.Name = tableName;
        table.DbTableName = tableName;
      }
      // The connection is reset to the schema's first connection even when the table already
      // existed.
      table.Connection = schema.Connections[0];
      // Each view field's column name comes from its DbTableField, or from the DbTableField
      // beneath a composite field's view field. A view field whose column is gone has its
      // TableField cleared, so it no longer points at a field that the prune below removes.
      for (int index1 = 0; index1 < fields.Fields.Count; ++index1)
      {
        // Any other kind of field keeps this empty name, which matches no column, so its view
        // field is cleared.
        string dbFieldName = "";
        TableField tableField = fields.Fields[index1].TableField;
        if (tableField is DbTableField)
          dbFieldName = ((DbTableField) tableField).DbFieldName;
        else if (tableField is CompositeTableField)
          dbFieldName = (((CompositeTableField) tableField).TableViewField.TableField as DbTableField).DbFieldName;
        DataColumn column = importedTable.Columns[dbFieldName];
        if (column != null)
        {
          DbTableField field = (DbTableField) table.Fields[column.ColumnName];
          if (field == null)
            field = new DbTableField(table);
          SchemaImporter.AssignFieldProperties(field, column);
        }
        else
          fields.Fields[index1].TableField = null;
      }
      // Drops table fields whose Name matches no imported column. The index advances only when a
      // field is kept, because RemoveAt shifts later fields down. With fields A, B, C and columns
      // A, C: A is kept (index 1), B is removed, C moves to index 1 and is kept (index 2), and the
      // loop ends. The name test is case-sensitive, unlike the DbTableName lookup.
      int index2 = 0;
      while (index2 < table.Fields.Count)
      {
        bool hasColumn = false;
        string name = table.Fields[index2].Name;
        for (int index3 = 0; index3 < importedTable.Columns.Count; ++index3)
        {
          if (importedTable.Columns[index3].ColumnName == name)
          {
            hasColumn = true;
            break;
          }
        }
        if (!hasColumn)
          table.Fields.RemoveAt(index2);
        else
          ++index2;
      }
      return table;
    }

    /// <summary>
    /// Refreshes every column, not only the primary-key columns.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public static DbTable RefreshSimpleTable(Schema schema, SchemaImporter importer, string tableName)
    {
      return C1ExpressServices.RefreshSimpleTable(schema, importer, tableName, false);
    }

    /// <summary>
    /// With primaryKeyFieldsOnly set, only the primary-key columns add or update fields. Existing
    /// fields for other columns still survive, because the prune below compares against all
    /// columns, not only the keys.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public static DbTable RefreshSimpleTable(Schema schema, SchemaImporter importer, string tableName, bool primaryKeyFieldsOnly)
    {
      DataTable importedTable = importer.InternalDataSet.Tables[tableName];
      if (importedTable == null)
      {
        for (int index = 0; index < importer.Tables.Count; ++index)
        {
          DataTable candidate = importer.InternalDataSet.Tables[index];
          if (candidate.ExtendedProperties.Contains("DbTableName") && string.Compare((string) candidate.ExtendedProperties["DbTableName"], tableName, true, CultureInfo.InvariantCulture) == 0)
          {
            importedTable = candidate;
            break;
          }
        }
      }
      if (importedTable == null)
        return null;
      DbTable table = (DbTable) schema.Tables[tableName];
      if (table == null)
      {
        table = new DbTable(schema);
        table.Name = tableName;
        table.DbTableName = tableName;
      }
      table.Connection = schema.Connections[0];
      // Both branches reuse a field matched by column name or create a new one, then copy the
      // column's properties onto it.
      if (primaryKeyFieldsOnly)
      {
        for (int index = 0; index < importedTable.PrimaryKey.Length; ++index)
        {
          DataColumn column = importedTable.PrimaryKey[index];
          DbTableField dbTableField = table.Fields[column.ColumnName] as DbTableField;
          if (dbTableField == null)
            dbTableField = new DbTableField(table);
          SchemaImporter.AssignFieldProperties(dbTableField, column);
        }
      }
      else
      {
        for (int index = 0; index < importedTable.Columns.Count; ++index)
        {
          DataColumn column = importedTable.Columns[index];
          DbTableField dbTableField = table.Fields[column.ColumnName] as DbTableField;
          if (dbTableField == null)
            dbTableField = new DbTableField(table);
          SchemaImporter.AssignFieldProperties(dbTableField, importedTable.Columns[index]);
        }
      }
      // Same removal pass as in the TableView overload: names are compared case-sensitively, and
      // the index moves on only past fields that are kept.
      int index1 = 0;
      while (index1 < table.Fields.Count)
      {
        bool hasColumn = false;
        string name = table.Fields[index1].Name;
        for (int index2 = 0; index2 < importedTable.Columns.Count; ++index2)
        {
          if (importedTable.Columns[index2].ColumnName == name)
          {
            hasColumn = true;
            break;
          }
        }
        if (!hasColumn)
          table.Fields.RemoveAt(index1);
        else
          ++index1;
      }
      return table;
    }

    /// <summary>
    /// Reuses the view's table when it is already SQL-based. Otherwise it builds a SQL-based table
    /// on the schema's first connection. Either way it records the table name on the express table
    /// and copies its command type. The sql text is used only when retrieveFields is true, and the
    /// importer then reads the field list from it.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public static DbTable RefreshSqlTable(C1ExpressTable t, string sql, bool retrieveFields)
    {
      TableView tableView = t.TableView;
      DbTable dbTable = null;
      if (tableView != null)
        dbTable = tableView.Table as DbTable;
      // Builds a new table when there is none or the current one is not in SqlBased mode, so a
      // custom SQL statement is never put on a table that is read directly by name.
      if (dbTable != null && dbTable.DataMode != DataModeEnum.SqlBased || dbTable == null)
      {
        string baseName = "CustomSQLTable";
        dbTable = new DbTable(t.OwnerSchema);
        // The name comes from Schema.GetUniqueName, given the collection, the "CustomSQLTable_"
        // prefix, the base name and the new table itself.
        dbTable.Name = Schema.GetUniqueName(t.OwnerSchema.Tables, baseName + "_", baseName, dbTable);
        dbTable.DataMode = DataModeEnum.SqlBased;
        dbTable.Connection = t.OwnerSchema.Connections[0];
      }
      t.SchemaTableName = dbTable.Name;
      dbTable.SelectCommandType = t.SelectCommandType;
      if (retrieveFields)
        SchemaImporter.RetrieveSqlFields(dbTable, sql, t.SelectCommandType);
      return dbTable;
    }

    /// <summary>
    /// Does nothing for a null connection. The first pass drops connection relations whose schema
    /// relation lacks a parent or a child, advancing only when one is kept. The second pass keeps a
    /// schema relation only if some composite table's view relation refers to it, or some
    /// connection relation matches it by name or by resolved instance.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public static void RemoveUnusedRelations(C1ExpressConnection conn)
    {
      if (conn == null)
        return;
      Schema schema = conn.Schema;
      int index1 = 0;
      while (index1 < conn.Relations.Count)
      {
        C1ExpressRelation relation = conn.Relations[index1];
        Relation r = relation.GetSchemaRelation();
        if (r.Parent == null || r.Child == null)
          conn.Relations.RemoveAt(index1);
        else
          ++index1;
      }
      int index2 = 0;
      while (index2 < schema.Relations.Count)
      {
        bool used = false;
        Relation schemaRelation = schema.Relations[index2];
        for (int index3 = 0; index3 < schema.Tables.Count; ++index3)
        {
          // Every table that is not a DbTable is cast to CompositeTable here.
          if (!(schema.Tables[index3] is DbTable))
          {
            CompositeTable table = (CompositeTable) schema.Tables[index3];
            for (int index4 = 0; index4 < table.CompositeTableDef.ViewRelations.Count; ++index4)
            {
              if (table.CompositeTableDef.ViewRelations[index4].Relation == schemaRelation)
              {
                used = true;
                break;
              }
            }
            // Stops scanning tables once any view relation has marked the relation as used.
            if (used)
              break;
          }
        }
        // The name match is tried before the costlier lookup of the relation each connection
        // relation resolves to.
        for (int index3 = 0; index3 < conn.Relations.Count; ++index3)
        {
          if (conn.Relations[index3].SchemaRelationName == schemaRelation.Name)
          {
            used = true;
            break;
          }
          if (conn.Relations[index3].GetSchemaRelation() == schemaRelation)
          {
            used = true;
            break;
          }
        }
        if (!used)
          schema.Relations.RemoveAt(index2);
        else
          ++index2;
      }
    }

    /// <summary>
    /// A composite table stays only if some express table's SchemaTableName equals its name. A
    /// DbTable stays if a non-composite express table has the same DbTableName, a custom-SQL
    /// express table's view uses this exact table instance, or a composite express table includes a
    /// view over a DbTable with the same DbTableName.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public static void RemoveUnusedSchemaElements(C1ExpressConnection conn)
    {
      int index1 = 0;
      while (index1 < conn.Schema.Tables.Count)
      {
        if (conn.Schema.Tables[index1] is CompositeTable)
        {
          bool used = false;
          for (int index2 = 0; index2 < conn.ExpressTables.Count; ++index2)
          {
            C1ExpressTable express = conn.ExpressTables[index2] as C1ExpressTable;
            if (express.SchemaTableName == conn.Schema.Tables[index1].Name)
            {
              used = true;
              break;
            }
          }
          if (!used)
            conn.Schema.Tables.RemoveAt(index1);
          else
            ++index1;
        }
        else
        {
          DbTable dbTable = conn.Schema.Tables[index1] as DbTable;
          bool used = false;
          for (int index2 = 0; index2 < conn.ExpressTables.Count; ++index2)
          {
            C1ExpressTable express = conn.ExpressTables[index2] as C1ExpressTable;
            if (!express.IsComposite && express.DbTableName == dbTable.DbTableName)
            {
              used = true;
              break;
            }
            // A custom-SQL table is matched by instance rather than by DbTableName, and `continue`
            // skips the composite check for that express table.
            if (express.IsCustomSql)
            {
              if ((object) express.TableView.Table != (object) dbTable)
                continue;
              used = true;
              break;
            }
            if (express.IsComposite)
            {
              // The composite is found by the express table's SchemaTableName in the same schema.
              CompositeTable compositeTable = conn.Schema.Tables[express.SchemaTableName] as CompositeTable;
              for (int index3 = 0; index3 < compositeTable.CompositeTableDef.TableViews.Count; ++index3)
              {
                DbTable table = compositeTable.CompositeTableDef.TableViews[index3].Table as DbTable;
                if (table != null && table.DbTableName == dbTable.DbTableName)
                {
                  used = true;
                  break;
                }
              }
              if (used)
                break;
            }
          }
          if (!used)
            conn.Schema.Tables.RemoveAt(index1);
          else
            ++index1;
        }
      }
      // Relations are pruned after tables, so relations kept alive only by view relations of
      // composite tables removed above are dropped too.
      C1ExpressServices.RemoveUnusedRelations(conn);
      int index4 = 0;
      // Only the first DataSetDef is pruned. Each view there that no express table references by
      // instance is removed, and the index advances only past views that are kept.
      if (conn.Schema.DataSetDefs.Count > 0)
      {
        while (index4 < conn.Schema.DataSetDefs[0].TableViews.Count)
        {
          if (C1ExpressServices.GetExpressTableByTableView(conn, conn.Schema.DataSetDefs[0].TableViews[index4]) == null)
            conn.Schema.DataSetDefs[0].TableViews.RemoveAt(index4);
          else
            ++index4;
        }
      }
    }

    /// <summary>
    /// Copies the table within its own schema.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public static Table CopyTable(Table t)
    {
      return C1ExpressServices.CopyTable(t, t.Schema);
    }

    /// <summary>
    /// A composite table gets a new uniquely named composite. Each view is rebuilt over a
    /// same-named table in the destination, or over a recursive copy, and view relations are
    /// rebuilt by view name with their relations copied. Fields are rebound by view and field name.
    /// A DbTable copies its database name, data mode, select command and fields, and takes the
    /// first destination connection if there is one. Any other table type yields null.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public static Table CopyTable(Table t, Schema destSchema)
    {
      if (t is CompositeTable)
      {
        CompositeTable srcComposite = (CompositeTable) t;
        CompositeTable destComposite = new CompositeTable(destSchema);
        destComposite.Name = Schema.GetUniqueName(destSchema.Tables, "CompositeTable_", "CompositeTable");
        for (int index = 0; index < srcComposite.CompositeTableDef.TableViews.Count; ++index)
        {
          TableView srcView = srcComposite.CompositeTableDef.TableViews[index];
          TableView destView = new CompositeDefView(destComposite.CompositeTableDef, (Table) null);
          destView.Name = srcView.Name;
          // Within the same schema this finds the source table itself, so the copy shares its
          // underlying tables. A recursive copy gets a new unique name, so later lookups by the
          // source name do not find it.
          Table refTable = destSchema.Tables[srcView.Table.Name];
          if (refTable == null)
            refTable = C1ExpressServices.CopyTable(srcView.Table, destSchema);
          C1ExpressServices.CopyTableView(srcView, destView, refTable);
        }
        for (int index = 0; index < srcComposite.CompositeTableDef.ViewRelations.Count; ++index)
        {
          ViewRelation viewRelation = srcComposite.CompositeTableDef.ViewRelations[index];
          ViewRelation relation = new CompositeDefRelation(destComposite.CompositeTableDef, (Relation) null);
          if (viewRelation.Parent != null)
            relation.Parent = destComposite.CompositeTableDef.TableViews[viewRelation.Parent.Name];
          if (viewRelation.Child != null)
            relation.Child = destComposite.CompositeTableDef.TableViews[viewRelation.Child.Name];
          // Every copied view relation gets a new schema relation from CopyRelation, even when
          // copying within the same schema.
          relation.Relation = C1ExpressServices.CopyRelation(viewRelation.Relation, destSchema);
          relation.Name = srcComposite.CompositeTableDef.ViewRelations[index].Name;
        }
        // Fields are rebuilt from scratch. Each one is resolved through the copied views by view
        // name, then field name, which relies on the views having been copied with their source
        // names above.
        destComposite.Fields.Clear();
        for (int index = 0; index < srcComposite.Fields.Count; ++index)
        {
          CompositeTableField compositeTableField = new CompositeTableField(destComposite);
          CompositeTableField field = (CompositeTableField) srcComposite.Fields[index];
          compositeTableField.Name = field.Name;
          string viewName = field.TableViewField.TableView.Name;
          string fieldName = field.TableViewField.Name;
          compositeTableField.TableViewField = destComposite.CompositeTableDef.TableViews[viewName].Fields[fieldName];
        }
        return destComposite;
      }
      if (!(t is DbTable))
        return null;
      DbTable srcTable = (DbTable) t;
      DbTable destTable = new DbTable(destSchema);
      destTable.DbTableName = srcTable.DbTableName;
      // The name is derived from the database name. For "Orders", GetUniqueName receives the
      // prefix "Orders_" and the base "Orders".
      destTable.Name = Schema.GetUniqueName(destSchema.Tables, destTable.DbTableName + "_", destTable.DbTableName);
      destTable.DataMode = srcTable.DataMode;
      destTable.SelectCommandText = srcTable.SelectCommandText;
      destTable.SelectCommandType = srcTable.SelectCommandType;
      if (destSchema.Connections.Count > 0)
        destTable.Connection = destSchema.Connections[0];
      for (int index = 0; index < srcTable.Fields.Count; ++index)
        DesignTimeHelper.CopyTableFieldTo(srcTable.Fields[index], destTable);
      return destTable;
    }

    /// <summary>
    /// Returns null for a null relation or an unknown relation type. A simple relation resolves its
    /// parent and child by table name in the destination, copies its rule and cardinality settings,
    /// and gets a new unique name. A composite relation reuses the source's parent, child and
    /// table-view objects without looking them up in the destination, and copies its inner simple
    /// relation recursively.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public static Relation CopyRelation(Relation r, Schema destSchema)
    {
      if (r == null)
        return null;
      if (r is SimpleRelation)
      {
        SimpleRelation destSimple = new SimpleRelation(destSchema);
        SimpleRelation srcSimple = r as SimpleRelation;
        if (srcSimple.Parent != null)
          destSimple.Parent = destSchema.Tables[srcSimple.Parent.Name];
        if (srcSimple.Child != null)
          destSimple.Child = destSchema.Tables[srcSimple.Child.Name];
        destSimple.Cardinality = srcSimple.Cardinality;
        destSimple.EnforceConstraints = srcSimple.EnforceConstraints;
        destSimple.UpdateCascadeRule = srcSimple.UpdateCascadeRule;
        destSimple.DeleteCascadeRule = srcSimple.DeleteCascadeRule;
        destSimple.UpdateCascadeServer = srcSimple.UpdateCascadeServer;
        destSimple.Overridable = srcSimple.Overridable;
        destSimple.Name = Schema.GetUniqueName(destSchema.Relations, "Relation_", "Relation");
        for (int index = 0; index < srcSimple.Joins.Count; ++index)
        {
          // A join is copied only when both tables resolved and both join fields are found by name
          // in them. Any other join is skipped without notice.
          if (destSimple.Parent != null && destSimple.Child != null && (srcSimple.Joins[index].ParentField != null && srcSimple.Joins[index].ChildField != null))
          {
            TableField parentField = destSimple.Parent.Fields[srcSimple.Joins[index].ParentField.Name];
            TableField childField = destSimple.Child.Fields[srcSimple.Joins[index].ChildField.Name];
            if (parentField != null && childField != null)
            {
              JoinCondition joinCondition = new JoinCondition(destSimple.Joins);
              joinCondition.ParentField = parentField;
              joinCondition.ChildField = childField;
            }
          }
        }
        return destSimple;
      }
      if (!(r is CompositeRelation))
        return null;
      CompositeRelation srcComposite = r as CompositeRelation;
      CompositeRelation destComposite = new CompositeRelation(destSchema);
      destComposite.Parent = srcComposite.Parent;
      destComposite.Child = srcComposite.Child;
      if (destComposite.Parent is CompositeTable)
        destComposite.ParentTableView = srcComposite.ParentTableView;
      if (destComposite.Child is CompositeTable)
        destComposite.ChildTableView = srcComposite.ChildTableView;
      destComposite.Name = Schema.GetUniqueName(destSchema.Relations, "Relation_", "Relation");
      if (srcComposite.SimpleRelation != null)
        destComposite.SimpleRelation = C1ExpressServices.CopyRelation(srcComposite.SimpleRelation, destSchema) as SimpleRelation;
      return destComposite;
    }

    /// <summary>
    /// Points the destination view at refTable, copies ReadOnly, and replaces the destination's
    /// fields with copies bound to refTable's fields by name.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public static void CopyTableView(TableView tvSrc, TableView tvDest, Table refTable)
    {
      tvDest.Table = refTable;
      tvDest.ReadOnly = tvSrc.ReadOnly;
      tvDest.Fields.Clear();
      for (int index = 0; index < tvSrc.Fields.Count; ++index)
        C1ExpressServices.CopyTableViewField(tvSrc.Fields[index], tvDest, refTable);
    }

    /// <summary>
    /// Copies the view while keeping it over the source's own table.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public static void CopyTableView(TableView tvSrc, TableView tvDest)
    {
      C1ExpressServices.CopyTableView(tvSrc, tvDest, tvSrc.Table);
    }

    /// <summary>
    /// Clones a view field by serializing it to XML in memory and reading it back as the source's
    /// runtime type, so subclasses survive. The stream is rewound to 0 so reading starts at the
    /// beginning. The writer is closed only after reading, because closing an XmlTextWriter also
    /// closes its underlying stream.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public static TableViewField CopyTableViewField(TableViewField src, TableView newParent, Table refTable)
    {
      MemoryStream memoryStream = new MemoryStream();
      XmlTextWriter textWriter = null;
      Serializer serializer = new Serializer();
      serializer.Serialize(memoryStream, src, (XmlSerializerNamespaces) null, out textWriter);
      Type type = src.GetType();
      memoryStream.Position = 0L;
      object obj = serializer.Deserialize(memoryStream, type);
      textWriter.Close();
      TableViewField tableViewField = obj as TableViewField;
      DesignTimeHelper.SetTableView(tableViewField, newParent);
      // The clone is rebound to whatever field of the same name refTable holds, so the copy never
      // points at the source table's field.
      if (src.TableField != null)
        tableViewField.TableField = refTable.Fields[src.TableField.Name];
      return tableViewField;
    }

    /// <summary>
    /// Linear search by reference: returns the first express table whose TableView is this exact
    /// instance, or null.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public static C1ExpressTable GetExpressTableByTableView(C1ExpressConnection conn, TableView tv)
    {
      for (int index = 0; index < conn.ExpressTables.Count; ++index)
      {
        C1ExpressTable c1ExpressTable = (C1ExpressTable) conn.ExpressTables[index];
        if (c1ExpressTable != null && c1ExpressTable.TableView == tv)
          return c1ExpressTable;
      }
      return null;
    }

    /// <summary>
    /// True only for a primary-key field when exactly one field of its express table refers to the
    /// same underlying TableField. The count includes the field itself, so two express fields bound
    /// to one key column give 2 and return false. Null and non-key fields return false.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public static bool IsTheOnlyPrimary(C1ExpressField field)
    {
      if (field == null)
        return false;
      if (field.PrimaryKey)
      {
        TableField tableField = field.RefField.TableField;
        int num = 0;
        for (int index = 0; index < field.Table.Fields.Count; ++index)
        {
          if (field.Table.Fields[index].RefField.TableField == tableField)
            ++num;
        }
        if (num == 1)
          return true;
      }
      return false;
    }

    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public static void RemoveRelation(Relation r)
    {
      // The inner simple relation of a composite is captured before r leaves the schema. For a
      // null r it stays null, and the method returns without doing anything.
      int index = -1;
      Relation relation = null;
      if (r is CompositeRelation)
        relation = ((CompositeRelation) r).SimpleRelation;
      if (r != null)
      {
        index = r.Schema.Relations.IndexOf(r);
        if (index > -1)
          r.Schema.Relations.RemoveAt(index);
      }
      if (relation == null)
        return;
      index = r.Schema.Relations.IndexOf(relation);
      if (index <= -1)
        return;
      r.Schema.Relations.RemoveAt(index);
    }

    /// <summary>
    /// When the express table has no view, a new one is created in the first DataSetDef with a
    /// unique name based on TableViewName. Attaching to a table happens only when table is
    /// non-null.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public static void RefreshTableView(C1ExpressTable t, Table table)
    {
      TableView tableView = t.TableView;
      if (tableView == null)
      {
        tableView = new TableView(t.OwnerSchema.DataSetDefs[0], (Table) null);
        tableView.Name = Schema.GetUniqueName(t.OwnerSchema.DataSetDefs[0].TableViews, t.TableViewName + "_", t.TableViewName);
      }
      if (table == null)
        return;
      DesignTimeHelper.AttachTableViewToTable(tableView, table);
    }

    /// <summary>
    /// Makes sure a view exists, then clears its fields before TableView.RetrieveFields reloads
    /// them, so no stale fields remain.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public static void RetrieveFields(C1ExpressTable t)
    {
      if (t.TableView == null)
        C1ExpressServices.RefreshTableView(t, (Table) null);
      t.TableView.Fields.Clear();
      t.TableView.RetrieveFields();
    }

    /// <summary>
    /// The view field is removed before the in-use check, so that check runs after this view field
    /// is gone. The schema field is removed only when C1DataSchemaManager no longer reports it in
    /// use.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public static void RemoveField(TableViewField field)
    {
      TableView tableView = field.TableView;
      TableField tableField = field.TableField;
      int index = tableView.Fields.IndexOf(field);
      if (index > -1)
        tableView.Fields.RemoveAt(index);
      if (tableField != null && !C1DataSchemaManager.IsFieldInUse(tableField))
        tableField.Table.Fields.Remove(tableField);
      if (!(tableField is CompositeTableField))
        return;
      // For a composite field, the field beneath it is checked and removed separately. This runs
      // whether or not the composite field itself was removed.
      TableField underlyingField = ((CompositeTableField) tableField).TableViewField.TableField;
      if (C1DataSchemaManager.IsFieldInUse(underlyingField))
        return;
      underlyingField.Table.Fields.Remove(underlyingField);
    }
  }
}
