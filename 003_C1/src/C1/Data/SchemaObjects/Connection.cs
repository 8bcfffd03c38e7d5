using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Xml;
using System.Xml.Serialization;
using System.Threading;
using System.IO;
using System.Text;
using System.Globalization;
using C1.Util.Localization;
using App.Data;


namespace C1.Data.SchemaObjects
{
	#region Connection
	
	/// <summary>
	/// <para>Abstract base class for connections to underlying databases.</para>
	/// </summary>
	/// 
	/// <remarks>
	/// <para>The class serves as a basis for classes representing connections 
	/// to underlying databases running under particular database management 
	/// systems. In most cases, the connection components expose interfaces 
	/// of associated .NET connection objects: C1OleDbConnection -
	/// OleDbConnection, C1OracleConnection - OracleConnection, 
	/// C1SqlServerConnection - SqlConnection.In addition to that, the classes 
	/// provided by WinForms Data Designer configure connection to database retrieving 
	/// special information from database and passing it to C1.Win.C1Command.SqlDialectInfo 
	/// object.</para>
	/// <para>The Connection component needs to be connected to the <see cref="C1.Data.SchemaObjects.Schema" /> 
	/// component that, if required, can be obtained from our SchemaDesigner which 
	/// connects to it and takes whatever database schema it finds.Schema definition 
	/// defines the structure of the underlying database. As multiple Connection 
	/// components can connect to the same database, you might want to share 
	/// definition across multiple such components - simply add them to the 
	/// same Schema component.</para>
	/// </remarks>
	/// 
	/// <example>
	/// <code>
	/// public class Form1
	/// {
	/// 	private void Form1_Load(object sender, System.EventArgs e)
	/// 	{
	/// 		this.c1OleDbConnection1.Open();// opens the connection 
	///                                         to the underlying database 
	///                                         before performing updates
	///
	/// 		try
	/// 		{
	/// 			this.c1OleDbStoredProcCommand1.Parameters["AuthorCount"].Value = 0;
	/// 			this.c1OleDbStoredProcCommand1.ExecuteNonQuery();
	///
	/// 			Output.Text = "Total authors: "+this.c1OleDbStoredProcCommand1.
	///                               Parameters["AuthorCount"].Value;
	///
	/// 		}
	/// 		finally
	/// 		{
	/// 			this.c1OleDbConnection1.Close();// closes the connection to the 
	///                                                 underlying database
	/// 		}
	/// 	}
	/// }
	/// </code>
	/// </example>
	public abstract class Connection : MarshalByRefObject, IDisposable, ICloneable
    {
		#region Fields

		/// <summary>
		/// Owning schema. Null after the parameterless constructor until AfterDeserialize assigns
		/// it.
		/// </summary>
		private Schema					schema;

		private string					name = "";

		private int						commandTimeout = 30;

		private SqlDialectInfo			sqlInfo;

		/// <summary>
		/// Never null by default. InitConnectionStringBeforeEditing calls ToUpperInvariant on the
		/// string it is given, so a null string passed there throws.
		/// </summary>
		private string					connectionString = "";

		/// <summary>
		/// Set true by the schema constructor and by AfterDeserialize, and never reset. Until then,
		/// setting ConnectionString does not rebuild SqlInfo.
		/// </summary>
		private bool					deserializing;

		/// <summary>
		/// Maps each Thread to its ThreadConnectionState, so every thread gets its own database
		/// connection and transaction stack. All reads and writes happen under lock(this). The
		/// states themselves are used outside the lock, which is safe only because each one belongs
		/// to one thread.
		/// </summary>
		private ListDictionary			dbConnections = new ListDictionary();

		private string					description = "";
        #endregion

		#region Protected
	
		/// <summary>
		/// Opens connection.
		/// </summary>
		protected internal abstract IDbConnection InternalOpen();

		#endregion

		#region Abstract Members

		/// <summary>
		/// Creates .NET connection object of the type supported by the connection.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract IDbConnection CreateDBConnection();

		/// <summary>
		/// Creates parameter object of the type supported by the connection.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract IDbDataParameter CreateParameter();

		/// <summary>
		/// Sets native database type of the parameter.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract void SetNativeDBType(IDbDataParameter param, int nativeDBType, Type type);

