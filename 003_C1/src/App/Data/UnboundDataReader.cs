/*
 * Presents the rows of a DataTable as a forward-only data reader with a single result set. Read
 * moves a row cursor that starts before the first row and keeps the current DataRow. Every indexer
 * and typed getter then reads from that row. The typed getters convert the stored value with the
 * current culture instead of requiring the exact column type, and column metadata comes straight
 * from the table's Columns. Close disposes the table and drops the reference, which is what
 * IsClosed reports.
 */
using System;
using System.Data;
using System.Globalization;
using System.ComponentModel;

namespace App.Data
{
	/// <summary>
	/// Reads the rows of a <see cref="DataTable"/> through the <see cref="IDataReader"/> interface.
	/// </summary>
	public class UnboundDataReader : MarshalByRefObject, IDataReader
	{
		private DataTable _dataTable;
		private DataRow _dataRow;
		/// <summary>
		/// Cursor index: -1 means before the first row, and Rows.Count means past the end.
		/// </summary>
		private int _i = -1;

		/// <summary>
		/// Create an <see cref="UnboundDataReader"/> instance.
		/// </summary>
		/// <param name="dataTable">A <see cref="DataTable"/> instance to be read from.</param>
		public UnboundDataReader(DataTable dataTable)
		{
			_dataTable = dataTable;
		}

		/// <summary>
		/// The parameterless form needs DataTable assigned before any reader member is used.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public UnboundDataReader()
		{
		}

		#region IDataReader Members
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Close()
		{
			// Closing disposes the table itself, not just the reader, so a table passed in by the
			// caller is disposed too.
			_dataTable.Dispose();
			_dataTable = null;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsClosed 
		{
			get {return (_dataTable == null);}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public int Depth 
		{
			get {return 0;}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public int RecordsAffected 
		{
			get {return -1;}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool Read()
		{
			// Once past the end the cursor stops moving and later calls keep returning false; e.g.
			// with 2 rows the calls return true, true, false, false, and _i stays at 2.
			if(_i >= _dataTable.Rows.Count)
				return false;
			_i++;
			if(_i >= _dataTable.Rows.Count)
				return false;
			_dataRow = _dataTable.Rows[_i];
			return true;
		}

		/// <summary>
		/// Dispose leaves the table open; Close is what releases it.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Dispose()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool NextResult()
		{
			return false;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public DataTable GetSchemaTable()
		{
			throw new NotImplementedException();
		}
		#endregion

		#region IDataRecord Members

		[EditorBrowsable(EditorBrowsableState.Never)]
		public int FieldCount 
		{
			get {return _dataTable.Columns.Count;}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public object this[string name]
		{
			get {return _dataRow[name];}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public object this[int i]
		{
			get {return _dataRow[i];}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool GetBoolean(int i)
		{
			return Convert.ToBoolean(this[i], CultureInfo.CurrentCulture);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public byte GetByte(int i)
		{
			return Convert.ToByte(this[i], CultureInfo.CurrentCulture);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
		{
			throw new NotImplementedException();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public char GetChar(int i)
		{
			return Convert.ToChar(this[i], CultureInfo.CurrentCulture);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
		{
			throw new NotImplementedException();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public IDataReader GetData(int i)
		{
			throw new NotImplementedException();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public string GetDataTypeName(int i)
		{
			return _dataTable.Columns[i].DataType.FullName;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public DateTime GetDateTime(int i)
		{
			return Convert.ToDateTime(this[i], CultureInfo.CurrentCulture);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public decimal GetDecimal(int i)
		{
			return Convert.ToDecimal(this[i], CultureInfo.CurrentCulture);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public double GetDouble(int i)
		{
			return Convert.ToDouble(this[i], CultureInfo.CurrentCulture);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Type GetFieldType(int i)
		{
			return _dataTable.Columns[i].DataType;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public float GetFloat(int i)
		{
			return Convert.ToSingle(this[i], CultureInfo.CurrentCulture);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Guid GetGuid(int i)
		{
			// The Guid is parsed from the value's string form, so both a Guid and a string in a
			// Guid format work.
			return new Guid(Convert.ToString(this[i], CultureInfo.CurrentCulture));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public short GetInt16(int i)
		{
			return Convert.ToInt16(this[i], CultureInfo.CurrentCulture);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public int GetInt32(int i)
		{
			return Convert.ToInt32(this[i], CultureInfo.CurrentCulture);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public long GetInt64(int i)
		{
			return Convert.ToInt64(this[i], CultureInfo.CurrentCulture);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public string GetName(int i)
		{
			return _dataTable.Columns[i].ColumnName;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public int GetOrdinal(string name)
		{
			return _dataTable.Columns[name].Ordinal;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public string GetString(int i)
		{
			return Convert.ToString(this[i], CultureInfo.CurrentCulture);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public object GetValue(int i)
		{
			return this[i];
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public int GetValues(object[] values)
		{
			// Fills exactly values.Length entries from the current row, so the array must not be
			// longer than FieldCount; it returns that length.
			for(int i=0; i<values.Length; i++)
			{
				values[i] = this[i];
			}
			return values.Length;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsDBNull(int i)
		{
			// Checks the stored value for DBNull; the numeric and date getters do not, and Convert
			// raises an exception on DBNull instead of returning a default.
			return _dataRow.IsNull(i);
		}
		#endregion

		/// <summary>
		/// The <see cref="DataTable"/> from which this object reads.
		/// </summary>
		public DataTable DataTable
		{
			get {return _dataTable;}
			// Setting the table does not reset the cursor, so a new table is read from the current
			// _i onward.
			set {_dataTable = value;}
		}
	}
}
