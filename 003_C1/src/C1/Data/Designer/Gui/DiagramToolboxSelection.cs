/*
 * Wraps a toolbox button index in an object whose index is fixed at construction, with shared
 * static instances Pointer, Table and Relation for indices 0, 1 and 2.
 */
using System;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// Describes possible values for toolbox selection
	/// </summary>
	public class DiagramToolboxSelection
	{
		#region ** fields

		// toolbutton index
		int _index = -1;

		#endregion

		#region ** constructor
        /// <exclude/>
		public DiagramToolboxSelection(int btnIndex)
		{
			// Any index can be passed here; the static instances cover only 0 to 2.
			_index = btnIndex;
		}
		#endregion

		#region ** object model properties
        /// <exclude/>
		public int Index
		{
			get { return _index; }
		}
		#endregion

		#region ** static properties incapsulating possible values
        /// <exclude/>
		public static readonly DiagramToolboxSelection Pointer = new DiagramToolboxSelection(0);
        /// <exclude/>
		public static readonly DiagramToolboxSelection Table = new DiagramToolboxSelection(1);
        /// <exclude/>
        public static readonly DiagramToolboxSelection Relation = new DiagramToolboxSelection(2);
		#endregion

	}
}
