/*
 * Exposes hook events for filling, updating and resolving relations of a data set, plus internal
 * Raise methods that let handlers change the generated SQL, the command, the data reader, the
 * status or the related rows. Each Raise method builds an event-args object from its parameters
 * and invokes the handler. It then copies any handler-editable fields back through ref parameters
 * and returns the status the handler left. With no handler attached, each method returns either
 * the incoming status or Continue, and which one differs from method to method. DataSetDef names
 * the data set, and StandardName derives the component's default name from it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.Resources;
using System.Data;

using C1.Data.Design;
using C1.Util.Localization;

namespace App.Data
{
	[ToolboxBitmap(typeof(C1DataSetLogic))]
	public class C1DataSetLogic : BaseLogic
	{
		#region Class Members

		/// <summary>
		/// Empty by default, so StandardName then yields the resource prefix alone.
		/// </summary>
		string _dataSetDef = "";

		[LocalizedDescription("C1DataSetLogic.BeforeGenerateSql", "Fired before generating the SQL SELECT statement for fetching a table view from the database.")]
		[LocalizedCategory("Fill")]
		public event GenerateSqlEventHandler BeforeGenerateSql;
		[LocalizedDescription("C1DataSetLogic.AfterGenerateSql", "Fired after C1DataObjects has generated the SQL SELECT statement for fetching a table view from the database.")]
		[LocalizedCategory("Fill")]
		public event GenerateSqlEventHandler AfterGenerateSql;
		[LocalizedDescription("C1DataSetLogic.BeforeFetch", "Fired before a table view is fetched from the database.")]
		[LocalizedCategory("Fill")]
		public event FetchEventHandler BeforeFetch;
		[LocalizedDescription("C1DataSetLogic.AfterFetch", "Fired after a table view has been fetched from the database.")]
		[LocalizedCategory("Fill")]
		public event FetchEventHandler AfterFetch;
		[LocalizedDescription("C1DataSetLogic.BeforeUpdate", "Fired before all changes in the data set are updated to the database.")]
		[LocalizedCategory("Update")]
		public event DataSetEventHandler BeforeUpdate;
		[LocalizedDescription("C1DataSetLogic.AfterUpdate", "Fired after all changes in the data set have been updated to the database.")]
		[LocalizedCategory("Update")]
		public event DataSetEventHandler AfterUpdate;
		[LocalizedDescription("C1DataSetLogic.GetChildRows", "Used to programmatically specify the list of child rows for a relation.")]
		[LocalizedCategory("Misc")]
		public event GetListEventHandler GetChildRows;
		[LocalizedDescription("C1DataSetLogic.GetParenRow", "Used to programmatically specify the parent row for a relation.")]
		[LocalizedCategory("Misc")]
		public event GetListEventHandler GetParentRow;

		#endregion

		#region Class methods
		/// <summary>
		/// Appends DataSetDef to the resource prefix; with DataSetDef empty, the result is just the
		/// prefix.
		/// </summary>
		protected internal override string StandardName()
		{
			return DataObjectsResources.DataSetPrefix + DataSetDef;
		}

		internal DataSetEventStatusEnum RaiseBeforeGenerateSql(
			C1.Data.SchemaObjects.TableView diagEntity,
			FilterConditions filter,
			DataSetEventStatusEnum status,
			ref object command,
			ref string sql)
		{
			// The args object is built only when a handler is subscribed; otherwise command and
			// sql stay unchanged and the incoming status is returned.
			if (null != BeforeGenerateSql)
			{
				GenerateSqlEventArgs e = 
					new GenerateSqlEventArgs(diagEntity, filter, status, command, sql);
				// The sender is the table view being fetched, not this component.
				BeforeGenerateSql(diagEntity, e);
				// A handler may replace the command and SQL on the args, and copying them back
				// into the ref parameters hands the replacements to the caller.
				command = e.Command;
				sql = e.Sql;

				return e.Status;
			}
			return status;
		}

		internal DataSetEventStatusEnum RaiseAfterGenerateSql(
			C1.Data.SchemaObjects.TableView diagEntity,
			FilterConditions filter,
			DataSetEventStatusEnum status,
			ref object command,
			ref string sql,
			string clauseFields,
			string clauseFrom,
			string clauseWhere,
			string clauseOrderBy)
		{
			if (null != AfterGenerateSql)
			{
				GenerateSqlEventArgs e = 
					new GenerateSqlEventArgs(diagEntity, filter, status, command, sql, clauseFields, clauseFrom, clauseWhere, clauseOrderBy);
				AfterGenerateSql(diagEntity, e);
				command = e.Command;
				sql = e.Sql;

				return e.Status;
			}
			// Without a handler this returns Continue whatever status came in, unlike
			// RaiseBeforeGenerateSql, which passes the incoming status through.
			return DataSetEventStatusEnum.Continue;
		}

		internal DataSetEventStatusEnum RaiseBeforeFetch(
			C1.Data.InternalImpl.DiagramSession diagramSession,
			C1.Data.SchemaObjects.TableView diagEntity,
			FilterConditions filter,
			DataSetEventStatusEnum status,
			object command,
			string sql,
			ref IDataReader reader)
		{
			if (null != BeforeFetch)
			{
				FetchEventArgs e = 
					new FetchEventArgs(diagramSession, diagEntity, filter, status, command, sql, reader);
				BeforeFetch(diagEntity, e);
				// A handler can supply its own reader this way, and the caller receives it through
				// the ref parameter.
				reader = e.Reader;

				return e.Status;
			}

			return status;
		}

		internal DataSetEventStatusEnum RaiseAfterFetch(
			C1.Data.InternalImpl.DiagramSession diagramSession,
			C1.Data.SchemaObjects.TableView diagEntity,
			FilterConditions filter,
			DataSetEventStatusEnum status,
			object command,
			string sql,
			IDataReader reader)
		{
			if (null != AfterFetch)
			{
				FetchEventArgs e = 
					new FetchEventArgs(diagramSession, diagEntity, filter, status, command, sql, reader);
				// The reader is not copied back, so an AfterFetch handler can affect only the
				// returned status.
				AfterFetch(diagEntity, e);

				return e.Status;
			}

			return DataSetEventStatusEnum.Continue;
		}

		internal DataSetEventStatusEnum RaiseBeforeUpdate(
			C1.Data.InternalImpl.DiagramSession diagramSession
			, ref Exception exception)
		{
			if (null != BeforeUpdate)
			{
				// The args always start at Continue with no error, whatever state the caller has;
				// the sender is the session's data set.
				DataSetEventArgs e = new DataSetEventArgs(diagramSession, DataSetEventStatusEnum.Continue, null);
				BeforeUpdate(diagramSession.DataSet, e);
				// Whatever Error the handler sets, including null, overwrites the caller's
				// exception variable.
				exception = e.Error;

				return e.Status;
			}
			
			// With no handler, the exception variable is left as the caller set it.
			return DataSetEventStatusEnum.Continue;
		}
		internal DataSetEventStatusEnum RaiseAfterUpdate(
			C1.Data.InternalImpl.DiagramSession diagramSession,
			DataSetEventStatusEnum status, 
			Exception exception)
		{
			if (null != AfterUpdate)
			{
				// Unlike the Before update event, the caller's status and exception are handed to
				// the handler.
				DataSetEventArgs e = new DataSetEventArgs(diagramSession, status, exception);
				AfterUpdate(diagramSession.DataSet, e);
				return e.Status;
			}

			return status;
		}

		internal void RaiseGetChildRows(
			C1DataRow row,
			string relationName,
			ref ArrayList childRows
			)
		{
			if (null != GetChildRows)
			{
				// The handler gets the caller's list and may fill it or assign a new one to List;
				// reading e.List back picks up either.
				GetListEventArgs e = new GetListEventArgs(childRows, row, relationName);
				GetChildRows(this, e);
				childRows = e.List;
			}
		}
		internal C1DataRow RaiseGetParentRow(
			C1DataRow row,
			string relationName)
		{
			C1DataRow parentRow = null;
			if (null != GetParentRow)
			{
				// The parent is read from this local list, so a handler must add to e.List rather
				// than assign a new list to it.
				ArrayList list = new ArrayList();
				GetListEventArgs e = new GetListEventArgs(list, row, relationName);
				GetParentRow(this, e);
				// An empty list gives a null parent. Only the first item is used, and any further
				// items are ignored. A first item that is not a C1DataRow raises C1DataException
				// for the row's table.
				if (list.Count > 0)
				{
					parentRow = list[0] as C1DataRow;
					if (parentRow == null)
						throw new C1DataException(DataObjectsResources.GetParentRowInvalidMessage, row.DataTable);
				}
			}

			return parentRow;
		}

		#endregion

		#region Class Properties
		[Editor("C1.Data.Design.DiagramNameEditor, C1.Data.Design", typeof(UITypeEditor))]
		[LocalizedDescription("C1DataSetLogic.DataSetDef", "Returns or sets the name of the data set represented by this component.")]
		[LocalizedCategory("Schema")]
		public string DataSetDef
		{
			get
			{
				return _dataSetDef;
			}
			set
			{
				_dataSetDef = value;
			}
		}
		#endregion
	}
}
