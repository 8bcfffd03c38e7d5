/*
 * Mirrors CompositeTableRow: an editor-hidden DataItem whose internal constructor forwards all
 * three arguments to the base unchanged.
 */
using System.ComponentModel;

namespace App.Data
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class CompositeTableViewRow : DataItem
	{
		internal CompositeTableViewRow(InternalRowset rowset, StorageRow storageRow, C1DataRow userRowObj)
			: base(rowset, storageRow, userRowObj)
		{}
	}
}
