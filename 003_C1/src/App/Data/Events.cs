using System;
using System.ComponentModel;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using C1.Data.SchemaObjects;
using App.Data;
using C1.Data.InternalImpl;
using C1.Util.Localization;

namespace App.Data
{
#region FieldChange
	/// <summary>
	/// Represents the method that will handle the 
	/// <see cref="C1DataTable.FieldChanging">FieldChanging</see> or 
	/// <see cref="C1DataTable.FieldChanging">FieldChanged</see>
	/// event of a C1DataTable.
	/// </summary>
	public delegate void FieldChangeEventHandler(object sender, FieldChangeEventArgs e);

	/// <summary>
	/// Provides data for the 
	/// <see cref="C1DataTable.FieldChanging">FieldChanging</see> or 
	/// <see cref="C1DataTable.FieldChanging">FieldChanged</see>
	/// event of a C1DataTable.
	/// </summary>
	public class FieldChangeEventArgs : EventArgs
	{
		C1DataTable	_dataTable;
		C1DataRow		_dataRow;
		DataField		_dataField;
		object			_newValue;
		object			_oldValue;

		/// <summary>
		/// Initializes a new instance of FieldChangeEventArgs.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public FieldChangeEventArgs(
			C1DataTable table,
			C1DataRow row,
			DataField field,
			object newVal, 
			object oldVal)
		{
			_dataTable = table;
			_dataRow = row;
			_dataField = field;
			_newValue = newVal;
			_oldValue = oldVal;
		}

		/// <summary>
		/// Gets the C1DataTable to which the row belongs.
		/// </summary>
		public C1DataTable DataTable { get { return _dataTable; } }
		/// <summary>
		/// Gets the C1DataRow with the column value to be changed.
		/// </summary>
		public C1DataRow Row { get	{ return _dataRow; } }
		/// <summary>
		/// Gets the DataField or Field whose value is changing.
		/// </summary>
		public DataField Field { get { return _dataField; } }
		/// <summary>
		/// Gets or sets the new value assigned to the column. 
		/// </summary>
		public object NewValue
		{
			get { return _newValue; }
			// This setter lets a handler replace the value being assigned; OldValue has no setter.
			set { _newValue = value; }
		}
		/// <summary>
		/// Gets the current value stored in the column. 
		/// </summary>
		public object OldValue
		{
			get { return _oldValue; }
		}
	}
#endregion

#region RowChange
	/// <summary>
	/// Represents the method that will handle the 
	/// <see cref="C1DataTable.RowChanging">RowChanging</see> or
   /// <see cref="C1DataTable.RowChanged">RowChanged</see>
	/// event of a C1DataTable.
	/// </summary>
	public delegate void RowChangeEventHandler(object sender, RowChangeEventArgs e);

	/// <summary>
	/// Provides data for the row changed or deleted event of a 
	/// C1DataTable.
	/// </summary>
	public class RowChangeEventArgs : EventArgs
	{
		C1DataTable _dataTable;
		C1DataRow	_dataRow;
		C1DataRow	_parentRow;
		object[]		_itemArray;
		DataRowActionEnum _action;
		/// <summary>
		/// Only the first constructor sets _itemArray, and only the third sets _parentRow;
		/// otherwise they stay null.
		/// </summary>
		bool			_modified;

		/// <summary>
		/// Initializes a new instance of RowChangeEventArgs.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public RowChangeEventArgs(
			C1DataTable rowset, 
			C1DataRow row, 
			object[] values,
			DataRowActionEnum action,
			bool modified)
		{
			_dataTable = rowset;
			_dataRow = row;
			_itemArray = values;
			_action = action;
			_modified = modified;
		}
		/// <summary>
		/// Initializes a new instance of RowChangeEventArgs.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public RowChangeEventArgs(
			C1DataTable rowset, 
			C1DataRow row, 
			DataRowActionEnum action,
			bool modified)
		{
			_dataTable = rowset;
			_dataRow = row;
			_action = action;
			_modified = modified;
		}
		/// <summary>
		/// Initializes a new instance of RowChangeEventArgs.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public RowChangeEventArgs(
			C1DataTable rowset, 
			C1DataRow row, 
			C1DataRow parentRow,
			DataRowActionEnum action,
			bool modified)
		{
			_dataTable = rowset;
			_dataRow = row;
			_parentRow = parentRow;
			_action = action;
			_modified = modified;
		}

		///<summary>
		///Gets the C1DataTable object to which the row belongs.
		///</summary>
		public C1DataTable DataTable { get { return _dataTable; } } 

		///<summary>
		///Gets the C1DataRow with the changed column value.
		///</summary>
		public C1DataRow Row { get { return _dataRow; } }
		///<summary>
		///Gets the parent row.
		///</summary>
		public C1DataRow ParentRow { get { return _parentRow; } }
		/// <summary>
		/// Gets the values that defines the the C1DataRow object.
		/// </summary>
		public object[] ItemArray 
		{ 
			get 
			{
				// Without a value snapshot, the row's ItemArray is read at the time of access, so
				// it reflects the row as it is then. With neither a snapshot nor a row, this
				// returns null.
				if (_itemArray == null)
					if (_dataRow != null)
						return _dataRow.ItemArray;
					else
						return null;

				return _itemArray; 
			} 
		}

		///<summary>
		///Gets the value that is indicating whether the row has been changed. Value is <b>true</b> if the row has been changed, otherwise <b>false</b>.
		///</summary>
		public bool Modified { get { return _modified; } }
		///<summary>
		///Gets the action that has been performed for the row.
		///</summary>
		public DataRowActionEnum Action { get { return _action; } }
	}
