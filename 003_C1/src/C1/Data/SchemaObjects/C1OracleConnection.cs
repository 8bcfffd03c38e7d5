using System;
using System.Data;
using System.Reflection;
using App.Data;

namespace C1.Data.SchemaObjects {
	/// <summary>
	/// Implements Connection interface for Oracle .NET provider.
	/// </summary>
	public class C1OracleConnection : Connection
	{

		internal static string[] ConnectionStringKeywords = { 
																 "Connection Lifetime"
																,"Connect Timeout"
																,"Connection Timeout"
																,"Data Source"
																,"Enlist"
																,"Max Pool Size"
																,"Min Pool Size"
																,"OS Authent"
																,"Password"
																,"Persist Security Info"
																,"Pooling"
																,"User ID"
															   };

		// native type mappings
		private static string[,] oracleNativeTypeMappings = 
			{ 
				 { "NUMBER", "Decimal" }
				,{ "FLOAT", "Double" }
				,{ "INTEGER", "Int64" }
				,{ "INTERVAL DAY TO SECOND", "IntervalDS" }
				,{ "INTERVAL YEAR TO MONTH", "IntervalYM" }
				,{ "LONG RAW", "LongRaw" }
				,{ "REF CURSOR", "RefCursor" }
				,{ "FLOAT", "Single" }
				,{ "TIMESTAMP WITH LOCAL TIME ZONE", "TimeStampLTZ" }
				,{ "TIMESTAMP WITH TIME ZONE", "TimeStampTZ" }
			};

		private ConstructorInfo		connectionConstructor;
		private ConstructorInfo		parameterConstructor;

		private PropertyInfo		parameterDbTypeProp;

