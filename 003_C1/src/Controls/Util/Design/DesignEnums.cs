using System.ComponentModel.Design;
using C1.Win;
using C1.Util.Xml.Serialization;

#pragma warning disable 1591

namespace Controls.Util.Design
{
	/// <summary>
	/// How a value of a flags enum is shown in the property grid: Default both as a flag
	/// sub-property and in the drop-down list, Flag only as a sub-property, Exclusive only in the
	/// drop-down list; NoCollection and NoCollectionExpandAll leave it out of the sub-properties.
	/// </summary>
	internal enum DesignLayoutEnum
	{
		Default,
		Flag,
		Exclusive,
		NoCollection,
		NoCollectionExpandAll
	}

	/// <summary>
	/// Optional treatment of a value when the zero member is unchecked: Null has none, and the
	/// first Hide value is the fallback of the values without one.
	/// </summary>
	internal enum DesignAlignEnum
	{
		Default,
		Null,
		Hide
	}
}
