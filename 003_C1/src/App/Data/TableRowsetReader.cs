using System;
using System.Data;

using C1.Data.SchemaObjects;
using C1.Data.InternalImpl;

namespace App.Data
{
	/// <summary>
	/// Reads the rows of a table view from its connection. The SELECT comes from the query builder
	/// for bound tables and from SelectCommandText (or the table's data adapter) for SQL-based
	/// tables; the data set logic may change it in BeforeGenerateSql/AfterGenerateSql or hand over
	/// its own reader in BeforeFetch, which is how unbound tables get their rows.
	/// </summary>
	internal class TableRowsetReader : SqlQueryBuilder
	{
		// the command executed by each segment, and the SQL text given to the events
		private IDbCommand command;
		private string sql = "";
		// true when the command runs the generated SELECT, whose columns follow the field ordinals
		private bool generated;
		// true when the command belongs to the table's data adapter and is bound only while it runs
		private bool adapterCommand;
		// true when the command was made here with one parameter for each WHERE clause value
		private bool ownParameters;
		private IDataReader reader;
		private bool hasRow;

		internal TableRowsetReader(DataReaderBase rowsetReader, QueryBuilderBase parent, FilterConditions filter, VirtualFetchInfo virtInfo, int segmentSize, int depth)
			: base(rowsetReader, parent, filter, virtInfo, segmentSize, depth)
		{
		}

		/// <summary>
		/// Builds the SQL and the command. A handler that returns anything but Continue from
		/// BeforeGenerateSql keeps its own SQL and command and no SELECT is generated.
		/// </summary>
		internal override void BuildQuery()
		{
			DbTable dbTable = GetNode(0).Table as DbTable;
			DataModeEnum dataMode = dbTable == null ? DataModeEnum.Unbound : dbTable.DataMode;
			Connection connection = rowsetReader.Connection;
			C1SchemaDef schemaDef = rowsetReader.DiagramSession.SchemaDef;

			object cmd = null;
			sql = dataMode == DataModeEnum.SqlBased ? dbTable.SelectCommandText : "";
			eventStatus = schemaDef.OnBeforeGenerateSql(rowsetReader.TableView, filter, eventStatus, ref cmd, ref sql);
			if (eventStatus == DataSetEventStatusEnum.Continue && dataMode == DataModeEnum.Bound && connection != null)
			{
				BuildSelectStatement();
				sql = selectClause;
				generated = true;
				eventStatus = schemaDef.OnAfterGenerateSql(rowsetReader.TableView, filter, eventStatus, ref cmd, ref sql,
					columnList, fromClause, whereClause, orderByClause);
			}
			if (sql == null)
				sql = "";

			command = cmd as IDbCommand;
			CommandTypeEnum commandType = dataMode == DataModeEnum.SqlBased ? dbTable.SelectCommandType : CommandTypeEnum.Text;
			if (command == null && dataMode == DataModeEnum.SqlBased && dbTable.DataAdapter != null && sql.Length == 0)
			{
				command = dbTable.DataAdapter.SelectCommand;
				adapterCommand = command != null;
				if (adapterCommand)
					sql = command.CommandText;
			}
			if (command == null && connection != null && sql.Length != 0)
			{
				command = connection.CreateCommand(commandType, sql, true);
				// One parameter for each value the WHERE clause refers to, in the same order.
				ownParameters = generated;
				for (int i = 0; ownParameters && i < parameterValues.Count; i++)
				{
					IDbDataParameter par = connection.CreateParameter();
					par.ParameterName = connection.GetFullParamName(i, "Param" + i.ToString(System.Globalization.CultureInfo.InvariantCulture));
					command.Parameters.Add(par);
				}
			}
		}

		/// <summary>
		/// Executes the command, or takes the reader a BeforeFetch handler gives, and reads the first
		/// row. Called again for each new parent row of a segment, so the reader is reopened with the
		/// parent's current values.
		/// </summary>
		internal override bool HasMoreSegments()
		{
			CloseReader();
			if (hasEmptyBoundary)
				return false;

			if (ownParameters)
			{
				for (int i = 0; i < parameterValues.Count; i++)
				{
					ReaderField parentField = parameterValues[i] as ReaderField;
					object value = parentField != null ? parentField.Value : parameterValues[i];
					((IDbDataParameter)command.Parameters[i]).Value = value == null ? DBNull.Value : value;
				}
			}

			// Each fetch starts as Continue; a handler that returns anything else, without a reader,
			// leaves the table view empty.
			IDataReader handlerReader = null;
			eventStatus = rowsetReader.DiagramSession.SchemaDef.RouteBeforeRead(rowsetReader.DiagramSession,
				rowsetReader.DiagramSession.OwnerDiagram.Name, rowsetReader.TableView, filter, DataSetEventStatusEnum.Continue, command, sql, ref handlerReader);
			if (handlerReader != null)
				reader = handlerReader;
			else if (eventStatus == DataSetEventStatusEnum.Continue && command != null)
			{
				if (adapterCommand)
				{
					command.Connection = rowsetReader.Connection.DbConnection;
					command.Transaction = rowsetReader.Connection.DbTransaction;
				}
				reader = command.ExecuteReader();
			}
			if (reader == null)
				return false;

			// Columns of any other SQL or reader are found by field name.
			if (!generated || handlerReader != null)
				MapColumns();
			hasRow = reader.Read();
			return hasRow;
		}

		/// <summary>
		/// The first row was read when the reader opened, so it is only reported here.
		/// </summary>
		internal override bool TryAdvance(bool firstRow)
		{
			if (reader == null)
				return false;
			if (!firstRow)
				hasRow = reader.Read();
			return hasRow;
		}

		internal override void Close()
		{
			CloseReader();
			if (command != null && !adapterCommand)
				command.Dispose();
			command = null;
		}

		internal override object GetFieldValue(ReaderField field)
		{
			if (!hasRow || field.Ordinal == -1)
				return null;
			return reader.GetValue(field.Ordinal);
		}

		internal override int FieldCount
		{
			get { return hasRow ? reader.FieldCount : 0; }
		}

		internal override object this[int index]
		{
			get { return reader.GetValue(index); }
		}

		/// <summary>
		/// Raises AfterFetch for the reader that is done and closes it.
		/// </summary>
		private void CloseReader()
		{
			if (reader == null)
				return;
			try
			{
				rowsetReader.DiagramSession.SchemaDef.RouteAfterRead(rowsetReader.DiagramSession,
					rowsetReader.DiagramSession.OwnerDiagram.Name, rowsetReader.TableView, filter, eventStatus, command, sql, reader);
			}
			finally
			{
				reader.Close();
				reader = null;
				hasRow = false;
				if (adapterCommand)
				{
					command.Transaction = null;
					command.Connection = null;
				}
			}
		}

		/// <summary>
		/// Points each field at the reader column of the same name: the database field name first,
		/// then the schema field name; a field with neither gets -1 and reads as null.
		/// </summary>
		private void MapColumns()
		{
			foreach (ReaderNode node in nodes)
			{
				foreach (ReaderField field in node.Fields)
				{
					field.Ordinal = FindColumn(field.DbName);
					if (field.Ordinal == -1 && field.Field != null)
						field.Ordinal = FindColumn(field.Field.Name);
				}
			}
		}

		private int FindColumn(string name)
		{
			if (name.Length == 0)
				return -1;
			for (int i = 0; i < reader.FieldCount; i++)
			{
				if (String.Compare(reader.GetName(i), name, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					return i;
			}
			return -1;
		}
	}
}