#endregion

#region FillEvents
	/// <summary>
	/// Read-only data for fill events; the arrays and filter are stored as given, not copied.
	/// </summary>
	public class FillEventArgs : EventArgs
	{
		C1DataSet _dataSet;
		FilterConditions _filter;
		string[] _tableViewNames;

		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public FillEventArgs(
			C1DataSet dataSet,
			FilterConditions filter,
			string[] tableViewNames)
		{
			_dataSet = dataSet;
			_filter = filter;
			_tableViewNames = tableViewNames;
		}

		/// <summary>
		/// Gets the data set.
		/// </summary>
		public C1DataSet DataSet { get { return _dataSet; } }
		/// <summary>
		/// Gets the filter.
		/// </summary>
		public FilterConditions Filter { get { return _filter; } }
		/// <summary>
		/// Gets the table views.
		/// </summary>
		public string[] TableViewNames { get { return _tableViewNames; } }
	}
#endregion

#region DataSetEvents
	public class DataSetEventArgs : EventArgs
	{
		C1DataSet _dataSet;
		DataSetEventStatusEnum _status;
		Exception _exception;
		C1DataTableCollection _tables;
		C1DataTableCollection _tablesViews;
		C1.Data.InternalImpl.DiagramSession _diagramSession;

		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public DataSetEventArgs(
			C1DataSet dataSet,
			DataSetEventStatusEnum status,
			Exception exception)
		{
			_dataSet = dataSet;
			_status = status;
			_exception = exception;
		}

		/// <summary>
		/// The session must be non-null, because its DataSet is read here.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public DataSetEventArgs(
			C1.Data.InternalImpl.DiagramSession diagramSession,
			DataSetEventStatusEnum status,
			Exception exception)
		{
			_diagramSession = diagramSession;
			_dataSet = _diagramSession.DataSet;
			_status = status;
			_exception = exception;
		}

		/// <summary>
		/// Gets the data set.
		/// </summary>
		public C1DataSet DataSet { get { return _dataSet; } }
		/// <summary>
		/// Gets or sets processing status.
		/// </summary>
		public DataSetEventStatusEnum Status 
		{ 
			get { return _status; } 
			set { _status = value; }
		}
		/// <summary>
		/// Gets or sets exception that occurred during processing.
		/// </summary>
		public Exception Error 
		{ 
			get { return _exception; } 
			set { _exception = value; }
		}

		/// <summary>
		/// Gets the data tables.
		/// </summary>
		public C1DataTableCollection Tables 
		{ 
			get 
			{ 
				// A data set, when present, takes precedence over the session. The session-built
				// collection is only used when _dataSet is null.
				if (_dataSet != null)
					return _dataSet.Tables;

				// Built lazily once per args instance from the session; false selects tables, true
				// selects table views.
				if (_tables == null)
					_tables = new C1DataTableCollection(_diagramSession, false);

				return _tables;
			}
		}
		/// <summary>
		/// Gets the data table views.
		/// </summary>
		public C1DataTableCollection TableViews 
		{ 
			get 
			{ 
				if (_dataSet != null)
					return _dataSet.TableViews;

				if (_tablesViews == null)
					_tablesViews = new C1DataTableCollection(_diagramSession, true);

				return _tablesViews;
			}
		}
	}
