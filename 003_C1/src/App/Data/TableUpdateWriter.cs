/*
 * Writes one changed storage row to the database. ProcessRow picks an insert, delete or update by
 * the row's state. It either uses the table's data adapter command or builds a cached text
 * command, reusing it while the generated SQL stays the same. Update then runs that command
 * between the schema definition's OnBeforeUpdateRow and OnAfterUpdateRow hooks. Along the way it
 * fetches identity values in the way the connection's mode asks, checks a row that changed nothing
 * with a count query, and can reselect the row to refresh it. The Build...Sql calls with append
 * true fill the shared Parameters list through FormatParameterName, and callers copy that list
 * into a command right after.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Threading;

using C1.Data.SchemaObjects;

namespace App.Data
{
	internal class TableUpdateWriter : SqlWriterBase
	{
		/// <summary>
		/// Text commands built by ProcessRow are kept across rows and reused while their SQL text
		/// matches. Update takes back whatever OnBeforeUpdateRow returns for them.
		/// </summary>
		private IDbCommand _dcInsert;
		private IDbCommand _dcDelete;
		private IDbCommand _dcUpdate;

		/// <summary>
		/// Reselect commands that refresh added rows and modified rows after a successful write.
		/// </summary>
		private IDbCommand _cmdInsert;
		private IDbCommand _cmdUpdate;

		/// <summary>
		/// Count query run when a modified or deleted row affected no rows, to tell a missing row
		/// from other failures.
		/// </summary>
		private IDbCommand _markCheckCommand;

		/// <summary>
		/// Scratch list filled by FormatParameterName when a Build...Sql call runs with append
		/// true. Callers clear it first and then copy its entries into a command, in order.
		/// </summary>
		protected ArrayList Parameters = new ArrayList();

		internal TableUpdateWriter(
			UpdateCoordinator writerSession,
			DbTable entity,
			ConnectionCollection substituteConnections)
			: base(writerSession, entity, substituteConnections)
		{
		}

		internal override void Dispose()
		{
			this.DisposeCommands();
		}

		/// <summary>
		/// Every field is set to null after disposal, so later rows create fresh commands and a
		/// second call does nothing.
		/// </summary>
		private void DisposeCommands()
		{
			if(_dcInsert != null)
				_dcInsert.Dispose();
			_dcInsert = null;

			if(_dcDelete != null)
				_dcDelete.Dispose();
			_dcDelete = null;

			if(_dcUpdate != null)
				_dcUpdate.Dispose();
			_dcUpdate = null;

			if(_cmdInsert != null)
				_cmdInsert.Dispose();
			_cmdInsert = null;

			if(_cmdUpdate != null)
				_cmdUpdate.Dispose();
			_cmdUpdate = null;

			if(_markCheckCommand != null)
				_markCheckCommand.Dispose();
			_markCheckCommand = null;
		}

		/// <summary>
		/// Returns the identifier form of prefix plus field name. With append true it also creates
		/// a matching parameter and adds it to Parameters. The current count of Parameters is
		/// passed to GetFullParamName, so the first parameter added gets 0 and the second gets 1.
		/// </summary>
		protected override string FormatParameterName(bool append, FieldWriter field, DataRowVersion rowVersion, string prefix)
		{
			string paramName = prefix + field.EntityField.Name;

			paramName = NameHelper.ToIdentifier(paramName);

			if(!append)
				return paramName;
			else
			{
				IDbDataParameter par = connection.CreateParameter();
				par.ParameterName = connection.GetFullParamName(Parameters.Count, paramName);
				// Size, precision and scale come from the schema field. PreprocessCommand may
				// later narrow the size for each value.
				par.Size = field.EntityField.MaxLength;
				par.Direction = System.Data.ParameterDirection.Input;

				par.Precision = field.EntityField.Precision;
				par.Scale = field.EntityField.Scale;

				// Binding to a source column and version lets the same command be refilled from
				// each row without being rebuilt.
				par.SourceColumn = field.EntityField.Name;
				par.SourceVersion = rowVersion;

				connection.SetNativeDBType(par, field.EntityField.NativeDbType, field.EntityField.Type);

				Parameters.Add(par);

				return paramName;
			}
		}

		/// <summary>
		/// Rows that are neither added, deleted nor modified return Continue without touching the
		/// database. When the table's adapter defines the matching command, nothing is built here
		/// and Update runs the adapter instead.
		/// </summary>
		internal override RowEventStatusEnum ProcessRow(DataItem item, RowResult markCheck)
		{
			StorageRow row = item.StorageRow;

			IDbDataAdapter dataAdapter = table.DataAdapter;

			if(row.RowState == DataRowState.Added)
			{
				// Without a connection or a database table name, no command is built and the
				// cached one, possibly null, goes on to Update.
				if(connection != null && table.DbTableName.Length > 0)
				{
					if(dataAdapter == null || dataAdapter.InsertCommand == null)
					{
						// This first call, with append false, only produces text to compare with
						// the cached command. Parameters are rebuilt only when the text differs,
						// so rows yielding the same statement reuse the command and its
						// parameters.
						string sql = this.BuildInsertSql(false, row);

						if(_dcInsert == null)
							_dcInsert = connection.CreateCommand(CommandTypeEnum.Text, "", true);

						if(sql != _dcInsert.CommandText)
						{
							_dcInsert.CommandText = sql;
							// Both lists are cleared so parameters from the previous statement
							// cannot remain.
							_dcInsert.Parameters.Clear();

							Parameters.Clear();
							this.BuildInsertSql(true, row);

							foreach(IDbDataParameter par in Parameters)
								_dcInsert.Parameters.Add(par);
						}
					}
				}

				return this.Update(item, _dcInsert, table.UpdateRefreshMode, markCheck);
			}
			else if(row.RowState == DataRowState.Deleted)
			{
				if(connection != null && table.DbTableName.Length > 0)
				{
					if(dataAdapter == null || dataAdapter.DeleteCommand == null)
					{
						string sql = this.BuildDeleteSql(false, row);

						if(_dcDelete == null)
							_dcDelete = connection.CreateCommand(CommandTypeEnum.Text, "", true);

						if(sql != _dcDelete.CommandText)
						{
							_dcDelete.CommandText = sql;
							_dcDelete.Parameters.Clear();

							Parameters.Clear();
							this.BuildDeleteSql(true, row);

							foreach(IDbDataParameter par in Parameters)
								_dcDelete.Parameters.Add(par);
						}
					}
				}

				// Deletes never refresh, since no row is left to reselect.
				return this.Update(item, _dcDelete, TableUpdateRefreshModeEnum.Never, markCheck);
			}
			else if(row.RowState == DataRowState.Modified)
			{
				if(connection != null && table.DbTableName.Length > 0)
				{
					if(dataAdapter == null || dataAdapter.UpdateCommand == null)
					{
						string sql = this.BuildUpdateSql(false, row);

						// An empty statement skips the row with Continue, without running either
						// hook.
						if(sql.Length == 0)
							return RowEventStatusEnum.Continue;

						if(_dcUpdate == null)
							_dcUpdate = connection.CreateCommand(CommandTypeEnum.Text, "", true);

						if(sql != _dcUpdate.CommandText)
						{
							_dcUpdate.CommandText = sql;
							_dcUpdate.Parameters.Clear();

							Parameters.Clear();
							this.BuildUpdateSql(true, row);

							foreach(IDbDataParameter par in Parameters)
								_dcUpdate.Parameters.Add(par);
						}
					}
				}

				return this.Update(item, _dcUpdate, table.UpdateRefreshMode, markCheck);
			}
			else
				return RowEventStatusEnum.Continue;
		}

		/// <summary>
		/// Copies each parameter's value from its source column and version, converted for its
		/// DbType. For strings of fields with a MaxLength, the size is cut to the shorter of the
		/// value and the limit. With MaxLength 50, "abc" gets size 3 and a 60-character string gets
		/// 50. A null command is ignored.
		/// </summary>
		private void PreprocessCommand(DataItem item, IDbCommand cmd)
		{
			if(cmd == null)
				return;

			StorageRow row = item.StorageRow;

			foreach(IDbDataParameter par in cmd.Parameters)
			{
				object value = row[par.SourceColumn, par.SourceVersion];
				ValueConverter.AdjustForDbType(ref value, par.DbType);
				par.Value = value;

				string strVal = par.Value as string;
				if(strVal != null)
				{
					// String parameters whose column is not in fieldMappings keep their size.
					int index = fieldMappings.IndexOfField(par.SourceColumn);

					if(index != -1)
					{
						DbTableField entityField = fieldMappings[index].EntityField;
						if(entityField.MaxLength != 0)
						{
							if(strVal.Length < entityField.MaxLength)
								connection.TrimParameterSize(par, strVal.Length);
							else
								connection.TrimParameterSize(par, entityField.MaxLength);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the row event status and reports the outcome through markCheck's succeeded,
		/// errorMessage and exception.
		/// </summary>
		private RowEventStatusEnum Update(
			DataItem item,
			IDbCommand command,
			TableUpdateRefreshModeEnum updateMode,
			RowResult markCheck)
		{
			StorageRow row = item.StorageRow;

			IDbCommand reselectCommand = null;

			bool internelCommand = false;
			bool reselectChanged = false;

			IDbDataAdapter dataAdapter = table.DataAdapter;
			DbDataAdapter da = dataAdapter as DbDataAdapter;

			// dac is set only when the adapter is a DbDataAdapter, because the single-row Update
			// call below needs that class. A set dac sends the row through the adapter instead of
			// command.
			IDbCommand dac = null;
			if(da != null && dataAdapter != null)
			{
				if(row.RowState == DataRowState.Added)
					dac = dataAdapter.InsertCommand;
				else if(row.RowState == DataRowState.Modified)
					dac = dataAdapter.UpdateCommand;
				else if(row.RowState == DataRowState.Deleted)
					dac = dataAdapter.DeleteCommand;
			}

			RowEventStatusEnum returnCode = RowEventStatusEnum.Continue;
			Exception ex = null;
			SqlResultStatusEnum result = SqlResultStatusEnum.Succeeded;

			// result starts as the failure kind for the row state, so any exit before success
			// reports that failure.
			switch(row.RowState)
			{
				case DataRowState.Added:
					reselectCommand = _cmdInsert;
					result = SqlResultStatusEnum.InsertFailed;
					break;
				case DataRowState.Modified:
					reselectCommand = _cmdUpdate;
					result = SqlResultStatusEnum.UpdateFailed;
					break;
				case DataRowState.Deleted:
					result = SqlResultStatusEnum.DeleteFailed;
					break;
				default:
					result = SqlResultStatusEnum.Succeeded;
					break;
			}

			try
			{
				try
				{
					// The adapter fills its own parameters, so only text commands are preprocessed
					// here.
					if(dac == null)
						this.PreprocessCommand(item, command);

					markCheck.succeeded = true;

					// The commands are passed by reference as objects so the hook can replace
					// them. Afterwards the one matching the row state is taken back.
					object insertCommand = _dcInsert;
					object deleteCommand = _dcDelete;
					object updateCommand = _dcUpdate;
					object selectCommand = reselectCommand;

					returnCode = writerSession.Session.SchemaDef.OnBeforeUpdateRow(
						writerSession.Session,
						writerSession.Session.OwnerDiagram.Name,
						item.UserRow,
						returnCode,
						ref ex,
						ref result,
						ref insertCommand,
						ref deleteCommand,
						ref updateCommand,
						ref selectCommand);

					// internelCommand becomes true when the hook swapped the command. Such a
					// command is run with its parameters as given and the current transaction, and
					// all cached commands are disposed once the row is done.
					switch(row.RowState)
					{
						case DataRowState.Added:
							_dcInsert = insertCommand as IDbCommand;
							internelCommand = (command != _dcInsert);
							command = _dcInsert;
							break;
						case DataRowState.Modified:
							_dcUpdate = updateCommand as IDbCommand;
							internelCommand = (command != _dcUpdate);
							command = _dcUpdate;
							break;
						case DataRowState.Deleted:
							_dcDelete = deleteCommand as IDbCommand;
							internelCommand = (command != _dcDelete);
							command = _dcDelete;
							break;
					}

					// When the hook swapped the reselect command, the refresh uses it as is
					// instead of building a select.
					reselectChanged = reselectCommand != selectCommand as IDbCommand;

					reselectCommand = selectCommand as IDbCommand;

					// Any other return code from the hook skips the write, and the after hook sees
					// the preset failure result.
					if(returnCode == RowEventStatusEnum.Continue)
					{
						// In BeforeInsertCommand mode, a separate scalar query runs before the
						// insert and stores the identity in the row. A null or DBNull answer
						// stores nothing.
						if(connection.SqlInfo.IdentityColumnRetrieveMode == IdentityColumnRetrieveModeEnum.BeforeInsertCommand
							&& row.RowState == DataRowState.Added)
						{
							string identityColumn = "";
							bool succeeded;
							string sql = this.BuildIdentitySql(ref identityColumn);
							if(identityColumn.Length > 0)
							{
								IDbCommand cmdSelectLastInsertedId = null;

								if(cmdSelectLastInsertedId == null)
									cmdSelectLastInsertedId = connection.CreateCommand(
										CommandTypeEnum.Text, "", true);
								cmdSelectLastInsertedId.CommandText = sql;
								object value = cmdSelectLastInsertedId.ExecuteScalar();
								succeeded = value != null && value != DBNull.Value;
								if(succeeded)
								{
									row[identityColumn] = Convert.ChangeType(value, row.Table.Columns[identityColumn].DataType, CultureInfo.InvariantCulture);
								}
							}
						}

						if(dac != null)
						{
							// The lock keeps the shared adapter command from being bound to two
							// connections at once. The connection and transaction are attached
							// only for this call and detached in finally.
							Monitor.Enter(dac);
							try
							{
								dac.Connection = connection.DbConnection;
								dac.Transaction = connection.DbTransaction;

								DataRow[] rows = new DataRow[1];
								rows[0] = row;
								da.Update(rows);

								if(dac == dataAdapter.InsertCommand)
								{
									// In AfterInsertCommand mode, the identity is read right after
									// the adapter insert, and AcceptChanges then marks the row
									// unchanged.
									if(connection.SqlInfo.IdentityColumnRetrieveMode == IdentityColumnRetrieveModeEnum.AfterInsertCommand)
									{
										string identityColumn = "";
										string sql = this.BuildIdentitySql(ref identityColumn);
										if(sql.Length > 0)
										{
											IDbCommand cmdSelectLastInsertedId = null;

											if(cmdSelectLastInsertedId == null)
												cmdSelectLastInsertedId = connection.CreateCommand(
													CommandTypeEnum.Text, "", true);
											cmdSelectLastInsertedId.CommandText = sql;
											object result2 = cmdSelectLastInsertedId.ExecuteScalar();
											row[identityColumn] = Convert.ChangeType(result2, row.Table.Columns[identityColumn].DataType, CultureInfo.InvariantCulture);
											row.AcceptChanges();
										}
									}

									item.IsLocked = true;
								}

								result = SqlResultStatusEnum.Succeeded;

								if(dac != dataAdapter.DeleteCommand)
								{
									// For inserts and updates, an int mark column is set to a new
									// value and then back. A value of 7 becomes 8 and then 7
									// again, so the value is kept.
									int markColumnIndex = row.Table.Columns.IndexOf("_C1Data_MarkColumn");
									if(markColumnIndex != -1)
									{
										object value = row[markColumnIndex];
										if(value is int)
										{
											row[markColumnIndex] = ((int)value + 1);// Force DataRow being modified.
											row[markColumnIndex] = (int)value;
										}
									}
								}
							}
							finally
							{
								try
								{
									dac.Transaction = null;
									dac.Connection = null;
								}
								finally
								{
									Monitor.Exit(dac);
								}
							}
						}
						else
						{
							// Text path. markCheck.succeeded stays false until success is
							// confirmed.
							if(command == null)
								throw new DbAccessException(DataObjectsResources.DatabaseConnectFailedMessage);
							markCheck.succeeded = false;
							if(!internelCommand)
								this.PreprocessCommand(item, command);
							if(internelCommand)
								command.Transaction = connection.DbTransaction;

							bool succeeded = false;

							// In InInsertCommand mode, the identity select is appended after "; "
							// and the batch runs as a scalar. The cached insert text then differs
							// from freshly built SQL, so the next ProcessRow rebuilds it and its
							// parameters.
							if(
								row.RowState == DataRowState.Added
								&& connection.SqlInfo.IdentityColumnRetrieveMode == IdentityColumnRetrieveModeEnum.InInsertCommand
								)
							{
								string identityColumn = "";
								string sql = this.BuildIdentitySql(ref identityColumn);
								if(identityColumn.Length > 0)
								{
									command.CommandText += "; " + sql;
									object result2 = command.ExecuteScalar();
									succeeded = result2 != null && result2 != DBNull.Value;
									if(succeeded)
									{
										row[identityColumn] = Convert.ChangeType(result2, row.Table.Columns[identityColumn].DataType, CultureInfo.InvariantCulture);
									}
								}
								else
									succeeded = command.ExecuteNonQuery() >= 1;
							}
							else
							{
								// Success means at least one row was affected.
								succeeded = command.ExecuteNonQuery() >= 1;
							}

							if(!succeeded)
							{
								// A failed update or delete on a built command runs a count with
								// the row's values. A null or zero count gives
								// ConcurrencyConflict, or success for deletes when
								// IgnoreDeleteError is set. A nonzero count keeps the preset
								// failure.
								if(row.RowState != DataRowState.Added && !internelCommand)
								{
									string sqlCommand = this.BuildCountSql(false, row);
									if(_markCheckCommand == null)
										_markCheckCommand = connection.CreateCommand(CommandTypeEnum.Text, "", true);
									if(sqlCommand != _markCheckCommand.CommandText)
									{
										_markCheckCommand.CommandText = sqlCommand;
										_markCheckCommand.Parameters.Clear();
										Parameters.Clear();
										this.BuildCountSql(true, row);
										foreach(IDbDataParameter par in Parameters)
											_markCheckCommand.Parameters.Add(par);
									}

									// Values are copied from the row as they are, without the
									// DbType conversion PreprocessCommand does.
									foreach(IDbDataParameter par in _markCheckCommand.Parameters)
										par.Value = row[par.SourceColumn, par.SourceVersion];

									object value = _markCheckCommand.ExecuteScalar();

									if(value == null || Convert.ToInt32(value, CultureInfo.InvariantCulture) == 0)
									{
										if(row.RowState == DataRowState.Deleted && table.IgnoreDeleteError)
										{
											succeeded = true;
											result = SqlResultStatusEnum.Succeeded;
											markCheck.succeeded = true;
										}
										else
										{
											result = SqlResultStatusEnum.ConcurrencyConflict;
											markCheck.errorMessage = DataObjectsResources.ConcurrencyRowMissingMessage;
										}
									}
								}
							}
							else
							{
								bool dataUpdated = true;

								if(updateMode != TableUpdateRefreshModeEnum.Never)
								{
									dataUpdated = false;
									bool autoGeneratedKeys = true;
									IDbCommand cmd = null;

									if(reselectChanged && reselectCommand != null)
									{
										cmd = reselectCommand;
										cmd.Transaction = connection.DbTransaction;
									}
									else
									{
										// The identity is stored before the select is built, so
										// the key parameters below read the new value.
										if(row.RowState == DataRowState.Added && connection.SqlInfo.IdentityColumnRetrieveMode == IdentityColumnRetrieveModeEnum.AfterInsertCommand)
										{
											string identityColumn = "";
											string sql = this.BuildIdentitySql(ref identityColumn);
											if(sql.Length > 0)
											{
												IDbCommand cmdSelectLastInsertedId = null;

												if(cmdSelectLastInsertedId == null)
													cmdSelectLastInsertedId = connection.CreateCommand(
														CommandTypeEnum.Text, "", true);
												cmdSelectLastInsertedId.CommandText = sql;
												object result2 = cmdSelectLastInsertedId.ExecuteScalar();
												row[identityColumn] = Convert.ChangeType(result2, row.Table.Columns[identityColumn].DataType, CultureInfo.InvariantCulture);
											}
										}

										// The same compare-and-rebuild caching as ProcessRow, with
										// separate reselect commands for added and modified rows.
										string sqlCommand = this.BuildSelectSql(false, row);
										if(row.RowState == DataRowState.Added)
										{
											if(_cmdInsert == null)
												_cmdInsert = connection.CreateCommand(CommandTypeEnum.Text, "", true);
											cmd = _cmdInsert;
										}
										else
										{
											if(_cmdUpdate == null)
												_cmdUpdate = connection.CreateCommand(CommandTypeEnum.Text, "", true);
											cmd = _cmdUpdate;
										}
										if(sqlCommand != cmd.CommandText)
										{
											cmd.CommandText = sqlCommand;
											cmd.Parameters.Clear();
											Parameters.Clear();
											this.BuildSelectSql(true, row);
											foreach(IDbDataParameter par in Parameters)
												cmd.Parameters.Add(par);
										}

										foreach(IDbDataParameter par in cmd.Parameters)
										{
											par.Value = row[par.SourceColumn, par.SourceVersion];
											if(ValueConverter.IsNullOrEmpty(par.Value))
												autoGeneratedKeys = false;
										}
									}

									// Refresh runs only when every key parameter has a value, or
									// in Always mode, where a failed or empty reselect is
									// reported as SelectFailed. In other modes a reselect
									// exception is swallowed and the row still counts as saved.
									if(cmd != null && (autoGeneratedKeys || updateMode == TableUpdateRefreshModeEnum.Always))
									{
										try
										{
											// Only the first row is read. Each result column is
											// converted and written into the row column of the
											// same name, which must exist in the row's table.
											using(IDataReader rd = cmd.ExecuteReader(CommandBehavior.SingleRow))
											{
												if(rd.Read())
												{
													dataUpdated = true;
													for(int i = 0; i < rd.FieldCount; i++)
													{
														string name = rd.GetName(i);

														DataColumn dc = row.Table.Columns[name];

														object value = rd[i];

														ValueConverter.ConvertValue(ref value, dc.DataType, CultureInfo.InvariantCulture);

														row[dc] = value;
													}
												}
											}
										}
										catch(Exception e)
										{
											if(updateMode == TableUpdateRefreshModeEnum.Always)
												throw e;
										}
									}
								}

								// Outside Always mode a missing refresh row is not an error.
								if(dataUpdated || updateMode != TableUpdateRefreshModeEnum.Always)
								{
									markCheck.succeeded = true;
									result = SqlResultStatusEnum.Succeeded;
								}
								else
								{
									result = SqlResultStatusEnum.SelectFailed;
									markCheck.errorMessage = DataObjectsResources.RefreshRowMissingMessage;
								}
							}
						}
					}
				}
				catch(Exception e)
				{
					// Any exception from the before hook or the write is kept in ex for the after
					// hook and marks all remaining rows to be skipped.
					returnCode = RowEventStatusEnum.SkipAllRemainingRows;
					ex = e;
				}
				finally
				{
					// The result from before the after hook is kept, so the check below can see
					// the hook turning a ConcurrencyConflict into success.
					SqlResultStatusEnum fResult = result;

					// The after hook runs even after an exception. It may replace the return code,
					// the exception and the result.
					returnCode = writerSession.Session.SchemaDef.OnAfterUpdateRow(
						writerSession.Session,
						writerSession.Session.OwnerDiagram.Name,
						item.UserRow,
						returnCode,
						ref ex,
						ref result,
						_dcInsert,
						_dcDelete,
						_dcUpdate,
						reselectCommand
						);

					// Commands swapped in by the hook are not kept for the next row.
					if(internelCommand)
						this.DisposeCommands();

					// Either code rethrows the stored exception, or a new C1DataException when
					// none was stored. The outer catch turns it into markCheck's error details.
					if(returnCode == RowEventStatusEnum.ErrorsOccured
						|| returnCode == RowEventStatusEnum.SkipAllRemainingRows)
					{
						if(ex == null)
							throw new C1DataException(DataObjectsResources.ErrorsOccurredCaption);
						else
							throw ex;
					}

					if(result == SqlResultStatusEnum.Succeeded
						&& fResult == SqlResultStatusEnum.ConcurrencyConflict)
					{
						// The hook accepted the row, so the error message left by the count check
						// is cleared.
						markCheck.succeeded = true;
						markCheck.errorMessage = "";
					}
				}
			}
			// Error handling
			catch(Exception e)
			{
				// SkipAllRemainingRows is kept and any other code becomes ErrorsOccured. The
				// message prefers the inner exception's, and the exception itself is stored only
				// when its type is serializable.
				if(returnCode != RowEventStatusEnum.SkipAllRemainingRows)
					returnCode = RowEventStatusEnum.ErrorsOccured;

				markCheck.succeeded = false;
				markCheck.errorMessage = e.InnerException != null ? e.InnerException.Message : e.Message;
				if(e.GetType().IsSerializable)
					markCheck.exception = e;
			}

			return returnCode;
		}
	}
}
