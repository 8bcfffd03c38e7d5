using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Collections.Specialized;
using System.Data;
using C1.Data.SchemaObjects;
using System.ComponentModel;
using System.Runtime.Remoting.Channels.Http;

namespace App.Data
{
	#region class RemoteDataService
	/// <summary>
	/// Provides a proxy for remote service that can be used to retrieve data from server-side.
	/// </summary>
	public class RemoteDataService : MarshalByRefObject
	{
		/// <summary>
		/// Shared by all instances, so client configuration and channel registration happen once
		/// per process.
		/// </summary>
		static bool _channelRegistered = false;

		/// <summary>
		/// Initializes a new instance of the RemoteDataService class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RemoteDataService()
		{

		}

		/// <summary>
		/// Override this method to configure output at client side.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void ConfigureClient()
		{

		}

		/// <summary>
		/// Override this method to configure output at proxy class side.
		/// </summary>
		/// <param name="proxyObj"> A instance of remote service that should be configured.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void ConfigureProxyObject(RemoteDataService proxyObj)
		{

		}

		/// <summary>
		/// Register channels to communicate with remote objects, 
		/// if the channels not be registered.
		/// </summary>
		internal void RegisterHttpChannel()
		{
			if(_channelRegistered == false)
			{
				ConfigureClient();
				// Set only after ConfigureClient returns, so a failed configuration is tried again
				// on the next call.
				_channelRegistered = true;
				// avoid throwing remoting exception at dup-channel error
				IChannel [] channels= ChannelServices.RegisteredChannels;
				// Registers a channel only when none exists. A channel set up by ConfigureClient
				// or elsewhere is kept, and registering a duplicate channel would throw.
				if(channels == null || channels.Length == 0)
				{
					ListDictionary props = new System.Collections.Specialized.ListDictionary(); 
					// The HTTP channel sends the process's default credentials.
					props.Add("useDefaultCredentials", true);
					ChannelServices.RegisterChannel(new HttpChannel(props, null, null), false); 
				}
			}
		}

		/// <summary>
		/// Configures specified remote service;
		/// a internal method; is utilized to hide some framework internal stuffs.
		/// </summary>
		/// <param name="proxyObj"> A instance of remote service that should be configured.</param>
		internal void ApplyProxyConfiguration(RemoteDataService proxyObj)
		{
			ConfigureProxyObject(proxyObj);
		}

		/// <summary>
		/// Gets the updated dataset from server side; 
		/// It's a proxy method to hide some framework internal stuffs.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SerializableDataSet GetDataRemote(string schemaClassName, string dataSetDefName, string filters, 
			VirtualFetchInfo virtInfo, string[] diagEntityNames,
			string substituteConnections, PropertyCollection extendedProperties, PropertyCollection privateProperties)
		{
			RemoteSession session = new RemoteSession(this);
			session.PrepareSession(schemaClassName, dataSetDefName);
			FilterConditions filterConditions = 
				SerializableFilterConditions.FromXml(filters, session.DiagramSession.OwnerDiagram);
			C1.Data.SchemaObjects.ConnectionCollection dynConns = 
				C1.Data.InternalImpl.SerializableConnections.FromXmlString
				(substituteConnections, session.Schema);
			if(dynConns == null)
			{
				// When no substitute connections are given, an empty, locked collection is passed.
				dynConns = new ConnectionCollection(null);
			}
			dynConns.Locked = true;
			SerializableDataSet retDataSet = session.BuildDataSet(dataSetDefName, filterConditions, virtInfo, diagEntityNames, 
				dynConns, extendedProperties, privateProperties);
			if(virtInfo != null)
			{
				// Bof and Eof are set on virtInfo during the segmented fetch and are sent back to
				// the client.
				retDataSet.Bof = virtInfo.Bof;
				retDataSet.Eof = virtInfo.Eof;
			}
			return retDataSet;
		}

		/// <summary>
		/// Updates dataset and returns the updated dataset back; 
		/// It's a proxy method to hide some framework internal stuffs.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public System.Data.DataSet UpdateDataRemote(string schemaClassName, string dataSetDefName, System.Data.DataSet changesDataSet, 
			ref string errorMsg, string substituteConnections, PropertyCollection extendedProperties)
		{
			RemoteSession session = new RemoteSession(this);
			session.ResolveSchema(schemaClassName);
			// A missing schema and a missing dataset definition both raise the same remoting
			// exception.
			if(session.Schema == null)
				throw new System.Runtime.Remoting.RemotingException(DataObjectsResources.ObjectClosedOperationMessage);
			if(session.Schema.DataSetDefs.IndexOf(dataSetDefName) == -1)
				throw new System.Runtime.Remoting.RemotingException(DataObjectsResources.ObjectClosedOperationMessage);

			C1.Data.SchemaObjects.ConnectionCollection substConns = 
				C1.Data.InternalImpl.SerializableConnections.FromXmlString
				(substituteConnections, session.Schema);
					
			if(substConns == null)
				substConns = new C1.Data.SchemaObjects.ConnectionCollection(null);
			substConns.Locked = true;
			return session.UpdateData(dataSetDefName, changesDataSet, ref errorMsg, substConns, extendedProperties);
		}

		/// <summary>
		/// Fills data at the server side.
		/// </summary>
		/// <param name="dataSet"> The C1DataSet that fills data into.</param>
		/// <param name="filterConditions">A collection of filters for all of the TableViews.</param>
		/// <param name="tableViewNames">
		/// Each item is a table view name that need to fill data into.</param>
		/// <param name="dynamicConnections">A collection of connectionInfo that describe alternative connections 
		/// for TableView objects at runtime.</param>
		/// <param name="beginTransaction">RDB will begin a transaction when fill data.</param>
		public virtual void Fill(C1DataSet dataSet, FilterConditions filterConditions, string[] tableViewNames,
			C1.Data.SchemaObjects.ConnectionCollection dynamicConnections, bool beginTransaction)
		{
			DiagramRowsetLoader filler = dataSet.ExecutionStateStore;
			filler.LoadTableViewRowsets(filterConditions, null, tableViewNames, dynamicConnections, beginTransaction);
		}

		/// <summary>
		/// Applies the changes at the server side.
		/// </summary>
		/// <param name="dataSet"> The C1DataSet whose changes are applied.</param>
		/// <param name="dynamicConnections">A collection of connectionInfo that describe alternative connections 
		/// for TableView objects at runtime.</param>
		/// <param name="beginTransaction">RDB will begin a transaction when update data.</param>
		public virtual void Update(C1DataSet dataSet, C1.Data.SchemaObjects.ConnectionCollection dynamicConnections, bool beginTransaction)
		{
			UpdateCoordinator settlement = new UpdateCoordinator(dataSet.PendingDiagramSession);
			string customMessage = "";
			try
			{
				settlement.Update(dynamicConnections, ref customMessage, beginTransaction);
			}
			finally
			{
				// Adapters are disposed even when the update throws.
				settlement.DisposeAdapters();
			}
		}
	}
	#endregion
}
