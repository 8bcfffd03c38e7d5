/*
 * Holds one sort term, made of a field name and a direction, and resolves the name to a column
 * ordinal in the rowset.
 */
namespace App.Data
{
	#region SortField

	internal class SortField
	{
		#region ** fields
		private InternalRowset _rowset;
		private string _fieldName = "";
		private bool _descending = false;
		private int _index = -1;
		#endregion

		#region ** constructors
		internal SortField(InternalRowset rowset, string fieldName, bool descending)
		{
			_rowset = rowset;
			_fieldName = fieldName;
			_descending = descending;
			if(_rowset != null)
				_index = _rowset.Fields.IndexOfField(fieldName);
		}
		#endregion

		#region ** object model
		internal string FieldName
		{
			get{ return _fieldName;}
		}

		internal bool Descending
		{
			get{ return _descending;}
		}

		internal int FieldIndex
		{
			get
			{
				// The ordinal is cached once found; while it is -1, each read retries the lookup,
				// so a field added to the rowset later is picked up.
				if(_index != -1)
					return _index;
				if(_rowset != null)
					_index = _rowset.Fields.IndexOfField(_fieldName);
				return _index;
			}
		}
		#endregion
	}
	#endregion
}
