/*
 * Keeps two fixed tables of field types, one keyed by .NET Framework Type and one keyed by
 * OleDbType. Each entry carries a display name, a .NET type and an OLE DB type. The static
 * constructor fills both tables once, and each search by key, name or type is a linear scan that
 * returns the first match or a fallback. Converting from .NET to OLE DB reads the .NET table,
 * while converting from OLE DB to .NET reads the OLE DB table, so the two directions need not be
 * inverses. StdTypeToDBType uses a TypeCode switch and consults neither table.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.ComponentModel;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// Maps .NET Framework and OLE DB field types.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class FieldTypes
	{
		/// <summary>
		/// Built by its field initializer, which runs before the static constructor body, so the
		/// constructor can fill it directly.
		/// </summary>
		private static readonly FieldTypes NetFieldTypes = new FieldTypes();
		/// <summary>
		/// Assigned only in the static constructor, which must create it before any OLE DB rows are
		/// added through the OleDBFieldTypes property.
		/// </summary>
		private static readonly FieldTypes _oleDBFieldTypes;
		/// <summary>
		/// Holds FieldTypeEntry rows in insertion order; GetIndexOf, IndexOfTypeName and
		/// GetTypeNameAt all work with positions in this list.
		/// </summary>
		private ArrayList _items = new ArrayList();

		/// <summary>
		/// Returns the list of .NET Framework field types
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static FieldTypes DotNetFieldTypes
		{
			get
			{
				return NetFieldTypes;
			}
		}

		/// <summary>
		/// Returns the list of OLE DB field types
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static FieldTypes OleDBFieldTypes
		{
			get
			{
				return _oleDBFieldTypes;
			}
		}

		/// <summary>
		/// static ctor
		/// </summary>
		static FieldTypes()
		{
			// Must come first, because the OLE DB rows below are added through OleDBFieldTypes,
			// which returns null before this assignment.
			_oleDBFieldTypes = new FieldTypes();
			// In the .NET table the key is the Type itself and the name is its short Type.Name,
			// for example "Int32" or "Byte[]".
			NetFieldTypes.AddFieldType(typeof(Boolean),		typeof(Boolean).Name,	typeof(Boolean),	OleDbType.Boolean);
			NetFieldTypes.AddFieldType(typeof(Byte),		typeof(Byte).Name,		typeof(Byte),		OleDbType.UnsignedTinyInt);
			// Char maps to OleDbType.UnsignedInt, the same OLE DB type as UInt32 below;
			// StdTypeToDBType instead maps Char to DbType.UInt16.
			NetFieldTypes.AddFieldType(typeof(Char),		typeof(Char).Name,		typeof(Char),		OleDbType.UnsignedInt);
			NetFieldTypes.AddFieldType(typeof(DateTime),	typeof(DateTime).Name,	typeof(DateTime),	OleDbType.Date);
			NetFieldTypes.AddFieldType(typeof(Decimal),		typeof(Decimal).Name,	typeof(Decimal),	OleDbType.Decimal);
			NetFieldTypes.AddFieldType(typeof(Double),		typeof(Double).Name,	typeof(Double),		OleDbType.Double);
			NetFieldTypes.AddFieldType(typeof(Int16),		typeof(Int16).Name,		typeof(Int16),		OleDbType.SmallInt);
			NetFieldTypes.AddFieldType(typeof(Int32),		typeof(Int32).Name,		typeof(Int32),		OleDbType.Integer);
			NetFieldTypes.AddFieldType(typeof(Int64),		typeof(Int64).Name,		typeof(Int64),		OleDbType.BigInt);
			NetFieldTypes.AddFieldType(typeof(SByte),		typeof(SByte).Name,		typeof(SByte),		OleDbType.TinyInt);
			NetFieldTypes.AddFieldType(typeof(Single),		typeof(Single).Name,	typeof(Single),		OleDbType.Single);
			NetFieldTypes.AddFieldType(typeof(string),		typeof(String).Name,	typeof(String),		OleDbType.BSTR);
			NetFieldTypes.AddFieldType(typeof(TimeSpan),	typeof(TimeSpan).Name,	typeof(TimeSpan),	OleDbType.DBTime);
			NetFieldTypes.AddFieldType(typeof(UInt16),		typeof(UInt16).Name,	typeof(UInt16),		OleDbType.UnsignedSmallInt);
			NetFieldTypes.AddFieldType(typeof(UInt32),		typeof(UInt32).Name,	typeof(UInt32),		OleDbType.UnsignedInt);
			NetFieldTypes.AddFieldType(typeof(UInt64),		typeof(UInt64).Name,	typeof(UInt64),		OleDbType.UnsignedBigInt);
			NetFieldTypes.AddFieldType(typeof(Byte[]),		typeof(Byte[]).Name,	typeof(Byte[]),		OleDbType.Binary);
			NetFieldTypes.AddFieldType(typeof(Guid),		typeof(Guid).Name,		typeof(Guid),		OleDbType.Guid);

			// In the OLE DB table the key is the boxed OleDbType value and the name is the enum
			// member name, for example "BigInt". Several OLE DB types share one .NET type, such as
			// String for BSTR, Char, VarChar and WChar.
			OleDBFieldTypes.AddFieldType(OleDbType.BigInt,			OleDbType.BigInt.ToString(),		typeof(Int64),		OleDbType.BigInt);
			OleDBFieldTypes.AddFieldType(OleDbType.Binary,			OleDbType.Binary.ToString(),		typeof(Byte[]),		OleDbType.Binary);
			OleDBFieldTypes.AddFieldType(OleDbType.Boolean,			OleDbType.Boolean.ToString(),		typeof(Boolean),	OleDbType.Boolean);
			OleDBFieldTypes.AddFieldType(OleDbType.BSTR,			OleDbType.BSTR.ToString(),			typeof(String),		OleDbType.BSTR);
			OleDBFieldTypes.AddFieldType(OleDbType.Char,			OleDbType.Char.ToString(),			typeof(String),		OleDbType.Char);
			OleDBFieldTypes.AddFieldType(OleDbType.Currency,		OleDbType.Currency.ToString(),		typeof(Decimal),	OleDbType.Currency);
			OleDBFieldTypes.AddFieldType(OleDbType.Date,			OleDbType.Date.ToString(),			typeof(DateTime),	OleDbType.Date);
			OleDBFieldTypes.AddFieldType(OleDbType.DBDate,			OleDbType.DBDate.ToString(),		typeof(DateTime),	OleDbType.DBDate);
			OleDBFieldTypes.AddFieldType(OleDbType.DBTime,			OleDbType.DBTime.ToString(),		typeof(TimeSpan),	OleDbType.DBTime);
			OleDBFieldTypes.AddFieldType(OleDbType.DBTimeStamp,		OleDbType.DBTimeStamp.ToString(),	typeof(DateTime),	OleDbType.DBTimeStamp);
			OleDBFieldTypes.AddFieldType(OleDbType.Decimal,			OleDbType.Decimal.ToString(),		typeof(Decimal),	OleDbType.Decimal);
			OleDBFieldTypes.AddFieldType(OleDbType.Double,			OleDbType.Double.ToString(),		typeof(Double),		OleDbType.Double);
			OleDBFieldTypes.AddFieldType(OleDbType.Filetime,		OleDbType.Filetime.ToString(),		typeof(DateTime),	OleDbType.Filetime);
			OleDBFieldTypes.AddFieldType(OleDbType.Guid,			OleDbType.Guid.ToString(),			typeof(Guid),		OleDbType.Guid);
			OleDBFieldTypes.AddFieldType(OleDbType.Integer,			OleDbType.Integer.ToString(),		typeof(Int32),		OleDbType.Integer);
			OleDBFieldTypes.AddFieldType(OleDbType.LongVarBinary,	OleDbType.LongVarBinary.ToString(),	typeof(Byte[]),		OleDbType.LongVarBinary);
			OleDBFieldTypes.AddFieldType(OleDbType.LongVarChar,		OleDbType.LongVarChar.ToString(),	typeof(String),		OleDbType.LongVarChar);
			OleDBFieldTypes.AddFieldType(OleDbType.LongVarWChar,	OleDbType.LongVarWChar.ToString(),	typeof(String),		OleDbType.LongVarWChar);
			OleDBFieldTypes.AddFieldType(OleDbType.Numeric,			OleDbType.Numeric.ToString(),		typeof(Decimal),	OleDbType.Numeric);
			OleDBFieldTypes.AddFieldType(OleDbType.PropVariant,		OleDbType.PropVariant.ToString(),	typeof(Object),		OleDbType.PropVariant);
			OleDBFieldTypes.AddFieldType(OleDbType.Single,			OleDbType.Single.ToString(),		typeof(Single),		OleDbType.Single);
			OleDBFieldTypes.AddFieldType(OleDbType.SmallInt,		OleDbType.SmallInt.ToString(),		typeof(Int16),		OleDbType.SmallInt);
			OleDBFieldTypes.AddFieldType(OleDbType.TinyInt,			OleDbType.TinyInt.ToString(),		typeof(SByte),		OleDbType.TinyInt);
			OleDBFieldTypes.AddFieldType(OleDbType.UnsignedBigInt,	OleDbType.UnsignedBigInt.ToString(),typeof(UInt64),		OleDbType.UnsignedBigInt);
			// OleDBTypeToStdType(OleDbType.UnsignedInt) finds this row and returns UInt32, so a
			// Char converted to OLE DB and back comes out as UInt32.
			OleDBFieldTypes.AddFieldType(OleDbType.UnsignedInt,		OleDbType.UnsignedInt.ToString(),	typeof(UInt32),		OleDbType.UnsignedInt);
			OleDBFieldTypes.AddFieldType(OleDbType.UnsignedSmallInt,OleDbType.UnsignedSmallInt.ToString(),typeof(UInt16),	OleDbType.UnsignedSmallInt);
			OleDBFieldTypes.AddFieldType(OleDbType.UnsignedTinyInt,	OleDbType.UnsignedTinyInt.ToString(),typeof(Byte),		OleDbType.UnsignedTinyInt);

			OleDBFieldTypes.AddFieldType(OleDbType.VarBinary,		OleDbType.VarBinary.ToString(),		typeof(Byte[]),		OleDbType.VarBinary);
			OleDBFieldTypes.AddFieldType(OleDbType.VarChar,			OleDbType.VarChar.ToString(),		typeof(String),		OleDbType.VarChar);
			OleDBFieldTypes.AddFieldType(OleDbType.Variant,			OleDbType.Variant.ToString(),		typeof(Object),		OleDbType.Variant);
			OleDBFieldTypes.AddFieldType(OleDbType.VarNumeric,		OleDbType.VarNumeric.ToString(),	typeof(Decimal),	OleDbType.VarNumeric);
			OleDBFieldTypes.AddFieldType(OleDbType.VarWChar,		OleDbType.VarWChar.ToString(),		typeof(String),		OleDbType.VarWChar);
			OleDBFieldTypes.AddFieldType(OleDbType.WChar,			OleDbType.WChar.ToString(),			typeof(String),		OleDbType.WChar);
		}

		/// <summary>
		/// The order of these calls fixes each entry's index in the table.
		/// </summary>
		private void AddFieldType(object type, string name, Type stdType, OleDbType oledbType)
		{
			_items.Add(new FieldTypeEntry(type, name, stdType, oledbType));
		}

		/// <summary>
		/// Matches Name exactly and case-sensitively; a null or unknown name matches nothing and
		/// gives -1.
		/// </summary>
		internal int IndexOfTypeName(string type_)
		{
			for(int i=0; i<Count; i++)
			{
				if(this[i].Name.Equals(type_))
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Returns field type name of the field type with the specified index
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string GetTypeNameAt(int index)
		{
			// The index must lie in 0..Count-1; otherwise the underlying ArrayList throws
			// ArgumentOutOfRangeException.
			return this[index].Name;
		}

		/// <summary>
		/// Returns total count of supported field types
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public int Count
		{
			get
			{
				return _items.Count;
			}
		}

		/// <summary>
		/// Returns .NET Framework or OLE DB type by type name
		/// </summary>
		/// <param name="typeName">name of the type</param>
		/// <returns>the type, or typeof(object) if the name is unknown</returns>
		internal object GetTypeByName(string typeName)
		{
			// On the .NET table this returns a Type, and on the OLE DB table a boxed OleDbType. An
			// unknown name gives typeof(object) in both; for example, "Int32" on the OLE DB table
			// yields typeof(object), because names there are enum members such as "Integer".
			int index = IndexOfTypeName(typeName);
			if(index == -1)
				return typeof(object);
			return this[index].Key;
		}

		internal string GetTypeName(object typeObject)
		{
			// Null or unmatched input falls back to the NotSpecifiedText resource string rather
			// than null.
			int index = GetIndexOf(typeObject);
			if(index > -1)
				return this[index].Name;
			return App.Data.DataObjectsResources.NotSpecifiedText;
		}
		//
		// Data Type Conversion
		//
		/// <summary>
		/// Converts type supported by .NET Framework to appropriate type supported by OLE DB .NET Provider
		/// </summary>
		/// <param name="stdType">value to convert</param>
		/// <returns>OleDBtype value</returns>
		public static OleDbType StdTypeToOleDBType(Type stdType)
		{
			// Scans only the .NET table. For example, typeof(Int16) gives SmallInt, while an
			// unlisted type such as typeof(object), or null, falls through to Variant.
			for(int i=0; i<NetFieldTypes.Count; i++)
			{
				if(NetFieldTypes[i].Key.Equals(stdType))
					return NetFieldTypes[i].OleDbType;
			}
			return OleDbType.Variant;
		}

		/// <summary>
		/// Converts type supported by OLE DB .NET Provider to appropriate type supported by .NET Framework
		/// </summary>
		/// <param name="oledbType">value to convert</param>
		/// <returns>Type value</returns>
		public static Type OleDBTypeToStdType(OleDbType oledbType)
		{
			// Scans only the OLE DB table; the argument is boxed, and enum equality matches it
			// against the stored boxed key. OleDbType.Currency gives Decimal, while an unlisted
			// member such as IDispatch gives typeof(object).
			for(int i=0; i<OleDBFieldTypes.Count; i++)
			{
				if(OleDBFieldTypes[i].Key.Equals(oledbType))
					return OleDBFieldTypes[i].StdType;
			}
			return typeof(object);
		}

		//===============================================================
		public static DbType StdTypeToDBType(Type stdType)
		{
			// Type.GetTypeCode reports an enum's underlying type, so an Int32-based enum gives
			// DbType.Int32. It returns TypeCode.Empty for null, which reaches the default case.
			switch(Type.GetTypeCode(stdType))
			{
				case TypeCode.Int16:
					return DbType.Int16;
				
				case TypeCode.Int32:
					return DbType.Int32;
				
				case TypeCode.Int64:
					return DbType.Int64;
				
				case TypeCode.String:
					return DbType.String;
				
				case TypeCode.Boolean:
					return DbType.Boolean;
				
				case TypeCode.DateTime:
					return DbType.DateTime;

				case TypeCode.Decimal:
					return DbType.Decimal;
				
				case TypeCode.Double:
					return DbType.Double;
				
				case TypeCode.Byte:
					return DbType.Byte;
				
				case TypeCode.SByte: 
					return DbType.SByte;
				
				case TypeCode.Char:
					// Char is sent here as a 16-bit unsigned integer, not as the UnsignedInt used
					// in the .NET table.
					return DbType.UInt16;
				
				case TypeCode.Single:
					return DbType.Single;
				
				case TypeCode.UInt16:
					return DbType.UInt16;
				
				case TypeCode.UInt32:
					return DbType.UInt32;
				
				case TypeCode.UInt64:
					return DbType.UInt64;
				
				// Guid is the only TypeCode.Object type singled out; byte[] and TimeSpan both end
				// up as DbType.Object.
				case TypeCode.Object:
					if(stdType == typeof(Guid))
						return DbType.Guid;
					return DbType.Object;

				default:
					return DbType.Object;
			}
		}

		/// <summary>
		/// One table row. Key is a Type in the .NET table and an OleDbType in the OLE DB table, and
		/// it is the value that key lookups compare against.
		/// </summary>
		internal class FieldTypeEntry
		{
			internal object Key;
			internal Type StdType;
			internal OleDbType OleDbType;
			internal string Name = "";

			internal FieldTypeEntry(object type_, string name_, Type typeStd_, OleDbType typeOleDB_)
			{
				Key = type_;
				Name = name_;
				StdType = typeStd_;
				OleDbType = typeOleDB_;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public int GetIndexOf(object type)
		{
			// Returns the first index whose key Equals the argument, or -1. The argument must be
			// of the key's own type, so on the OLE DB table an int holding a member's value does
			// not match that member's boxed OleDbType.
			for(int i=0; i<Count; i++)
			{
				if(this[i].Key.Equals(type))
					return i;
			}
			return -1;
		}

		private FieldTypeEntry this[int index]
		{
			get
			{
				// The cast holds because AddFieldType is the only code that adds to _items.
				return (FieldTypeEntry)_items[index];
			}
		}
	}
}
