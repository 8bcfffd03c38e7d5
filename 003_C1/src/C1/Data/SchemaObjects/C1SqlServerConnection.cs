using System;
using System.Data;
using System.Data.SqlClient;
using App.Data;

namespace C1.Data.SchemaObjects {

	/// <summary>
	/// Implements Connection interface for SqlServer .NET provider.
	/// </summary>
	public class C1SqlServerConnection : Connection
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="schema">Schema which will keep think object.</param>
		public C1SqlServerConnection(Schema schema) : base(schema)
		{
			// Both constructors call Init, so the SQL Server dialect is set whichever constructor
			// is used. It does not depend on the connection string.
			Init();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public C1SqlServerConnection() : base()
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
			return new SqlConnection();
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
			return new SqlConnection();
		}

		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Create parameter.
		/// </summary>
		/// <returns></returns>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public override IDbDataParameter CreateParameter()
		{
			return new SqlParameter();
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
				return typeof(SqlDbType);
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
			SqlParameter realParam = (SqlParameter)param;
			bool nativeTypeDefined = false;
			SqlDbType newType = SqlDbType.Variant;
			// Defined SqlDbType values, 0 (BigInt) included, are set directly. Anything else, such
			// as -1, falls back to a DbType derived from the system type.
			if (Enum.IsDefined(typeof(SqlDbType), nativeDBType))
			{
				newType = (SqlDbType)Enum.ToObject(typeof(SqlDbType), nativeDBType);
				nativeTypeDefined = true;
			}

			if (! nativeTypeDefined)
			{
				// No native DB tye defined, using system
				DbType newDBType = FieldTypes.StdTypeToDBType(type);
				// DbType.Object means no mapping was found. The parameter then keeps the type that
				// SqlParameter infers from its value.
				if (newDBType != DbType.Object)
				{
					realParam.DbType = newDBType;
				}
			}
			else
			{
				realParam.SqlDbType = newType;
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
			try
			{
				// The match ignores case, so "nvarchar" gives SqlDbType.NVarChar, and a numeric
				// string also parses as an enum value. Unknown names and null make Parse throw,
				// and -1 is returned.
				return (int)Enum.Parse(typeof(SqlDbType), internalTypeName, true);
			}
			catch
			{
				return -1;
			}
		}

		/*--------------------------------------------------------------------------*/
		/// <summary>Returns name of sql parameter 
		///	Override this method if this provider implements it in a different
		///	way
		/// </summary>
		/// <param name="paramNum">parameter position.</param>
		/// <param name="paramName">parameter name.</param>
		/// <returns>sql parameter name.</returns>
		protected internal override string GetSqlParamName(int paramNum, string paramName)
		{
			// Parameters are named, so paramNum is ignored; "CustomerID" becomes "@CustomerID".
			return "@" + paramName;
		}

		/*--------------------------------------------------------------------------*/
		/// <summary>

		///	Returns name of sql full parameter
		///	Override this method if this provider implements it in a different
		///	way
		/// </summary>
		/// <param name="paramNum">parameter position.</param>
		/// <param name="paramName">parameter name.</param>
		/// <returns>sql full parameter name.</returns>
		protected internal override string GetFullParamName(int paramNum, string paramName)
		{
			return "@" + paramName;
		}
		/*--------------------------------------------------------------------------*/
		#endregion

		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Single instance initialization.
		/// </summary>
		private void Init()
		{
			// The identity is read inside the insert command. SCOPE_IDENTITY only sees identities
			// made in the same scope, so inserts done by triggers into other tables do not affect
			// the value. TOP limiting is switched off for this provider.
			SqlInfo.IdentityColumnLastValueSelect = "SELECT SCOPE_IDENTITY()";
			SqlInfo.IdentityColumnRetrieveMode = IdentityColumnRetrieveModeEnum.InInsertCommand;
			SqlInfo.DefaultInInsertValues = true;
			SqlInfo.IsLimitTopSupported = false;
		}

		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Type of ADO.NET provider.
		/// </summary>
		public override ConnectionTypeEnum ConnectionType
		{
			get
			{
				return ConnectionTypeEnum.SqlServer;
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
				return CommonConst.strSqlServerProvider;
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
				return DataObjectsResources.SqlServerProviderName;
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
				return typeof(SqlDataAdapter);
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
				return typeof(SqlCommand);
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
				return typeof(SqlConnection);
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
				return "sqlSelectCommand";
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
				IDbConnection conn = CreateDBConnection();
				if (conn == null)
				{
					return ConnectionString;
				}
				// Assigning the string only parses it, and the connection is never opened.
				conn.ConnectionString = ConnectionString;
				SqlConnection sqlConn = conn as SqlConnection;
				if (sqlConn == null)
				{
					return ConnectionString;
				}
				// WorkstationId falls back to the local machine name when the string has none, so
				// the text reads like "SQL Server:WS1.Sales".
				string connInfo = "SQL Server:" + sqlConn.WorkstationId + "." + sqlConn.Database;
				conn.Dispose();
				return connInfo;
			}
		}
		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Connection string keywords of the SqlServer provider.
		/// </summary>
		internal static string[] ConnectionStringKeywords = { 
																 "Application Name"
																,"AttachDBFilename"
																,"Extended Properties"
																,"Initial File Name"
																,"Connect Timeout"
																,"Connection Timeout"
																,"Connection Lifetime"
																,"Connection Reset"
																,"Current Language"
																,"Data Source"
																,"Server"
																,"Address"
																,"Addr"
																,"Network Address"
																,"Enlist"
																,"Initial Catalog"
																,"Database"
																,"Integrated Security"
																,"Trusted_Connection"
																,"Max Pool Size"
																,"Min Pool Size"
																,"Network Library"
																,"Net"
																,"Packet Size"
																,"Password"
																,"Pwd"
																,"Persist Security Info"
																,"Pooling"
																,"User ID"
																,"Workstation ID"
															   };
	}
}
