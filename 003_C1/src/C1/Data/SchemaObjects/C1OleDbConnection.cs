/*
 * Adapts the Connection base to the OleDb provider. It hands out OleDbConnection and
 * OleDbParameter objects and the OleDb adapter, command and type-enum types. InitSqlInfo and
 * ConnectionStringDesc both uppercase the connection string and look for provider markers
 * (SQLOLEDB, MICROSOFT.JET.OLEDB, MSDASQL, MSDAORA or ORAOLEDB, MYSQLPROV); the first one found
 * picks the SQL dialect settings or the display label. SetNativeDBType prefers a caller-supplied
 * OleDbType value and otherwise maps from the .NET type. A process-wide table, built on first use,
 * stores a column count for each listed OleDbSchemaGuid.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using App.Data;

namespace C1.Data.SchemaObjects {

	/// <summary>
	/// Implements Connection interface for OleDb provider.
	/// </summary>
	public class C1OleDbConnection : Connection
	{
		/// <summary>
		/// Backing store for oleDbSchemaTableColumnCount. It stays null until that property is
		/// first read, then holds one entry per listed OleDbSchemaGuid and is shared by all
		/// instances.
		/// </summary>
		static Hashtable oleDbSchemaTableColumnCountTable = null;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="schema">Schema which will keep think object.</param>
		public C1OleDbConnection(Schema schema) : base(schema)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public C1OleDbConnection() 
		{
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
			// Only constructs the OleDbConnection; this method sets no connection string and does
			// not open it.
			return new OleDbConnection();
		}

		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Create new DB Connection.
		/// This method in contray to InternalOpen opens new connection
		/// at every call
		/// </summary>
		/// <returns></returns>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override IDbConnection CreateDBConnection()
		{
			// Creates a fresh, unconfigured OleDbConnection on each call; ConnectionStringDesc
			// uses one as a throwaway parser for the connection string.
			return new OleDbConnection();
		}

		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Create parameter.
		/// </summary>
		/// <returns></returns>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public override IDbDataParameter CreateParameter()
		{
			// The parameter comes back with default OleDb settings; SetNativeDBType and
			// TrimParameterSize adjust it afterwards.
			return new OleDbParameter();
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
				// Callers use this enum type to interpret the integer they pass as nativeDBType to
				// SetNativeDBType.
				return typeof(OleDbType);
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
			// Variant is only a placeholder, because one of the two branches below always replaces
			// it before it is assigned.
			OleDbType newType = OleDbType.Variant;
			bool nativeTypeDefined = false;
			// Accepts the integer only if it equals a declared OleDbType member; a value such as
			// -1, which no member uses, goes to the fallback mapping.
			if (Enum.IsDefined(typeof(OleDbType), nativeDBType))
			{
				newType = (OleDbType)Enum.ToObject(typeof(OleDbType), nativeDBType);
				nativeTypeDefined = true;
			}

			// param must really be an OleDbParameter, as CreateParameter returns, or the final
			// cast throws InvalidCastException.
			if (! nativeTypeDefined)
			{
				// Falls back to the mapping from the .NET type when the integer did not name an
				// OleDbType.
				newType = FieldTypes.StdTypeToOleDBType(type);
			}

			((OleDbParameter)param).OleDbType = newType;
		}
			/*--------------------------------------------------------------------------*/
		/// <summary>
		/// Trim parameter size.
		/// </summary>
		/// <param name="param">parameter.</param>
		/// <param name="size">new size.</param>
		protected internal override void TrimParameterSize(IDbDataParameter param, int size)
		{
			// The size is assigned exactly as given, with no clamping or comparison against the
			// current value.
			param.Size = size;
		}

		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Init sql info.
		/// </summary>
		protected override void InitSqlInfo()
		{
			// Resetting first keeps settings from an earlier connection string from carrying over;
			// a string with no recognised marker keeps these defaults.
			SqlInfo.ResetDefaults();

			// At most one flag ends up true, because the marker tests below form an else-if chain
			// checked in order.
			bool isSQLServer = false;
			bool isJetEngine = false;
			bool isODBCProvider = false;
			bool isOracleProvider = false;
			bool isMySQL = false;
			// Invariant culture keeps the uppercase marker matching independent of the current
			// locale.
			string connectionStringForUpperCase = ConnectionString.ToUpper(CultureInfo.InvariantCulture);
			// Without the word PROVIDER anywhere in the string, the method returns and leaves the
			// reset defaults in place.
			int pos = connectionStringForUpperCase.IndexOf("PROVIDER");
			if (pos == -1)
			{
				return ;
			}
			connectionStringForUpperCase = connectionStringForUpperCase.Trim();
			// Positions are only tested against -1, and the marker checks below scan the whole
			// uppercased string. For example, "PROVIDER=MSDASQL;DSN=X" sets the ODBC flag.
			pos = connectionStringForUpperCase.IndexOf("=");
			if (pos == -1)
			{
				return;
			}
			connectionStringForUpperCase = connectionStringForUpperCase.Trim();

			// SQLOLEDB is tested first, so a string that contains it together with another marker
			// is treated as SQL Server.
			if (connectionStringForUpperCase.IndexOf("SQLOLEDB") != -1)
			{
				isSQLServer = true;
			}
			else if (connectionStringForUpperCase.IndexOf("MICROSOFT.JET.OLEDB") != -1)
			{
				isJetEngine = true;
			}
			else if (connectionStringForUpperCase.IndexOf("MSDASQL") != -1)
			{
				// ODBC is recognised, but its branch below changes nothing, so it keeps the reset
				// defaults.
				isODBCProvider = true;
			}
			else if (connectionStringForUpperCase.IndexOf("MSDAORA") != -1 || connectionStringForUpperCase.IndexOf("ORAOLEDB") != -1)
			{
				isOracleProvider = true;
			}
			else if (connectionStringForUpperCase.IndexOf("MYSQLPROV") != -1)
			{
				isMySQL = true;
			}


			// Each branch overrides only the SqlInfo fields it names; every other field keeps its
			// reset default.
			if (isSQLServer)
			{
				// SCOPE_IDENTITY() returns the last identity value inserted in the current scope.
				SqlInfo.IdentityColumnLastValueSelect = "SELECT SCOPE_IDENTITY()";
				SqlInfo.IdentityColumnRetrieveMode = IdentityColumnRetrieveModeEnum.InInsertCommand;
				SqlInfo.DefaultInInsertValues = true;
			}
			else if (isJetEngine)
			{
				// Jet reads the last autonumber through @@IDENTITY and keeps the default retrieve
				// mode.
				SqlInfo.IdentityColumnLastValueSelect = "SELECT @@IDENTITY";
			}
			else if (isODBCProvider)
			{
			}
			else if (isOracleProvider)
			{
				// These four settings match those C1OracleConnection.Init applies, except that
				// IsLimitTopSupported is not changed here.
				SqlInfo.Syntax = SqlSyntaxEnum.Oracle;
				SqlInfo.NameQuote = SqlQuoteEnum.DoubleQuote;
				// The %AUTOINCREMENTSEQUENCENAME% token stays in the text as is; this method does
				// not substitute it.
				SqlInfo.IdentityColumnLastValueSelect = "SELECT %AUTOINCREMENTSEQUENCENAME%.CURRVAL FROM DUAL";
				SqlInfo.DefaultInInsertValues = true;
			}
			else if (isMySQL)
			{
				// MySQL names use the single-quote setting, and LAST_INSERT_ID() returns the last
				// auto-increment value for the session.
				SqlInfo.NameQuote = SqlQuoteEnum.SingleQuote;
				SqlInfo.IdentityColumnLastValueSelect = "SELECT LAST_INSERT_ID()";
			};
		}

		/*--------------------------------------------------------------------------*/
		/// <summary>
		/// OleDb schema table columns
		/// </summary>
		static private Hashtable oleDbSchemaTableColumnCount
		{
			get
			{
				// Every read takes the type-level lock, so no caller can obtain the table while it
				// is still being filled after the assignment below.
				lock (typeof(C1OleDbConnection))
				{
					if (oleDbSchemaTableColumnCountTable == null)
					{
						// The table is built once per process, and its entries are never changed
						// afterwards.
						oleDbSchemaTableColumnCountTable              			= new Hashtable();
						// Each key is an OleDbSchemaGuid and each value is the count that
						// GetOleDbSchemaTableColumnCount returns. Add throws on a duplicate key,
						// so each GUID may appear only once.
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Assertions							, 3);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Catalogs							, 1);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Character_Sets						, 3);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Check_Constraints					, 3);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Check_Constraints_By_Table			, 6);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Collations							, 3);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Column_Domain_Usage				, 4);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Column_Privileges					, 6);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Columns							, 4);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Constraint_Column_Usage			, 4);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Constraint_Table_Usage				, 3);
						// DbInfoLiterals and Sql_Languages store 0, which callers cannot tell
						// apart from an unlisted GUID.
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.DbInfoLiterals						, 0);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Foreign_Keys						, 6);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Indexes							, 5);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Key_Column_Usage					, 7);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Primary_Keys						, 3);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Procedure_Columns					, 4);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Procedure_Parameters				, 4);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Procedures							, 4);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Provider_Types						, 2);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Referential_Constraints			, 3);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Schemata							, 3);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Sql_Languages						, 0);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Statistics							, 3);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Table_Constraints					, 7);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Table_Privileges					, 5);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Table_Statistics					, 7);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Tables								, 4);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Tables_Info						, 4);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Translations						, 3);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Trustee							, 4);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Usage_Privileges					, 6);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.View_Column_Usage					, 3);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.View_Table_Usage					, 3);
						oleDbSchemaTableColumnCountTable.Add(OleDbSchemaGuid.Views								, 3);
					}
				}
				return oleDbSchemaTableColumnCountTable;
			}
		}

		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Method returns oledb schema columns count
		///	schemaTableGiud is an OleDb GUID
		/// returns column count
		/// </summary>
		/// <param name="schemaTableGuid">schemaTableGuid is an OleDb GUID</param>
		/// <returns>column count.</returns>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		static public int GetOleDbSchemaTableColumnCount(Guid schemaTableGuid)
		{
			// The Hashtable indexer returns null for a missing key instead of throwing. For
			// example, Tables yields 4, while a GUID not in the table yields 0.
			object c = oleDbSchemaTableColumnCount[schemaTableGuid];
			if  (c == null)
			{
				return 0;
			}
			// Unboxes the stored int.
			return (int)c;
		}

		/*--------------------------------------------------------------------------*/

		/// <summary>
		/// Type of ADO.NET provider.
		/// </summary>
		public override ConnectionTypeEnum ConnectionType
		{
			get
			{
				// Identifies this object as OleDb to any code that branches on ConnectionTypeEnum.
				return ConnectionTypeEnum.OleDb;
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
				// For this class the starting OleDb connection string is the Jet provider
				// constant.
				return CommonConst.strJetProvider;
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
				// The display name comes from the resource class rather than a literal.
				return DataObjectsResources.OleDbProviderName;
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
				// The adapter, command and connection types below are fixed OleDb framework types,
				// so no loading step is needed.
				return typeof(OleDbDataAdapter);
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
				return typeof(OleDbCommand);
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
				return typeof(OleDbConnection);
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
				// A fixed property name for the generated select command.
				return "oleDbSelectCommand";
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
				bool isSQLServer = false;
				bool isJetEngine = false;
				bool isODBCProvider = false;
				bool isOracleProvider = false;
				bool isMySQL = false;
				// Detection reads base.ConnectionStringDesc, while the connection object below is
				// configured from ConnectionString itself.
				string connectionStringForUpperCase = base.ConnectionStringDesc.ToUpper(CultureInfo.InvariantCulture);
				int pos = connectionStringForUpperCase.IndexOf("PROVIDER");
				if (pos == -1)
				{
					// Without a PROVIDER keyword, the original connection string is shown
					// unchanged.
					return ConnectionString;
				}
				connectionStringForUpperCase = connectionStringForUpperCase.Trim();
				pos = connectionStringForUpperCase.IndexOf("=");
				if (pos == -1)
				{
					// Without any "=", the uppercased, trimmed text is returned instead of the
					// original.
					return connectionStringForUpperCase;
				}
				connectionStringForUpperCase = connectionStringForUpperCase.Trim();

				// This is the same ordered marker chain as InitSqlInfo, and the first match
				// decides the label prefix.
				if (connectionStringForUpperCase.IndexOf("SQLOLEDB") != -1)
				{
					isSQLServer = true;
				}
				else if (connectionStringForUpperCase.IndexOf("MICROSOFT.JET.OLEDB") != -1)
				{
					isJetEngine = true;
				}
				else if (connectionStringForUpperCase.IndexOf("MSDASQL") != -1)
				{
					isODBCProvider = true;
				}
				else if (connectionStringForUpperCase.IndexOf("MSDAORA") != -1 || connectionStringForUpperCase.IndexOf("ORAOLEDB") != -1)
				{
					isOracleProvider = true;
				}
				else if (connectionStringForUpperCase.IndexOf("MYSQLPROV") != -1)
				{
					isMySQL = true;
				}

				string connInfo = "";
				// The OleDbConnection only parses the string into DataSource and Database; it is
				// never opened.
				IDbConnection conn = this.CreateDBConnection();
				if (conn == null)
				{
					return ConnectionString;
				}
				// Assigning the string makes OleDbConnection parse its keywords, which fills in
				// DataSource and Database.
				conn.ConnectionString = ConnectionString;
				OleDbConnection oleDbConn = conn as OleDbConnection;
				if (oleDbConn == null)
				{
					return ConnectionString;
				}
				if (isJetEngine)
				{
					// Jet and ODBC are labelled by DataSource, the other providers by Database.
					// For example, a Jet string whose Data Source is x.mdb yields "Access:x.mdb".
					connInfo = "Access:" + oleDbConn.DataSource;
				}
				else if (isSQLServer)
				{
					// For example, a SQLOLEDB string with Initial Catalog=Sales yields "SQL
					// Server:Sales".
					connInfo = "SQL Server:" + oleDbConn.Database;
				}
				else if (isOracleProvider)
				{
					connInfo = "Oracle:" + oleDbConn.Database;
				}
				else if (isMySQL)
				{
					connInfo = "MySQL:" + oleDbConn.Database;
				}
				else if (isODBCProvider)
				{
					connInfo = "ODBC:" + oleDbConn.DataSource;
				}

				// The connection is disposed once the label has been read.
				conn.Dispose();
				if (connInfo.Length == 0)
				{
					// A provider with no known marker leaves connInfo empty, so the uppercased
					// string is shown. For example, "Provider=Other;Data Source=a" becomes
					// "PROVIDER=OTHER;DATA SOURCE=A".
					connInfo = connectionStringForUpperCase;
				}
				return connInfo;
			}
		}
		/*--------------------------------------------------------------------------*/
		#endregion
	}
}
