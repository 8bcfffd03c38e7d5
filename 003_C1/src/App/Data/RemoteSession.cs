using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using C1.Data.SchemaObjects;
using System.ComponentModel;
using C1.Data.InternalImpl;

namespace App.Data
{
	/// <summary>
	/// A internal class; Referenced by RemoteDataService class.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class RemoteSession
	{
		private RemoteDataService _service;
		private C1SchemaDef _schemaDef;
		/// <summary>
		/// Static and keyed by schema class name, so a schema definition is created once and shared
		/// by all sessions.
		/// </summary>
		private static ListDictionary _pool = new ListDictionary();
		private C1.Data.InternalImpl.DiagramSession _diagramSession;

		internal RemoteSession(RemoteDataService service)
		{
			_service = service;
		}

		#region collect remote data
		/// <summary>
		/// get dataset by the service class,
		/// is called only by the Remote object constructed at server-side.
		/// </summary>
		/// <param name="dataSetDefName">The needing dataset.</param>
		/// <param name="filterConditions">The needing dataset's filters</param>
		/// <param name="virtInfo">The needing dataset's fetch info object</param>
		/// <param name="tableViewNames">The needing dataset's diagramEntityName</param>
		/// <param name="dynamicConnections">The dynamic connections</param>
		/// <param name="extendedProperties"></param>
		/// <param name="privateProperties"></param>
		/// <returns>The updated dataset that is wrapped by an <see cref="SerializableDataSet"/> object.</returns>
		internal SerializableDataSet BuildDataSet(string dataSetDefName, FilterConditions filterConditions, 
			VirtualFetchInfo virtInfo, string[] tableViewNames, ConnectionCollection dynamicConnections, 
			PropertyCollection extendedProperties, PropertyCollection privateProperties)
		{
			C1DataSet aDataSet = new C1DataSet();
			aDataSet.DataSetDef = dataSetDefName;
			aDataSet.SchemaDef = _schemaDef;
			if(extendedProperties != null)
			{
				System.Collections.IDictionaryEnumerator exPropEnum = extendedProperties.GetEnumerator();
				while(exPropEnum.MoveNext())
					aDataSet.ExtendedProperties.Add(exPropEnum.Key, exPropEnum.Value);
			}
			if(privateProperties != null)
			{
				System.Collections.IDictionaryEnumerator priPropEnum = privateProperties.GetEnumerator();
				while(priPropEnum.MoveNext())
					aDataSet.PrivateProperties.Add(priPropEnum.Key, priPropEnum.Value);
			}


			// Both property sets are copied before the dataset is attached to the session.
			this._diagramSession.DataSet = aDataSet;
			if(privateProperties != null && privateProperties.Contains("CaseSensitive"))
			{
				string caseSenStr = aDataSet.PrivateProperties["CaseSensitive"].ToString();
				// Only "1" turns case sensitivity on; any other value turns it off. The setting is
				// applied to both the internal and the exposed dataset.
				bool caseSensitive = caseSenStr == "1" ? true : false;
				this._diagramSession.InternalDataSet.CaseSensitive = caseSensitive;
				this._diagramSession.ExposedDataSet.CaseSensitive = caseSensitive;
			}
			// Constraints are turned off so that partial or segmented fills are not rejected.
			aDataSet.EnforceConstraints = false;
			aDataSet.DiagramSession.FillData(filterConditions, !aDataSet.IsSessionOpen, true, virtInfo, tableViewNames, 
				dynamicConnections, _service);

			SerializableDataSet returnDS = new SerializableDataSet();
			// The copies are taken before the session goes back to the pool, where it can be
			// reused.
			returnDS.InternalDataSet = this._diagramSession.InternalDataSet.Copy();
			returnDS.ExposedDataSet = this._diagramSession.ExposedDataSet.Copy();
			_schemaDef.ObjectPool.ReturnDiagramSessionToPool(_diagramSession);

			return returnDS;
		}

		/// <summary>
		/// Update dataset by the service class,
		/// is called only by the Remote object constructed at server-side.
		/// </summary>
		/// <param name="dataSetDefName">The needing dataset.</param>
		/// <param name="changesDataSet">The dataset to be updated.</param>
		/// <param name="errorMsg">Returns whether the updating is succeed.</param>
		/// <param name="dynamicConnections">The dynamic connections</param>
		/// <param name="extendedProperties"></param>
		/// <returns>The updated dataset.</returns>
		internal System.Data.DataSet UpdateData(string dataSetDefName, System.Data.DataSet changesDataSet, 
			ref string errorMsg, ConnectionCollection dynamicConnections, PropertyCollection extendedProperties)
		{
			C1DataSet aDataSet = new C1DataSet();
			aDataSet.DataSetDef = dataSetDefName;
			aDataSet.SchemaDef = _schemaDef;
			if(extendedProperties != null)
			{
				System.Collections.IDictionaryEnumerator exPropEnum = extendedProperties.GetEnumerator();
				while(exPropEnum.MoveNext())
					aDataSet.ExtendedProperties.Add(exPropEnum.Key, exPropEnum.Value);
			}

			Diagram dsDef = _schemaDef.Schema.DataSetDefs[dataSetDefName];
			C1.Data.InternalImpl.DiagramSession diagramSession = 
				new C1.Data.InternalImpl.DiagramSession(aDataSet, _schemaDef, dsDef);
			aDataSet.DiagramSession = diagramSession;
			// Client changes are merged before locking, and the lock is held for the whole update.
			diagramSession.MergeChangeSet(changesDataSet);
			diagramSession.RowsetSession.Lock();
			try
			{
				// The nested finally blocks release resources in reverse order: pending session,
				// then connections, then the lock.
				_schemaDef.Schema.OpenConnections();
				try
				{
					aDataSet.PendingDiagramSession = diagramSession;
					try
					{
						_service.Update(aDataSet, dynamicConnections, true);
					}
					finally
					{
						aDataSet.PendingDiagramSession = null;
					}
				}
				finally
				{
					_schemaDef.Schema.CloseConnections();
				}
			}
			finally
			{
				diagramSession.RowsetSession.Unlock();
			}
			return diagramSession.ExposedDataSet;
		}

		/// <summary>
		/// This method initialize some RemoteSession;
		/// is called only by vieing constructors.
		/// </summary>
		/// <param name="schemaClassName">The schema fullName.</param>
		/// <returns></returns>
		internal Schema ResolveSchema(string schemaClassName)
		{
			if(this._schemaDef != null)
				return this._schemaDef.Schema;
			// Checked in this order: the definition this session already holds, then the pool,
			// then loading the type.
			_schemaDef = RemoteSession._pool[schemaClassName] as C1SchemaDef;
			if(_schemaDef != null)
				return _schemaDef.Schema;
			// Returns null instead of throwing when the type cannot be loaded.
			System.Type schemaType = Type.GetType(schemaClassName, false);
			if(schemaType == null)
				return null;
			_schemaDef = C1DataSet.GetOrCreateSchemaDef(schemaType, false, null);
			if(_schemaDef == null)
				return null;
			// Schemas loaded here are marked as running on the three-tier server before they are
			// pooled.
			_schemaDef.RunsAtSetting =  RunsAtEnum.ThreeTierServer;
			RemoteSession._pool.Add(schemaClassName, _schemaDef);
			return _schemaDef.Schema;
		}

		/// <summary>
		/// This method initialize some RemoteSession;
		/// is called only by vieing constructors.
		/// </summary>
		/// <param name="schemaClassName">The schema fullName.</param>
		/// <param name="dataSetDefName">The dataSet's fullName.</param>
		/// <returns></returns>
		internal C1.Data.InternalImpl.DiagramSession PrepareSession(string schemaClassName, string dataSetDefName)
		{
			// Returns the cached session, so a second call ignores its arguments.
			if(_diagramSession != null)
				return _diagramSession;
			this.ResolveSchema(schemaClassName);
			if(_schemaDef == null)
				throw new System.Runtime.Remoting.RemotingException(DataObjectsResources.ObjectClosedOperationMessage);
			if(_schemaDef.Schema.DataSetDefs.IndexOf(dataSetDefName) == -1)
				throw new System.Runtime.Remoting.RemotingException(DataObjectsResources.ObjectClosedOperationMessage);
			DataSetDef dsDef = _schemaDef.Schema.DataSetDefs[dataSetDefName];
			// The session comes from the schema's pool; BuildDataSet returns it there.
			_diagramSession = _schemaDef.ObjectPool.GetDiagramSessionFromPool(null, _schemaDef, dsDef);
			if(_diagramSession == null)
				throw new System.Runtime.Remoting.RemotingException(DataObjectsResources.ObjectClosedOperationMessage);
			return _diagramSession;
		}
		#endregion

		/// <summary>
		/// gets the schema.
		/// </summary>
		internal Schema Schema
		{
			get
			{
				if(_schemaDef != null)
					return _schemaDef.Schema;
				return null;
			}
		}

		/// <summary>
		/// gets the diagramSession.
		/// </summary>
		internal C1.Data.InternalImpl.DiagramSession DiagramSession
		{
			get { return _diagramSession; }
		}
	}
}
