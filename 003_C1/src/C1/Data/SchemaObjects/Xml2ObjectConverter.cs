/*
 * Base TypeConverter that turns an object into a string and back, leaving both conversions and the
 * target type to subclasses. String is added as a source and destination type; every other type is
 * handed to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
#pragma warning disable 1591
namespace C1.Data.SchemaObjects 
{
	[EditorBrowsable (EditorBrowsableState.Never), Browsable (false), ToolboxItem (false)]
	public abstract class Xml2ObjectConverter: TypeConverter 
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
				return true;

			return base.CanConvertFrom (context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
				return true;

			return base.CanConvertTo (context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
				return FromStringToObject ((string)value);
			
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// A null destination throws ArgumentNullException; a null value with a string
			// destination skips the override and goes to the base converter.
			if (destinationType == null)
			{
				throw new ArgumentNullException ();
			}
			
			if (destinationType == typeof(string) && value != null)
			{
				if (value != null)
				{
					return FromObjectToString (value);
				}
				
				return "";
			}

			return base.ConvertTo (context, culture, value, destinationType);
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Properties come from ObjectType rather than from the value, so the grid lists the
			// declared type's properties even for a null value.
			return TypeDescriptor.GetProperties (ObjectType, attributes);
		}

		public override bool GetPropertiesSupported (ITypeDescriptorContext context)
		{
			return true ;
		}

		protected internal virtual string FromObjectToString(object obj)
		{
			return obj.ToString ();
		}

		protected internal abstract object FromStringToObject (string str);

		protected internal abstract Type ObjectType {get;}
		
	}
}
