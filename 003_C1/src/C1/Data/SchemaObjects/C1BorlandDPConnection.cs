using System;
using System.ComponentModel;
using System.Data;
using App.Data;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// Borland Data Provider connection.
	/// </summary>
	public class C1BorlandDPConnection : Connection
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="schema">Schema the object belongs to.</param>
		public C1BorlandDPConnection(Schema schema) : base (schema) 
		{	
			Init();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public C1BorlandDPConnection() 
		{	
			Init();
		}

		/// <summary>
		/// Sets only what is common to every BDP back end. The back-end-specific settings depend on
		/// the connection string and are applied in InitSqlInfo.
		/// </summary>
		private void Init() 
		{
			SqlInfo.NameQuote =  SqlQuoteEnum.DoubleQuote;
			SqlInfo.UnicodeSupported = false;
		}

		/// <summary>
		/// Every member that uses BdpServices calls this first.
		/// </summary>
		private void CheckLoad()
		{
			BdpServices.Init();
		}

		/// <summary>
		/// Gets the connection object type.
		/// </summary>
		public override ConnectionTypeEnum ConnectionType
		{
			get { return ConnectionTypeEnum.BorlandDataProvider; }
		}

		/// <summary>
		/// OleDbConnection string for this connection type.
		/// </summary>
		protected internal override string GetInitialOleDbConnectionString
		{
			get { return ""; }
		}

		/// <summary>
		/// Creates a new IDbConnection object.
		/// </summary>
		/// <returns>The new IDbConnection.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override IDbConnection CreateDBConnection()
		{
			CheckLoad();
			object o = BdpServices.ConnectionConstructor.Invoke(null);
			IDbConnection conn = o as IDbConnection; 
			if (conn == null)
				throw new InvalidCastException(DataObjectsResources.ConnectionCreateErrorMessage);
			return conn;
		}

		/// <summary>
		/// Gets the internal new connection object opened.
		/// Used only at schema loading - to get the data source description.
		/// </summary>
		/// <returns>The new opened connection object.</returns>
		protected internal override IDbConnection InternalOpen()
		{
			CheckLoad();
			object o = BdpServices.ConnectionConstructor.Invoke(null);
			IDbConnection conn = o as IDbConnection; 
			if (conn == null)
				throw new InvalidCastException(DataObjectsResources.ConnectionCreateErrorMessage);
			return conn;
		}

		/// <summary>
		/// Gets the description of this connection type (e.g. for ADO.NET - "Microsoft ADO.NET").
		/// </summary>
 		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string ConnectionTypeName
		{
			get { return DataObjectsResources.BorlandProviderName; }
		}

		/// <summary>
		/// Gets the type of the IDBDataAdapter implementing class.
		/// </summary>
 		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Type DataAdapterType
		{
			get
			{ 
				CheckLoad();
				return BdpServices.BdpDataAdapterType; 
			}
		}

		/// <summary>
		/// Gets the type of the IDbCommand implementing class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Type CommandCompType
		{
			get
			{ 
				CheckLoad();
				return BdpServices.BdpCommandType; 
			}
		}
		
		/// <summary>
		/// Gets the type of the IDbConnection implementing class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Type ConnectionCompType
		{
			get
			{ 
				CheckLoad();
				return BdpServices.BdpConnectionType; 
			}
		}

		/// <summary>
		/// Gets the enumeration type declaring native database data type.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Type NativeDBTypeEnum
		{
			get 
			{ 
				CheckLoad();
				return BdpServices.BdpTypeType; 
			}
		}
	
		/// <summary>
		/// Sets the native database type for the IDbDataParameter.
		/// </summary>
		/// <param name="param">Data parameter.</param>
		/// <param name="nativeDBType">Native database type.</param>
		/// <param name="type">Standard data type for the parameter to use if native type value is undefined.</param>
  		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void SetNativeDBType(IDbDataParameter param, int nativeDBType, Type type)
		{
			CheckLoad();
			object dt = null;
			// Same fallback as the Oracle connection. An undefined native value uses the DbType of
			// the standard type, and DbType.Object leaves the parameter untouched.
			if (Enum.IsDefined(BdpServices.BdpTypeType, nativeDBType))
				dt = Enum.ToObject(BdpServices.BdpTypeType, nativeDBType);
			if (dt == null)
			{
				DbType dbType = FieldTypes.StdTypeToDBType(type);
				if (dbType != DbType.Object)
					param.DbType = dbType;
			}
			else
				BdpServices.Param_BdpType.SetValue(param, dt, null);
		}

		/// <summary>
		/// Gets the integer value of native database type specified by its internal type name.
		/// </summary>
		/// <param name="internalTypeName">Internal name of the native database type.</param>
		/// <returns>Integer value of native database type.</returns>
		/// <remarks>Returns -1 if type is unknown.</remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override int GetNativeDBTypeFromInternalType(string internalTypeName)
		{
			// There is no name map here, so the name must match a member of the BDP type enum,
			// ignoring case. Any failure gives -1.
			try
			{
				CheckLoad();
				return (int)Enum.Parse(BdpServices.BdpTypeType, internalTypeName, true);
			}
			catch
			{
				return -1;
			}
		}

		/// <summary>
		/// Creates a new IDbDataParameter object.
		/// </summary>
		/// <returns>The new IDbDataParameter.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override IDbDataParameter CreateParameter()
		{
			CheckLoad();
			object o = BdpServices.DataParameterConstructor.Invoke(null);
			IDbDataParameter param = o as IDbDataParameter;
			if (param == null)
				throw new InvalidCastException(DataObjectsResources.ConnectionCreateErrorMessage);
			return param;
		}
		#region SqlInfo, param names

		/// <summary>
		/// The back end is detected from substrings of the upper-cased connection string, tested in
		/// the order INTERBASE, MSSQL, ORACLE. The first match wins. When nothing matches, only the
		/// double-quote naming set above applies.
		/// </summary>
		protected override void InitSqlInfo() 
		{
			SqlInfo.ResetDefaults();
			SqlInfo.NameQuote = SqlQuoteEnum.DoubleQuote;
			string connStr = ConnectionString.ToUpper();
			if (connStr.IndexOf("INTERBASE") != -1)
			{
				SqlInfo.NameQuote = SqlQuoteEnum.DoubleQuote;
				// GEN_ID with an increment of 0 reads the generator's current value without
				// advancing it.
				SqlInfo.IdentityColumnLastValueSelect = "SELECT GEN_ID(%AUTOINCREMENTSEQUENCENAME%, 0) FROM RDB$DATABASE";
			}
			else if (connStr.IndexOf("MSSQL") != -1)
			{
				SqlInfo.NameQuote = SqlQuoteEnum.Brackets;
				// SCOPE_IDENTITY gives the last identity value in the same scope, so it is read
				// within the insert command itself.
				SqlInfo.IdentityColumnLastValueSelect = "SELECT SCOPE_IDENTITY()";
				SqlInfo.IdentityColumnRetrieveMode = IdentityColumnRetrieveModeEnum.InInsertCommand;
			}
			else if (connStr.IndexOf("ORACLE") != -1)
			{
				SqlInfo.Syntax = SqlSyntaxEnum.Oracle;
				SqlInfo.NameQuote = SqlQuoteEnum.DoubleQuote;
				SqlInfo.IdentityColumnLastValueSelect = "SELECT %AUTOINCREMENTSEQUENCENAME%.CURRVAL FROM DUAL";
				SqlInfo.DefaultInInsertValues = true;
			}
		}

		/// <summary>
		/// Gets the name of a data parameter.
		/// </summary>
		/// <param name="paramNum">Zero-based number.</param>
		/// <param name="paramName">Raw name.</param>
		/// <returns>Parameter name.</returns>
		protected internal override string GetSqlParamName(int paramNum, string paramName)
		{
			// no named parameters in ODBC/BDP
			return "?";  
		}
		#endregion

		/// <summary>
		/// Gets whether command timeout is supported by this connection.
		/// </summary>
		protected internal override bool SupportsTimeout
		{
			get { return false; }
		}

		#region Private members

		/// <summary>
		/// Gets the name of the SelectCommand for a new Adapter.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string NewSelectCommandName
		{
			get { return "selectCommand"; }
		}

		/// <summary>
		/// Gets ConnectionString visible only for Borland.
		/// </summary>
		public override string ConnectionStringDesc
		{
			get 
			{ 
				CheckLoad();
				// Builds "Provider:Database" from the parsed connection string. When parsing
				// yields null, the raw connection string is shown instead.
				object o = BdpServices.CreateConnectionString(this.ConnectionString);
				if (o == null)
					return this.ConnectionString;
				else
				{
					string str;
					str = BdpServices.GetConnStrProperty(o, "Provider");
					str += ":";
					str += BdpServices.GetConnStrProperty(o, "Database");
					return str;
				}
			}
		}
		#endregion
	}
}
