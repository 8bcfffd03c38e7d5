/*
 * A DataTable whose rows are all created as StorageRow, which keeps row numbers, deleted values
 * and an edit count beside the usual DataRow state. The table takes its locale from the owning
 * rowset, or the invariant culture when built without one.
 */
using System;
using System.Data;
using System.Web;
namespace App.Data
{
	internal class DataTableStorage : DataTable
	{
		private InternalRowset rowset;
		internal DataTableStorage(string name, InternalRowset rowset) : base(name)
		{
			this.rowset = rowset;
			this.Locale = this.rowset.Locale;
		}
		/// <summary>
		/// The rowset stays null until the setter is used.
		/// </summary>
		internal DataTableStorage()
		{
			this.Locale = System.Globalization.CultureInfo.InvariantCulture;
		}
		protected override Type GetRowType()
		{
			return typeof(StorageRow);
		}
		protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
		{
			return new StorageRow(builder);
		}
		internal InternalRowset Rowset
		{
			get
			{
				return this.rowset;
			}
			set
			{
				this.rowset = value;
			}
		}
	}
	internal class StorageRow : DataRow
	{
		internal StorageRow(DataRowBuilder rb) : base(rb)
		{
		}
		private object[] deletedValues = null;
		/// <summary>
		/// -1 marks that no number has been assigned; the numbers below use the same convention.
		/// </summary>
		private int rowNumber = -1;
		private int backupRowNo = -1;
		private int proposedRowNo = -1;
		private int editCount = 0;
		internal int RowNumber
		{
			get
			{
				return this.rowNumber;
			}
			set
			{
				this.rowNumber = value;
			}
		}
		internal int BackupRowNo
		{
			get
			{
				return this.backupRowNo;
			}
			set
			{
				this.backupRowNo = value;
			}
		}
		/// <summary>
		/// False once the row is deleted or no longer in a table.
		/// </summary>
		internal bool IsLive
		{
			get
			{
				return this.RowState != DataRowState.Detached && this.RowState != DataRowState.Deleted;
			}
		}
		internal int ProposedRowNo
		{
			get
			{
				return this.proposedRowNo;
			}
			set
			{
				this.proposedRowNo = value;
			}
		}
		internal int EditCount
		{
			get
			{
				return this.editCount;
			}
		}
		internal void IncrementEditCount()
		{
			this.editCount++;
		}
		/// <summary>
		/// Filled by DataItem.OnPreDelete so that a deleted row can still report its values.
		/// </summary>
		internal object[] DeletedValues
		{
			get
			{
				return this.deletedValues;
			}
			set
			{
				this.deletedValues = value;
			}
		}
	}
}
