using System;
using System.Collections;
using System.Threading;
using App.Data;
using C1.Data.SchemaObjects;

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

	/// <summary>
	/// In-process storage for both caches: fetched data keyed by diagram name, filter and table
	/// view, and the pending changes of each data set. Adds made between LoadStateAndLock and
	/// SaveState become visible only at SaveState; UnlockState drops the ones not saved.
	/// </summary>
	public class C1Storage : IC1DataCache, IC1DataChangesCache
	{
		private class Entry
		{
			internal string DiagramName;
			internal string Filter;
			internal string[] TableViewNames;
			internal CachedDataSet Data;
			/// <summary>
			/// Stamp of the last fetch that used the entry; the lowest one goes first when the
			/// definition's MaxCount is exceeded.
			/// </summary>
			internal int Stamp;
		}

		private ArrayList _entries = new ArrayList();
		private ArrayList _unsaved = new ArrayList();
		private Hashtable _maxCounts = new Hashtable();
		private Hashtable _changes = new Hashtable();
		private int _stamp;

		#region IC1DataCache

		/// <summary>
		/// A data set is cached when its definition's CacheMode is Always, or InWebForms in a Web
		/// component.
		/// </summary>
		public bool IsCached(App.Data.C1DataSet dataSet)
		{
			DataSetDef dataSetDef = dataSet.Diagram as DataSetDef;
			if (dataSetDef == null)
				return false;
			CacheModeEnum mode = dataSetDef.CacheProperties.CacheMode;
			if (mode != CacheModeEnum.Always && (mode != CacheModeEnum.InWebForms || !dataSet.IsWebComponent))
				return false;
			lock (this)
				_maxCounts[dataSetDef.Name] = dataSetDef.CacheProperties.MaxCount;
			return true;
		}

		public int GetUniqueStamp()
		{
			return Interlocked.Increment(ref _stamp);
		}

		/// <summary>
		/// The newest entry holding the table view under the same filter wins.
		/// </summary>
		public CachedDataSet GetData(string diagramName, FilterConditions filter, string diagEntityName, int stamp)
		{
			string filterXml = new SerializableFilterConditions(filter).ToXml();
			lock (this)
			{
				for (int i = _entries.Count - 1; i >= 0; i--)
				{
					Entry entry = (Entry)_entries[i];
					if (entry.DiagramName == diagramName && entry.Filter == filterXml && Array.IndexOf(entry.TableViewNames, diagEntityName) != -1)
					{
						entry.Stamp = stamp;
						return entry.Data;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The session's data sets go on changing after the fill, so a copy of them is kept.
		/// </summary>
		public void Add(string diagramName, FilterConditions filter, string[] fetchedDiagEntities, CachedDataSet cachedDataSet)
		{
			Entry entry = new Entry();
			entry.DiagramName = diagramName;
			entry.Filter = new SerializableFilterConditions(filter).ToXml();
			entry.TableViewNames = fetchedDiagEntities;
			entry.Data = new CachedDataSet(new SerializableDataSet(cachedDataSet.Data.ExposedDataSet.Copy(), cachedDataSet.Data.InternalDataSet.Copy()), cachedDataSet.Info);
			entry.Stamp = GetUniqueStamp();
			lock (this)
				_unsaved.Add(entry);
		}

		void IC1DataCache.RemoveFromCache(App.Data.C1DataSet dataSet)
		{
			Diagram diagram = dataSet.Diagram;
			if (diagram == null)
				return;
			lock (this)
			{
				for (int i = _entries.Count - 1; i >= 0; i--)
					if (((Entry)_entries[i]).DiagramName == diagram.Name)
						_entries.RemoveAt(i);
			}
		}

		public void LoadStateAndLock(int hashCode)
		{
			Monitor.Enter(this);
			_unsaved.Clear();
		}

		/// <summary>
		/// Publishes the adds, then drops the least recently used entries of a definition beyond
		/// its MaxCount (0 keeps every entry).
		/// </summary>
		public void SaveState()
		{
			lock (this)
			{
				foreach (Entry entry in _unsaved)
				{
					_entries.Add(entry);

					int maxCount = _maxCounts[entry.DiagramName] == null ? 0 : (int)_maxCounts[entry.DiagramName];
					while (maxCount > 0)
					{
						int count = 0;
						Entry oldest = null;
						foreach (Entry e in _entries)
						{
							if (e.DiagramName != entry.DiagramName)
								continue;
							count++;
							if (oldest == null || e.Stamp < oldest.Stamp)
								oldest = e;
						}
						if (count <= maxCount)
							break;
						_entries.Remove(oldest);
					}
				}
				_unsaved.Clear();
			}
		}

		public void UnlockState()
		{
			_unsaved.Clear();
			Monitor.Exit(this);
		}

		#endregion

		#region IC1DataChangesCache

		public void CacheChanges(App.Data.C1DataSet dataSet)
		{
			DataSetChanges changes = dataSet.DiagramSession.GetChanges();
			lock (this)
				_changes[dataSet] = changes;
		}

		/// <summary>
		/// Null when no changes are kept for the data set.
		/// </summary>
		public DataSetChanges GetChanges(App.Data.C1DataSet dataSet)
		{
			lock (this)
				return (DataSetChanges)_changes[dataSet];
		}

		void IC1DataChangesCache.RemoveFromCache(App.Data.C1DataSet dataSet)
		{
			lock (this)
				_changes.Remove(dataSet);
		}

		#endregion

		public void Dispose()
		{
			lock (this)
			{
				_entries.Clear();
				_unsaved.Clear();
				_changes.Clear();
			}
		}
	}
}
