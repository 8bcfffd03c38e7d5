/*
 * A converter that accepts any destination type and ignores the input value, returning
 * ValueConverter's default for that destination type.
 */
using System;
using System.Globalization;
using System.ComponentModel;

using App.Data;

namespace C1.Data.Design
{
	public class UniversalNullValueConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return (true);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return ValueConverter.GetDefaultValue(destinationType);
		}
	}
}
