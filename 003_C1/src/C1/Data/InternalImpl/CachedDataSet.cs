/*
 * Pairs a serializable data set with a CachedDataSetInfo that holds a string collection. Both are
 * plain holders, and the info can only be built inside this assembly because its constructor is
 * internal.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using App.Data;

namespace C1.Data.InternalImpl
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class CachedDataSet
	{
	    private SerializableDataSet _theSchema;
        private CachedDataSetInfo _theSchemaInfo;

		public CachedDataSet() 
		{
		}
		public CachedDataSet(SerializableDataSet data, CachedDataSetInfo info) 
		{
			_theSchema = data;
			_theSchemaInfo = info;
		}
		
		public SerializableDataSet Data
		{
			get
			{
				return _theSchema;
			}
			set
			{
				_theSchema = value;
			}
		}

		public CachedDataSetInfo Info
		{
			get
			{
				return _theSchemaInfo;
			}

			set
			{
				_theSchemaInfo = value;
			}
		}
	}

	/// <summary>
	/// Marked Serializable, so serializing it includes the _distinctRefs collection given to the
	/// constructor.
	/// </summary>
	[Serializable]
	public class CachedDataSetInfo {
		internal StringCollection _distinctRefs;

		internal CachedDataSetInfo(StringCollection distinctRefs) {
			_distinctRefs = distinctRefs;
		}
	}
}
