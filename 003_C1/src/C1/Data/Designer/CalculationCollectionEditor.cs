using System;

using App.Data;
using C1.Data.SchemaObjects;

namespace C1.Data.Designer
{
	/// <summary>
	/// Editor für die Auflistung der berechneten Felder.
	/// </summary>
	public class CalculationCollectionEditor : BaseCollectionEditor
	{
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="type"></param>
        public CalculationCollectionEditor(Type type)
            : base (type)
		{
            enableRename = false;
            simpleMode = true;

            splitterPosition = 0.3;
            editorTitle = Consts.CalculationsCaption;
		}

        /// <summary>
        /// AddItem overridden
        /// </summary>
        /// <returns></returns>
        public override object AddItem()
        {
            // editedValue must be a FieldCalculationCollection, or the cast throws.
            FieldCalculationCollection fields = (FieldCalculationCollection)editedValue;
            FieldCalculationInfo fi = new FieldCalculationInfo();
            // The item is added to the collection here, before the caller receives it.
            fields.Add(fi);

            return fi;
        }

        /// <summary>
        /// RemoveItem overridden
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool RemoveItem(object obj)
        {
            FieldCalculationCollection fields = (FieldCalculationCollection)editedValue;
            fields.Remove((FieldCalculationInfo)obj);

            // Every removal clears the schema controller's alert list.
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
            // The same id is returned for every object; obj is not used.
            return Consts.ErrorCode38;
        }

        /// <summary>
        /// NewObjectId overridden
        /// </summary>
		public override int NewObjectId
		{
			get 
			{
				return Consts.ErrorCode37;
			}
		}

        /// <summary>
        /// Performs swap
        /// </summary>
        /// <param name="index1"></param>
        /// <param name="index2"></param>
        public override void DoSwap(int index1, int index2)
        {
            // The count is unchanged after each remove/insert pair, so index2 stays valid;
            // swapping 0 and 2 in [A,B,C] gives [C,B,C] and then [C,B,A].
            FieldCalculationCollection fields = (FieldCalculationCollection)editedValue;
            FieldCalculationInfo fi1 = fields[index1];
            FieldCalculationInfo fi2 = fields[index2];

            fields.RemoveAt(index1);
            fields.Insert(index1, fi2);

            fields.RemoveAt(index2);
            fields.Insert(index2, fi1);
        }
    }
}
