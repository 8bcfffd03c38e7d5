/*
 * Converts an integer native database type code to and from display text such as "Name(value)" for
 * the property grid. The enumeration used for names comes from the NativeDBTypeEnum of the edited
 * instance's Connection property, which is found by reflection as a public or non-public property.
 * When no enumeration can be found, codes are shown as "?(value)" and typed as plain integers. The
 * standard values are -1 ("Any") followed by every value of the enumeration. The list is exclusive
 * only when the enumeration is known.
 */
namespace C1.Data.Designer
{
	using System;
    using System.Collections.Generic;
	using System.Collections;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.ComponentModel.Design;
    using System.Data;
    using System.Data.Common;
	using System.Drawing.Design;
	using System.Reflection;
	using System.Windows.Forms.Design;
	using App.Data;
	using C1.Data.SchemaObjects;


	public class FieldNativeDBTypeConverter : System.ComponentModel.Int32Converter
	{
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}
			if ((destinationType == typeof(string)) && (value is int))
			{
				if (value.Equals(-1))
					return "Any(-1)";

				Type enumType = GetFieldDbTypeEnumType(context);
				if(enumType == null)
					return "?(" + value.ToString() + ")";

				// A code not defined in the enumeration gives a null name, so 7 is shown as "(7)".
				return Enum.GetName(enumType, value) + "(" + value.ToString() + ")";
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			string s = value as string;
			if (s != null)
			{
				s = s.Trim();
				int i = s.IndexOf('(');
				// Text such as "Text(5)" is reduced to "5" and parsed as an integer by the base
				// converter. Text without parentheses is parsed as an enumeration name, or as an
				// integer when no enumeration is known.
				if (i != -1 && s.Length > 2 && s[s.Length - 1] == ')')
				{
					s = s.Substring(i + 1, s.Length - i - 2);
				}
				else
				{
					Type enumType = GetFieldDbTypeEnumType(context);
					if (enumType != null)
						return Enum.Parse(enumType, s);						
				}
			}
			return base.ConvertFrom(context, culture, s);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true; // we do support a standard set of values
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return GetFieldDbTypeEnumType(context) != null;
		}

		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ArrayList values = new ArrayList();

			values.Add(-1);
			Type enumType = GetFieldDbTypeEnumType(context);
			if (enumType != null)
				values.AddRange(Enum.GetValues(enumType));
			return new StandardValuesCollection(values);
		}

		private Type GetFieldDbTypeEnumType(ITypeDescriptorContext c)
		{	
			if (c == null || c.Instance == null)
				return null;

			PropertyInfo connectionPropertyInfo = c.Instance.GetType().GetProperty("Connection");
			if (connectionPropertyInfo == null)
				connectionPropertyInfo = c.Instance.GetType().GetProperty("Connection", BindingFlags.NonPublic | BindingFlags.Instance);
			if (connectionPropertyInfo == null)
				return null;

			Connection conn = connectionPropertyInfo.GetValue(c.Instance, null) as Connection;
			if (conn == null)
				return null;

			try
			{
				return conn.NativeDBTypeEnum;
			}
			catch
			{
				return null;
			}
		}
	}
}
