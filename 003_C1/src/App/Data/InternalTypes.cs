using System;

namespace App.Data
{
	#region Internal types

	/// <summary>
	/// Where an action goes in a running change context (ChangeAction.ExecuteStage). Immediate is
	/// 0, the mode of a new change level and of a thread with no context.
	/// </summary>
	internal enum ConnectionMode
	{
		Immediate = 0,
		Deferred = 1,
		DeferredAtRoot = 2,
		InsertAtLeaf = 3,
		InsertAtRoot = 4
	}

	/// <summary>
	/// Phase of a change action. An action is made with AllPhases; its rowset expands it into one
	/// child per phase, run in the order BeforeChange, Change, AfterChange.
	/// </summary>
	internal enum ParameterDirection
	{
		AllPhases = 0,
		BeforeChange = 1,
		Change = 2,
		AfterChange = 3
	}

	internal interface IRowCollection
	{
		bool IsRowLoaded(int row);
		bool IsRowValid(int row);
		void LoadRow(int row);
		int GetRowCount();
	}

	/// <summary>
	/// Kind of a change notification for the dependent rowsets. None (0) is not passed on to
	/// dependent rowsets; every other kind is.
	/// </summary>
	internal enum LoadState
	{
		None = 0,
		Body = 1,
		Changed = 2,
		Original = 3,
		Loaded = 4,
		Unconditionally = 5,
		Unspecified = 6,
		Insert = 7,
		GridView = 8,
		NullView = 9
	}

	/// <summary>
	/// Markers stored in a calculation's timestamp column. Negative values can never collide with a
	/// real timestamp, which is 0 or greater; Base reads as older than any timestamp.
	/// </summary>
	internal enum RowMarker
	{
		ValidCalculation = -1,
		ExpiredCalculation = -2,
		BeginCalculation = -3,
		Base = -4
	}

	/// <summary>
	/// Aggregate or version function of an expression term. The parser tries the names from 1 up to
	/// Original in this order.
	/// </summary>
	internal enum DataTypeCode
	{
		None = 0,
		Sum = 1,
		Avg = 2,
		Min = 3,
		Max = 4,
		Count = 5,
		StDev = 6,
		Var = 7,
		Current = 8,
		BeforeChange = 9,
		Original = 10
	}

	internal delegate void DataEventHandler(object sender, NameResolveEventArgs e);

	#endregion
}
