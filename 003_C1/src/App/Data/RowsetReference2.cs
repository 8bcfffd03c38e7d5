/*
 * Maps owner rows to referenced rows one to one, at the same index. Filters are passed on to the
 * referenced rowset's own references, and change notifications that carry a row are rebuilt
 * against the owner rowset.
 */
namespace App.Data {
    internal class RowsetReference2 : RowsetReference {

        internal RowsetReference2(InternalRowset ownerRowset, InternalRowset referencedRowset, C1.Data.SchemaObjects.TableView diagramEntity) : base (ownerRowset, referencedRowset, diagramEntity) {
        }

        /// <summary>
        /// Identity mapping: owner row 5 gives referenced row 5.
        /// </summary>
        internal override int GetReferencedRowIndex(int c) {
            return c;
        }

        internal override void ApplyFilter(StorageRow c) {
            foreach(RowsetReference collection in referencedRowset.RowsetReferences) {
                collection.ApplyFilter(c);
            }
        }

        internal override void CollectReferencedRows(System.Collections.ArrayList c, int d) {
            c.Add(d);
        }

        internal override int FindFirstRow(int c) {
            return c;
        }

        internal override ChangeNotification CreateChangeSet(ChangeNotification c) {
            // With no row, the base class handles it.
            if(c.row == null) {
                return base.CreateChangeSet(c);
            }

            // Uses the owner row with the same row number, marked Original, and keeps the source
            // details.
            return new ChangeNotification(ownerRowset, (DataItem)ownerRowset.Rows[c.row.RowNo], LoadState.Original, c.changeType, c.sourceRowset, c.sourceRow, c.sourceField, c.sourceRef);
        }
    }
}
