using System;
using System.Data;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace App.Data
{
	#region Other interfaces
	/// <summary>
	/// Provides an interface for notifying the DataView objects about important changes of DataSet objects.
	/// </summary>
	internal interface IDataRowHost
	{
		/// <summary>
		/// Notifies about the type of the changes of the data in a DataTable.
		/// </summary>
		/// <param name="changeType">A constant which identifies the type of the occured changes.</param>
		/// <param name="rowNo">The number of the row on which the changes occured.</param>
		void FireChangeNotification(ListChangedType changeType, int rowNo);

		/// <summary>
		/// Notifies about the type of the changes of the data in a DataTable.
		/// </summary>
		/// <param name="changeType">A constant which identifies the type of the occured changes.</param>
		/// <param name="row">The changed row.</param>
		void FireChangeNotification(ListChangedType changeType, DataItem row);

		/// <summary>
		/// Resets the new row prepared via AddNew for the next AddNew.
		/// </summary>
		/// <param name="row">The row to reset.</param>
		/// <param name="rowNo">The number of the row.</param>
		void ResetAddNew(DataItem row, int rowNo);

		/// <summary>
		/// True if the DataView contains some rows with equal values in the key fields and therefore can't map them to the IBindingList implementation correctly.
		/// </summary>
		bool HasIdenticalRows {get;}

		/// <summary>
		/// The parent row of this DataView in the master-detail relationship.
		/// </summary>
		DataItem ParentRow {get;}


		/// <summary>
		/// Loads Table.Rows down to the virtual segment size
		/// </summary>
		void Refresh(bool defer);
	}
	#endregion
}
