using System;
using System.Collections;
using System.Data;

using C1.Data.SchemaObjects;
using C1.Data.InternalImpl;

namespace App.Data
{
	/// <summary>
	/// Writes the changed rows of one DbTable of an update session. It maps the table's fields to
	/// storage columns, walks the rows and leaves the writing of each row to the derived class.
	/// </summary>
	internal abstract class TableWriterBase
	{
		#region Fields

		protected UpdateCoordinator writerSession;
		protected DbTable table;
		protected Connection connection;
		protected InternalRowset rowset;
		protected FieldWriterCollection fieldMappings;

		/// <summary>
		/// Server cascade relations whose child (foreign key) side is this table.
		/// </summary>
		private ArrayList rowsetWriters = new ArrayList();

		#endregion

		#region Implementation

		/// <summary>
		/// A substitute connection of the same name replaces the table's own connection, as it
		/// does when the rows are fetched.
		/// </summary>
		internal TableWriterBase(UpdateCoordinator writerSession, DbTable table, ConnectionCollection substitute)
		{
			this.writerSession = writerSession;
			this.table = table;
			this.rowset = writerSession.Session.GetRowset(table);

			connection = table.Connection;
			if (connection != null && substitute != null)
			{
				Connection c = substitute[connection.Name];
				if (c != null)
					connection = c;
			}
		}

		internal abstract void Dispose();

		internal abstract RowEventStatusEnum ProcessRow(DataItem item, RowResult markCheck);

		internal void AddRowsetWriter(CascadeUpdateRows relationMatcher)
		{
			rowsetWriters.Add(relationMatcher);
		}

		/// <summary>
		/// True when the server cascade of a relation already gives this foreign key field its
		/// value in the row, so the row does not write it.
		/// </summary>
		internal bool HasWriteValue(StorageRow row, FieldWriter field)
		{
			foreach (CascadeUpdateRows relationMatcher in rowsetWriters)
			{
				if (relationMatcher.ChildJoinFields.IndexOf(field.EntityField) == -1)
					continue;
				foreach (CascadeRowPair pair in relationMatcher.MatchedRows)
					if (pair.ChildRow.StorageRow == row)
						return true;
			}
			return false;
		}

		/// <summary>
		/// Writes the deleted rows (deletesOnly) or the added and modified rows of the table. A
		/// failed row keeps its error in RowError, which goes back to the data set with the update
		/// results. errorMessage and errorException get the first failure of this call, or are
		/// cleared when every row succeeds. SkipAllRemainingRows stops at once.
		/// </summary>
		internal RowEventStatusEnum ProcessChanges(ref string errorMessage, ref Exception errorException, bool deletesOnly)
		{
			errorMessage = "";
			errorException = null;

			if (rowset == null)
				return RowEventStatusEnum.Continue;

			// Field writers are made on the first pass, after the cascade relations are added,
			// because a field's cascade role depends on them.
			if (fieldMappings == null)
			{
				fieldMappings = new FieldWriterCollection();
				foreach (Field field in table.Fields)
				{
					DbTableField dbField = field as DbTableField;
					StorageField storageField = writerSession.Session.GetTableField(table, field) as StorageField;
					if (dbField == null || storageField == null)
						continue;

					bool isCascadeKey = false;
					foreach (CascadeUpdateRows relationMatcher in rowsetWriters)
						if (relationMatcher.ChildJoinFields.IndexOf(dbField) != -1)
							isCascadeKey = true;

					fieldMappings.AddField(new FieldWriter(this, dbField, storageField.StorageOrdinal, isCascadeKey));
				}
			}

			RowEventStatusEnum status = RowEventStatusEnum.Continue;

			// The rows are copied first, so handlers of the row events cannot disturb the walk.
			ArrayList items = new ArrayList();
			foreach (DataItem item in rowset.Rows)
				items.Add(item);

			foreach (DataItem item in items)
			{
				DataRowState state = item.StorageRow.RowState;
				if (deletesOnly ? state != DataRowState.Deleted : state != DataRowState.Added && state != DataRowState.Modified)
					continue;

				RowResult markCheck = new RowResult(item, true, "");
				RowEventStatusEnum rowStatus = ProcessRow(item, markCheck);

				if (!markCheck.succeeded)
				{
					if (ValueConverter.IsNullOrEmpty(markCheck.errorMessage))
						markCheck.errorMessage = DataObjectsResources.UpdateFailedMessage;
					item.StorageRow.RowError = markCheck.errorMessage;
					if (errorMessage.Length == 0)
					{
						errorMessage = markCheck.errorMessage;
						errorException = markCheck.exception;
					}
				}

				if (rowStatus == RowEventStatusEnum.SkipAllRemainingRows)
					return rowStatus;
				if (rowStatus == RowEventStatusEnum.ErrorsOccured)
					status = rowStatus;
			}

			return status;
		}

		#endregion

		#region Properties

		internal Connection Connection
		{
			get
			{
				return connection;
			}
		}

		internal DbTable Table
		{
			get
			{
				return table;
			}
		}

		#endregion
	}
}
