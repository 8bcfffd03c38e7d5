#region Using directives

using System;
using System.ComponentModel;
using System.Globalization;


#endregion

namespace C1.Win.C1Spell
{
	/// <summary>
	/// Base type converter class for converting to user dictionaries.
	/// </summary>
	public abstract class BaseTypeConverter : ExpandableObjectConverter
	{
		#region Methods

		/// <summary>
		/// Take a string and return an object from it.
		/// </summary>
		/// <param name="str">String representation of the object.</param>
		/// <returns>The class object created from the string.</returns>
		protected abstract object ObjFromString(string str);

		/// <summary>
		/// Take an object and return a string for it.
		/// </summary>
		/// <param name="o">The class object created from the string.</param>
		/// <returns>String representation of the object.</returns>
		protected abstract string StringFromObj(object o);

		/// <summary>
		/// Returns whether this converter can convert an object of the given type 
		/// to the type of this converter, using the specified context.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="sourceType"></param>
		/// <returns></returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Any source type other than string falls back to the base converter.
			return (sourceType == typeof(string)) || base.CanConvertFrom(context, sourceType);
		}
  
		/// <summary>
		/// Returns whether this converter can convert the object to the specified type, using the
		/// specified context.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type type)
		{

			return (type == typeof(string)) || base.CanConvertTo(context, type);

		}

		/// <summary>
		/// Converts from a value to the object.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="culture"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Only string input goes to ObjFromString, and other values use the base conversion.
			if (value is string) 
			{			
				return ObjFromString((string) value);
			}
			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// Converts from a the object to the specified type.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="culture"></param>
		/// <param name="value"></param>
		/// <param name="type"></param>
		/// <returns>String representation if the object.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type type)
		{
			// StringFromObj receives value as given, which may be null.
			if (type == typeof(string)) 
			{
				return StringFromObj(value);
			}
			return base.ConvertTo(context, culture, value, type);
		}
		#endregion
	}
}
