/*
 * Supplies the sorting and binding pieces for data views. SortFieldCollection parses a sort string
 * such as "Name DESC, [Order Date]" into SortField entries bound to a rowset. DataItemComparer
 * then orders DataItems, key arrays or single key values by those entries.
 * FieldPropertyDescriptor2 exposes each schema field of a row as a bindable property, reading and
 * writing through the field's ordinal and sending errors to the owning dataset.
 * RelationPropertyDescriptor exposes each view relation as a child list, creating a related
 * InternalView per row and caching it on that row.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.Collections;

namespace App.Data
{
	/// <summary>
	/// Contains the fields of a sort order.
	/// </summary>
	internal class SortFieldCollection : CollectionBase
	{
		#region ** fields
		/// <summary>
		/// Rowset that each added SortField resolves its name against; when null, every field index
		/// stays -1.
		/// </summary>
		private InternalRowset _rowset;
		#endregion

		#region ** constructor
		internal SortFieldCollection(InternalRowset rowset)
		{
			_rowset = rowset;
		}
		#endregion

		internal void AddField(string fieldName, bool desc)
		{
			SortField order = new SortField(_rowset, fieldName, desc);
			List.Add(order);
		}
	
		[System.Runtime.CompilerServices.IndexerName("SortFieldIndexer")]
		internal SortField this[int index]
		{
			get {return (SortField)List[index];}
		}

		public override string ToString()
		{
			string ret = "";
			foreach(SortField order in this)
			{
				if(ret.Length != 0)
					ret += ", ";
				ret += order.FieldName;
				if(order.Descending)
					ret += " DESC";
			}
			return ret;
		}

		internal void Parse(string value)
		{
			// clear collection
			Clear();

			int ptr = 0;
			ptr = NameHelper.SkipWhitespace(value, ptr);
			while(ptr < value.Length)
			{
				// parse field name
				bool desc=false;
				// ParseSortTerm reads one name plus an optional ASC or DESC keyword and leaves ptr
				// on the next unread character; for "Name DESC, [Order Date]" the first call
				// returns "Name" with desc true and stops on the comma, and the second returns
				// "Order Date" ascending.
				string name = NameHelper.ParseSortTerm(value, ref ptr, out desc);

				if(ptr < value.Length)
				{
					const char ListSep1 = ',';
					const char ListSep2 = ';';
					// Both comma and semicolon separate terms, and whitespace after the separator
					// is skipped so the next term starts on a name or a bracket.
					if(value[ptr] == ListSep1 || value[ptr] == ListSep2)
					{
						// comma:list separator; skip it
						ptr++;
						ptr = NameHelper.SkipWhitespace(value, ptr);
					}
				}
				AddField(name, desc);
			}
		}
	}

	internal class FieldPropertyDescriptor2 : PropertyDescriptor
	{
		// *** fields
		private InternalView _view;
		private C1.Data.SchemaObjects.Field _schema;
		private FieldBase _rowsetField;

		// *** constructor
		internal FieldPropertyDescriptor2(InternalView view, C1.Data.SchemaObjects.Field field, FieldBase rowsetField) 
			: base (field.Name, null)
		{
			_view = view;
			_schema = field;
			_rowsetField = rowsetField;
		}

		// The following methods are overrides of PropertyDescriptor
		public override Type ComponentType 
		{
			get { return typeof(C1DataView); }
		}

		public override bool IsReadOnly 
		{
			get { return _schema.EffectiveUserReadOnly;}
		}

		public override Type PropertyType 
		{
			get 
			{ 
				// Binary columns are reported as object, while Converter still uses the real
				// schema type.
				if(_schema.Type == typeof(byte[]))
					return typeof(object);
				return _schema.Type;
			}
		}

		public override TypeConverter Converter
		{
			get { return TypeDescriptor.GetConverter(_schema.Type);}
		}

		public override string DisplayName
		{
			get
			{
				if(_schema.Caption.Length == 0)
					return _schema.Name;
				return _schema.Caption;
			}
		}

		public override Object GetValue(Object obj)
		{
			// Without a backing rowset field the property yields ValueConverter.GetDefaultValue
			// for the schema type, e.g. 0 for an Int32 field.
			if(_rowsetField == null)
				return ValueConverter.GetDefaultValue(_schema.Type);
			DataItem item = obj as DataItem;
			if(item == null || item.IsSuppressed)
				return DBNull.Value;
			try
			{
				// Normal views read the current value; views that include deleted rows read the
				// Original version instead, except for added rows, which read Default.
				if(_view == null || !_view.IncludesDeleted)
					return item.GetCurrentFieldValue(_rowsetField.FieldOrdinal);
				else
				{
					DataRowVersionEnum version = DataRowVersionEnum.Original;
					if(item.RowStatus == DataRowStateEnum.Added)
						version = DataRowVersionEnum.Default;
					return item.GetFieldValue(_rowsetField.FieldOrdinal, true, version, false);
				}
			}
			catch(Exception ex)
			{
				OnOwnerViewEvent(ex, item);
				return DBNull.Value;
			}
		}

		public override void SetValue(object obj, object value)
		{
			if(_rowsetField == null)
				return;
			DataItem item = (DataItem)obj;
			try
			{
				// The read-only check throws inside the try, so when the row belongs to a dataset
				// it is reported through OnOwnerViewEvent like any failure of SetFieldValue
				// instead of reaching the caller.
				if(_view != null && _view.IsReadOnly)
					throw new DisabledOperationException(_view.UserTable, OperationEnum.Modify);
				item.SetFieldValue(_rowsetField.FieldOrdinal, value);
			}
			catch(Exception ex)
			{
				OnOwnerViewEvent(ex, item);
			}
		}

		public override bool CanResetValue(object obj)
		{
			return false;
		}

		public override void ResetValue(object obj)
		{
		}

		public override bool ShouldSerializeValue(object obj)
		{
			return false;
		}
		private void OnOwnerViewEvent(Exception ex, DataItem item)
		{
			// Errors go to the owning dataset's error event when there is one; a row whose rowset
			// has no dataset gets the exception thrown back to the caller.
			C1DataSet ds = item.Rowset.UserRowsetObj.DataSet;
			if(ds != null)
				ds.RaiseError(DataSetEventStatusEnum.ErrorsOccured, ex);
			else
				throw ex;
		}
	}


	internal class RelationPropertyDescriptor : PropertyDescriptor
	{
		// *** fields
		private C1DataSet _dataSet;
		private C1.Data.SchemaObjects.ViewRelation _rel;
		
		// *** constructor
		internal RelationPropertyDescriptor(C1DataSet dataSet, C1.Data.SchemaObjects.ViewRelation rel) 
			: base (rel.Name, null)
		{
			_dataSet = dataSet;
			_rel = rel;
		}

		// The following methods are overrides of PropertyDescriptor
		public override Type ComponentType 
		{
			get { return typeof(C1DataView); }
		}

		public override bool IsReadOnly 
		{
			get { return true;}
		}

		public override Type PropertyType 
		{
			get { return typeof(IBindingList); }
		}

		public override object GetValue(Object component)
		{
			// is there a view holding the rows that belong to this item??
			// we need to make sure that the rows are returned consistently
			// because listbox/combobox controls don't work otherwise...
			DataItem item = component as DataItem;
			// Each row keeps its related views by relation name, so repeated calls for the same
			// row return the same view object.
			InternalView view = (item == null) ? null : item.GetView(_rel.Name);

			// create a new view as a related view.
			if(view == null)
			{
				// A null item gets a new, uncached view on every call; the last argument tells
				// whether the request came through a ViewTypeDescriptor.
				view = new InternalView(_dataSet, _rel.Child, null, true, item, _rel, component is ViewTypeDescriptor);
				if(item != null)
					item.AddView(_rel.Name, view);
			}
			return view;
		}

		public override void SetValue(object component, object value)
		{
		}

		public override bool CanResetValue(object component)
		{
			return false;
		}

		public override void ResetValue(object component)
		{
		}

		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}
		// *** object model
		internal C1.Data.SchemaObjects.ViewRelation Relation
		{
			get {return _rel;}
		}
	}

	internal class DataItemComparer : IComparer
	{
		#region Fields
		private SortFieldCollection _sort;
		private CultureInfo _locale;
		private bool _caseSensitive;
		#endregion

		#region Constructors
		internal DataItemComparer(SortFieldCollection sort, CultureInfo locale, bool caseSensitive)
		{
			_sort = sort;
			_locale = locale;
			_caseSensitive = caseSensitive;
		}
		#endregion

		#region IComparer Members
		public int Compare(object x, object y)
		{
			DataItem item1 = x as DataItem;
			DataItem item2 = y as DataItem;

			bool single = false;
			if(item1 != null && item2 != null)
			{
				// Detached items sort after all attached ones, whatever the sort fields say.
				if(item1.IsDetached && !item2.IsDetached) return 1;
				if(!item1.IsDetached && item2.IsDetached) return -1;
			}
			
			for(int i=0; i<_sort.Count; i++)
			{
				SortField order = _sort[i];
				int fieldIndex = order.FieldIndex;
				// A sort field that does not resolve to a column makes the two values compare
				// equal.
				if(fieldIndex == -1) return 0;

				object v1 = null;
				if(item1 != null)
					v1 = item1[fieldIndex];
				else
				{
					// A non-DataItem argument is a search key: an array supplies one value per
					// sort field, in sort order, and a plain value is compared with the current
					// sort field and marks the comparison as single.
					if(x.GetType().IsArray)
						v1 = ((object[])x)[i];
					else
					{
						v1 = x;
						single = true;
					}
				}
				object v2 = null;
				if(item2 != null)
					v2 = item2[fieldIndex];
				else
				{
					if(y.GetType().IsArray)
						v2 = ((object[])y)[i];
					else
					{
						v2 = y;
						single = true;
					}
				}

				// Null, DBNull and empty strings sort first in ascending order and last in
				// descending order; two empty values fall through to the next sort field.
				if(ValueConverter.IsNullOrEmpty(v1)) 
				{
					if(!ValueConverter.IsNullOrEmpty(v2))
					{
						if(!order.Descending) return -1;
						return 1;
					}
				}
				else if(ValueConverter.IsNullOrEmpty(v2))
				{
					if(!ValueConverter.IsNullOrEmpty(v1))
					{
						if(!order.Descending) return 1;
						return -1;
					}
				}
				else 
				{
					if(v1.GetType() != v2.GetType())
					{
						// Mixed types are compared after converting v2 to v1's type with the
						// comparer's locale, e.g. int 3 against the string "5" becomes 3 against
						// 5; if the types still differ, the values count as equal.
						v2 = Convert.ChangeType(v2, v1.GetType(), _locale);
						if(v1.GetType() != v2.GetType()) return 0;
					}

					IComparable ic1 = v1 as IComparable;
					IComparable ic2 = v2 as IComparable;
					if(ic1 == null || ic2 == null)
						return 0;

					int icResult;
					if(v1.GetType() == typeof(string) && _locale != null)
					{
						// Strings use the locale's rules: ordinal when case-sensitive, ignore-case
						// otherwise, so "abc" and "ABC" are equal when not case-sensitive.
						CompareOptions options = _caseSensitive ? CompareOptions.Ordinal : CompareOptions.IgnoreCase;
						icResult = _locale.CompareInfo.Compare((string)v1, (string)v2, options);
					}
					else
						icResult = ic1.CompareTo(ic2);

					if(icResult != 0)
					{
						if(!order.Descending) return icResult;
						// Descending fields flip the sign, so with DESC the value "b" sorts before
						// "a".
						return -icResult;
					}
					
					// A single key value takes part in only one field comparison, so the loop
					// stops once it matches.
					if(single) break;
				}
			}
			return 0;
		}
		#endregion
	}
}
