/*
 * Declares the internal DesignMarkerEnum with two members: AllNames is 0 and TableSP is 1.
 */
using System.ComponentModel;
using System.ComponentModel.Design;

namespace C1.Data.Designer.Design
{
	internal enum DesignMarkerEnum
	{
		AllNames, TableSP
	}
}
