/*
 * Pools DiagramSession objects per DataSetDef. DiagramSessionPools maps each DataSetDef to a
 * DiagramSessionPool, creating it on first request. Each pool keeps a free list and a borrowed
 * list and reuses the most recently freed session. It creates new sessions up to
 * CacheProperties.PoolSize, where 0 means no limit, and otherwise polls until a session is freed
 * or PoolTimeout expires. ClearPooledSessions empties the rowsets of free sessions and marks
 * borrowed ones so their rowsets are emptied when they return.
 */
using System;
using System.Data;
using System.Collections;
using System.Threading;
using System.ComponentModel;
using C1.Data.SchemaObjects;
using App.Data;

namespace C1.Data.InternalImpl
{
	#region DiagramSessionPool
	[EditorBrowsableAttribute(EditorBrowsableState.Never)]		
	public class DiagramSessionPool
	{
		#region Fields
		private DiagramSessionPools	_diagSessPools;
		private DataSetDef			_dataSetDef;
		private ArrayList			_diagSessionsFree = new ArrayList();
		private ArrayList			_diagSessionsBorrowed = new ArrayList();
		/// <summary>
		/// Null until ClearPooledSessions runs; after that it is a snapshot of the sessions
		/// borrowed at that moment, and each one is removed when it is returned or detached.
		/// </summary>
		private ArrayList			_diagSessionsDetached = null;
		#endregion


		#region Creation
		internal DiagramSessionPool(DiagramSessionPools pools, DataSetDef dataSetDef)
		{
			_diagSessPools = pools;
			_dataSetDef = dataSetDef;
		}
		#endregion


		/// <summary>
		/// The free-list lock is taken before the borrowed-list lock. Only the first attempt may
		/// create a session, and later attempts every 50 ms only reuse freed ones. A PoolTimeout of
		/// 0 waits without limit; a value of 5 gives up after about 5000 ms with
		/// OperationFailureException.
		/// </summary>
		internal DiagramSession AcquireSession(C1DataSet dataSet, C1SchemaDef schemaDef)
		{
			Monitor.Enter(_diagSessionsFree);
			try
			{
				Monitor.Enter(_diagSessionsBorrowed);
				try
				{
					DiagramSession	diagSession = CreateDiagramSession(dataSet, schemaDef, true);
					
					if (diagSession != null)
						return diagSession;
				}
				finally
				{
					Monitor.Exit(_diagSessionsBorrowed);
				}

				int						birthTime = Environment.TickCount;

				while (_dataSetDef.CacheProperties.PoolTimeout == 0
						||  Environment.TickCount - birthTime <= _dataSetDef.CacheProperties.PoolTimeout * 1000)
				{
					Thread.Sleep(50);
					Monitor.Enter(_diagSessionsBorrowed);
					try
					{
						DiagramSession	diagSession = CreateDiagramSession(dataSet, schemaDef, false);
					
						if (diagSession != null)
							return diagSession;
					}
					finally
					{
						Monitor.Exit(_diagSessionsBorrowed);
					}
				}

				throw new OperationFailureException(DataObjectsResources.PoolTimeoutMessage, OperationEnum.Fill);
			}
			finally
			{
				Monitor.Exit(_diagSessionsFree);
			}
		}

		/// <summary>
		/// The session is always closed. If it was borrowed, it moves to the free list, unless
		/// PoolSize is 0, in which case it simply leaves the pool.
		/// </summary>
		internal void ReleaseSession(DiagramSession diagSess)
		{
			lock (_diagSessionsBorrowed)
			{
				diagSess.Close();

				int						i = _diagSessionsBorrowed.IndexOf(diagSess);
				if (i != -1)
				{
					_diagSessionsBorrowed.RemoveAt(i);

					if (_dataSetDef.CacheProperties.PoolSize != 0)
						_diagSessionsFree.Add(diagSess);
				}

				// A detached session's kept rowsets are cleared when it returns, matching what
				// ClearPooledSessions did for the free sessions.
				if (_diagSessionsDetached != null)
				{
					i = _diagSessionsDetached.IndexOf(diagSess);
					if (i != -1)
					{
						diagSess.ClearRowsets(null, true);
						_diagSessionsDetached.RemoveAt(i);
					}
				}
			}
		}

		/// <summary>
		/// Drops the session from the borrowed and detached lists without closing it or freeing it,
		/// so the pool stops tracking it.
		/// </summary>
		internal void RemoveSession(DiagramSession diagSess)
		{
			lock (_diagSessionsBorrowed)
			{
				int						i = _diagSessionsBorrowed.IndexOf(diagSess);
				if (i != -1)
					_diagSessionsBorrowed.RemoveAt(i);

				if (_diagSessionsDetached != null)
				{
					i = _diagSessionsDetached.IndexOf(diagSess);
					if (i != -1)
						_diagSessionsDetached.RemoveAt(i);
				}

			}
		}

