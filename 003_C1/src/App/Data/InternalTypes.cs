using System;

namespace App.Data
{
	#region Internal types

	/// <summary>
	/// Internal state machines rely on these explicit values, so the numbers must stay unchanged.
	/// </summary>
	internal enum ConnectionMode
	{
		Closed = 0,
		Opening = 1,
		Open = 2,
		Executing = 3,
		Broken = 4
	}

	internal enum ParameterDirection
	{
		Input = 0,
		Output = 1,
		InputOutput = 2,
		ReturnValue = 3
	}

	internal interface IRowCollection
	{
		bool IsRowLoaded(int row);
		bool IsRowValid(int row);
		void LoadRow(int row);
		int GetRowCount();
	}

	internal enum LoadState
	{
		Idle = 0,
		Loading = 1,
		Loaded = 2
	}

	/// <summary>
	/// Negative values can never collide with a valid row index, which is 0 or greater.
	/// </summary>
	internal enum RowMarker
	{
		NoRow = -1,
		Pending = -2,
		Removed = -3
	}

	/// <summary>
	/// Explicit values keep stored codes stable if members are reordered.
	/// </summary>
	internal enum DataTypeCode
	{
		Empty = 0,
		Object = 1,
		DBNull = 2,
		Boolean = 3,
		Char = 4,
		SByte = 5,
		Byte = 6,
		Int16 = 7,
		UInt16 = 8,
		Int32 = 9,
		UInt32 = 10,
		Int64 = 11
	}

	internal delegate void DataEventHandler(object sender, NameResolveEventArgs e);

	#endregion
}
