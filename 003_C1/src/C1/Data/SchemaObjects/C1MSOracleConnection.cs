using System;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.ComponentModel;
using App.Data;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// Microsoft Oracle connection.
	/// </summary>
	public class C1MSOracleConnection : Connection
	{
		/// <summary>
		/// Maps Oracle type names whose spelling differs from the provider enum's member names onto
		/// those members. Names not listed here are passed to Enum.Parse unchanged. The lookup
		/// ignores case.
		/// </summary>
		private static string[,] _oraToNETTypesMap = 
			{ 		
				{"DATE", "DateTime"},
				{"FLOAT", "Double"},
				{"INTEGER", "Number"},
				{"INTERVAL DAY TO SECOND", "IntervalDayToSecond"},
				{"INTERVAL YEAR TO MONTH", "IntervalYearToMonth"},
				{"LONG", "LongVarChar"},
				{"LONG RAW", "LongRaw"},
				{"NVARCHAR2", "NVarChar"},
				{"REF CURSOR", "Cursor"},
				{"TIMESTAMP WITH LOCAL TIME ZONE", "TimestampLocal"},
				{"TIMESTAMP WITH TIME ZONE", "TimestampWithTz"},
				{"UNSIGEND INTEGER", "Number"}
			};
		internal static string[] connectionKeywords = {"Data Source", "Server", "Integrated Security", "Password", "Persist Security Info", "Unicode", 
							  "User ID", "Connection Lifetime", "Enlist", "Max Pool Size", "Min Pool Size" ,
							  "Pooling"};

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="schema">Schema the object belongs to.</param>
		public C1MSOracleConnection(Schema schema) : base (schema)
		{
			Init();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public C1MSOracleConnection()
		{
			Init();
		}

		/// <summary>
		/// Both constructors call this, so the Oracle SQL settings hold whichever constructor runs.
		/// The sequence name goes where the %AUTOINCREMENTSEQUENCENAME% token stands, and CURRVAL
		/// reads that sequence's current value in the session.
		/// </summary>
		private void Init()
		{
			SqlInfo.Syntax = SqlSyntaxEnum.Oracle;
			SqlInfo.NameQuote = SqlQuoteEnum.DoubleQuote;
			SqlInfo.IdentityColumnLastValueSelect = "SELECT %AUTOINCREMENTSEQUENCENAME%.CURRVAL FROM DUAL";
			SqlInfo.DefaultInInsertValues = true;
			SqlInfo.UnicodeSupported = false;
		}

		/// <summary>
		/// Loads System.Data.OracleClient by reflection on first use. m_connectionCtor is assigned
		/// only after every required type is found, so a failed load leaves it null and the next
		/// call tries again. The adapter and command types may stay null without an error.
		/// </summary>
		private void CheckLoad()
		{
			if (m_connectionCtor != null)
				return;
			
			// LoadWithPartialName returns null when the assembly cannot be found, and that case is
			// turned into a DbAccessException.
			Assembly asm = Assembly.LoadWithPartialName("System.Data.OracleClient");
			if (asm == null)
				throw new DbAccessException(DataObjectsResources.MsOracleProviderMissingMessage);

			m_connectionType = asm.GetType("System.Data.OracleClient.OracleConnection", false);
			Type parType = asm.GetType("System.Data.OracleClient.OracleParameter", false);
			m_nativeType = asm.GetType("System.Data.OracleClient.OracleType", false);
			m_dataAdapterType = asm.GetType("System.Data.OracleClient.OracleDataAdapter", false);
			m_commandType = asm.GetType("System.Data.OracleClient.OracleCommand", false);
			
			if (m_connectionType == null || parType == null || m_nativeType == null)
				throw new DbAccessException(DataObjectsResources.MsOracleProviderMissingMessage);

			m_connectionCtor = m_connectionType.GetConstructor(Type.EmptyTypes);
			m_paramCtor = parType.GetConstructor(Type.EmptyTypes);
			// The native type is set later through this reflected OracleType property of the
			// parameter class.
			m_nativeTypeProperty = parType.GetProperty("OracleType");
		}

		/// <summary>
		/// Get the type of the connection object.
		/// </summary>
		public override ConnectionTypeEnum ConnectionType
		{
			get { return ConnectionTypeEnum.MSOracle; }
		}

		/// <summary>
		/// OleDbConnection string for this connection type.
		/// </summary>
		protected internal override string GetInitialOleDbConnectionString
		{
			get { return CommonConst.strOracleProvider; }
		}

		/// <summary>
		/// Creates a new IDbConnection object.
		/// </summary>
		/// <returns>The new IDbConnection.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override IDbConnection CreateDBConnection()
		{
			CheckLoad();
			object o = m_connectionCtor.Invoke(null);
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
			object o = m_connectionCtor.Invoke(null);
			IDbConnection conn = o as IDbConnection; 
			if (conn == null)
				throw new InvalidCastException(DataObjectsResources.ConnectionCreateErrorMessage);
			return conn;
		}

		/// <summary>
		/// Gets the type name of this connection.
		/// </summary>
 		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string ConnectionTypeName
		{
			get { return DataObjectsResources.MsOracleProviderName; }
		}

		/// <summary>
		/// Gets the type of the data adapter component for this connection.
		/// </summary>
 		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Type DataAdapterType
		{
			get 
			{ 
				CheckLoad();
				return m_dataAdapterType; 
			}
		}

		/// <summary>
		/// Gets the type of the command component for this connection.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Type CommandCompType
		{
			get 
			{ 
				CheckLoad();
				return m_commandType; 
			}
		}
		
		/// <summary>
		/// Gets the type of this connection object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Type ConnectionCompType
		{
			get 
			{ 
				CheckLoad();
				return m_connectionType; 
			}
		}

		/// <summary>
		/// Gets the type of the native database enumeration for this connection.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Type NativeDBTypeEnum
		{
			get 
			{
				CheckLoad();
				return m_nativeType; 
			}
		}
	
		/// <summary>
		/// Sets the native type of the data parameter.
		/// </summary>
		/// <param name="param">Data parameter.</param>
		/// <param name="nativeDBType">Native database type.</param>
		/// <param name="type">Standard data type.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void SetNativeDBType(IDbDataParameter param, int nativeDBType, Type type)
		{
			CheckLoad();
			object dt = null;
			// A value that is not a member of the native enum falls back to the DbType derived
			// from the standard type. DbType.Object means there is no mapping, and the parameter's
			// DbType is left as it is.
			if (Enum.IsDefined(m_nativeType, nativeDBType))
				dt = Enum.ToObject(m_nativeType, nativeDBType);
			if (dt == null)
			{
				DbType dbType = FieldTypes.StdTypeToDBType(type);
				if (dbType != DbType.Object)
					param.DbType = dbType;
			}
			else
				m_nativeTypeProperty.SetValue(param, dt, null);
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
			// Starts from the raw name, so names missing from the map are parsed as they stand.
			// For example, "DATE" is parsed as "DateTime".
			string typeName = internalTypeName;
			int i;
			for(i = 0; i < _oraToNETTypesMap.GetLength(0); i++)
			{
				if (string.Compare(_oraToNETTypesMap[i,0], internalTypeName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				{
					typeName = _oraToNETTypesMap[i,1];
					break;
				}
			}
			
			// Any failure gives -1, whether the provider fails to load or the name is not a member
			// of the enum.
			try
			{
				CheckLoad();
				return (int)Enum.Parse(m_nativeType, typeName, true);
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
			return m_paramCtor.Invoke(null) as IDbDataParameter;  
		}
		#region SqlInfo, param names

		/// <summary>
		/// Left empty because the Oracle settings are already applied by Init in the constructors.
		/// </summary>
		protected override void InitSqlInfo() 
		{
		}

		/// <summary>
		/// Gets the name of a data parameter to use in SQL statement.
		/// </summary>
		/// <param name="paramNum">Zero-based number.</param>
		/// <param name="paramName">Raw name.</param>
		/// <returns>Parameter name.</returns>
		protected internal override string GetSqlParamName(int paramNum, string paramName)
		{
			// Oracle named-parameter syntax. For example, "CustomerID" becomes ":CustomerID".
			// paramNum is not used.
			return ":" + paramName;
		}
		#endregion

		#region Private members
		private ConstructorInfo		m_connectionCtor;
		private ConstructorInfo		m_paramCtor;
		private PropertyInfo		m_nativeTypeProperty;
		private Type				m_nativeType;
		private Type				m_dataAdapterType;
		private Type				m_commandType;
		private Type				m_connectionType;
		#endregion

		/// <summary>
		/// Gets the name of the SelectCommand for a new Adapter.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string NewSelectCommandName
		{
			get { return "oracleSelectCommand"; }
		}

		/// <summary>
		/// Gets ConnectionString visible only for Oracle.
		/// </summary>
		public override string ConnectionStringDesc
		{
			get 
			{ 
				// A temporary connection is built only so the provider parses the connection
				// string and exposes Database. The result reads "Oracle:" followed by that value.
				IDbConnection conn = CreateDBConnection();
				if (conn == null) 
					return this.ConnectionString;

				conn.ConnectionString = this.ConnectionString;
				string connStr = "Oracle:" + conn.Database;	
				conn.Dispose();
				return connStr;
			}
		}
	}
}
