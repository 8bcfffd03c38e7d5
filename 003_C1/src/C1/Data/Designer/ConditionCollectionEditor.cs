using System;

using App.Data;
using C1.Data.SchemaObjects;

namespace C1.Data.Designer
{
	/// <summary>
	/// Collection editor for join conditions.
	/// </summary>
	public class ConditionCollectionEditor : BaseCollectionEditor
	{
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type"></param>
        public ConditionCollectionEditor(System.Type type)
            :base(type)
        {
            enableRename = false;
            simpleMode = true;

            editorTitle = Consts.JoinConditionsCaption;
        }

        /// <summary>
        /// Creates new collection item
        /// </summary>
        /// <returns></returns>
        public override object AddItem()
        {
            // editedValue must be a JoinConditionCollection, or the cast throws.
            JoinConditionCollection conditions = (JoinConditionCollection)editedValue;
            // The new condition receives the collection through its constructor; unlike the other
            // editors, no Add call is made here.
            JoinCondition jc = new JoinCondition(conditions);

            return jc;
        }

        /// <summary>
        /// Remove an item
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool RemoveItem(object obj)
        {
            JoinConditionCollection conditions = (JoinConditionCollection)editedValue;
            // Unlike the constraint and calculation editors, removal does not clear the alert
            // list.
            conditions.Remove((JoinCondition)obj);

            return true;
        }

        /// <summary>
        /// Gets an object ID
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override int GetObjectId(object obj)
        {
            // The same id is returned for every object; obj is not used.
            return Consts.ErrorCode22;
        }

        /// <summary>
        /// Creates a new object ID
        /// </summary>
		public override int NewObjectId
		{
			get 
			{
				return Consts.ErrorCode23;
			}
		}

        /// <summary>
        /// Performs swaps
        /// </summary>
        /// <param name="index1"></param>
        /// <param name="index2"></param>
        public override void DoSwap(int index1, int index2)
        {
            // The count is unchanged after each remove/insert pair, so index2 stays valid;
            // swapping 0 and 2 in [A,B,C] gives [C,B,C] and then [C,B,A].
            JoinConditionCollection conditions = (JoinConditionCollection)editedValue;
            JoinCondition jc1 = conditions[index1];
            JoinCondition jc2 = conditions[index2];

            conditions.RemoveAt(index1);
            conditions.Insert(index1, jc2);

            conditions.RemoveAt(index2);
            conditions.Insert(index2, jc1);
        }
    }
}