#endregion

#region GenerateSql
	public class GenerateSqlEventArgs : EventArgs
	{
		C1.Data.SchemaObjects.TableView _tableView;
		FilterConditions _filter;
		object _command;
		/// <summary>
		/// The clause fields default to empty strings, so with the shorter constructor the Clause
		/// properties return "" rather than null. The _sql field is always overwritten by the
		/// constructor and may become null.
		/// </summary>
		string _sql = "";

		string _fields = "";
		string _from = "";
		string _where = "";
		string _orderBy = "";
		DataSetEventStatusEnum _status;

		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public GenerateSqlEventArgs(
			C1.Data.SchemaObjects.TableView diagEntity,
			FilterConditions filter,
			DataSetEventStatusEnum status,
			object command,
			string sql
			)
		{
			_tableView = diagEntity;
			_filter = filter;
			_command = command;
			_sql = sql;

			_status = status;
		}

		/// <summary>
		/// The clause strings are stored as passed; a null argument is returned as null.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public GenerateSqlEventArgs(
			C1.Data.SchemaObjects.TableView diagEntity,
			FilterConditions filter,
			DataSetEventStatusEnum status,
			object command,
			string sql,
			string clauseFields,
			string clauseFrom,
			string clauseWhere,
			string clauseOrderBy
			)
		{
			_tableView = diagEntity;
			_filter = filter;
			_command = command;
			_sql = sql;

			_fields = clauseFields;
			_from = clauseFrom;
			_where = clauseWhere;
			_orderBy = clauseOrderBy;

			_status = status;
		}

		/// <summary>
		/// Gets the TableView that caused the SQL to be generated.
		/// </summary>
		public virtual C1.Data.SchemaObjects.TableView TableView { get { return _tableView; } }

		/// <summary>
		/// Gets the filter.
		/// </summary>
		public FilterConditions Filter { get { return _filter; } }

		/// <summary>
		/// Gets or sets Command.
		/// </summary>
		/// <remarks>It can be used for implementing custom logic.</remarks>
		public object Command 
		{ 
			get { return _command; } 
			set	{ _command = value; }
		}

		/// <summary>
		/// Gets or sets resulting SQL.
		/// </summary>
		public string Sql 
		{
			get { return _sql; } 
			set	{ _sql = value; }
		}

		/// <summary>
		/// Gets resulting SELECT clause.
		/// </summary>
		/// <remarks>It is empty in BeforeGenerateSql event.</remarks>
		public string ClauseSelect
		{ 
			get	{ return _fields; }
		}

		/// <summary>
		/// Gets resulting FROM clause.
		/// </summary>
		/// <remarks>It is empty in BeforeGenerateSql event.</remarks>
		public string ClauseFrom
		{ 
			get	{ return _from; }
		}

		/// <summary>
		/// Gets resulting WHERE clause.
		/// </summary>
		/// <remarks>It is empty in BeforeGenerateSql event.</remarks>
		public string ClauseWhere
		{ 
			get	{ return _where; }
		}

		/// <summary>
		/// Gets resulting ORDER BY clause.
		/// </summary>
		/// <remarks>It is empty in BeforeGenerateSql event.</remarks>
		public string ClauseOrderBy
		{ 
			get	{ return _orderBy; }
		}

		/// <summary>
		/// Gets or sets the current status of GenerateSql event.
		/// </summary>
		public DataSetEventStatusEnum Status 
		{ 
			get { return _status; } 
			set { _status = value; }
		}
	}
#endregion

