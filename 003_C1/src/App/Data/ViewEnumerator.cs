/*
 * Walks an InternalView by index from -1 and reads each item through the view's indexer when
 * Current is read, so changes to the view show up during enumeration.
 */
using System;
using System.Collections;

namespace App.Data
{
	#region ViewEnumerator

	internal class ViewEnumerator : IEnumerator
	{
		private InternalView _collection;
		private Int32 _index;

		internal ViewEnumerator(InternalView collection)
		{
			_collection = collection;
			_index = -1;
		}

		public Boolean MoveNext()
		{
			_index++;
			return (_index < _collection.Count);
		}

		public void Reset()
		{
			_index = -1;
		}

		public Object Current
		{
			get { return _collection[_index]; }
		}
	}

	#endregion
}
