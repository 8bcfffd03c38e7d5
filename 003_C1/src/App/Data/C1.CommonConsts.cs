using C1.Util.Localization;

namespace App.Data
{
    /// <summary>
    /// The class defines constants
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	public class CommonConst
	{
        /// <summary>
        /// Some captions for tree nodes
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public static readonly string strTablesOwnedByUser = Localizer.GetString("Tables owned by the user");
        /// <summary>
        /// Each caption is looked up through the localizer once, when the class is first
        /// initialized, and, being static readonly, keeps that text for the rest of the process.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public static readonly string strTablesAccessedByUser = Localizer.GetString("Tables accessible to but not owned by the user");
        /// <summary>
        /// The attribute only hides members from IntelliSense; it does not limit access at run
        /// time.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public static readonly string strAliases = Localizer.GetString("Aliases");
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public static readonly string strTables = Localizer.GetString("Tables");
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public static readonly string strViews = Localizer.GetString("Views");

        /// <summary>
        /// The connection string for the JET (Microsoft MS Access) provider
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public static readonly string strJetProvider = "Provider=Microsoft.Jet.OLEDB.4.0;";
        
        /// <summary>
        /// The connection string for the MSSQL provider
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public static readonly string strSqlServerProvider = "Provider=SQLOLEDB.1;";

        /// <summary>
        /// The connection string for the ORACLE provider
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public static readonly string strOracleProvider = "Provider=OraOLEDB.Oracle.1";


        /// <summary>
        ///  Prefix to generate an alias for the MSSQL provider.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public static readonly string StrAliasPrefix = "table";

        /// <summary>
        /// User friendly caption for 'IdentityColumnLastValueSelect' property
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public static readonly string strLastIdentitySelectCmdCaption = Localizer.GetString("IdentityColumnLastValueSelect property");				
    }
}