#region FetchEvents
	/// <summary>
	/// Command and Sql are read-only here; only Reader and Status can be changed by a handler.
	/// </summary>
	public class FetchEventArgs : EventArgs
	{
		C1.Data.InternalImpl.DiagramSession _diagramSession;
		C1.Data.SchemaObjects.TableView _tableView;
		FilterConditions _filter;
		object _command;
		string _sql = "";
		IDataReader _reader;
		DataSetEventStatusEnum _status;
		C1DataTableCollection _tables;
		C1DataTableCollection _tableViews;

		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public FetchEventArgs(
			C1.Data.InternalImpl.DiagramSession diagramSession,
			C1.Data.SchemaObjects.TableView diagEntity,
			FilterConditions filter,
			DataSetEventStatusEnum status,
			object command,
			string sql,
			IDataReader reader
			)
		{
			_diagramSession = diagramSession;
			_tableView = diagEntity;
			_filter = filter;
			_command = command;
			_sql = sql;
			_reader = reader;

			_status = status;
		}

		/// <summary>
		/// Gets the TableView that was passed to Fill method.
		/// </summary>
		public C1.Data.SchemaObjects.TableView TableView { get { return _tableView; } }

		/// <summary>
		/// Gets the filter.
		/// </summary>
		public FilterConditions Filter { get { return _filter; } }

		/// <summary>
		/// Gets Command.
		/// </summary>
		/// <remarks>It can be used for implementing custom logic.</remarks>
		public object Command { get { return _command; } }

		/// <summary>
		/// Gets SQL.
		/// </summary>
		public string Sql { get { return _sql; } }

		/// <summary>
		/// Gets or sets the resulting IDataReader.
		/// </summary>
		public IDataReader Reader
		{
			get { return _reader; }
			set { _reader = value; }
		}

		/// <summary>
		/// Gets or sets the current status of Fetch event.
		/// </summary>
		public DataSetEventStatusEnum Status 
		{ 
			get { return _status; } 
			set { _status = value; }
		}

		/// <summary>
		/// Gets the data tables.
		/// </summary>
		public C1DataTableCollection Tables 
		{ 
			get 
			{ 
				// Created on first access and cached, so repeated reads return the same
				// collection.
				if (_tables == null)
					_tables = new C1DataTableCollection(_diagramSession, false);

				return _tables;
			}
		}
		/// <summary>
		/// Gets the data table views.
		/// </summary>
		public C1DataTableCollection TableViews 
		{ 
			get 
			{ 
				if (_tableViews == null)
					_tableViews = new C1DataTableCollection(_diagramSession, true);

				return _tableViews;
			}
		}
	}