		/// <summary>
		/// Gets the type of the connection.
		/// </summary>
		[BrowsableAttribute(false)]
		public abstract ConnectionTypeEnum ConnectionType
		{
			get;
		}

		/// <summary>
		/// Gets the name of the connection type.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[BrowsableAttribute(false)]
		public abstract string ConnectionTypeName
		{
			get;
		}

		/// <summary>
		/// Gets the type of the data adapter used with the connection.
		/// </summary>
		[BrowsableAttribute(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract Type DataAdapterType
		{
			get;
		}

		/// <summary>
		/// Gets the type of the command component used with the connection.
		/// </summary>
		[BrowsableAttribute(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract Type CommandCompType
		{
			get;
		}

		/// <summary>
		/// Gets the type of the connection component.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[BrowsableAttribute(false)]
		public abstract Type ConnectionCompType
		{
			get;
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Disposes only the calling thread's state. States owned by other threads stay in
		/// dbConnections and keep their database connections open.
		/// </summary>
		void IDisposable.Dispose()
		{
			ThreadConnectionState ctx;
			// Only the lookup is locked. Dispose runs outside the lock because no other thread
			// uses this thread's state.
			lock(this)
				ctx = this.dbConnections[Thread.CurrentThread] as ThreadConnectionState;
			if(ctx != null)
				((IDisposable)ctx).Dispose();
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Creates copy of the component.
		/// </summary>
		/// <returns>Copy of the component.</returns>
		/// <remarks>
		/// The method uses explicit serialization of the current component
		/// to the XML-format and subsequent incarnation of the component copy
		/// from XML-document.The copy is completely independent from
		/// original instance of the component.
		/// </remarks>
		public object Clone()
		{
			// The writer returned by Serialize is closed only after Deserialize has read the
			// stream. Closing it earlier could close the MemoryStream before it is read back.
			MemoryStream ms = new MemoryStream();
			
			Util.Xml.Serialization.Serializer ser = new C1.Util.Xml.Serialization.Serializer();
			
			XmlTextWriter writer;
			ser.Serialize(ms,this,null,out writer);
			
			Type type = this.GetType();
			
			// The stream must be rewound after writing, or Deserialize starts at the end and reads
			// nothing.
			ms.Position = 0;
			object o = ser.Deserialize(ms,type);
			writer.Close();
			
			return o;
		}

		#endregion

		#region Object Model

		/// <summary>
		/// Initializes connection component.
		/// </summary>
		/// <remarks>
		/// The constructor registers created data connection in the specified
		/// schema.
		/// </remarks>
		/// <param name="schema">Data schema component to which the 
		/// connection belongs.</param>
		protected Connection(Schema schema)
		{
			// Marks the instance as able to run InitSqlInfo when ConnectionString is set. The
			// parameterless constructor leaves this false until AfterDeserialize runs.
			this.deserializing = true;
			
			this.schema = schema;
			this.sqlInfo = new SqlDialectInfo(this);
			// Adding to the collection fires OnInsertComplete and the schema manager notification
			// while this object is still being constructed. If the collection is Locked, Add
			// throws, because schema has just been set.
			this.schema.Connections.Add(this);
		}

		/// <summary>
		/// Initializes connection component.
		/// </summary>
		protected Connection()
		{
			// Used by the deserializer. schema stays null, so methods that call
			// SchemaManager.NotifyDirty(schema) before AfterDeserialize pass a null schema.
			this.sqlInfo = new SqlDialectInfo(this);
		}

        /// <summary>
        /// Returns the name of the connection.
        /// </summary>
        /// <returns>The name of the connection.</returns>
		public override string ToString()
		{
			return name;
		}

		/// <summary>
		/// Obtains connection objects following deserialization.
		/// </summary>
		/// <param name="schema">Schema being loaded.</param>
		/// <remarks>
		/// The method is called by deserializer.
		/// </remarks>
		protected internal virtual void AfterDeserialize(Schema schema)
		{
			// Set before the schema is attached, so ConnectionString assignments made from here on
			// can initialise SqlInfo.
			this.deserializing = true;
			
			this.schema = schema;
			this.sqlInfo.AfterDeserialize(this);
		}


		/// <summary>
		/// Opens database connection.
		/// </summary>
		[LocalizedCategory("Data")]
		[LocalizedDescription("Connection.Open", "Opens database connection.")]
		public void Open()
		{
			// Creates the per-thread state on demand. Open increments its open count, and only the
			// first Open on a thread creates the database connection.
			ThreadConnectionState ctx = GetContext();
			ctx.Open();
		}

		/// <summary>
		/// Closes database connection.
		/// </summary>
		[LocalizedCategory("Data")]
		[LocalizedDescription("Connection.Close", "Closes database connection.")]
		public void Close()
		{
			// Closing on a thread that never opened does nothing. No per-thread state is created
			// here.
			ThreadConnectionState ctx;
			lock(this)
				ctx = dbConnections[Thread.CurrentThread] as ThreadConnectionState;

			if(ctx != null)
				ctx.Close();
		}

		/// <summary>
		/// Returns the calling thread's state and creates it if absent. The check and the add are
		/// done under one lock so two threads cannot race on ListDictionary.Add.
		/// </summary>
		private ThreadConnectionState GetContext()
		{
			ThreadConnectionState ctx;
			lock(this)
			{
				ctx = dbConnections[Thread.CurrentThread] as ThreadConnectionState;
				if(ctx == null)
				{
					ctx = new ThreadConnectionState(this);
					dbConnections.Add(Thread.CurrentThread,ctx);
				}
			}
			return ctx;
		}

		/// <summary>
		/// Increments connectionRef, not the open count. Each call must be paired with
		/// ReleaseThreadState on the same thread.
		/// </summary>
		internal void AcquireThreadState()
		{
			GetContext().IncRef();
		}

		/// <summary>
		/// Drops one reference. When it reaches zero, DecRef disposes the state and this removes it
		/// from the map. The next GetContext then starts with fresh counts.
		/// </summary>
		internal void ReleaseThreadState()
		{
			ThreadConnectionState ctx;
			lock(this)
			{
				ctx = dbConnections[Thread.CurrentThread] as ThreadConnectionState;
				if(ctx != null)
				{
					ctx.DecRef();
					if(!ctx.IsReferenced)
						dbConnections.Remove(Thread.CurrentThread);
				}
			}
		}

		///	<summary>
		/// Sets schema-defined SQL settings for connection.
		/// </summary>
		/// <remarks>
		/// The method launches quiery execution and retrieves information
		/// from the underlying database in order to identify dialect
		/// (Transact SQL, PL/SQL etc) supported. It also detects the server
		/// version, name and so on. Connection object uses this information
		/// while creating and issuing SQL queries to underlying database
		/// for report and data purposes.
		/// Connection object calls the method automatically when you set
		/// new connection string.You never need to issue this method execution
		/// explicitly unless you retrieve information about underlying database
		/// using the SqlInfo property.In latter case we recommend you to issue
		/// this method before going on.
		///	</remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetDefaultSqlSettings()
		{
			InitSqlInfo();
		}

		/// <summary>
		/// Sets SQL information for any connection type.
		/// </summary>
		/// <remarks>The method is to be performed by derived classes.</remarks>
		protected virtual void InitSqlInfo()
		{
		}

		/// <summary>
		/// Gets name of parameter for SQL query.
		/// </summary>
		/// <remarks>
		/// C1DataSchemaDesigner uses the method to construct SQL queries if 
		/// application developer explicitly filled in the Schema.Params collection
		/// with predefined schema parameters.
		/// </remarks>
		/// <param name="paramNum">Parameter number.</param>
		/// <param name="paramName">Parameter name assigned by developer.</param>
		/// <returns>Specific implementation of name of the parameter to be used in SQL queries.</returns>
		protected internal virtual string GetSqlParamName(int paramNum, string paramName)
		{
			// The default is a positional "?" placeholder. paramNum and paramName are ignored
			// here, so derived classes that use named parameters override this.
			return "?";
		}

		/// <summary>
		/// Gets full name of parameter for SQL query.
		/// </summary>
		/// <remarks>
		/// C1DataSchemaDesigner uses the method to construct SQL queries if 
		/// application developer explicitly filled in the Schema.Params collection
		/// with predefined schema parameters.
		/// </remarks>
		/// <param name="paramNum">Parameter number.</param>
		/// <param name="paramName">Parameter name assigned by developer.</param>
		/// <returns>Specific implementation of name of the parameter to be used in SQL queries.</returns>
		protected internal virtual string GetFullParamName(int paramNum, string paramName)
		{
			return paramName;
		}

		/// <summary>
		/// Gets type of the enum representing native (as per database managment system) parameter types.
		/// </summary>
		/// <remarks>
		/// This implementation returns null value.</remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual Type NativeDBTypeEnum
		{ 
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the same information as the NativeDBTypeEnum property but
		/// does this as enum value.
		/// </summary>
		/// <param name="internalTypeName">Type name as displayed in schema designers.
		/// You can use CommonDialogs.TypeAdapter.Types property gotten from any
		/// schema external dll to obtain internal type names supported by the underlying
		/// data provider.
		/// </param>
		/// <remarks>The method returns -1 for the base implementation of the method.
		/// The implementation is overridden in classes inherited from the 
		/// Connection class.</remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual int GetNativeDBTypeFromInternalType(string internalTypeName)
		{
			return -1;
		}

		/// <summary>
		/// Corrects parameter size value.			
		/// </summary>
		/// <param name="param">A parameter object.</param>
		/// <param name="size">A size to be assigned.</param>
		/// <remarks>The method decreases size value specified if it exceeds the maximum value
		/// supported by the extended data provider.</remarks>
		protected internal virtual void TrimParameterSize(IDbDataParameter param, int size)
		{
		}
		#endregion

		#region Transaction Methods
		/// <summary>
		/// Starts database transaction.
		/// </summary>
		/// <remarks>
		/// The transaction spans the period between issuing this operation and CommitTransaction
		/// or RollbackTransaction methods call.</remarks>
		/// <example>
		/// <code>
		/// this.myOleDbConnection.BeginTransaction();
		/// try
		/// {
		/// 	this.myOleDbCommand.Parameters[0].Value = this.patSocSec;
		/// 	this.myOleDbCommand.Parameters[1].Value = this.patBalance - this.amount;
		/// 	this.myOleDbCommand.ExecuteNonQuery();
		/// 	this.myOleDbConnection.CommitTransaction();
		///}
		/// catch (Data.DbException dbEx)
		/// {
		/// 	this.myOleDbConnection.RollbackTransaction();
		///}
		/// finally 
		/// {
		/// 	this.myOleDbConnection.Close();
		///}
		/// </code>
		/// </example>
		[LocalizedDescription("Connection.BeginTransaction", "Starts a transaction on the connection object.")]
		[LocalizedCategory("Data")]
		public virtual void BeginTransaction()
		{
			// Transactions need an Open (or a supplied DbConnection) on the same thread first. A
			// thread with no state gets a closed-object exception instead of a new state.
			ThreadConnectionState ctx;
			lock(this)
				ctx = dbConnections[Thread.CurrentThread] as ThreadConnectionState;
			if(ctx == null)
				throw new DbAccessException(DataObjectsResources.ObjectClosedOperationMessage,this);

			ctx.BeginTransaction();
		}
		
		/// <summary>
		/// Commits transaction started with BeginTransaction operation.
		/// </summary>
		/// <remarks>
		/// Issue this operation after all the SQL commands issued between Begin- and
		/// Commit-Transaction succeeded and you are confident to accept all the
		/// changes in the underlying database.
		/// </remarks>
		/// <example>
		/// <code>
		/// this.myOleDbConnection.BeginTransaction();
		/// try
		/// {
		/// 	this.myOleDbCommand.Parameters[0].Value = this.patSocSec;
		/// 	this.myOleDbCommand.Parameters[1].Value = this.patBalance - this.amount;
		/// 	this.myOleDbCommand.ExecuteNonQuery();
		/// 	this.myOleDbConnection.CommitTransaction();
		///}
		/// catch (Data.DbException dbEx)
		/// {
		/// 	this.myOleDbConnection.RollbackTransaction();
		///}
		/// finally 
		/// {
		/// 	this.myOleDbConnection.Close();
		///}
		/// </code>
		/// </example>
		[LocalizedDescription("Connection.CommitTransaction", "Commits the current transaction.")]
		[LocalizedCategory("Data")]
		public virtual void CommitTransaction()
		{
			ThreadConnectionState ctx;
			lock(this)
				ctx = dbConnections[Thread.CurrentThread] as ThreadConnectionState;
			if(ctx == null)
				throw new DbAccessException(DataObjectsResources.ObjectClosedOperationMessage, this);

			ctx.CommitTransaction();
		}
		
		/// <summary>
		/// Rolls back transaction started with BeginTransaction method.
		/// </summary>
		/// <remarks>
		/// Use this operation if some of SQL commands between Begin- and Commit-Transaction
		/// was failed and you can discard all the changes in the database. All 
		/// changes since the BeginTransaction call are discarded.
		/// </remarks>
		/// <example>
		/// <code>
		/// this.myOleDbConnection.BeginTransaction();
		/// try
		/// {
		/// 	this.myOleDbCommand.Parameters[0].Value = this.patSocSec;
		/// 	this.myOleDbCommand.Parameters[1].Value = this.patBalance - this.amount;
		/// 	this.myOleDbCommand.ExecuteNonQuery();
		/// 	this.myOleDbConnection.CommitTransaction();
		///}
		/// catch (Data.DbException dbEx)
		/// {
		/// 	this.myOleDbConnection.RollbackTransaction();
		///}
		/// finally 
		/// {
		/// 	this.myOleDbConnection.Close();
		///}
		/// </code>
		/// </example>
		[LocalizedCategory("Data")]
		[LocalizedDescription("Connection.RollbackTransaction", "Rolls back the current transaction.")]
		public virtual void RollbackTransaction()
		{
			ThreadConnectionState ctx;
			lock(this)
				ctx = dbConnections[Thread.CurrentThread] as ThreadConnectionState;
			if(ctx == null)
				throw new DbAccessException(DataObjectsResources.ObjectClosedOperationMessage, this);

			ctx.RollbackTransaction();
		}

		/// <summary>
		/// @Undocumented
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IDbCommand CreateCommand(CommandTypeEnum commandType, string sql, bool withTimeout)
		{
			ThreadConnectionState ctx;
			lock(this)
				ctx = dbConnections[Thread.CurrentThread] as ThreadConnectionState;
			if(ctx == null)
				throw new DbAccessException(DataObjectsResources.ObjectClosedOperationMessage, this);
			// The command is bound to this thread's connection and to its innermost transaction.
			return ctx.CreateCommand(commandType, sql, withTimeout);
		}
		#endregion
			
		#region Connection Factory
		/// <summary>
		/// Creates connection of the specified type.
		/// </summary>
		/// <param name="schema">Database schema to form new Connection object to.</param>
		/// <param name="connectionType">Value of <see cref="C1.Data.SchemaObjects.ConnectionTypeEnum"/> enumeration 
		/// determining the type of connection to be created.</param>
		/// <returns>Instance of new connection specified type.</returns>
		/// <example>
		/// <code>
		/// Connection conn = C1.Data.SchemaObjects.Connection.CreateConnection(Schema, ConnectionTypeEnum.SqlServer);
		/// </code>
		/// </example>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Connection CreateConnection(Schema schema, ConnectionTypeEnum connectionType)
		{
			// Any unlisted type, including OleDb, falls back to an OLE DB connection.
			switch(connectionType)
			{
				case ConnectionTypeEnum.Custom:
					return new C1CustomConnection(schema);
				case ConnectionTypeEnum.SqlServer:
					return new C1SqlServerConnection(schema);
				case ConnectionTypeEnum.Oracle:
					return new C1OracleConnection(schema);
				case ConnectionTypeEnum.MSOracle:
					return new C1MSOracleConnection(schema);
				case ConnectionTypeEnum.BorlandDataProvider:
					return new C1BorlandDPConnection(schema);
				default:
					return new C1OleDbConnection(schema);
			}
		}
		///	<summary>
		/// Initializes connection string before showing connection object editors.
		/// </summary>
		/// <param name="connStr">Original connection string.</param>
		/// <param name="connType">Type of connection.</param>
		/// <returns>Updated connection string that can be passed to appropriate editors.</returns>
		/// <remarks>
		/// The method returns connection string passed if a string of form "provider="
		/// is found inside the connection string.
		/// The method prepends connection string with predefined default OLE DB provider string(s) if
		/// a string of such form is missing. The default provider used depends on connectionType argument
		/// value.
		///	</remarks>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public static string InitConnectionStringBeforeEditing(string connStr, ConnectionTypeEnum connType)
		{
			// The match is case-insensitive and anywhere in the string, so "Provider=" inside a
			// quoted value also counts. Spaces before "=" are not matched. Example: "provider = x"
			// gets a second provider prepended.
			string s = connStr.ToUpperInvariant();
			if (s.IndexOf("PROVIDER=") > -1)
				return connStr;
			
			// Both Oracle types get the Oracle OLE DB provider string. Types not listed below are
			// returned unchanged.
			if (connType == ConnectionTypeEnum.Oracle || connType == ConnectionTypeEnum.MSOracle)
				return CommonConst.strOracleProvider + ";" + connStr;
			if (connType == ConnectionTypeEnum.SqlServer)
				return CommonConst.strSqlServerProvider + ";" + connStr;
			if (connType == ConnectionTypeEnum.OleDb)
				return CommonConst.strJetProvider + ";" + connStr;

			return connStr;
		}
		///	<summary>
		/// Cleans up connection string passed to remove elements not supported for current connection type.
		/// </summary>
		/// <param name="connStr">Connection string to be cleaned up.</param>
		/// <param name="connectionType">Type of connection.</param>
		/// <returns>Filtered connection string</returns>
		/// <remarks>
		/// The method keeps only the elements recognized by connection components
		/// of the specified type and drops all other elements. For connection types
		/// without a list of recognized elements the string is returned unchanged.
		///	</remarks>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public static string FilterConnectionString(string connStr, ConnectionTypeEnum connectionType)
		{
			// Stays null for types without a list, and RemoveConnectionStringKeys then returns the
			// string unchanged.
			string[] hashingPoint = null;
			switch(connectionType)
			{
				case ConnectionTypeEnum.SqlServer:
					hashingPoint = C1SqlServerConnection.ConnectionStringKeywords;
					break;
				case ConnectionTypeEnum.Oracle:
					hashingPoint = C1OracleConnection.ConnectionStringKeywords;
					break;
				case ConnectionTypeEnum.MSOracle:
					hashingPoint = C1MSOracleConnection.connectionKeywords;
					break;
				default:
					break;
			}
			return RemoveConnectionStringKeys(connStr, hashingPoint, false);
		}
		/// <summary>
		/// Walks the string with a quote-aware state machine. With saveLeft false, it keeps only
		/// the key=value pairs whose key is listed in filterConnElemsPoint. Example: with list
		/// {"Data Source"}, "data source=X;User=Y;" becomes "Data Source=X;". Each kept key is
		/// rewritten in the list's spelling, and the original spacing around "=" is dropped. With
		/// saveLeft true, it outputs only the values of the listed keys, with no keys and no
		/// semicolons.
		/// </summary>
		internal static string RemoveConnectionStringKeys(string str, string[] filterConnElemsPoint, bool saveLeft)
		{
			if(filterConnElemsPoint == null)
				return str;
			StringBuilder sb = new StringBuilder(str.Length); // init to original string length
			// Semicolons and key starts inside single or double quotes are treated as value text.
			// A quote of the other kind inside an open quote does not toggle.
			bool inQuote = false;
			bool inDQuote = false;
			// True when the next non-blank character starts a key, which happens at the start of
			// the string and after each unquoted ';'.
			bool excNextIter = true;
			bool elemStated = false;
			for (int i=0;i<str.Length;i++)
			{
				char ch = str[i];
				// Quote characters fall through to the value-copy step below, so quotes in a kept
				// value are preserved.
				if (ch == '\'' && !inDQuote)
					inQuote = !inQuote;
				else if (ch == '"' && !inQuote)
					inDQuote = !inDQuote;
				else if (!inQuote && !inDQuote) 
				{
					if (ch == ';')
					{
						// A separator is written only after a kept pair. Dropped pairs leave no
						// empty ";" behind.
						if (elemStated && !saveLeft)
							sb.Append(ch);
						excNextIter = true;
						elemStated = false;
						continue;
					}
					else if (excNextIter && !char.IsWhiteSpace(ch)) 
					{
						excNextIter = false;
						elemStated = false;
						// Prefix match: a listed key also matches a longer key that starts with
						// it, but only when optional whitespace and then '=' follow. Example:
						// "Data" against "Data Source=" fails, because 'S' comes before '='.
						foreach(string filterConnElem in filterConnElemsPoint)
						{
							if(String.Compare(str, i, filterConnElem, 0, filterConnElem.Length, true, CultureInfo.InvariantCulture) == 0)
							{
								for(int j = i + filterConnElem.Length; j < str.Length; j++)
								{
									char ch1 = str[j];
									if(ch1 == '=')
									{
										elemStated = true;
										// Moves i onto '=' so value copying starts at the next
										// character. The '=' itself is not copied again.
										i = j;
										break;
									}
									else if(!char.IsWhiteSpace(ch1))
										break;
								}
								if(elemStated)
								{
									if(!saveLeft)	// save LHS
									{
										sb.Append(filterConnElem);
										sb.Append('=');
									}
									excNextIter = false;
									break;
								}
							}
						}
						// Skips the '=' character so it is not appended twice. An unlisted key
						// leaves elemStated false, and its whole value is dropped up to the next
						// unquoted ';'.
						if(elemStated) continue;
					}
				}
				// RHS analysis (streaming chars)
				if(elemStated)
					sb.Append(ch);
			}
			return sb.ToString();
		}
		#endregion

		#region Schema property
		/// <summary>
		/// Gets the schema to which the connection object belongs.
		/// </summary>
		/// <example>
		/// See the example of <see cref="C1.Data.SchemaObjects.Connection"/>.
		/// </example>
		[LocalizedDescription("Connection.Schema", "Gets the schema to which the connection object belongs.")]
		[BrowsableAttribute(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedCategory("Schema")]
		public Schema Schema 
		{
			get {return schema;}
		}
		#endregion
		
		#region Name property
		/// <summary>
		/// Gets or sets the name of the connection object.
		/// </summary>
		/// <example>
		/// See the example of <see cref="C1.Data.SchemaObjects.Connection"/>.
		/// </example>
		[LocalizedDescription("Connection.Name", "Gets or sets the name of the connection object.")]
		[LocalizedCategory("Data")]
		[BrowsableAttribute(false)]
		[XmlAttribute()]
		public string Name
		{
			get	{return name;}
			set 
			{
				// Set before notifying, so the schema manager sees the new name. Duplicate names
				// are not rejected here.
				name = value;
				SchemaManager.NotifyConnectionNameChangeComplete(this);
			}
		}
		#endregion

		#region CommandTimeout property
		/// <summary>
		/// Gets or sets the wait time before terminating an attempt to execute a command and generating an error.
		/// </summary>
		[LocalizedDescription("Connection.CommandTimeout", "Gets or sets the wait time before terminating an attempt to execute a command and generating an error.")]
		[LocalizedCategory("Data")]
		[XmlAttribute]
		[DefaultValue(30)]
		public int CommandTimeout
		{
			get { return commandTimeout; }
			set { commandTimeout = value; }
		}
		#endregion

		#region SqlInfo property
		/// <summary>
		/// Gets the SqlDialectInfo object containing information about SQL dialect supported by the connection.
		/// </summary>
		[LocalizedDescription("Connection.SqlInfo", "Gets the SqlDialectInfo object containing information about SQL dialect supported by the connection.")]
		[LocalizedCategory("Schema")]
		public SqlDialectInfo SqlInfo
		{
			get {return sqlInfo;}
			set
			{
				// Null is accepted. ConnectionString and deserialization later dereference SqlInfo
				// without a null check.
				sqlInfo = value;
				if (sqlInfo != null)
					sqlInfo.AfterDeserialize(this);
			}
		}
		#endregion
		
		#region DbConnection

		/// <summary>
		/// Gets .NET IDbConnection object representing open connection.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedCategory("Data")]
		[LocalizedDescription("Connection.DbConnection", "Gets .NET IDbConnection object representing open connection.")]
		[BrowsableAttribute(false)]
		public IDbConnection DbConnection
		{
			get
			{
				ThreadConnectionState ctx;
				lock(this)
					ctx = dbConnections[Thread.CurrentThread] as ThreadConnectionState;
				if(ctx == null) return null;
				return ctx.DbConnection; 
			}
			// Supplying an external connection creates the thread state if needed.
			// ThreadConnectionState then refuses it if it already opened its own connection.
			set 
			{
				ThreadConnectionState ctx;
				lock(this)
				{
					ctx = dbConnections[Thread.CurrentThread] as ThreadConnectionState;
					if(ctx == null)
					{
						ctx = new ThreadConnectionState(this);
						dbConnections.Add(Thread.CurrentThread,ctx);
					}
				}
				ctx.DbConnection = value; 
			}
		}
		#endregion

		#region DbTransaction
		/// <summary>
		/// Gets .NET IDbTransaction object representing current transaction.
		/// </summary>
		[LocalizedCategory("Data")]
		[LocalizedDescription("Connection.DbTransaction", "Gets .NET IDbTransaction object representing current transaction.]")]
		[BrowsableAttribute(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IDbTransaction DbTransaction
		{
			get 
			{
				ThreadConnectionState ctx;
				lock(this)
					ctx = dbConnections[Thread.CurrentThread] as ThreadConnectionState;
				if(ctx == null) return null;
				return ctx.DbTransaction; 
			}
			set 
			{
				ThreadConnectionState ctx;
				lock(this)
				{
					ctx = dbConnections[Thread.CurrentThread] as ThreadConnectionState;
					if(ctx == null)
					{
						ctx = new ThreadConnectionState(this);
						dbConnections.Add(Thread.CurrentThread,ctx);
					}
				}
				ctx.DbTransaction = value; 
			}
		}
		#endregion

		#region ConnectionString
		/// <summary>
		/// Information used to connect to a data source.
		/// </summary>
		/// <remarks>
		/// The property holds the string equivalent to appropriate <see cref="System.Data.OleDb.OleDbConnection.ConnectionString"/> of
		/// <see cref="System.Data.OleDb.OleDbConnection"/> class.
		/// </remarks>
		[LocalizedCategory("Data")]
		[BrowsableAttribute(false)]
		[LocalizedDescription("Connection.ConnectionString", "Information used to connect to a data source.")]
		public string ConnectionString
		{
			get {return connectionString;}
			set 
			{		
				connectionString = value;
				// Rebuilds dialect info from the new string only after schema attach or
				// deserialization, and only when the user has not edited SqlInfo. The IsChanged
				// flag is reset so the automatic result is not mistaken for a user edit.
				if (deserializing && !SqlInfo.IsChanged)
				{
					InitSqlInfo();
					SqlInfo.IsChanged = false;
				}				
				SchemaManager.NotifyDirty(schema);
			}
		}

        /// <summary>
        /// @Undocumented
        /// </summary>
		protected internal virtual string GetInitialOleDbConnectionString
		{
			get
			{
				return "";
			}
		}

		#endregion

        /// <summary>
        /// @Undocumented
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
		[BrowsableAttribute(false)]
		public virtual string NewSelectCommandName
		{
			get
			{
				return "selectCommand";
			}
		}
		
		#region HasOpenTransaction
        internal bool HasOpenTransaction
		{
			get
			{
				ThreadConnectionState ctx;
				lock(this)
					ctx = dbConnections[Thread.CurrentThread] as ThreadConnectionState;
                // Reflects only the calling thread. Transactions open on other threads are not
                // seen.
                return ctx != null && ctx.IsInTransaction;
			}
		}
		#endregion

        /// <summary>
        /// @Undocumented
        /// </summary>
		protected internal virtual bool SupportsTimeout
		{
			get
			{
				return true;
			}
		}

		#region Description
		/// <summary>
		/// Gets or sets a description for the connection.
		/// </summary>
		[LocalizedCategory("Misc")]
		[XmlAttribute]
		[DefaultValue("")]
		[LocalizedDescription("Connection.Description", "Gets or sets a description for the connection.")]
		public string Description
		{
			get	{return description;}
			set 
			{		
				description = value;
				SchemaManager.NotifyDirty(schema);
			}
		}
		#endregion

		#region ConnectionStringDesc property
		[BrowsableAttribute(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual string ConnectionStringDesc
		{
			get	{return ConnectionString;}
		}
		#endregion
    }
	#endregion
}
