/*
 * Coerces values between the types a field declares and the types that callers or providers
 * supply. ConvertValue turns an incoming value into a column's type by trying TimeSpan parsing,
 * type converters and Convert.ChangeType in turn. AdjustForDbType maps TimeSpan values onto string
 * or numeric parameter types. GetDefaultValue supplies a placeholder value for a field type.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;

namespace App.Data
{
	internal class ValueConverter
	{
		internal static bool IsNullOrEmpty(object value)
		{
			// DBNull and the empty string count as empty along with null, so DataItemComparer
			// sorts all three alike.
			if(value == null || value == DBNull.Value)
				return true;
			if(value is string && ((string)value).Length == 0)
				return true;
			return false;
		}

		internal static void ConvertValue(ref object value, Type dataType, CultureInfo locale)
		{
			if(value == null) 
			{
				value = DBNull.Value;
				return;
			}
			if(value.Equals(DBNull.Value))
				return;

			Type valueType = value.GetType();
			if(valueType == dataType || valueType.IsSubclassOf(dataType))
				return;

			if(dataType == typeof(TimeSpan))
			{
				// For TimeSpan targets, strings are parsed, e.g. "01:30:00"; anything else is read
				// as a tick count, so int 90 becomes 90 ticks (9 microseconds), and a value that
				// will not convert is left unchanged.
				if(valueType == typeof(string))
				{
					value = TimeSpan.Parse((string)value);
					return;
				}
				try
				{
					long ticks = Convert.ToInt64(value, CultureInfo.InvariantCulture);
					value = new TimeSpan(ticks);
				}
				catch
				{
				}
				return;
			}

			TypeConverter converter = TypeDescriptor.GetConverter(valueType);

			// The value's own converter is tried first, then the target type's converter; both use
			// the given locale, so a string's decimal separator is read by that culture.
			if(converter != null && converter.CanConvertTo(dataType))
			{
				value = converter.ConvertTo(null, locale, value, dataType);
				return;
			}
			else
			{
				converter = TypeDescriptor.GetConverter(dataType);
				if(converter != null && converter.CanConvertFrom(valueType))
				{
					value = converter.ConvertFrom(null, locale, value);
					return;
				}
			}
 
			// A value that no converter handles is left unchanged unless it is IConvertible, in
			// which case ChangeType may throw on an impossible conversion.
			if(value is IConvertible)
				value = Convert.ChangeType(value, dataType, locale);
		}

		internal static void AdjustForDbType(ref object value, DbType type)
		{
			if(value == null) return;
			if(value.GetType() != typeof(TimeSpan)) return;
			// Only TimeSpan values are adjusted: 1 hour 30 minutes becomes "01:30:00" for string
			// parameters or 54,000,000,000 ticks for numeric ones, and other DbTypes keep the
			// TimeSpan.
			if(IsStringDbType(type))
			{
				value = value.ToString();
				return;
			}
			if(IsNumericDbType(type))
			{
				value = ((TimeSpan)value).Ticks;
				return;
			}
		}
		
		internal static bool IsStringDbType(DbType type)
		{
			switch(type)
			{
				case DbType.AnsiString:
				case DbType.AnsiStringFixedLength:
				case DbType.String:
				case DbType.StringFixedLength:
					return true;				
			}
			return false;
		}

		internal static bool IsNumericDbType(DbType type)
		{
			switch(type)
			{
				case DbType.Decimal:
				case DbType.Double:
				case DbType.Int16:
				case DbType.Int32:
				case DbType.Int64:
				case DbType.Single:
				case DbType.UInt16:
				case DbType.UInt32:
				case DbType.UInt64:
				case DbType.VarNumeric:
					return true;
			}
			return false;
		}

		internal static object GetDefaultValue(Type type)
		{
			switch(Type.GetTypeCode(type))
			{
				case TypeCode.Boolean:
					return new DefaultValueHolder().BoolValue;
				case TypeCode.Byte:
					return new DefaultValueHolder().ByteValue;
				case TypeCode.Char:
					return new DefaultValueHolder().CharValue;
				case TypeCode.DateTime:
					return new DefaultValueHolder().DateTimeValue;
				case TypeCode.Decimal:
					return new DefaultValueHolder().DecimalValue;
				case TypeCode.Double:
					return new DefaultValueHolder().DoubleValue;
				case TypeCode.Int16:
					return new DefaultValueHolder().Int16Value;
				case TypeCode.Int32:
					return new DefaultValueHolder().Int32Value;
				case TypeCode.Int64:
					return new DefaultValueHolder().Int64Value;
				case TypeCode.Object:
					// Guid and TimeSpan report TypeCode.Object, so they jump to default for
					// Guid.Empty and TimeSpan.Zero; other object types such as byte[] get DBNull.
					if(type == typeof(Guid) || type == typeof(TimeSpan))
						goto default;
					return DBNull.Value;
				case TypeCode.SByte:
					return new DefaultValueHolder().SByteValue;
				case TypeCode.Single:
					return new DefaultValueHolder().SingleValue;
				case TypeCode.String:
					return new DefaultValueHolder().StringValue;
				case TypeCode.UInt16:
					return new DefaultValueHolder().UInt16Value;
				case TypeCode.UInt32:
					return new DefaultValueHolder().UInt32Value;
				case TypeCode.UInt64:
					return new DefaultValueHolder().UInt64Value;
				default:
					if(type == typeof(Guid))
						return Guid.Empty;
					if(type == typeof(TimeSpan))
						return TimeSpan.Zero;
					break;
			}
			return null;
		}

		private class DefaultValueHolder
		{
			internal bool BoolValue;
			internal byte ByteValue;
			internal char CharValue;
			/// <summary>
			/// Defaults are the CLR zero values, except DateTime, which is today's date, and
			/// string, which is empty.
			/// </summary>
			internal DateTime DateTimeValue = DateTime.Today;
			internal decimal DecimalValue;
			internal double DoubleValue;
			internal short Int16Value;
			internal int Int32Value;
			internal long Int64Value;
			internal sbyte SByteValue;
			internal float SingleValue;
			internal string StringValue = "";
			internal ushort UInt16Value;
			internal uint UInt32Value;
			internal ulong UInt64Value;
		}
	}
}
