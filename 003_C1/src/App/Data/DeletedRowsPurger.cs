using System;

namespace App.Data
{
	/// <summary>
	/// Takes out of a rowset the rows whose storage rows were deleted by the storage itself, for
	/// example by a cascading delete of a relation, while a row of another rowset was removed.
	/// </summary>
	internal class DeletedRowsPurger
	{
		private InternalRowset target;
		// the rowset whose removal caused the deletes
		private InternalRowset source;
		private bool withFixUp;

		internal DeletedRowsPurger(InternalRowset target, InternalRowset source, bool withFixUp)
		{
			this.target = target;
			this.source = source;
			this.withFixUp = withFixUp;
		}

		/// <summary>
		/// The storage rows are already deleted, so removing them again leaves the storage as it
		/// is and only drops the row objects and fixes the rowsets that reference them. Rows are
		/// walked from the end because each removal renumbers the rows after it.
		/// </summary>
		internal void Purge()
		{
			for (int i = target.Rows.Count - 1; i >= 0; i--)
			{
				DataItem row = (DataItem)target.Rows[i];
				if (!row.StorageRow.IsLive)
					target.RemoveRow(source, i, false, withFixUp);
			}
		}
	}
}