		private Type				oracleNativeTypeEnum;
		private Type				oracleDataAdapterType;
		private Type				oracleCommandType;
		private Type				oracleConnectionType;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="schema">Schema which will keep think object.</param>
		public C1OracleConnection(Schema schema) : base(schema)
		{
			Init();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public C1OracleConnection() : base()
		{
			Init();
		}

		#region Connection Interface

		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Create new DB Connection.
		/// Override this method in case of new DB Technology is introduced.
		/// </summary>
		/// <returns></returns>
		protected internal override IDbConnection InternalOpen()
		{
			LoadTypes();
			// Invoke(null) calls the parameterless constructor. Its result is only an object, so
			// it is checked before it is returned as IDbConnection.
			object newConnection = connectionConstructor.Invoke(null);
			IDbConnection connection = newConnection as IDbConnection;
			if (connection == null)
			{
				throw new InvalidCastException(DataObjectsResources.ConnectionCreateErrorMessage);
			}
			return connection;
		}

		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Create new DB Connection.
		/// This method in contray to InternalOpen opens new connection
		/// at every call
		/// </summary>
		/// <returns></returns>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public override IDbConnection CreateDBConnection()
		{
			LoadTypes();
			object newConnection = connectionConstructor.Invoke(null);
			IDbConnection connection = newConnection as IDbConnection;
			if (connection == null)
			{
				throw new InvalidCastException(DataObjectsResources.ConnectionCreateErrorMessage);
			}
			return connection;
		}

		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Create parameter.
		/// </summary>
		/// <returns></returns>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public override IDbDataParameter CreateParameter()
		{
			LoadTypes();
			// Returns null rather than throwing if the created object is not an IDbDataParameter.
			return parameterConstructor.Invoke(null) as IDbDataParameter;
		}

		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Access to Provider-Specific Data Types.
		/// </summary>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public override Type NativeDBTypeEnum
		{
			get
			{
				LoadTypes();
				return oracleNativeTypeEnum;
			}
		}

		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Sets the DB native type of db parameter.
		/// </summary>
		/// <param name="param">db parameter.</param>
		/// <param name="nativeDBType">native type.</param>
		/// <param name="type">system type.</param>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public override void SetNativeDBType(IDbDataParameter param, int nativeDBType, Type type)
		{
			LoadTypes();
			object newEnumValue = null;
			// Values not defined in OracleDbType fall back to a DbType from the system type, and
			// DbType.Object leaves the parameter untouched.
			if (Enum.IsDefined(oracleNativeTypeEnum, nativeDBType))
			{
				newEnumValue = Enum.ToObject(oracleNativeTypeEnum, nativeDBType);
			}
			if (newEnumValue == null)
			{
				DbType defaultType = FieldTypes.StdTypeToDBType(type);
				if (defaultType != DbType.Object)
				{
					param.DbType = defaultType;
				}
			}
			else
			{
				// OracleDbType is set through reflection because the provider's types are not
				// referenced at compile time.
				parameterDbTypeProp.SetValue(param, newEnumValue, null);
			}
		}
		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Gets the DB Native type for given internal type name.
		/// Internal type name can be any string that identify the DB Native type
		/// specific to implemented DB manager. For example attribute Internal_TypeName
		/// for each column in Schema XML.
		/// </summary>
		/// <param name="internalTypeName">internal type name.</param>
		/// <returns>Parameterize native type, or -1.</returns>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public override int GetNativeDBTypeFromInternalType(string internalTypeName)
		{
			string typeName = internalTypeName;
			// The table is checked first, ignoring case, and the first match wins. "float" becomes
			// "Double", so the later FLOAT-to-Single row is never reached. Names not in the table,
			// such as "Varchar2", go to Enum.Parse unchanged.
			for (int i=0;i<oracleNativeTypeMappings.GetLength(0);i++)
			{
				if (string.Compare(oracleNativeTypeMappings[i,0],internalTypeName,true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				{
					typeName = oracleNativeTypeMappings[i,1];
					break;
				}
			}
			try
			{
				// The match ignores case, and names that OracleDbType lacks give -1.
				LoadTypes();
				return (int)Enum.Parse(oracleNativeTypeEnum, typeName, true);
			}
			catch
			{
				return -1;
			}
		}
		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Init sql info.
		/// </summary>
		protected override void InitSqlInfo()
		{
		}
		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Returns name of sql parameter 
		///	Override this method if this provider implements it in a different
		///	way
		/// </summary>
		/// <param name="paramNum">parameter position.</param>
		/// <param name="paramName">parameter name.</param>
		/// <returns>sql parameter name.</returns>
		protected internal override string GetSqlParamName(int paramNum, string paramName)
		{
			// Parameters are positional, so paramName is ignored; paramNum 2 gives ":2".
			return ":" + paramNum.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
		/*--------------------------------------------------------------------------*/
		#endregion

		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Single instance initialization.
		/// </summary>
		private void Init()
		{
			SqlInfo.Syntax = SqlSyntaxEnum.Oracle;
			SqlInfo.NameQuote = SqlQuoteEnum.DoubleQuote;
			// The sequence-name token stays in the text as is. CURRVAL returns the current
			// session's sequence value, so it must follow the insert that advanced the sequence.
			SqlInfo.IdentityColumnLastValueSelect = "SELECT %AUTOINCREMENTSEQUENCENAME%.CURRVAL FROM DUAL";
			SqlInfo.DefaultInInsertValues = true;
			SqlInfo.IsLimitTopSupported = false;
		}

		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Single instance initialization.
		/// </summary>
		private void LoadTypes()
		{
			// connectionConstructor also serves as the loaded flag. It is assigned only after the
			// required types were found, so a failed load throws again on the next call rather
			// than counting as loaded.
			if (connectionConstructor != null)
			{
				return;
			}
			// The provider is loaded at runtime by partial name, so nothing Oracle-specific is
			// needed until one of these members is used.
			Assembly oracleProvider = Assembly.LoadWithPartialName("Oracle.DataAccess");

			if (oracleProvider == null)
			{
				throw new DbAccessException(DataObjectsResources.OracleProviderMissingMessage);
			}
			oracleConnectionType	= oracleProvider.GetType("Oracle.DataAccess.Client.OracleConnection", false);
			Type oracleParameterType		= oracleProvider.GetType("Oracle.DataAccess.Client.OracleParameter", false);
			oracleNativeTypeEnum			= oracleProvider.GetType("Oracle.DataAccess.Client.OracleDbType", false);
			oracleDataAdapterType			= oracleProvider.GetType("Oracle.DataAccess.Client.OracleDataAdapter", false);
			oracleCommandType				= oracleProvider.GetType("Oracle.DataAccess.Client.OracleCommand", false);
			
			// Only the connection, parameter and OracleDbType types are required. The adapter and
			// command types may stay null, and DataAdapterType and CommandCompType then return
			// null.
			if (oracleConnectionType==null || oracleParameterType == null || oracleNativeTypeEnum == null)
			{
				throw new DbAccessException(DataObjectsResources.OracleProviderMissingMessage);
			}

			connectionConstructor		= oracleConnectionType.GetConstructor(System.Type.EmptyTypes);
			parameterConstructor		= oracleParameterType.GetConstructor(System.Type.EmptyTypes);
			parameterDbTypeProp			= oracleParameterType.GetProperty("OracleDbType");
		}

		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Type of ADO.NET provider.
		/// </summary>
		public override ConnectionTypeEnum ConnectionType
		{
			get
			{
				return ConnectionTypeEnum.Oracle;
			}
		}

		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Get initial OleDb ConnectionString.
		/// </summary>
		protected internal override string GetInitialOleDbConnectionString
		{
			get
			{
				return CommonConst.strOracleProvider;
			}
		}

		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Connection type name ("OleDbConnection", "SqlConnection" ...)
		/// </summary>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public override string ConnectionTypeName
		{
			get
			{
				return DataObjectsResources.OracleProviderName;
			}
		}

		/*--------------------------------------------------------------------------*/
		/// <summary> 
		/// Returns type of DataAdapter, for current .NET Provider.
		/// </summary>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public override Type DataAdapterType
		{
			get
			{
				LoadTypes();
				return oracleDataAdapterType;
			}
		}

		/*--------------------------------------------------------------------------*/
		/// <summary> 
		/// Returns type of Command, for current .NET Provider.
		/// </summary>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public override Type CommandCompType
		{
			get
			{
				LoadTypes();
				return oracleCommandType;
			}
		}
	
		/*--------------------------------------------------------------------------*/

		/// <summary> 
		/// Returns type of Connection, for current .NET Provider.
		/// </summary>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public override Type ConnectionCompType
		{
			get
			{
				LoadTypes();
				return oracleConnectionType;
			}
		}

		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// request name of SelectCommand property
		/// </summary>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public override string NewSelectCommandName
		{
			get
			{
				return "oracleSelectCommand";
			}
		}

		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Returns connection string suitable for displaying.
		/// </summary>
		public override string ConnectionStringDesc
		{
			get
			{
				// Throws DbAccessException through LoadTypes when the Oracle client is missing.
				// Otherwise the text is "Oracle:" plus conn.Database, and the connection is never
				// opened.
				IDbConnection conn = CreateDBConnection();
				if (conn == null)
				{
					return ConnectionString;
				}
				conn.ConnectionString = ConnectionString;
				string connInfo = "Oracle:" + conn.Database;
				conn.Dispose();
				return connInfo;
			}
		}
		/*--------------------------------------------------------------------------*/
	}
}
