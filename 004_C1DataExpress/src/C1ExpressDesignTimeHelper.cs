using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using C1.Data.SchemaObjects;

namespace C1.Data.Express
{
	/// <summary>
	/// For the designers of the express components only: the parts of the components they use.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class C1ExpressDesignTimeHelper
	{
		private C1ExpressDesignTimeHelper()
		{
		}

		#region schema

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Schema Schema(C1ExpressTable table)
		{
			return table.OwnerSchema;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Schema Schema(C1ExpressConnection connection)
		{
			return connection.Schema;
		}

		/// <summary>
		/// The schema as XML: the text a designer keeps to put the schema back on Cancel.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static string SaveExpressSchemaToString(C1.Data.SchemaObjects.Schema schema)
		{
			MemoryStream stream = new MemoryStream();
			schema.Save(stream);
			StreamReader reader = new StreamReader(new MemoryStream(stream.ToArray()));
			string xml = reader.ReadToEnd();
			reader.Close();
			return xml;
		}

		/// <summary>
		/// A schema read from the XML of SaveExpressSchemaToString, for the connection.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Schema LoadSchemaFromString(C1ExpressConnection connection, string xml)
		{
			MemoryStream stream = new MemoryStream();
			StreamWriter writer = new StreamWriter(stream);
			writer.Write(xml);
			writer.Flush();
			stream.Position = 0;
			C1.Data.SchemaObjects.Schema schema = C1.Data.SchemaObjects.Schema.Load(stream);
			schema.IsExpress = true;
			return schema;
		}

		/// <summary>
		/// Makes schema the schema of the connection; its tables and relations are read back from it.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void AttachToSchema(C1ExpressConnection connection, Schema schema)
		{
			connection.AttachSchema(schema);
		}

		#endregion schema

		#region tables

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static bool IsComposite(C1ExpressTable table)
		{
			return table.IsComposite;
		}

		/// <summary>
		/// Whether the table maps a SQL statement.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static bool IsSqlBased(C1ExpressTable table)
		{
			return table.IsCustomSql;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static string InternalConnectionString(C1ExpressTable table)
		{
			return ((C1.Data.Design.IExpressTable)table).InternalConnectionString;
		}

		/// <summary>
		/// Maps the table to a composite table a designer has made.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void SetCompositeTable(C1ExpressTable table, CompositeTable compositeTable)
		{
			table.SetCompositeTable(compositeTable);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void RefreshExpressFields(C1ExpressTable table)
		{
			table.RefreshExpressFields();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void ResetTableNameTo(C1ExpressTable table, string schemaTableName, string tableName)
		{
			table.ResetTableNameTo(schemaTableName, tableName);
		}

		#endregion tables

		#region connections

		/// <summary>
		/// A connection object of the provider of the connection, whose ConnectionString editor a
		/// designer host may lend for the connection's string.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static IComponent OwnDBConnection(C1ExpressConnection connection)
		{
			return (IComponent)Activator.CreateInstance(connection.Schema.Connections[0].ConnectionCompType);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static IList ExpressTablesArray(C1ExpressConnection connection)
		{
			return connection.ExpressTables;
		}

		#endregion connections

		#region relations

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void RefreshSchemaRelationName(C1ExpressRelation relation)
		{
			relation.RefreshSchemaRelationName();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void SetNewlyAdded(C1ExpressRelation relation, bool value)
		{
			relation.NewlyAdded = value;
		}

		/// <summary>
		/// The name of the table the parent fields of the joins belong to, or null without a parent.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static string ParentTableName(C1ExpressRelation relation)
		{
			return C1ExpressRelation.JoinTableName(relation.ParentTable, relation.MainParentTableName);
		}

		/// <summary>
		/// The name of the table the child fields of the joins belong to, or null without a child.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static string ChildTableName(C1ExpressRelation relation)
		{
			return C1ExpressRelation.JoinTableName(relation.ChildTable, relation.MainChildTableName);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Swap(C1ExpressRelationCollection relations, int index1, int index2)
		{
			relations.Swap(index1, index2);
		}

		#endregion relations
	}
}
