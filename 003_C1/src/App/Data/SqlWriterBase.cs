using System;
using System.Data;

using C1.Data.SchemaObjects;

namespace App.Data
{
	/// <summary>
	/// Builds the INSERT, UPDATE, DELETE, refresh SELECT, COUNT and identity statements of a
	/// table from its field mappings and the connection's SQL dialect. Each Build*Sql method
	/// gives the same text whether append is false or true; with append true it also adds, in
	/// text order, one parameter per placeholder through FormatParameterName. The text depends
	/// on the row: which fields are set or located, and IS NULL for a null located value.
	/// </summary>
	internal abstract class SqlWriterBase : TableWriterBase
	{
		private const string OriginalPrefix = "Original_";
		private const string SequenceNameToken = "%AUTOINCREMENTSEQUENCENAME%";

		/// <summary>
		/// Number of placeholders written so far in the statement being built.
		/// </summary>
		private int paramCount;

		internal SqlWriterBase(UpdateCoordinator writerSession, DbTable table, ConnectionCollection substitute)
			: base(writerSession, table, substitute)
		{
		}

		protected abstract string FormatParameterName(bool append, FieldWriter field, DataRowVersion rowVersion, string prefix);

		#region Statements

		internal string BuildInsertSql(bool append, StorageRow row)
		{
			paramCount = 0;
			string columns = "";
			string values = "";
			for (int i = 0; i < fieldMappings.Count; i++)
			{
				FieldWriter field = fieldMappings[i];
				if (!field.ShouldInsert(row))
					continue;
				if (columns.Length != 0)
				{
					columns += ", ";
					values += ", ";
				}
				columns += ColumnName(field);
				values += Placeholder(append, field, DataRowVersion.Current, "");
			}
			return "INSERT INTO " + TableName + " (" + columns + ") VALUES (" + values + ")";
		}

		/// <summary>
		/// Gives an empty string when no field is to be set, so the row is not written.
		/// </summary>
		internal string BuildUpdateSql(bool append, StorageRow row)
		{
			paramCount = 0;
			string setList = "";
			for (int i = 0; i < fieldMappings.Count; i++)
			{
				FieldWriter field = fieldMappings[i];
				if (!field.ShouldUpdate(row))
					continue;
				if (setList.Length != 0)
					setList += ", ";
				setList += ColumnName(field) + " = " + Placeholder(append, field, DataRowVersion.Current, "");
			}
			if (setList.Length == 0)
				return "";
			return "UPDATE " + TableName + " SET " + setList + LocateClause(append, row);
		}

		internal string BuildDeleteSql(bool append, StorageRow row)
		{
			paramCount = 0;
			return "DELETE FROM " + TableName + LocateClause(append, row);
		}

		/// <summary>
		/// Counts the rows the original values still locate, which tells a vanished or changed
		/// row apart from other reasons a write touched no row.
		/// </summary>
		internal string BuildCountSql(bool append, StorageRow row)
		{
			paramCount = 0;
			return "SELECT COUNT(*) FROM " + TableName + LocateClause(append, row);
		}

		/// <summary>
		/// Reads back the refreshed fields of the written row, located by its current values.
		/// Each column is named as its storage column, so the reader's names find the columns.
		/// </summary>
		internal string BuildSelectSql(bool append, StorageRow row)
		{
			paramCount = 0;
			string columns = "";
			string where = "";
			for (int i = 0; i < fieldMappings.Count; i++)
			{
				FieldWriter field = fieldMappings[i];
				if (field.ShouldRefreshCascade(row))
				{
					string alias = field.EntityField.Name;
					SqlQueryBuilder.QuoteIfNeeded(ref alias, connection.SqlInfo.LeftNameQuotationMark, connection.SqlInfo.RightNameQuotationMark, connection.SqlInfo.AlwaysEscapeNames);
					if (columns.Length != 0)
						columns += ", ";
					columns += ColumnName(field) + " AS " + alias;
				}
				if (field.IsLocateKey(row))
					where = AddCondition(where, append, row, field, DataRowVersion.Current, "");
			}
			return "SELECT " + columns + " FROM " + TableName + (where.Length != 0 ? " WHERE " + where : "");
		}

		/// <summary>
		/// Gives the dialect's last-identity SELECT and the storage column of the table's server
		/// identity field, with the field's sequence name put in the %AUTOINCREMENTSEQUENCENAME%
		/// token. Both are empty when the table has no such field or the dialect no such SELECT.
		/// </summary>
		internal string BuildIdentitySql(ref string identityColumn)
		{
			identityColumn = "";
			string sql = connection.SqlInfo.IdentityColumnLastValueSelect;
			if (sql == null || sql.Length == 0)
				return "";

			for (int i = 0; i < fieldMappings.Count; i++)
			{
				DbTableField entityField = fieldMappings[i].EntityField;
				if (entityField.AutoIncrement == AutoIncrementEnum.Server || entityField.AutoIncrement == AutoIncrementEnum.ClientAndServer)
				{
					identityColumn = entityField.Name;
					return sql.Replace(SequenceNameToken, entityField.AutoIncrementSequenceName);
				}
			}
			return "";
		}

		#endregion

		#region Helpers

		/// <summary>
		/// WHERE clause of the fields that locate the row, compared with their original values.
		/// </summary>
		private string LocateClause(bool append, StorageRow row)
		{
			string where = "";
			for (int i = 0; i < fieldMappings.Count; i++)
			{
				FieldWriter field = fieldMappings[i];
				if (field.ShouldLocate(row))
					where = AddCondition(where, append, row, field, DataRowVersion.Original, OriginalPrefix);
			}
			return where.Length != 0 ? " WHERE " + where : "";
		}

		/// <summary>
		/// A null value is located with IS NULL and takes no parameter, since = never matches it.
		/// </summary>
		private string AddCondition(string where, bool append, StorageRow row, FieldWriter field, DataRowVersion rowVersion, string prefix)
		{
			if (where.Length != 0)
				where += " AND ";
			if (Convert.IsDBNull(row[field.StorageOrdinal, rowVersion]))
				return where + ColumnName(field) + " IS NULL";
			return where + ColumnName(field) + " = " + Placeholder(append, field, rowVersion, prefix);
		}

		private string Placeholder(bool append, FieldWriter field, DataRowVersion rowVersion, string prefix)
		{
			string name = FormatParameterName(append, field, rowVersion, prefix);
			return connection.GetSqlParamName(paramCount++, name);
		}

		private string ColumnName(FieldWriter field)
		{
			string name = field.EntityField.DbFieldName;
			SqlQueryBuilder.QuoteIfNeeded(ref name, connection.SqlInfo.LeftNameQuotationMark, connection.SqlInfo.RightNameQuotationMark, connection.SqlInfo.AlwaysEscapeNames);
			return name;
		}

		private string TableName
		{
			get
			{
				string name = table.DbTableName;
				SqlQueryBuilder.QuoteIfNeeded(ref name, connection.SqlInfo.LeftNameQuotationMark, connection.SqlInfo.RightNameQuotationMark, connection.SqlInfo.AlwaysEscapeNames);
				return name;
			}
		}

		#endregion
	}
}
