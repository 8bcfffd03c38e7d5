using System;
using System.Data;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace App.Data
{
	#region Design time

	/// <summary>
	/// Represents an event argument passed to the C1NotifyingDataTable.CurrentRowChanged event.
	/// </summary>
	public class CurrentRowChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the CurrentRowChangedEventArgs class with a provided data table.
		/// </summary>
		/// <param name="dataTable"></param>
		public CurrentRowChangedEventArgs(DataTable dataTable)
		{
			// The table is fixed at construction; the event carries no row index.
			m_dataTable = dataTable;
		}

		/// <summary>
		/// Gets the DataTable of a changed current row.
		/// </summary>
		public DataTable DataTable
		{
			// The returned table is the one whose current row changed, not the sender.
			get {return m_dataTable;}
		}
		/// <summary>
		/// Private members.
		/// </summary>
		private readonly DataTable m_dataTable;
	}

	/// <summary>
	/// Handles the event of changing a current row of a data table.
	/// </summary>
	public delegate void CurrentRowChangedEventHandler(object sender, CurrentRowChangedEventArgs e);
	#endregion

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
