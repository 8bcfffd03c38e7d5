/*
 * A sortable key of several field values, or a begin or end sentinel, used to position within a
 * rowset. Values are copied on construction. A locale and a case setting, taken from a rowset or
 * from the caller, govern string comparison, and an optional sort order flips fields marked
 * descending. Equality and every comparison operator go through CompareTo.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Globalization;
using System.Runtime.InteropServices;

namespace App.Data
{
	[Serializable]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class KeyValue: IComparable
	{
		private object[] values;
		/// <summary>
		/// Sentinel flags: a bof key sorts before every ordinary key and an eof key sorts after it.
		/// </summary>
		private bool bof;
		private bool eof;
		/// <summary>
		/// NonSerialized fields come back as defaults after deserialization: the locale is null, so
		/// strings compare with their own CompareTo; comparison is case-insensitive; and no sort
		/// order applies.
		/// </summary>
		[NonSerialized]
		private CultureInfo locale;
		[NonSerialized]
		private bool caseSensitive;
		[NonSerialized]
		private SortFieldCollection sortOrder = null;
		[NonSerialized]
		private bool locked = false;
		[NonSerialized]
		private object[] cache = null;

		internal KeyValue(bool bof, bool eof, CultureInfo locale, bool caseSensitive)
        {
			this.bof = bof;
			this.eof = eof;
			this.locale = locale;
			this.caseSensitive = caseSensitive;
		}
		/// <summary>
		/// Copies the array shallowly, so later changes to the caller's array leave the key
		/// unchanged; a null array leaves values null, and such a key equals any ordinary key.
		/// </summary>
		internal KeyValue(object[] values, CultureInfo locale, bool caseSensitive)
        {
			this.bof = false;
			this.eof = false;
			this.locale = locale;
			this.caseSensitive = caseSensitive;

			if (values != null)
			{
				this.values = new object[values.Length];
				Array.Copy(values, this.values, values.Length);
			}
		}

		internal KeyValue(bool bof, bool eof, InternalRowset rowset)
        {
			this.bof = bof;
			this.eof = eof;
			this.locale = rowset.Locale;
			this.caseSensitive = rowset.CaseSensitive;
		}
		internal KeyValue(object[] values, InternalRowset rowset)
        {
			this.bof = false;
			this.eof = false;
			this.locale = rowset.Locale;
			this.caseSensitive = rowset.CaseSensitive;

			if (values != null)
			{
				this.values = new object[values.Length];
				Array.Copy(values, this.values, values.Length);
			}
		}
		/// <summary>
		/// Reads the current version of each key field; caseSensitive is taken from the row's rowset.
		/// </summary>
		internal KeyValue(DataItem row, FieldBase[] keyFields)
        {
			this.bof = false;
			this.eof = false;
			this.locale = row.Rowset.Locale;
			this.caseSensitive = row.Rowset.CaseSensitive;

			this.values = new object[keyFields.Length];
			for (int i = 0; i < keyFields.Length; i++)
				this.values[i] = keyFields[i].GetValue(row, false, DataRowVersionEnum.Current, false, false);
		}
		
		internal void SetSortOrder(SortFieldCollection value)
		{
			this.sortOrder = value;
		}

		#region IComparable Members

		/// <summary>
		/// Compares field by field, and the first difference decides. Null or empty values sort
		/// first. Strings use the locale's CompareInfo, ignoring case unless the key is
		/// case-sensitive, and Guids compare as SqlGuid. The loop runs over this key's length.
		/// Example without case sensitivity: ('abc', 2) against ('ABC', 5) gives equal first
		/// fields, then 2 &lt; 5 gives -1, or 1 when sortOrder marks field 1 descending.
		/// </summary>
		public int CompareTo(object obj)
		{
			KeyValue other = obj as KeyValue; 
			// Two bof keys or two eof keys are equal; a bof key is below any non-bof key and an
			// eof key is above any non-eof key.
			if (this.bof)
			{
				if (!other.bof)
					return -1;
				return 0;
			}
			if (this.eof)
			{
				if (!other.eof)
					return 1;
				return 0;
			}

			if (other.bof)
				return 1;
			if (other.eof)
				return -1;

			if (this.values == null || other.values == null)
				return 0;

			for (int i = 0; i < this.values.Length; i++)
			{
				int res = 0;
				
				object val1 = this.values[i];
				object val2 = other.values[i];
				
				if (val1 == Convert.DBNull)
                {
                    if (val2 == Convert.DBNull)
                        res = 0;
                    else
                        res = -1;
                }
                else if (val2 == Convert.DBNull)
                {
                    if (val1 == Convert.DBNull)
                        res = 0;
                    else
                        res = 1;
                }
                
				
				if (ValueConverter.IsNullOrEmpty(val1))
				{
					if (ValueConverter.IsNullOrEmpty(val2))
						res = 0;
					else
						res = -1;
				}
				else if (ValueConverter.IsNullOrEmpty(val2))
				{
					if (ValueConverter.IsNullOrEmpty(val1))
						res = 0;
					else
						res = 1;
				}
				else
				{
					IComparable c1 = val1 as IComparable;
					IComparable c2 = val2 as IComparable;
					
					if (c1.GetType() == typeof(string) && this.locale != null)
						{
							CompareOptions options = this.caseSensitive ? CompareOptions.None : CompareOptions.IgnoreCase;
							res = this.locale.CompareInfo.Compare((string)c1, (string)c2, options);
						}
						else if (c1.GetType() == typeof(Guid))
						{
							// Need to convert guids to SQL guids in order to use proper ordering
							SqlGuid g1 = new SqlGuid((Guid)c1);
							SqlGuid g2 = new SqlGuid((Guid)c2);
							res = g1.CompareTo(g2);
						}
						else
							res = c1.CompareTo(c2);
				}
				
				if (res != 0)
				{
					if (this.sortOrder != null && this.sortOrder[i].Descending)
						return -res;
					else
						return res;
				}
			}
			return 0;
		}

		#endregion
		/// <summary>
		/// Keys that differ only in case are equal unless the key is case-sensitive; an object that
		/// is not a KeyValue falls back to object.Equals.
		/// </summary>
		public override bool Equals(object obj)
		{
			KeyValue other = obj as KeyValue; 
			if (other == null)
				return base.Equals (obj);

			return this.CompareTo(other) == 0;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		/// <summary>
		/// Two null references are equal; a null compared with a key is not.
		/// </summary>
		public static bool operator ==(KeyValue key1, KeyValue key2)
		{
			if (object.Equals(key1, null))
				return object.Equals(key2, null);
			if (object.Equals(key2, null))
				return object.Equals(key1, null);
			return key1.CompareTo(key2) == 0;
		}
		public static bool operator !=(KeyValue key1, KeyValue key2)
		{
			if (object.Equals(key1, null))
				return !object.Equals(key2, null);
			if (object.Equals(key2, null))
				return !object.Equals(key1, null);
			return key1.CompareTo(key2) != 0;
		}
		public static bool operator >	(KeyValue key1, KeyValue key2)
		{
			return key1.CompareTo(key2)  > 0;
		}
		public static bool operator >=	(KeyValue key1, KeyValue key2)
		{
			return key1.CompareTo(key2) >= 0;
		}
		public static bool operator <	(KeyValue key1, KeyValue key2)
		{
			return key1.CompareTo(key2)  < 0;
		}
		public static bool operator <=	(KeyValue key1, KeyValue key2)
		{
			return key1.CompareTo(key2) <= 0;
		}

		public int Count
		{
			get				
			{
				if (this.values != null)
					return this.values.Length;
				else
					return 0;
			}
		}

		public object this[int index] {get{ return this.values[index];}}

		public object[] Values
		{
			// Copies into the existing array, which must already exist and be at least as long as
			// value.
			set {Array.Copy(value, this.values, value.Length);}
			get {return this.values;}
		}
		public bool Bof {get { return this.bof; }}
		public bool Eof	{get { return this.eof; }}


		internal bool Locked{get { return this.locked; } set { this.locked = value; }}
		internal object[] Cache{get { return this.cache; } set { this.cache = value; }}
	}
}
