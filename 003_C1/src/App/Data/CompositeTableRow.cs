/*
 * Editor-hidden DataItem subclass whose constructor hands rowset, storage row and user row
 * unchanged to DataItem.
 */
using System.ComponentModel;

namespace App.Data
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class CompositeTableRow : DataItem
	{
		internal CompositeTableRow(InternalRowset rowset, StorageRow storageRow, C1DataRow userRowObj)
			: base(rowset, storageRow, userRowObj)
		{}
	}
}