#endregion

	#region RowUpdate
	public delegate void RowUpdateEventHandler(object sender, RowUpdateEventArgs e);

	/// <summary>
	/// Every command and the status, error and SQL result are writable, so a handler can substitute
	/// or inspect each one.
	/// </summary>
	public class RowUpdateEventArgs : EventArgs
	{
		C1.Data.InternalImpl.DiagramSession _diagramSession;
		C1DataRow _row;
		RowEventStatusEnum _status;
		Exception _error;
		SqlResultStatusEnum _sqlResultStatus;
		object _insertCommand;
		object _deleteCommand;
		object _updateCommand;
		object _selectCommand;
		C1DataTableCollection _tables;
		C1DataTableCollection _tablesViews;

		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public RowUpdateEventArgs(
			C1.Data.InternalImpl.DiagramSession diagramSession,
			C1DataRow row,
			RowEventStatusEnum status,
			Exception exception,
			SqlResultStatusEnum sqlStatus,
			object insertCommand,
			object deleteCommand,
			object updateCommand,
			object selectCommand
			)
		{
			_diagramSession = diagramSession;
			_row = row;
			_status = status;
			_error = exception;
			_sqlResultStatus = sqlStatus;
			_insertCommand = insertCommand;
			_deleteCommand = deleteCommand;
			_updateCommand = updateCommand;
			_selectCommand = selectCommand;
		}

		/// <summary>
		/// Gets the data tables.
		/// </summary>
		public C1DataTableCollection Tables 
		{ 
			get 
			{ 
				if (_tables == null)
					_tables = new C1DataTableCollection(_diagramSession, false);

				return _tables;
			}
		}
		/// <summary>
		/// Gets the data table views.
		/// </summary>
		public C1DataTableCollection TableViews 
		{ 
			get 
			{ 
				if (_tablesViews == null)
					_tablesViews = new C1DataTableCollection(_diagramSession, true);

				return _tablesViews;
			}
		}

		/// <summary>
		/// Gets the DataRow that was passed to Update method.
		/// </summary>
		public C1DataRow Row { get { return _row; } }

		/// <summary>
		/// Gets or sets the current status of RowUpdate event.
		/// </summary>
		public RowEventStatusEnum Status 
		{ 
			get { return _status; } 
			set { _status = value; }
		}

		/// <summary>
		/// Gets or sets the exception that has caused the error, if any.
		/// </summary>
		public Exception Error
		{
			get { return _error; }
			set { _error = value; }
		}

		/// <summary>
		/// Gets or sets SqlResultStatus.
		/// </summary>
		public SqlResultStatusEnum SqlStatus
		{
			get { return _sqlResultStatus; }
			set { _sqlResultStatus = value; }
		}

		/// <summary>
		/// Gets or sets resulting Insert command.
		/// </summary>
		public object InsertCommand
		{
			get { return _insertCommand; }
			set { _insertCommand = value; }
		}

		/// <summary>
		/// Gets or sets resulting Delete command.
		/// </summary>
		public object DeleteCommand
		{
			get { return _deleteCommand; }
			set { _deleteCommand = value; }
		}

		/// <summary>
		/// Gets or sets resulting Update command.
		/// </summary>
		public object UpdateCommand
		{
			get { return _updateCommand; }
			set { _updateCommand = value; }
		}

		/// <summary>
		/// Gets or sets resulting Select command.
		/// </summary>
		public object SelectCommand
		{
			get { return _selectCommand; }
			set { _selectCommand = value; }
		}
	}
	#endregion RowUpdate

	#region CurrentRowChanged
	public delegate void PositionChangeEventHandler(object sender, PositionChangeEventArgs e);
	public class PositionChangeEventArgs : EventArgs
	{
		int _oldRowNo;
		int _newRowNo;
		CurrencyManager _currencyManager;
		string _dataMember = "";

		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public PositionChangeEventArgs(
			int oldRowNo,
			CurrencyManager currencyManager,
			string dataMember
			)
		{
			_oldRowNo = oldRowNo;
			_currencyManager = currencyManager;
			// The new position is captured once, here; later moves of the CurrencyManager do not
			// change NewPosition. A null currencyManager throws at this line.
			_newRowNo = _currencyManager.Position;
			_dataMember = dataMember;
		}

		/// <summary>
		/// Gets the old current row number.
		/// </summary>
		public int OldPosition { get { return _oldRowNo; } }
		/// <summary>
		/// Gets the new current row number.
		/// </summary>
		public int NewPosition { get { return _newRowNo; } }
		/// <summary>
		/// Gets the DataMember.
		/// </summary>
		public string DataMember { get { return _dataMember; } }

		/// <summary>
		/// Gets the CurrencyManager.
		/// </summary>
		public CurrencyManager CurrencyManager { get { return _currencyManager; } }

		/// <summary>
		/// Gets the C1DataRow of the new position.
		/// </summary>
		public C1DataRow Row 
		{
			get
			{
				if (_currencyManager == null)
					return null;
				IList list = _currencyManager.List;
				if (list == null)
					return null;
				// Uses the position captured at construction but reads the list at access time.
				// For example, a position of -1 on an empty list returns null.
				if (_newRowNo < 0 || _newRowNo >= list.Count)
					return null;
				// Entries that are not DataItem, such as plain objects in the bound list, give
				// null instead of throwing.
				DataItem dataItem = list[_newRowNo] as DataItem;
				if (dataItem == null)
					return null;

				return dataItem.UserRow;
			}
		}
	}
	#endregion CurrentRowChanged
	#region ErrorEvent

	/// <summary>
	/// Represents the method that will handle the 
	/// <see cref="C1DataSet.Error">Error</see> 
	/// event of a C1DataSet.
	/// </summary>
	public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);

	/// <summary>
	/// Provides data for the Error event of a C1DataSet.
	/// </summary>
	public class ErrorEventArgs : EventArgs
	{
		/// <summary>
		/// Defaults to true, so a handler must clear it explicitly to opt out of the message.
		/// </summary>
		bool	_showMessage = true;
		Exception _exception;

		/// <summary>
		/// Initializes a new instance of ErrorEventArgs.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public ErrorEventArgs(Exception exception)
		{
			_exception = exception;
		}

		/// <summary>
		/// Represents whether the exception message should be shown.
		/// </summary>
		public bool ShowMessage 
		{ 
		get { return _showMessage; } 
		set { _showMessage = value; }
		}
		/// <summary>
		/// Gets the exception.
		/// </summary>
		public Exception Error { get { return _exception; } }
	}
	#endregion ErrorEvent

	#region DataCommands
	public delegate void GetListEventHandler(object sender, GetListEventArgs e);
	/// <summary>
	/// Provides data for the GetChildRows/GetParentRow events.
	/// </summary>
	public class GetListEventArgs : EventArgs
	{
		ArrayList	_list;
		C1DataRow	_row;
		/// <summary>
		/// Initialised to an empty string, but the constructor stores relName as given, so it may
		/// still be null.
		/// </summary>
		string	_relationName = "";

		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public GetListEventArgs(
			ArrayList list,
			C1DataRow row,
			string relName)
		{
			// The list is stored by reference, so a handler adding to e.List changes the caller's
			// list.
			_list = list;
			_row = row;
			_relationName = relName;
		}

		/// <summary>
		/// Gets or sets the list of C1DataRow objects.
		/// </summary>
		public ArrayList List 
		{ 
			get { return _list; } 
			set { _list = value; }
		}
		/// <summary>
		/// Gets the row to consider.
		/// </summary>
		public C1DataRow Row { get { return _row; } }
		/// <summary>
		/// Gets the relation's name.
		/// </summary>
		public string RelationName { get { return _relationName; } }
	}
	#endregion DataCommands

	#region CurrentRowChanged
	public delegate void CurrentRowChangedEventHandler(object sender, CurrentRowChangedEventArgs e);
	/// <summary>
	/// Provides data for the CurrentRowChanged event.
	/// </summary>
	public class CurrentRowChangedEventArgs : EventArgs
	{
		RowChangedTypeEnum	_changedType;
		C1DataRow		_row;
		int				_position;
		string			_tableName;
		string			_tableViewName;
		string			_dataMember;
		CurrencyManager	_currencyManager;

		public CurrentRowChangedEventArgs(
			RowChangedTypeEnum changeType,
			C1DataRow row,
			int position,
			string tableName, string tableViewName,
			string dataMember,
			CurrencyManager currencyManager)
		{
			_changedType = changeType;
			_row = row;
			_position = position;
			// Null names are normalised to "", so these getters never return null; row and
			// currencyManager are kept as given.
			_tableName = tableName == null ? "" : tableName;
			_tableViewName = tableViewName == null ? "" : tableViewName;
			_dataMember = dataMember == null ? "" : dataMember;
			_currencyManager = currencyManager;
		}

		/// <summary>
		/// Gets changed type. 
		/// </summary>
		public RowChangedTypeEnum ChangeType { get { return _changedType; } }
		/// <summary>
		/// Gets the changed row.
		/// </summary>
		public C1DataRow Row { get { return _row; } }
		/// <summary>
		/// Gets the changed row's position.
		/// </summary>
		public int Position { get { return _position;} }
		/// <summary>
		/// Gets the table name that the changed row belongs to.
		/// </summary>
		public string TableName { get { return _tableName; } }
		/// <summary>
		/// Gets the table view name that the changed row belongs to.
		/// </summary>
		public string TableViewName { get { return _tableViewName; } }
		/// <summary>
		/// Gets the the changed row's data member.
		/// </summary>
		public string DataMember { get { return _dataMember; } }
		/// <summary>
		/// Gets the CurrencyManager object.
		/// </summary>
		public System.Windows.Forms.CurrencyManager CurrencyManager { get { return _currencyManager; } }
	}
	#endregion CurrentRowChanged
}
