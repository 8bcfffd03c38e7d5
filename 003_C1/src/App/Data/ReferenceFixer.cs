using System;
using System.Collections;
using System.Data;

namespace App.Data
{
	/// <summary>
	/// Keeps the row numbers stored by a referencing rowset right while a row of the referenced
	/// rowset is removed. DeleteChildRow runs before the referenced rowset renumbers its rows, and
	/// Finish after it, when the referencing rows of the removed row can be removed in turn.
	/// </summary>
	internal class ReferenceFixer
	{
		private RowNumberBinding binding;
		// the rowset the removal started from
		private InternalRowset source;
		// referencing rows that pointed at the removed row
		private ArrayList childRows = new ArrayList();
		// the removed row left the storage for good, so its referencing rows do too
		private bool finalRemove;

		internal ReferenceFixer(RowNumberBinding binding, InternalRowset source)
		{
			this.binding = binding;
			this.source = source;
		}

		/// <summary>
		/// Collects the live referencing rows that point at the removed row and moves the row
		/// numbers stored after it down by one, so 5 becomes 4 when row 3 is removed.
		/// </summary>
		internal void DeleteChildRow(int rowNo)
		{
			finalRemove = ((DataItem)binding.ReferencedRowset.Rows[rowNo]).StorageRow.RowState == DataRowState.Detached;
			InternalRowset owner = binding.OwnerRowset;
			for (int i = 0; i < owner.Rows.Count; i++)
			{
				DataItem row = (DataItem)owner.Rows[i];
				if (!row.StorageRow.IsLive)
					continue;
				int referencedNo = (int)row.StorageRow[binding.RowNoOrdinal];
				if (referencedNo == rowNo)
					childRows.Add(row);
				else if (referencedNo > rowNo)
					row.StorageRow[binding.RowNoOrdinal] = referencedNo - 1;
			}
		}

		/// <summary>
		/// Removes the collected rows, last first, so the positions of the others stay valid.
		/// </summary>
		internal void Finish()
		{
			InternalRowset owner = binding.OwnerRowset;
			for (int i = childRows.Count - 1; i >= 0; i--)
			{
				DataItem row = (DataItem)childRows[i];
				owner.RemoveRow(source, row.RowNo, finalRemove, false);
			}
		}
	}
}
