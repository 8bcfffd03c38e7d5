using System;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;
using C1.Util.Xml.Serialization;
using App.Data;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// <para>Collection of connection objects.</para>
	/// </summary>
	/// <remarks>
	/// <para>The ConnectionCollection object serves as the Connections property of the 
	/// <see cref="C1.Data.SchemaObjects.Schema" />.Every schema has at 
	/// least one connection object used to access underlying database.One 
	/// schema can contain multiple connection objects.</para>
	/// <para>The connection objects in the ConnectionCollection collection are arranged 
	/// in the order, in which they are added. That is, the firstly added 
	/// connection object is stored at first index position (index zero).</para>
	/// </remarks>
	/// <example>
	/// <para>See the example of <see cref="C1.Data.SchemaObjects.Connection"/>.</para>
	/// </example>
	public class ConnectionCollection : System.Collections.CollectionBase, IMemberTypeEncoder
	{
		#region Fields

		Schema schema;
		/// <summary>
		/// When true, Add and Insert reject connections that already have a schema. This includes
		/// connections whose constructor adds them to their own schema.
		/// </summary>
		bool  locked;
		/// <summary>
		/// Each connection type is registered under a short name and a full type name, so both
		/// spellings are accepted when reading XML. Which spelling TypeToString writes depends on
		/// MemberTypeEncoderHelper.
		/// </summary>
		static MemberTypeEncoderHelper encoder = new MemberTypeEncoderHelper(
			new object[,]
			{
				{ typeof(C1OleDbConnection),			"oledb" },
				{ typeof(C1OleDbConnection),			"C1.Data.C1OleDbConnection" },				

				{ typeof(C1OracleConnection),			"oracle" },
				{ typeof(C1OracleConnection),			"C1.Data.C1OracleConnection" },

				{ typeof(C1MSOracleConnection) ,		"msoracle" },
				{ typeof(C1MSOracleConnection) ,		"C1.Data.C1MSOracleConnection" },

				{ typeof(C1SqlServerConnection),		"sqlserver" },
				{ typeof(C1SqlServerConnection),		"C1.Data.C1SqlServerConnection" },

				{ typeof(C1BorlandDPConnection),		"borland" },
				{ typeof(C1BorlandDPConnection),		"C1.Data.C1BorlandDPConnection" },

				{ typeof(C1CustomConnection),			"custom" },
				{ typeof(C1CustomConnection),			"C1.Data.C1CustomConnection" },
			}
		);
		#endregion

		#region IMemberTypeEncoder Members

		///	<summary>
		/// Gets string representation of the type of SchemaComponent-derived class.
		/// </summary>
		/// <param name="o">An object whose type is to be resolved.</param>
		/// <returns>A string representing the type of SchemaComponent-derived component.</returns>
		/// <exception cref="System.ArgumentException">The type of the object specified is not in the list of
		/// types recognized and verified against when deserializing schema from XML-file. It means, generally,
		/// that you trying to invoke method returning string representation of type other than that of
		/// SchemaComponent derived class.</exception>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public string TypeToString(object o)
		{
			return encoder.TypeToString(o);
		}

		///	<summary>
		/// Gets type of the SchemaComponent -derived class by its string representation.
		/// </summary>
		/// <param name="str">A string representing component class whose type is to be resolved.</param>
		/// <exception cref="System.Exception">Wrong class identifier specified.</exception>
		/// <returns>Type of component.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public System.Type StringToType(string str)
		{
			return encoder.StringToType(str);
		}

		#endregion

		#region Object Model

		internal ConnectionCollection(Schema schema)
		{
			this.schema  = schema;
		}

		/// <summary>
		/// The connection object at the specified position in the ConnectionCollection collection.
		/// </summary>
		/// <param name="index">The zero-based index of the connection object 
		/// used in this connection collection.</param> 
		/// <returns>The connection object at the specified index.</returns>
		public Connection this[int index]
		{
			get {return (Connection)List[index];}
		}

		/// <summary>
		/// Determines the index of a connection object with the specified name in the 
		/// ConnectionCollection collection.
		/// </summary>
		/// <param name="name">Name of collection object.</param> 
		/// <returns>The index of the object if object is found.
		/// -1 otherwise.</returns>
		public int IndexOf(string name)
		{
			// Linear search with a case-insensitive, culture-invariant comparison. With duplicate
			// names, only the first match is found.
			for (int i=0; i < Count; i++)
				if (string.Compare(this[i].Name, name, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					return i;
				
			return -1;
		}

		/// <summary>
		/// Determines the index of the specified connection object in the ConnectionCollection 
		/// collection.
		/// </summary>
		/// <param name="conn">Connection object.</param>
		/// <returns>The index of the object if it is found. -1 - otherwise.</returns>
		public int IndexOf(Connection conn)
		{
			for (int i=0; i < Count; i++)
			{
				if (this[i] == conn)
					return i;
			}
			return -1;
		}
		
		/// <summary>
		/// Determines whether the ConnectionCollection collection contains a connection 
		/// object with specified name.
		/// </summary>
		/// <param name="name">Name of connection.</param>
		/// <returns>true if the connection object with the specified name is found.</returns>
		public bool Contains(string name)
		{	
			return IndexOf(name) >= 0;
		}

		/// <summary>
		/// The connection object with the specified name in the ConnectionCollection 
		/// collection.
		/// </summary>
		/// <param name="name">The name of the Connection.</param> 
		/// <returns>The connection object with the specified name.</returns>
        public Connection this[string name] 
		{
			get 
			{
				int i = IndexOf(name);
				// Missing names return null rather than throwing, unlike the int indexer.
				if (i == -1) return null;
				return this[i];
			}
		}
		
		/// <summary>
		/// Adds a new connection object to the connection collection.
		/// </summary>
		/// <param name="obj">Connection object to be added.</param>
		/// <exception cref="System.InvalidOperationException">
		/// <para>The collection is locked and the connection object specified
		/// already belongs to a schema.</para>
		/// </exception>
		public void Add(Connection obj) 
		{
			// A null obj throws NullReferenceException here when locked. CollectionBase rejects
			// nothing else, so duplicates are allowed.
			if (locked && obj.Schema != null)
			{
				throw new InvalidOperationException(DataObjectsResources.DynamicConnectionsMessage);
			}
			List.Add(obj);
		}
		/// <summary>
		/// @Undocumented
		/// </summary>
		public void Insert(int index, Connection obj) 
		{
			if (locked && obj.Schema != null)
			{
				throw new InvalidOperationException(DataObjectsResources.DynamicConnectionsMessage);
			}
			List.Insert(index, obj);
		}
		
		internal bool Locked 
		{
			get {return locked;}
			set {locked = value;}
		}

		/// <summary>
		/// Swapping through the List wrapper fires the CollectionBase set hooks, not the insert or
		/// remove notifications. Only the dirty flag is raised.
		/// </summary>
		internal void SwapItems(int i, int j)
		{
			object temp = List[i];
			List[i] = List[j];
			List[j] = temp;
			SchemaManager.NotifyDirty(schema);	
		}
		
		/// <summary>
		/// Removes the first occurrence of a specified connection object from 
		/// the ConnectionCollection collection.
		/// </summary>
		/// <param name="obj">Connection object to be removed.</param>
		public void Remove(Connection obj) 
		{
			List.Remove(obj);
		}

		/// <summary>
		/// Copies the entire ConnectionCollection collection to a one-dimensional 
		/// System.Array at a specified index.
		/// </summary>
		/// <param name="array">The one-dimensional System.Array that is the destination 
		/// of the elements copied from ConnectionCollection. The System.Array must have 
		/// zero-based indexing.</param>
		/// <param name="index">The index in array at which copying begins.</param>
		public void CopyTo(Connection[] array, int index) 
		{
			this.List.CopyTo(array, index);
		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// @Undocumented
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			Connection conn = (Connection)value;	
			// Runs for Add and Insert, including the add made by the Connection constructor.
			SchemaManager.NotifyConnectionsInsertComplete(conn);
		}

		/// <summary>
		/// @Undocumented
		/// </summary>
		protected override void OnRemoveComplete(int index, object value) 
		{
			Connection conn = (Connection)value;
			SchemaManager.NotifyConnectionsRemoveComplete(conn);
		}
		#endregion
	}
}
