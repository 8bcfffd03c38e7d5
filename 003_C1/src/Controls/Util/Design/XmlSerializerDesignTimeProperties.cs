using System.ComponentModel.Design;
using C1.Win;
using C1.Util.Xml.Serialization;

#pragma warning disable 1591

namespace Controls.Util.Design
{
	/// <summary>
	/// The member names carry no meaning of their own, so callers depend on declaration order and
	/// ordinal values.
	/// </summary>
	internal enum DesignLayoutEnum
	{
		Option0,
		Option1,
		Option2,
		Option3
	}

	internal enum DesignAlignEnum
	{
		Choice0,
		Choice1,
		Choice2
	}
}
