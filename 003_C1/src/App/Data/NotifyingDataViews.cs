using System;
using System.Security;
using System.Data;
using Microsoft.Win32;

namespace App.Data
{
	#region Design time

	#region Rows

	/// <summary>
	/// Represents the state of C1NotifyingDataRow.
	/// </summary>
	[Flags()]
	public enum DataRowStateEnum
	{
		/// <summary>
		/// Each state is a single bit, so states can be combined and tested with bitwise AND.
		/// </summary>
		Added		=0x0004,
		Deleted		=0x0008,
		Detached	=0x0001,
		Modified	=0x0010,
		Unchanged	=0x0002
	}

	/// <summary>
	/// Represents the version of DataRow.
	/// </summary>
	public enum DataRowVersionEnum
	{
		/// <summary>
		/// Plain sequential values, not flags; exactly one version applies at a time.
		/// </summary>
		Current		=0,
		Default		=1,
		Original	=2,
		Proposed	=3
	}

	/// <summary>
	/// Represents an action on the row.
	/// </summary>
	public enum DataRowActionEnum
	{
		/// <summary>
		/// Sequential values, not flags; one action is reported per notification.
		/// </summary>
		Nothing = 0,
		BeginEdit = 1,
		EndEdit = 2,
		CancelEdit = 3,
		FirstChange = 4,
		AfterChanges = 5,
		AddNew = 6,
		EndAddNew = 7,
		Delete = 8,
		AcceptChanges = 9,
		RejectChanges = 10
	}
	#endregion

	#region Views

	/// <summary>
	/// Represents the state of C1NotifyingDataView.
	/// </summary>
	[Flags()]
	public enum DataViewRowStateEnum
	{
		None				= 0x00000,
		/// <summary>
		/// 0x2A = Unchanged 0x02 | Deleted 0x08 | ModifiedOriginal 0x20.
		/// </summary>
		OriginalRows		= 0x0002A,
		/// <summary>
		/// 0x16 = Unchanged 0x02 | Added 0x04 | ModifiedCurrent 0x10.
		/// </summary>
		CurrentRows			= 0x00016,
		Added				= 0x00004,
		Deleted				= 0x00008,
		ModifiedCurrent		= 0x00010,
		ModifiedOriginal	= 0x00020,
		Unchanged			= 0x00002
	}

	#endregion

	#endregion
}
