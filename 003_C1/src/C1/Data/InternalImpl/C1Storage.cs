using System;
using App.Data;

#pragma warning disable 1591

namespace C1.Data.InternalImpl
{
	/// <summary>
	/// Cache of fetched data keyed by diagram name and filter, with stamps to tell fetches apart.
	/// </summary>
	public interface IC1DataCache : IDisposable
	{
		bool IsCached(App.Data.C1DataSet dataSet);
		/// <summary>
		/// Issues a new stamp that GetData can be matched against.
		/// </summary>
		int GetUniqueStamp();
		CachedDataSet GetData(string diagramName, FilterConditions filter, string diagEntityName, int stamp);
		void Add(string diagramName, FilterConditions filter, string[] fetchedDiagEntities, CachedDataSet cachedDataSet);
		void RemoveFromCache(App.Data.C1DataSet dataSet);

		/// <summary>
		/// LoadStateAndLock is meant to be paired with UnlockState, with SaveState called between
		/// them.
		/// </summary>
		void LoadStateAndLock(int hashCode);
		void SaveState();
		void UnlockState();
	}

	/// <summary>
	/// Holds pending changes of a data set apart from its fetched rows.
	/// </summary>
	public interface IC1DataChangesCache : IDisposable
	{
		void CacheChanges(App.Data.C1DataSet dataSet);
		DataSetChanges GetChanges(App.Data.C1DataSet dataSet);
		void RemoveFromCache(App.Data.C1DataSet dataSet);
	}
}