		internal bool IsActiveSession(DiagramSession diagSess)
		{
			lock (_diagSessionsBorrowed)
			{
				return _diagSessionsBorrowed.IndexOf(diagSess) != -1;
			}
		}

		/// <summary>
		/// Each call replaces the detached list with a new snapshot of the borrowed sessions.
		/// </summary>
		internal void ClearPooledSessions()
		{
			lock (_diagSessionsBorrowed)
			{
				_diagSessionsDetached = new ArrayList(_diagSessionsBorrowed);
				foreach (DiagramSession diagSess in _diagSessionsFree)
					diagSess.ClearRowsets(null, true);
			}
		}

		/// <summary>
		/// Both callers hold the borrowed-list lock. The last free session is reused and rebound to
		/// the caller's DataSet and SchemaDef. Otherwise, if creation is allowed, a new session is
		/// made while fewer than PoolSize are borrowed or PoolSize is 0. Any session returned is
		/// recorded as borrowed, and null means none is available.
		/// </summary>
		private DiagramSession CreateDiagramSession(C1DataSet dataSet, C1SchemaDef schemaDef, bool allowDiagramCreation)
		{
			DiagramSession				newDiagSess = null;

			if (_diagSessionsFree.Count > 0)
			{
				newDiagSess = (DiagramSession)_diagSessionsFree[_diagSessionsFree.Count - 1];
				newDiagSess.SchemaDef = schemaDef;
				newDiagSess.DataSet = dataSet;
				_diagSessionsFree.RemoveAt(_diagSessionsFree.Count - 1);
			}
			else if (allowDiagramCreation && (_diagSessionsBorrowed.Count < _dataSetDef.CacheProperties.PoolSize || _dataSetDef.CacheProperties.PoolSize == 0))
				newDiagSess = new DiagramSession(dataSet, schemaDef, _dataSetDef);

			if (newDiagSess != null)
				_diagSessionsBorrowed.Add(newDiagSess);
			return newDiagSess;
		}
	}
	#endregion


	#region DiagramSessionPools
	[EditorBrowsableAttribute(EditorBrowsableState.Never)]		
	public class DiagramSessionPools
	{
		Hashtable		_diagSessionPools = new Hashtable();

		public DiagramSessionPools()
		{
		}


		public DiagramSession GetDiagramSessionFromPool(C1DataSet dataSet, C1SchemaDef schemaDef, DataSetDef dataSetDef)
		{
			DiagramSessionPool			diagSessPool = null;

			lock (this)
			{
				diagSessPool = _diagSessionPools[dataSetDef] as DiagramSessionPool;
				if (diagSessPool == null)
				{
					diagSessPool = new DiagramSessionPool(this, dataSetDef);
					_diagSessionPools.Add(dataSetDef, diagSessPool);
				}
			}

			// Acquiring happens outside the lock on this, so a caller waiting on one pool does not
			// block lookups for other pools.
			DiagramSession				diagSession = diagSessPool.AcquireSession(dataSet, schemaDef);
			
			return diagSession;
		}

		public void ReturnDiagramSessionToPool(DiagramSession diagSession)
		{
			if (diagSession == null)
				return;

			DiagramSessionPool			diagSessPool;
			lock (this)
			{
				// The pool is looked up with the session's OwnerDiagram as the key, and if no pool
				// is found the session is left untouched.
				diagSessPool = _diagSessionPools[diagSession.OwnerDiagram] as DiagramSessionPool;
			}
			if (diagSessPool != null)
				diagSessPool.ReleaseSession(diagSession);

		}

		public void DetachDiagramSessionFromPool(DiagramSession diagSession)
		{
			if (diagSession == null)
				return;

			DiagramSessionPool			diagSessPool;
			lock (this)
			{
				diagSessPool = _diagSessionPools[diagSession.OwnerDiagram] as DiagramSessionPool;
			}
			if (diagSessPool != null)
				diagSessPool.RemoveSession(diagSession);
		}

		public bool IsActivePooledObject(DiagramSession diagSession)
		{
			if (diagSession == null)
				return false;

			DiagramSessionPool			diagSessPool;
			lock (this)
			{
				diagSessPool = _diagSessionPools[diagSession.OwnerDiagram] as DiagramSessionPool;
			}
			
			return diagSessPool != null && diagSessPool.IsActiveSession(diagSession);
		}

		public void ClearMemoryResident()
		{
			lock (this)
			{
				IDictionaryEnumerator		he = _diagSessionPools.GetEnumerator();

				while (he.MoveNext())
				{
					DiagramSessionPool diagSessPool = (DiagramSessionPool)he.Value;
					diagSessPool.ClearPooledSessions();
				}
			}
		}
	}
	#endregion
}
