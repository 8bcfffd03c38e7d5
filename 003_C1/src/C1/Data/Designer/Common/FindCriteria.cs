/*
 * Declares the public FindCriteria enum, whose only member, ImageIndex, is set explicitly to 0.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using C1.Util.Xml.Serialization;

namespace C1.Data.Designer.Common
{
	public enum FindCriteria
	{
		ImageIndex = 0
	}
}
