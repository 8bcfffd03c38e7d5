/*
 * An expandable property-grid converter that refuses to parse strings and shows a value as its
 * short type name in parentheses. For example, a value whose type name is "A.B.Sample" displays as
 * "(Sample)".
 */
using System;
using System.Globalization;
using System.ComponentModel;

namespace C1.Data.Design
{
	public class GenericExpandableConverter : ExpandableObjectConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return false;
			}
			return base.CanConvertFrom(context, sourceType);
		}
		
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}
			if (destinationType.Equals(typeof(string)) && (value != null))
			{
				string str = value.GetType().ToString();
				int index = str.LastIndexOf('.');
				// A type name with no dot is returned unchanged, without parentheses.
				if (index != -1)
				{
					return ("(" + str.Substring(index + 1) + ")");
				}
				return str;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
