/*
 * Pushes a row's primary-key storage and key-change processing down to every row that references
 * it, directly or through further relations. Detached and deleted rows do not propagate.
 * SimpleTableViewRow only forwards construction to DataItem.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace App.Data
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SimpleTableRow : DataItem
	{
		internal SimpleTableRow(InternalRowset rowset, StorageRow storageRow, C1DataRow userRowObj) : base(rowset, storageRow, userRowObj) {}

		/// <summary>
		/// The row stores its own key first, then collects all descendant rows and stores each
		/// one's key for the same version.
		/// </summary>
		protected internal override void StorePKValue(DataRowVersionEnum version)
		{
			base.StorePKValue(version);
			switch (RowStatus)
			{
				case DataRowStateEnum.Detached:
					break;
				case DataRowStateEnum.Deleted:
					break;
				default:
					ArrayList rows = new ArrayList();
					ArrayList parents = new ArrayList();
					parents.Add(this);
					__AppendChildRows(rows, parents, Rowset);

					foreach (DataItem row in rows)
					{
						row.StorePKValue(version);
					}
					break;
			}
		}

		/// <summary>
		/// Uses the same descendant walk as StorePKValue, so descendants are processed after this
		/// row.
		/// </summary>
		protected internal override void ProcessStoredPkChanged()
		{
			base.ProcessStoredPkChanged();
			switch (RowStatus)
			{
				case DataRowStateEnum.Detached:
					break;
				case DataRowStateEnum.Deleted:
					break;
				default:
					ArrayList rows = new ArrayList();
					ArrayList parents = new ArrayList();
					parents.Add(this);
					__AppendChildRows(rows, parents, Rowset);

					foreach (DataItem row in rows)
					{
						row.ProcessStoredPkChanged();
					}
					break;
			}
		}

		/// <summary>
		/// Walks referencing relations level by level: child indexes found for all parents are
		/// resolved in the owner rowset, appended to children, and then become the parents for that
		/// rowset's own referencing relations.
		/// </summary>
		private static void __AppendChildRows(ArrayList children, ArrayList parents, InternalRowset table)
		{
			foreach (RowsetReference rel in table.ReferencingRowsets)
			{
				ArrayList rows = new ArrayList();
				InternalRowset relTable = rel.OwnerRowset;
				foreach (DataItem parentRow in parents)
				{
					ArrayList childrenIx = new ArrayList();
					rel.CollectReferencedRows(childrenIx, parentRow.RowNo);
					foreach (int childIx in childrenIx)
					{
						DataItem childRow = (DataItem)relTable.Rows[childIx];
						children.Add(childRow);
						rows.Add(childRow);
					}
				}
				// The recursion stops when a relation yields no child rows.
				if (rows.Count > 0)
					__AppendChildRows(children, rows, relTable);
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SimpleTableViewRow : DataItem
	{
		internal SimpleTableViewRow(InternalRowset rowset, StorageRow storageRow, C1DataRow userRowObj) : base(rowset, storageRow, userRowObj) {}
	}
}
