using System.ComponentModel;

namespace C1.C1Flash.SlideDesigner
{
	/// <summary>
	/// Shows the settings of a slide element, or of a scroll bar of the slide designer, as an
	/// expandable entry in a property grid.
	/// </summary>
	internal class GenericTypeConverter : ExpandableObjectConverter
	{
	}
}
