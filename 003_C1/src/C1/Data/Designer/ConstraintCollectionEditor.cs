/*
 * Collection editor over a ConstraintCollection, built on BaseCollectionEditor. The constructor
 * turns off renaming, selects simple mode, sets the splitter to 0.3 and sets the title. AddItem
 * appends a new ConstraintInfo and returns it, RemoveItem deletes the given item and clears the
 * schema controller's alert list, and DoSwap exchanges two positions. GetObjectId gives the same
 * constant for every object, and NewObjectId is also a fixed constant.
 */
using System;

using App.Data;
using C1.Data.SchemaObjects;

namespace C1.Data.Designer
{
	/// <summary>
	/// Collection editor for constraints.
	/// </summary>
    public class ConstraintCollectionEditor : BaseCollectionEditor
	{
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type"></param>
        public ConstraintCollectionEditor(Type type)
            : base (type)
		{
            enableRename = false;
            simpleMode = true;

            splitterPosition = 0.3;
            editorTitle = Consts.ConstraintsCaption;
		}

        /// <summary>
        /// AddItem overridden
        /// </summary>
        /// <returns></returns>
        public override object AddItem()
        {
            ConstraintCollection constraints = (ConstraintCollection)editedValue;
            ConstraintInfo ci = new ConstraintInfo();
            constraints.Add(ci);

            // The item is already in the collection when it is returned.
            return ci;
        }

        /// <summary>
        /// RemoveItem overridden
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool RemoveItem(object obj)
        {
            ConstraintCollection fields = (ConstraintCollection)editedValue;
            fields.Remove((ConstraintInfo)obj);

            Gui.MainForm.SchemaController.ClearAlertList();

            return true;
        }

        /// <summary>
        /// GetObjectId overridden
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override int GetObjectId(object obj)
        {
            return Consts.ErrorCode36;
        }
	
        /// <summary>
        /// NewObjectId overridden
        /// </summary>
        public override int NewObjectId
        {
            get 
            {
                return Consts.ErrorCode35;
            }
        }

        /// <summary>
        /// Performs swap
        /// </summary>
        /// <param name="index1"></param>
        /// <param name="index2"></param>
        public override void DoSwap(int index1, int index2)
        {
            ConstraintCollection constraints = (ConstraintCollection)editedValue;
            // Both items are read before the list changes, and each position gets a remove
            // followed by an insert, so the count is unchanged. For [A,B,C] with indexes 0 and 2:
            // remove 0 gives [B,C], insert C at 0 gives [C,B,C], remove 2 gives [C,B], and insert
            // A at 2 gives [C,B,A].
            ConstraintInfo ci1 = constraints[index1];
            ConstraintInfo ci2 = constraints[index2];

            constraints.RemoveAt(index1);
            constraints.Insert(index1, ci2);

            constraints.RemoveAt(index2);
            constraints.Insert(index2, ci1);
        }
    }
}
