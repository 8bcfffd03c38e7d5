/*
 * Static pass-through helpers that let design-time code reach members of schema, data set and
 * logic objects, plus routines that build unique component names and rebuild a data adapter's
 * table mappings. Most methods forward one call to their argument without checks, so a null
 * argument fails inside the call. The only state it touches is the global change stamp on
 * C1DataSet.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Globalization;
using System.Text;
using App.Data;

#pragma warning disable 1591
namespace C1.Data.Design
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	sealed public class DesignTimeHelper
	{
		/// <summary>
		/// Private constructor: every member is static, so no instance is created.
		/// </summary>
		private DesignTimeHelper () 
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static ICollection DefComponents (SchemaBase schemaBase)
		{
			return schemaBase.Components;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void ReportDefNotOpen (C1SchemaRef schemaRef)
		{
			schemaRef.ShowNotFoundMessage ();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void SetName (BaseLogic baseLogic)
		{
			baseLogic.AssignSiteName ();
		}

		/// <summary>
		/// Replaces each character that is not a letter or digit with an underscore, keeping the
		/// length, so "Order Details" becomes "Order_Details"; Char.IsLetterOrDigit also accepts
		/// non-ASCII letters, which pass through unchanged.
		/// </summary>
		private static string UnspaceCollectionName (string name)
		{
			StringBuilder str = new StringBuilder (name.Length);
			for (int i = 0; i < name.Length; i ++)
			{
				char c = name[i];
				
				if (!Char.IsLetterOrDigit (c))
					str.Append ('_');
				else
					str.Append (c);
			}

			return str.ToString ();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static string GetUniqueTableLogicName (string tableName, ComponentCollection components)
		{
			// The prefix is joined before sanitizing, so spaces or punctuation in either part
			// become underscores.
			string newName = UnspaceCollectionName (DataObjectsResources.TablePrefix + tableName);
			string newNameBase = newName;
			int    newNameSuffix = 0;

			// Appends 1, 2, 3 and so on to the unchanged base until no component has that name; if
			// Base and Base1 exist, the result is Base2. The invariant culture keeps the suffix in
			// plain digits.
			while (components[newName] != null) 
				newName = newNameBase + (++ newNameSuffix).ToString (CultureInfo.InvariantCulture);

			return newName;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static string GetUniqueDataSetLogicName (string diagramName, ComponentCollection components)
		{
			string newName = UnspaceCollectionName (DataObjectsResources.DataSetPrefix + diagramName);
			string newNameBase = newName;
			int    newNameSuffix = 0;

			while (components[newName] != null) 
				newName = newNameBase + (++ newNameSuffix).ToString (CultureInfo.InvariantCulture);

			return newName;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static bool Valid (BaseLogic baseLogic)
		{
			return baseLogic.Modified;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void SetValid (BaseLogic baseLogic, Boolean value)
		{
			baseLogic.Modified = value;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void SetSchema (BaseLogic baseLogic, C1SchemaDef schemaDef)
		{
			baseLogic.SetSchemaDef (schemaDef);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void RefreshSchema (C1SchemaDef schemaDef)
		{
			schemaDef.RefreshSchema ();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static C1SchemaDef FindSchemaDef (C1SchemaRef schemaRef, bool reportFailure)
		{
			return schemaRef.ResolveSchemaDef (reportFailure);
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void RefreshSchemaDef (C1DataSet dataSet)
		{
			dataSet.ResetSchemaDef ();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void RefreshSchemaDef (C1DataSet dataSet, bool suppressException)
		{
			dataSet.ReloadSchemaDef (suppressException);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void GetOccuringEntities (C1.Data.SchemaObjects.Diagram diagram, ArrayList entities, ArrayList relationships)
		{
			diagram.CollectRelatedTables (entities, relationships);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void IncLastSchemaChangeTimestamp ()
		{
			// Checking for Int64.MaxValue before incrementing keeps the counter from overflowing;
			// at the maximum it restarts at 0, so a later stamp is not always larger than an
			// earlier one.
			if (C1DataSet.globalChangeStamp >= Int64.MaxValue)
				C1DataSet.globalChangeStamp = 0;
			else
				C1DataSet.globalChangeStamp ++;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void UpdateAdapterTableMappings (C1SchemaDef schemaDef)
		{
			schemaDef.SyncTableAdapters ();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void UpdateAdapterTableMappings (IDbDataAdapter dataAdapter, C1.Data.SchemaObjects.DbTable dbTable)
		{
			// Only DbDataAdapter exposes TableMappings; any other IDbDataAdapter, or a null table,
			// leaves the adapter as it was.
			DbDataAdapter dbDataAdapter = dataAdapter as DbDataAdapter;
			if (dbDataAdapter == null || dbTable == null)
				return;

			DataTableMappingCollection tableMappings = dbDataAdapter.TableMappings;			
			// Clearing first leaves exactly one table mapping, from "Table", the default source
			// table name DbDataAdapter.Fill uses, to the schema table's name.
			tableMappings.Clear ();
			DataTableMapping tableMap = tableMappings.Add ("Table", dbTable.Name);
			DataColumnMappingCollection colMappings = tableMap.ColumnMappings;

			// Each DbTableField with a non-empty database field name maps that column to the
			// field's schema name; other field types and empty database names get no column
			// mapping.
			for (int i = 0; i < dbTable.Fields.Count; i ++)
			{
				C1.Data.SchemaObjects.DbTableField dbField = dbTable.Fields[i] as C1.Data.SchemaObjects.DbTableField;
				if (dbField != null && dbField.DbFieldName.Length != 0)
					colMappings.Add (dbField.DbFieldName, dbField.Name);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static C1.Data.SchemaObjects.TableField CopyTableFieldTo (C1.Data.SchemaObjects.TableField tableField, C1.Data.SchemaObjects.Table table)
		{
			return tableField.CloneToTable (table);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void SetTableView (C1.Data.SchemaObjects.TableViewField tableViewField, C1.Data.SchemaObjects.TableView newParent)
		{
			tableViewField.AttachToView (newParent);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void AttachTableViewToTable (C1.Data.SchemaObjects.TableView tableView, C1.Data.SchemaObjects.Table table)
		{
			tableView.RebindFields (table);
		}
	}
}
