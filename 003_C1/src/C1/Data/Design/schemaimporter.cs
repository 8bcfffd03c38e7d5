/*
 * Reads table, column, key and relationship metadata from SQL Server, Oracle, OLE DB or BDP
 * sources into an internal DataSet, then turns the tables a caller picks into DbTable objects in a
 * Schema. A caller constructs SchemaImporter, may set credentials and table-type choices, and
 * calls Open, which fills iDataSet and relDictionary through one provider routine. The caller then
 * fills SelectedTables, calls Import, and may call FormatTablePositions. Column facts travel as
 * DataColumn ExtendedProperties keys such as NativeDbType, MaxLength, ReadOnly and RowIdentity,
 * which AssignFieldProperties later copies onto DbTableField objects. Static helpers also derive
 * fields from a command's schema-only reader and list stored procedures.
 */
namespace C1.Data.Design
{
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Data;
    using System.Data.OleDb;
    using System.Data.SqlClient;
    using System.Globalization;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using App.Data;
    using C1.Data.SchemaObjects;

    /// <include file="Doc/Common.xml" path="doc/classes/class[@name='SchemaImporter']/*" />
    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), ComVisible(false)]
    public class SchemaImporter
    {
        // OLE DB column flags (DBCOLUMNFLAGS)
        private const long ColumnFlagWrite = 0x4;
        /// <summary>
        /// Together with ColumnFlagWrite, this decides writability in OpenOleDb: a COLUMN_FLAGS
        /// value with neither bit set stores the column as ReadOnly. For example, a flags value of
        /// 0x74 contains 0x4 and stays writable, while 0x70 contains neither bit and becomes
        /// ReadOnly.
        /// </summary>
        private const long ColumnFlagWriteUnknown = 0x8;
        /// <summary>
        /// Either this bit or the row-version bit marks a column as RowIdentity in OpenOleDb.
        /// AssignFieldProperties later turns RowIdentity into a field that is read-only at the data
        /// source, has UpdateSet Never, and has ClientAndServer auto-increment.
        /// </summary>
        private const long ColumnFlagIsRowId = 0x100;
        private const long ColumnFlagIsRowVer = 0x200;

        /// <summary>
        /// Target schema for Import. Import creates its DbTable and SimpleRelation objects against
        /// it, searches its Tables to find the two ends of each relation, and makes names unique
        /// against its Tables and Relations.
        /// </summary>
        private Schema _schema;
        /// <summary>
        /// Buffer returned by the Tables getter. It is cleared and refilled from iDataSet on every
        /// read, so a caller that keeps the reference sees its contents change on the next read.
        /// </summary>
        private StringCollection _tables;
        /// <summary>
        /// Names the caller wants imported. Import indexes iDataSet.Tables with each entry, so
        /// every entry must be a TableName that Open or InternalDataSet placed there. Names shown
        /// by ImportedTablesInfo come from its DbName side.
        /// </summary>
        private StringCollection _selectedTables;
        /// <summary>
        /// Read by Open(ref string, int) to add a user clause to the connection text, and by
        /// OpenOleDb and OpenBdp to decide whether a table's schema is the connecting user's own
        /// schema.
        /// </summary>
        private string _userId;
        /// <summary>
        /// Fixed by the constructor. It selects the wrapper in CreateConnection, the routine in
        /// Open, the default entries of the table-type list, and which long-column rules
        /// ImportTableStructure applies.
        /// </summary>
        private ConnectionTypeEnum _connectionType;
        /// <summary>
        /// Backing store for ConnectionString. The Open overloads take their connection text as a
        /// parameter and do not read this field.
        /// </summary>
        private string _connectionString;
        /// <summary>
        /// Appended in clear text to the connection string that Open(ref string, int) actually
        /// uses, while the caller's ref string receives asterisks of the same length instead.
        /// </summary>
        private string _password;
        /// <summary>
        /// dummy dataset to hold imported tables
        /// </summary>
        private DataSet iDataSet;
        /// <summary>
        /// holds relationships between tables
        /// </summary>
        private Hashtable relDictionary = new Hashtable();
        /// <summary>
        /// collection holding data for each imported table
        /// </summary>
        private ArrayList importedTablesCollection = new ArrayList();

        /// <summary>
        /// Table-type entries paired with the user's import choices. MayImportType reads them by
        /// type name, and OpenSqlServer reads entry 1 by position to choose the owned-only or the
        /// accessible-tables routine, so the entry order set in InitializeForConnection matters.
        /// </summary>
        private TableTypeList fTablePairs = new TableTypeList();

        /// <summary>
        /// for internal use only
        /// </summary>
        internal class RelationInfo
        {
            /// <summary>
            /// Set only by OpenSqlServerAccessibleTables, where it holds the constraint's
            /// sysobjects id. That id links later sysreferences rows back to this relation and keys
            /// the parentKeys and childKeys tables. Other routines leave it null.
            /// </summary>
            internal object RelationKey;
            /// <summary>
            /// Key under which the relation is stored in relDictionary. OpenOleDb uses the
            /// constraint name or "parent - child". OpenSqlServer and OpenOracle use the
            /// constraint's position in their list, such as "0" or "1".
            /// </summary>
            internal string RelationName = "";
            /// <summary>
            /// parent table name
            /// </summary>
            internal string ParentTableName = "";
            /// <summary>
            /// child table name
            /// </summary>
            internal string ChildTableName = "";
            /// <summary>
            /// collection of parent table column names
            /// </summary>
            internal StringCollection ParentColumns = new StringCollection();
            /// <summary>
            /// collection of child table column names
            /// </summary>
            internal StringCollection ChildColumns = new StringCollection();

            internal RelationInfo(string relName)
            {
                this.RelationName = relName;
            }
        }

        /// <summary>
        /// Pairs the name shown to a user with the table's name in iDataSet. ToString returns the
        /// shown name, so the object displays by its published name wherever ToString is used.
        /// </summary>
        internal class ImportedTableInfo
        {
            internal string DbName = "";
            internal string PublishedName = "";

            /// <summary>
            /// The parameter order is published name first, database name second.
            /// ImportedTablesInfo passes the PublishedName property, or the TableName when that
            /// property is absent, and then the DataSet TableName.
            /// </summary>
            internal ImportedTableInfo(string publishedName, string dbName)
            {
                this.DbName = dbName;
                this.PublishedName = publishedName;
            }

            public override string ToString()
            {
                return this.PublishedName;
            }
        }

        /// <summary>
        /// for internal use only
        /// </summary>
        internal class TableTypeEntry
        {
            private bool iImport = false;
            private string iPublishedName = "";
            private string iDbName = "";

            /// <summary>
            /// typeName is the provider's table-type string, such as TABLE, VIEW or ALIAS, and
            /// becomes TypeName. Several entries may share one type name, as the two SQL Server
            /// TABLE rows do. They then differ only in published name and position.
            /// </summary>
            internal TableTypeEntry(string typeName, string publishedName, bool importIt)
            {
                this.iImport = importIt;
                this.iPublishedName = publishedName;
                this.iDbName = typeName;
            }

            /// <summary>
            /// Written by UpdateFromCheckedList, SetCheckedIndices and callers such as
            /// RetrieveFields. MayImportType reads it through the first entry whose TypeName
            /// matches.
            /// </summary>
            internal bool ShouldImport
            {
                get { return this.iImport; }
                set { this.iImport = value; }
            }

            internal string PublishedName
            {
                get { return this.iPublishedName; }
                set { this.iPublishedName = value; }
            }

            internal string TypeName
            {
                get { return this.iDbName; }
                set { this.iDbName = value; }
            }
        }

        /// <summary>
        /// for internal use only
        /// </summary>
        internal class TableTypeList : CollectionBase
        {
            internal void AddEntry(TableTypeEntry newItem)
            {
                this.List.Add(newItem);
            }

            internal TableTypeEntry this[int index]
            {
                get { return (TableTypeEntry)this.List[index]; }
            }

            /// <summary>
            /// Linear, case-sensitive search that returns the first match. With the SQL Server
            /// list, "TABLE" resolves to entry 0, the owned-tables row, so entry 1 is not found by
            /// name here. OpenSqlServer reads that entry by index instead.
            /// </summary>
            internal int IndexOfTypeName(string typeName)
            {
                for (int i = 0; i < this.Count; i++)
                {
                    TableTypeEntry y = (TableTypeEntry)this.List[i];
                    if (y.TypeName == typeName)
                        return i;
                }
                return -1;
            }

            /// <summary>
            /// Returns null for an unknown type name instead of throwing. MayImportType tests the
            /// index first, so its lookup through this indexer does not see null.
            /// </summary>
            internal TableTypeEntry this[string typeName]
            {
                get
                {
                    int idx = IndexOfTypeName(typeName);
                    return (idx > -1) ? (TableTypeEntry)this.List[idx] : null;
                }
            }

            /// <summary>
            /// populates with default items
            /// </summary>
            internal void InitializeForConnection(ConnectionTypeEnum connectionType)
            {
                // Clearing first lets the list be rebuilt for another connection type. A type
                // without a branch here, such as Custom, ends with an empty list, and
                // MayImportType then accepts only LINK tables.
                Clear();

                // In each branch the first entry is checked and the rest are unchecked. This
                // matches FillCheckedList item for item, so UpdateFromCheckedList and
                // SetCheckedIndices can map checks by position.
                if (connectionType == ConnectionTypeEnum.SqlServer)
                {
                    // Both SQL Server rows carry TypeName TABLE. OpenSqlServer tells them apart by
                    // position: checking entry 1 switches the whole import to
                    // OpenSqlServerAccessibleTables.
                    this.AddEntry(new TableTypeEntry("TABLE", CommonConst.strTablesOwnedByUser, true));
                    this.AddEntry(new TableTypeEntry("TABLE", CommonConst.strTablesAccessedByUser, false));
                    this.AddEntry(new TableTypeEntry("VIEW", CommonConst.strViews, false));
                }
                else if (connectionType == ConnectionTypeEnum.OleDb)
                {
                    this.AddEntry(new TableTypeEntry("TABLE", CommonConst.strTables, true));
                    this.AddEntry(new TableTypeEntry("VIEW", CommonConst.strViews, false));
                    this.AddEntry(new TableTypeEntry("ALIAS", CommonConst.strAliases, false));
                }
                else if ((connectionType == ConnectionTypeEnum.MSOracle) || (connectionType == ConnectionTypeEnum.Oracle))
                {
                    this.AddEntry(new TableTypeEntry("TABLE", CommonConst.strTables, true));
                    this.AddEntry(new TableTypeEntry("VIEW", CommonConst.strViews, false));
                }
                else if (connectionType == ConnectionTypeEnum.BorlandDataProvider)
                {
                    this.AddEntry(new TableTypeEntry("TABLE", CommonConst.strTables, true));
                    this.AddEntry(new TableTypeEntry("VIEW", CommonConst.strViews, false));
                    this.AddEntry(new TableTypeEntry("ALIAS", CommonConst.strAliases, false));
                }
            }

            /// <summary>
            /// apply user selection to collection
            /// </summary>
            internal void UpdateFromCheckedList(CheckedListBox lb)
            {
                // validate number of items first.
                if (lb.Items.Count != this.Count)
                    return;

                // Checks are copied by position, so item i of the list box must describe entry i.
                // If the counts differ, for example because the box was filled for another
                // connection type, the earlier return keeps the old choices unchanged.
                for (int i = 0; i < this.Count; i++)
                {
                    // CheckedIndices.IndexOf gives -1 for an unchecked position. For example, with
                    // items 0 and 2 checked, entries 0 and 2 import and entry 1 does not.
                    this[i].ShouldImport = lb.CheckedIndices.IndexOf(i) > -1;
                }
            }

            /// <summary>
            /// Resets every entry first, then sets the listed positions. The list must hold boxed
            /// ints within range, as GetCheckedIndices produces; otherwise the cast or the indexer
            /// throws.
            /// </summary>
            internal void SetCheckedIndices(ArrayList selectedTableIndecies)
            {
                for (int i = 0; i < this.Count; i++)
                    this[i].ShouldImport = false;
                for (int i = 0; i < selectedTableIndecies.Count; i++)
                {
                    this[(int)selectedTableIndecies[i]].ShouldImport = true;
                }
            }
            /// <summary>
            /// Copies the checked positions into a plain ArrayList, so a selection can be kept
            /// apart from the control and replayed later with SetCheckedIndices.
            /// </summary>
            internal static ArrayList GetCheckedIndices(CheckedListBox lb)
            {
                ArrayList al = new ArrayList();
                for (int i = 0; i < lb.CheckedIndices.Count; i++)
                    al.Add(lb.CheckedIndices[i]);
                return al;
            }

            // refresh the CheckedListBox using collection
            internal static void FillCheckedList(CheckedListBox lb, ConnectionTypeEnum connectionType)
            {
                // Rebuilds the items in the same order and with the same default checks as
                // InitializeForConnection. The two methods must change together, or the
                // position-based copying maps a check onto the wrong table type.
                lb.Items.Clear();

                if (connectionType == ConnectionTypeEnum.SqlServer)
                {
                    lb.Items.Add(CommonConst.strTablesOwnedByUser, true);
                    lb.Items.Add(CommonConst.strTablesAccessedByUser, false);
                    lb.Items.Add(CommonConst.strViews, false);
                }
                else if (connectionType == ConnectionTypeEnum.OleDb)
                {
                    lb.Items.Add(CommonConst.strTables, true);
                    lb.Items.Add(CommonConst.strViews, false);
                    lb.Items.Add(CommonConst.strAliases, false);
                }
                else if ((connectionType == ConnectionTypeEnum.MSOracle) || (connectionType == ConnectionTypeEnum.Oracle))
                {
                    lb.Items.Add(CommonConst.strTables, true);
                    lb.Items.Add(CommonConst.strViews, false);
                }
                else if (connectionType == ConnectionTypeEnum.BorlandDataProvider)
                {
                    lb.Items.Add(CommonConst.strTables, true);
                    lb.Items.Add(CommonConst.strViews, false);
                    lb.Items.Add(CommonConst.strAliases, false);
                }
            }
        }

        /// <summary>
        /// initializes a new instance of the class
        /// </summary>
        /// <param name="schema">reference to schema holding imported tables</param>
        /// <param name="connectionType">connection type</param>
        public SchemaImporter(Schema schema, ConnectionTypeEnum connectionType)
        {
            // The connection type is fixed here and seeds the table-type list. A new DataSet then
            // receives everything that Open reads.
            this._connectionType = connectionType;
            this._schema = schema;
            this._tables = new StringCollection();
            this._selectedTables = new StringCollection();
            // The DataSet takes the current culture as its locale, which governs the culture its
            // tables use for string comparison.
            this.iDataSet = new DataSet("internalUseOnly");
            this.iDataSet.Locale = CultureInfo.CurrentCulture;
            this.fTablePairs.InitializeForConnection(connectionType);
        }

        /// <include file="Doc/SchemaImporter.xml" path="doc/classes/class/property[@name='ConnectionString']/*" />
        public string ConnectionString
        {
            get { return this._connectionString; }
            set { this._connectionString = value; }
        }

        /// <include file="Doc/SchemaImporter.xml" path="doc/classes/class/property[@name='UserId']/*" />
        public string UserId
        {
            get { return this._userId; }
            set { this._userId = value; }
        }

        /// <include file="Doc/SchemaImporter.xml" path="doc/classes/class/property[@name='InternalDataSet']/*" />
        public DataSet InternalDataSet
        {
            get { return this.iDataSet; }
            set
            {
                // Replacing the DataSet also rebuilds relDictionary from its DataRelations. A
                // caller can therefore supply schema data itself, which the Custom branch of Open
                // relies on.
                iDataSet = value;
                relDictionary.Clear();
                for (int i = 0; i < iDataSet.Relations.Count; i++)
                {
                    DataRelation r = iDataSet.Relations[i];
                    // A relation is skipped when a table is missing, it has no parent columns, or
                    // the column counts differ. A relation whose column pairs are all null is also
                    // dropped, because its ParentColumns stay empty.
                    if ((r.ParentTable == null) || (r.ChildTable == null) || (r.ParentColumns.Length <= 0) || (r.ChildColumns.Length != r.ParentColumns.Length))
                        continue;
                    RelationInfo f = new RelationInfo(r.RelationName);
                    f.ParentTableName = r.ParentTable.TableName;
                    f.ChildTableName = r.ChildTable.TableName;
                    for (int j = 0; j < r.ParentColumns.Length; j++)
                    {
                        if ((r.ParentColumns[j] == null) || (r.ChildColumns[j] == null))
                            continue;
                        f.ParentColumns.Add(r.ParentColumns[j].ColumnName);
                        f.ChildColumns.Add(r.ChildColumns[j].ColumnName);
                    }
                    if (f.ParentColumns.Count > 0)
                    {
                        // valid relationship
                        relDictionary.Add(r.RelationName, f);
                    }
                }
            }
        }

        /// <include file="Doc/SchemaImporter.xml" path="doc/classes/class/property[@name='Password']/*" />
        public string Password
        {
            get { return this._password; }
            set { this._password = value; }
        }

        /// <summary>
        /// creates a connection given the connection string and connection type of this object
        /// </summary>
        public Connection CreateConnection(string connStrText)
        {
            // Chooses the wrapper class from the connection type. Any type without its own case,
            // including OleDb, gets the OLE DB wrapper.
            Connection connection;
            switch (this._connectionType)
            {
                case ConnectionTypeEnum.SqlServer:
                    connection = new C1SqlServerConnection();
                    break;

                case ConnectionTypeEnum.Oracle:
                    connection = new C1OracleConnection();
                    break;

                case ConnectionTypeEnum.MSOracle:
                    connection = new C1MSOracleConnection();
                    break;

                case ConnectionTypeEnum.BorlandDataProvider:
                    connection = new C1BorlandDPConnection();
                    break;

                case ConnectionTypeEnum.Custom:
                    // A custom connection names its provider in the connection object, not in the
                    // string, so the importer's connection supplies it when set.
                    connection = _connection != null ? (Connection)_connection.Clone() : new C1CustomConnection();
                    break;

                default:
                    connection = new C1OleDbConnection();
                    break;
            }
            // The text is assigned and the default SQL settings applied. The connection is
            // returned unopened: Open(string, bool, ArrayList) opens, closes and disposes it.
            connection.ConnectionString = connStrText;
            connection.SetDefaultSqlSettings();
            return connection;
        }

        /// <include file="Doc/SchemaImporter.xml" path="doc/classes/class/method[@name='Open']/*" />
        public void Open(string connStrText)
        {
            // Full import: tableNamesOnly is false and there is no filter list, so the provider
            // routine also loads columns, keys and, where the routine supports it, relationships.
            Open(connStrText, false, null);
        }

        /// <include file="Doc/SchemaImporter.xml" path="doc/classes/class/method[@name='Open_1']/*" />
        public void Open(string connStrText, bool tableNamesOnly, ArrayList onlyTheseTables)
        {
            // The connection opens before the try, so a failure to open leaves nothing to close.
            // From then on the finally closes and disposes it, whichever provider branch runs or
            // throws.
            Connection connection = CreateConnection(connStrText);
            connection.Open();
            try
            {
                // Each provider branch returns after its routine. Custom leaves iDataSet unchanged
                // and falls out of the switch, so the caller must fill InternalDataSet.
                switch (this._connectionType)
                {
                    case ConnectionTypeEnum.SqlServer:
                        this.OpenSqlServer(connection, tableNamesOnly, onlyTheseTables);
                        return;

                    case ConnectionTypeEnum.Oracle:
                    case ConnectionTypeEnum.MSOracle:
                        this.OpenOracle(connection, tableNamesOnly, onlyTheseTables);
                        return;

                    case ConnectionTypeEnum.BorlandDataProvider:
                        this.OpenBdp(connection, tableNamesOnly, onlyTheseTables);
                        return;

                    case ConnectionTypeEnum.Custom:
                        //it is the responsibility of the caller to retrieve
                        //schema information and store it in an internal data set
                        //using the PublishedTableName property to store the table's name as published in schema
                        //and the TableName property to store the table's physical name as known to the data source
                        //at this time, defualt behavior is unvailable for custom connections
                        break;

                    default:
                        this.OpenOleDb(connection, tableNamesOnly, onlyTheseTables);
                        return;
                }

            }
            finally
            {
                connection.Close();
                ((IDisposable)connection).Dispose();
            }
        }

        /// <include file="Doc/SchemaImporter.xml" path="doc/classes/class/method[@name='Open_2']/*" />
        public void Open(ref string connStr, int connTimeout)
        {
            // Keys are searched in an upper-cased copy, so a setting already present in any casing
            // is not added twice. For example, "user id=x" blocks a second User ID clause.
            string upperConnStr = connStr.ToUpper(CultureInfo.InvariantCulture);
            string completeConnStr = connStr;
            // A user clause is added only when a user id is set. BDP spells the key username and
            // the other providers User ID. Both the string used to connect and the caller's ref
            // string receive it.
            if (!((_userId == null) || (_userId.Length == 0)))
            {
                //some connection string settings depend on which data provider is used
                if (this._connectionType == ConnectionTypeEnum.BorlandDataProvider)
                {
                    if (upperConnStr.IndexOf("USERNAME=") == -1)
                    {
                        completeConnStr = (completeConnStr + ";username=" + _userId);
                        //"_userId" parameter must be the same with "connStr" parameter
                        connStr = (connStr + ";username=" + _userId);
                    }
                }
                else if (upperConnStr.IndexOf("USER ID=") == -1)
                {
                    completeConnStr = (completeConnStr + ";User ID=" + _userId);
                    //"_userId" parameter must be the same with "connStr" parameter
                    connStr = (connStr + ";User ID=" + _userId);
                }
            }
            // The real password goes into completeConnStr, while the caller's ref string gets
            // asterisks of equal length. For example, a five-character password appears as
            // Password=***** in the ref string.
            if (((upperConnStr.IndexOf("PASSWORD=") == -1) && (_password != null)) && (_password.Length > 0))
            {
                completeConnStr = (completeConnStr + ";Password=" + _password);
                //"_password" parameter must be the same with "connStr" parameter
                connStr = (connStr + ";Password=");
                for (int i = 0; i < _password.Length; i++)
                {
                    connStr += "*";
                }
            }
            // A negative timeout skips the clause, and zero is still added. Both strings get the
            // same value, formatted with the invariant culture, e.g. ";Connection Timeout=15".
            if ((upperConnStr.IndexOf("CONNECTION TIMEOUT=") == -1) && (connTimeout >= 0))
            {
                completeConnStr = (completeConnStr + ";Connection Timeout=" + connTimeout.ToString(CultureInfo.InvariantCulture));
                connStr = (connStr + ";Connection Timeout=" + connTimeout.ToString(CultureInfo.InvariantCulture));
            }
            // Connects with the completed string, which holds the unmasked password, and runs a
            // full import through the three-argument Open.
            Open(completeConnStr);
        }

        /// <include file="Doc/SchemaImporter.xml" path="doc/classes/class/property[@name='Tables']/*" />
        public StringCollection Tables
        {
            get
            {
                // Rebuilt on every read from the DataSet, so it lists the tables from the last
                // Open or InternalDataSet assignment. The same collection instance is returned
                // each time.
                _tables.Clear();
                for (int i = 0; i < iDataSet.Tables.Count; i++)
                {
                    _tables.Add(iDataSet.Tables[i].TableName);
                }
                return _tables;
            }
        }

        /// <include file="Doc/SchemaImporter.xml" path="doc/classes/class/property[@name='SelectedTables']/*" />
        public StringCollection SelectedTables
        {
            get { return _selectedTables; }
        }

        /// <include file="Doc/SchemaImporter.xml" path="doc/classes/class/property[@name='ImportedTablesInfo']/*" />
        public ArrayList ImportedTablesInfo
        {
            get
            {
                // The same ArrayList is cleared and refilled on every read. A PublishedName
                // property, when present, becomes the display name. For example, Orders owned by
                // another user named sales shows as "Orders (sales)".
                importedTablesCollection.Clear();
                for (int i = 0; i < iDataSet.Tables.Count; i++)
                {
                    DataTable t = iDataSet.Tables[i];
                    string pn = t.TableName;
                    
                    if(t.ExtendedProperties.Contains("PublishedName"))
                        pn = (string)t.ExtendedProperties["PublishedName"];
                    importedTablesCollection.Add(new ImportedTableInfo(pn, iDataSet.Tables[i].TableName));
                }

                return importedTablesCollection;
            }
        }

        /// <summary>
        /// Decides whether a provider's table-type string may be loaded. System types and ACCESS
        /// TABLE are refused first, listed types follow their ShouldImport flag, and an unlisted
        /// type passes only if it is LINK. Matching is exact and case-sensitive, so callers map
        /// spellings such as BASE TABLE, U or V to TABLE or VIEW before asking.
        /// </summary>
        private bool MayImportType(string tabType)
        {
            // first, check for special types.
            if ((tabType == "SYSTEM TABLE") || (tabType == "SYSTEM VIEW") || (tabType == "ACCESS TABLE"))
                return false;

            int idx = fTablePairs.IndexOfTypeName(tabType);
            if (idx == -1)
            {
                if (tabType == "LINK")
                    return true;
                return false;
            }
            // Reads the first entry with this type. For SQL Server, the TABLE answer therefore
            // comes from the owned-tables entry.
            return fTablePairs[tabType].ShouldImport;
        }

        /// <summary>
        /// Specifies or retrieves the connection object that represents the data source.
        /// 
        /// Applies to Schema objects that implement read/write capability such as DbTables and DbStoredProceduress
        /// </summary>
        public Connection Connection
        {
            // Handed to each DbTable that Import creates. For Custom connections, CreateConnection
            // clones it when it is set; the other types build a new wrapper from the string.
            get { return _connection; }
            set { _connection = value; }
        }
        private C1.Data.SchemaObjects.Connection _connection = null;

        /// <summary>
        /// relationships found in the data source
        /// </summary>
        internal Hashtable Relations
        {
            // Keyed by relation name and holding RelationInfo values. Import reads the values to
            // create SimpleRelation objects between imported tables.
            get { return relDictionary; }
        }

        /// <summary>
        /// table types that may be imported
        /// </summary>
        internal TableTypeList TableTypes
        {
            // Exposes the live list, so callers such as RetrieveFields can change ShouldImport
            // before calling Open.
            get { return fTablePairs; }
        }

        /// <summary>
        /// for internal use only
        /// </summary>
        private ArrayList importedTables = new ArrayList();


        /// <include file="Doc/SchemaImporter.xml" path="doc/classes/class/method[@name='Import']/*" />
        public void Import(bool createRelationships)
        {
            // Cleared on each call, so FormatTablePositions lays out only the tables from the most
            // recent Import.
            importedTables.Clear();

            // import the tables first (without relations)
            int i;
            // Each selected name becomes one new DbTable. Schema tables that already map the same
            // database table are not reused.
            for (i = 0; i < _selectedTables.Count; i++)
            {
                DbTable t = new DbTable(_schema, null);
                // The schema name is made unique against _schema.Tables from the selected name,
                // with name plus "_" passed as the prefix. DbTableName starts as the raw name and
                // may be replaced below.
                t.Name = C1.Data.SchemaObjects.Schema.GetUniqueName(_schema.Tables, _selectedTables[i] + "_", _selectedTables[i], null);
                t.DbTableName = _selectedTables[i];
                t.Connection = _connection;

                // These lookups index iDataSet by the selected name. A DbTableName property, which
                // the accessible-tables and BDP routines store, replaces the plain name with a
                // qualified one, e.g. [sales].Orders.
                if (iDataSet.Tables[_selectedTables[i]].ExtendedProperties.Contains("ReadOnly"))
                    t.ReadOnly = (bool)iDataSet.Tables[_selectedTables[i]].ExtendedProperties["ReadOnly"];

                if (iDataSet.Tables[_selectedTables[i]].ExtendedProperties.Contains("DbTableName"))
                    t.DbTableName = (string)iDataSet.Tables[_selectedTables[i]].ExtendedProperties["DbTableName"];

                // Tables are staggered 10 units right and down per position. For example, the
                // third table starts at (30, 30), so new tables do not sit exactly on top of each
                // other. FormatTablePositions can replace these positions.
                t.DesignInfo.Left = 10 + (i * 10);
                t.DesignInfo.Top = 10 + (i * 10);
                // Fields come from the DataSet table, not from the database. Open must therefore
                // have loaded columns, with tableNamesOnly false, for the new table to receive any
                // fields.
                ImportTableStructure(t, _selectedTables[i]);
                importedTables.Add(t);
            }

            // build relations
            /* Most important table design constraint
             * 1. relationships can only involve two tables
             * 2. we cannot compromise this constraint to maintain imported relationships since
             *    it will then be impossible to maintain a one (table) to one (relationship) in design information
             *    however, it's okay to compromise on relationships if a user explicitly requests that we do so
             * 3. in other words, if 3 tables have one-to-many relationships exported from a data source
             *    we eliminate two relationships so that relationships = (tables - 1)
             */

            if (!createRelationships)
                return;

            // Runs only when relationships are requested. A relation is created only when both its
            // parent and child names match the DbTableName of tables imported in this call,
            // compared without regard to case.
            foreach (RelationInfo drv in relDictionary.Values)
            {
                bool imported_pktable = false, imported_fktable = false;
                // The scan stops as soon as both ends are found.
                for (int j = 0; j < importedTables.Count; j++)
                {
                    DbTable t = (DbTable)importedTables[j];
                    string n = t.DbTableName;
                    if (string.Compare(n, drv.ParentTableName, true, CultureInfo.InvariantCulture) == 0)
                        imported_pktable = true;
                    if (string.Compare(n, drv.ChildTableName, true, CultureInfo.InvariantCulture) == 0)
                        imported_fktable = true;
                    if (imported_pktable && imported_fktable)
                        break;
                }
                if (imported_pktable && imported_fktable)
                {
                    // Parent and child are then chosen from the whole schema, skipping composite
                    // tables. If several schema tables share a database name, the last one scanned
                    // wins.
                    SimpleRelation r = new SimpleRelation(_schema);
                    for (int j = 0; j < _schema.Tables.Count; j++)
                    {
                        if (_schema.Tables[j] is CompositeTable)
                            continue;

                        DbTable t = (DbTable)_schema.Tables[j];
                        if (string.Compare(t.DbTableName, drv.ParentTableName, true, CultureInfo.InvariantCulture) == 0)
                            r.Parent = t;
                        if (string.Compare(t.DbTableName, drv.ChildTableName, true, CultureInfo.InvariantCulture) == 0)
                            r.Child = t;
                    }
                    // assign a unique relationship name
                    string relName = "";
                    // The relation name joins the parent and child schema names, e.g. "Customers -
                    // Orders", or uses whichever side was found. GetUniqueName then keeps it
                    // distinct within _schema.Relations.
                    if (r.Parent != null)
                        relName = r.Parent.Name;
                    if (r.Child != null)
                    {
                        if (relName.Length > 0)
                            relName = relName + " - " + r.Child.Name;
                        else
                            relName = r.Child.Name;
                    }
                    r.Name = Schema.GetUniqueName(_schema.Relations, relName + "_", relName);

                    // specify matching fields
                    for (int j = 0; (j < drv.ParentColumns.Count) && (j < drv.ChildColumns.Count); j++)
                    {
                        // Columns are paired by position, up to the shorter list. Each
                        // JoinCondition is built with r.Joins, and its fields are taken by the
                        // column names recorded in the RelationInfo.
                        C1.Data.SchemaObjects.JoinCondition f = new C1.Data.SchemaObjects.JoinCondition(r.Joins);
                        string pkColName = drv.ParentColumns[j];
                        string fkColName = drv.ChildColumns[j];
                        f.ParentField = r.Parent.Fields[pkColName];
                        f.ChildField = r.Child.Fields[fkColName];
                    }
                }
            }
        }

        /// <include file="Doc/SchemaImporter.xml" path="doc/classes/class/method[@name='ImportTableStructure']/*" />
        public void ImportTableStructure(DbTable t, string tblName)
        {
            // Finds the first DataSet table that matches tblName, without regard to case, by
            // TableName or by its DbTableName property, merges that table's columns into t, and
            // stops. An unmatched name leaves t unchanged.
            for (int i = 0; i < iDataSet.Tables.Count; i++)
            {
                System.Data.DataTable dt = iDataSet.Tables[i];
                bool b1 = string.Compare(dt.TableName, tblName, true, CultureInfo.InvariantCulture) == 0;
                bool b2 = false;
                if (dt.ExtendedProperties.Contains("DbTableName"))
                {
                    b2 = string.Compare((string)dt.ExtendedProperties["DbTableName"], tblName, true, CultureInfo.InvariantCulture) == 0;
                }
                // perform import
                if (b1 || b2)
                {
                    // go through each column in iDataSet and check field exists in table
                    for (int h = 0; h < dt.Columns.Count; h++)
                    {
                        System.Data.DataColumn dc = dt.Columns[h];
                        // A column is added only when no existing field has the same DbFieldName,
                        // ignoring case. Repeated calls therefore add new columns and leave
                        // existing fields as they are.
                        bool b = false;
                        // look for a field with a DbName matching dataRow's ColumnName
                        for (int j = 0; j < t.Fields.Count; j++)
                        {
                            DbTableField f = (DbTableField)t.Fields[j];
                            if (string.Compare(f.DbFieldName, dc.ColumnName, true, CultureInfo.InvariantCulture) == 0)
                            {
                                b = true;
                                break;
                            }
                        }

                        if (!b)
                        {
                            // add a new field, assign NativeDbType and MaxLength as well!
                            DbTableField f = new DbTableField(t);
                            // Copying the column's properties first puts NativeDbType and
                            // MaxLength, as stored by the Open routines, in place before the size
                            // checks below.
                            AssignFieldProperties(f, dc);

                            // For example, an nvarchar column with MaxLength 4001 or a varchar
                            // column with MaxLength 8001 gets UpdateLocate false, while
                            // nvarchar(4000) keeps its default.
                            if (this._connectionType == ConnectionTypeEnum.SqlServer)
                            {
                                // long text and binary data cannot be used to locate rows
                                if ((f.NativeDbType == (int)SqlDbType.Text)
                                || (f.NativeDbType == (int)SqlDbType.Image)
                                || (f.NativeDbType == (int)SqlDbType.NText)
                                || (((f.NativeDbType == (int)SqlDbType.NVarChar) && (f.MaxLength > 4000))
                                    || ((f.NativeDbType == (int)SqlDbType.VarBinary) && (f.MaxLength > 8000))
                                    || ((f.NativeDbType == (int)SqlDbType.VarChar) && (f.MaxLength > 8000))))
                                    f.UpdateLocate = false;
                            }
                            else if (this._connectionType == ConnectionTypeEnum.OleDb)
                            {
                                // For OLE DB the same size limits apply to the WChar, Char and
                                // Binary codes, read from the OleDbType value that OpenOleDb
                                // stores as NativeDbType. Other connection types keep the
                                // UpdateLocate value the field already has.
                                if (((f.NativeDbType == (int)OleDbType.WChar) && f.MaxLength > 4000)
                                    || ((f.NativeDbType == (int)OleDbType.Binary) && (f.MaxLength > 8000))
                                    || ((f.NativeDbType == (int)OleDbType.Char) && (f.MaxLength > 8000)))
                                    f.UpdateLocate = false;
                            }


                            // The field is renamed when its column name clashes with another
                            // field's Name, using name plus "_" as the prefix. The field itself is
                            // passed along as the one being named.
                            f.Name = C1.Data.SchemaObjects.Schema.GetUniqueName(t.Fields, f.Name + "_", f.Name, f);
                            // Only a single-column primary key makes the field Unique. In a
                            // composite key such as (OrderId, LineNo), each column alone may
                            // repeat.
                            if (f.PrimaryKey)
                            {
                                if (dt.PrimaryKey.Length == 1)
                                    f.Unique = true;
                            }
                        }
                    }
                    // Only the first matching DataSet table is merged.
                    break;
                }
            }
        }

        //---------------------------------------------------------------------------
        #region Fields Retrieving functions
        #region Static Assign
        /// <summary>
        /// assign extended properties (DataTable) to object properties (DbTableField)
        /// </summary>
        public static void AssignFieldProperties(DbTableField f, DataColumn dataColumn)
        {
            // Copies a DataSet column onto a field. Names and type come from the column, key
            // membership from the table's PrimaryKey array, and everything else from extended
            // properties. Each of those is copied only when its key is present, so otherwise the
            // field keeps its current value.
            f.Name = dataColumn.ColumnName;
            f.DbFieldName = dataColumn.ColumnName;
            f.Type = dataColumn.DataType;
            if (dataColumn.ExtendedProperties.ContainsKey("NativeDbType"))
                f.NativeDbType = (int)dataColumn.ExtendedProperties["NativeDbType"];
            // Array.IndexOf returns -1 for a column outside the key. A table without a key has an
            // empty PrimaryKey array, so the result is false.
            int d = Array.IndexOf(dataColumn.Table.PrimaryKey, dataColumn);
            f.PrimaryKey = (d > -1);
            // Either ReadOnly or RowIdentity makes the field read-only at the data source with
            // UpdateSet Never. Only RowIdentity also sets ClientAndServer auto-increment.
            if (dataColumn.ExtendedProperties.ContainsKey("ReadOnly") || dataColumn.ExtendedProperties.ContainsKey("RowIdentity"))
            {
                f.DataSourceReadOnly = true;
                f.UpdateSet = FieldUpdateSetModeEnum.Never;
            }
            if (dataColumn.ExtendedProperties.ContainsKey("RowIdentity"))
            {
                f.AutoIncrement = AutoIncrementEnum.ClientAndServer;
            }
            if (dataColumn.ExtendedProperties.ContainsKey("Precision"))
                f.Precision = (byte)dataColumn.ExtendedProperties["Precision"];
            if (dataColumn.ExtendedProperties.ContainsKey("Scale"))
                f.Scale = (byte)dataColumn.ExtendedProperties["Scale"];
            if (dataColumn.ExtendedProperties.ContainsKey("MaxLength"))
                f.MaxLength = (int)dataColumn.ExtendedProperties["MaxLength"];
            if (dataColumn.ExtendedProperties.ContainsKey("Nullable"))
                f.AllowDbNull = (bool)dataColumn.ExtendedProperties["Nullable"];
            if (dataColumn.ExtendedProperties.ContainsKey("DefaultValue"))
                f.DefaultValueString = dataColumn.ExtendedProperties["DefaultValue"].ToString();
            if (dataColumn.ExtendedProperties.ContainsKey("Unique"))
                f.Unique = (bool)dataColumn.ExtendedProperties["Unique"];
        }

        /// <summary>
        /// assign object properties (DbTableField) to extended properties (DataTable)
        /// </summary>
        public static void AssignFieldProperties(DataColumn colDest, DbTableField fSource)
        {
            // Works in the reverse direction, writing a field's settings into a column.
            // ExtendedProperties.Add throws when a key already exists, so the column must be
            // fresh, as it is in RetrieveSqlFieldsToDataTable.
            colDest.ColumnName = fSource.DbFieldName;
            colDest.DataType = fSource.Type;
            colDest.ExtendedProperties.Add("NativeDbType", fSource.NativeDbType);
            colDest.ExtendedProperties.Add("Precision", fSource.Precision);
            colDest.ExtendedProperties.Add("Scale", fSource.Scale);
            colDest.ExtendedProperties.Add("Unique", fSource.Unique);
            colDest.ReadOnly = fSource.ReadOnly;
            // Only ClientAndServer auto-increment is written, as RowIdentity. That is the value
            // the reading overload produces from this key.
            if (fSource.AutoIncrement == AutoIncrementEnum.ClientAndServer)
            {
                colDest.ExtendedProperties.Add("RowIdentity", true);
            }
            colDest.ExtendedProperties.Add("Nullable", fSource.AllowDbNull);
            colDest.ExtendedProperties.Add("MaxLength", fSource.MaxLength);
            // When the column already belongs to a table and the field is a key, the column is
            // appended to the table's PrimaryKey. Adding columns in field order builds a composite
            // key in that order. A column without a table is left out of any key.
            DataTable destT = colDest.Table;
            if((destT != null) && (fSource.PrimaryKey))
            {
                DataColumn[] pk = new DataColumn[destT.PrimaryKey.Length + 1];
                destT.PrimaryKey.CopyTo(pk, 0);
                pk[destT.PrimaryKey.Length] = colDest;
                destT.PrimaryKey = pk;
            }
        }
        #endregion
        #region Read Column Property
        /// <summary>
        /// Read DataTable Column property.
        /// Return NULL upon error.
        /// </summary>
        public static object GetColumnProperty(DataColumn dataColumn, string memberName)
        {
            #region CASE 'DbFieldName'
            // Returns one field property by member name, using the same extended-property keys as
            // AssignFieldProperties. A missing key, an unknown member name or a false condition
            // returns null, so DataSourceReadOnly yields true or null, never false.
            if (memberName == "DbFieldName")
                return dataColumn.ColumnName;
            #endregion
            #region CASE 'Type'
            else if (memberName == "Type")
                return dataColumn.DataType;
            #endregion
            #region CASE 'NativeDbType'
            else if (memberName == "NativeDbType")
            {
                if (dataColumn.ExtendedProperties.ContainsKey("NativeDbType"))
                    return (int)dataColumn.ExtendedProperties["NativeDbType"];
            }
            #endregion
            #region CASE 'PrimaryKey'
            else if(memberName == "PrimaryKey") {
                // test membership
                int d = Array.IndexOf(dataColumn.Table.PrimaryKey, dataColumn);
                // Unlike the other members, PrimaryKey always returns a bool: false when the
                // column is not in its table's key.
                return (d > -1);
            }
            #endregion
            #region CASE 'DataSourceReadOnly'
            else if (memberName == "DataSourceReadOnly")
            {
                if (dataColumn.ExtendedProperties.ContainsKey("ReadOnly")
                    || dataColumn.ExtendedProperties.ContainsKey("RowIdentity"))
                    return true;
            }
            #endregion
            #region CASE 'AutoIncrement'
            else if (memberName == "AutoIncrement")
            {
                if (dataColumn.ExtendedProperties.ContainsKey("RowIdentity"))
                    return AutoIncrementEnum.ClientAndServer;
            }
            #endregion
            #region CASE 'Precision'
            else if (memberName == "Precision")
            {
                if (dataColumn.ExtendedProperties.ContainsKey("Precision"))
                    return (byte)dataColumn.ExtendedProperties["Precision"];
            }
            #endregion
            #region CASE 'Scale'
            else if (memberName == "Scale")
            {
                if (dataColumn.ExtendedProperties.ContainsKey("Scale"))
                    return (byte)dataColumn.ExtendedProperties["Scale"];
            }
            #endregion
            #region CASE 'MaxLength'
            else if (memberName == "MaxLength")
            {
                if (dataColumn.ExtendedProperties.ContainsKey("MaxLength"))
                    return (int)dataColumn.ExtendedProperties["MaxLength"];
            }
            #endregion
            #region CASE 'AllowDbNull'
            else if (memberName == "AllowDbNull")
            {
                if (dataColumn.ExtendedProperties.ContainsKey("Nullable"))
                    return (bool)dataColumn.ExtendedProperties["Nullable"];
            }
            #endregion
            #region CASE 'DefaultValue'
            else if (memberName == "DefaultValue")
            {
                if (dataColumn.ExtendedProperties.ContainsKey("DefaultValue"))
                    return dataColumn.ExtendedProperties["DefaultValue"].ToString();
            }
            #endregion
            #region CASE 'Unique'
            else if (memberName == "Unique")
            {
                if (dataColumn.ExtendedProperties.ContainsKey("Unique"))
                    return (bool)dataColumn.ExtendedProperties["Unique"];
            }
            #endregion

            return null;
        }
        #endregion
        #region Assign from OleDbSchemaTable Row
        /// <summary>
        /// assign properties read from a schema table row.
        /// please exercise caution if you are using a FilterDataView (it is a slow process!)
        /// </summary>
        public static void AssignFieldProperties(DbTableField f, DataRow row)
        {
            // Fills a field from one row of a provider's GetSchemaTable result. ColumnName and
            // DataType must exist. Every other schema column is optional and is checked by name
            // first, and an empty value leaves the field unchanged.
            f.Name = (string)row["ColumnName"];
            f.DbFieldName = f.Name;
            f.Type = (Type)row["DataType"];

            //NativeDbType
            if (row.Table.Columns.IndexOf("ProviderType") > -1)
            {
                if (!ValueConverter.IsNullOrEmpty(row["ProviderType"]))
                    f.NativeDbType = Convert.ToInt32(row["ProviderType"], CultureInfo.InvariantCulture);
            }

            //PrimaryKey
            f.PrimaryKey = false;
            // Both IsKey and IsKeyColumn are honoured, and either true value makes the field a
            // key. PrimaryKey is reset to false first, so a reused field loses an old key flag
            // when neither column says true.
            if (row.Table.Columns.IndexOf("IsKey") > -1)
            {
                if (!ValueConverter.IsNullOrEmpty(row["IsKey"]))
                {
                    if ((bool)row["IsKey"])
                        f.PrimaryKey = true;
                }
            }
            if (row.Table.Columns.IndexOf("IsKeyColumn") > -1)
            {
                if (!ValueConverter.IsNullOrEmpty(row["IsKeyColumn"]))
                {
                    if ((bool)row["IsKeyColumn"])
                        f.PrimaryKey = true;
                }
            }

            //AutoIncrement
            if (row.Table.Columns.IndexOf("IsAutoIncrement") > -1)
            {
                // Only a true value changes AutoIncrement; false or empty leaves the field's
                // current value.
                if (!ValueConverter.IsNullOrEmpty(row["IsAutoIncrement"]))
                {
                    if ((bool)row["IsAutoIncrement"])
                        f.AutoIncrement = AutoIncrementEnum.ClientAndServer;
                }
            }

            //read-only and dbidentity (SQL Server "row_version" column)
            bool readOnly = false;
            if (row.Table.Columns.IndexOf("IsReadOnly") > -1)
            {
                if (!ValueConverter.IsNullOrEmpty(row["IsReadOnly"]))
                    readOnly = (bool)row["IsReadOnly"];
            }
            // A row-version column is also given ClientAndServer auto-increment, which, like
            // IsReadOnly, makes the field read-only with UpdateSet Never below.
            if (row.Table.Columns.IndexOf("IsRowVersion") > -1)
            {
                if (!ValueConverter.IsNullOrEmpty(row["IsRowVersion"]))
                {
                    if ((bool)row["IsRowVersion"])
                        f.AutoIncrement = AutoIncrementEnum.ClientAndServer;
                }
            }
            if (readOnly || (f.AutoIncrement == AutoIncrementEnum.ClientAndServer))
            {
                f.DataSourceReadOnly = true;
                f.UpdateSet = FieldUpdateSetModeEnum.Never;
            }

            //Precision
            if (row.Table.Columns.IndexOf("NumericPrecision") > -1)
            {
                // A precision or scale of 255 is stored as 0. For example, a reported
                // NumericPrecision of 255 gives Precision 0, while 18 stays 18. Convert.ToByte
                // throws for values above 255.
                object o = row["NumericPrecision"];
                if (!ValueConverter.IsNullOrEmpty(o))
                {
                    byte i = Convert.ToByte(o, CultureInfo.InvariantCulture);
                    f.Precision = ((i == 255) ? (byte)0 : i);
                }
            }

            //Scale
            if (row.Table.Columns.IndexOf("NumericScale") > -1)
            {
                object o = row["NumericScale"];
                if (!ValueConverter.IsNullOrEmpty(o))
                {
                    byte i = System.Convert.ToByte(o, CultureInfo.InvariantCulture);
                    f.Scale = ((i == 255) ? (byte)0 : i);
                }
            }

            //AllowDbNull
            if (row.Table.Columns.IndexOf("AllowDbNull") > -1)
            {
                if (!ValueConverter.IsNullOrEmpty(row["AllowDbNull"]))
                    f.AllowDbNull = (bool)row["AllowDbNull"];
            }

            //MaxLength
            if (row.Table.Columns.IndexOf("ColumnSize") > -1)
            {
                // ColumnSize becomes MaxLength for every column type that reports it, so a numeric
                // column also receives its reported size.
                if (!ValueConverter.IsNullOrEmpty(row["ColumnSize"]))
                    f.MaxLength = Convert.ToInt32(row["ColumnSize"], CultureInfo.InvariantCulture);
            }

            //Unique
            if (row.Table.Columns.IndexOf("IsUnique") > -1)
            {
                if (!ValueConverter.IsNullOrEmpty(row["IsUnique"]))
                    f.Unique = (bool)row["IsUnique"];
            }
        }
        #endregion
        #region Read from OleDbSchemaTable Row
        /// <summary>
        /// read a property from a schema table row.
        /// please exercise caution if you are using a FilterDataView (it is a slow process!)
        /// </summary>
        internal static object GetSchemaRowProperty(DataRow row, string memberName)
        {
            #region CASE 'ColumnName'
            // Row-based counterpart of GetColumnProperty that answers one member by name. It
            // returns null when the schema column is absent or its value fails IsNullOrEmpty,
            // except that NumericPrecision and NumericScale return 0 for an empty value. Those two
            // member names differ from the Precision and Scale used by GetColumnProperty.
            if (memberName == "ColumnName")
                return (string)row["ColumnName"];
            #endregion
            #region CASE 'DataType'
            else if (memberName == "Type")
                return (Type)row["DataType"];
            #endregion
            #region CASE 'ProviderType'
            else if (memberName == "NativeDbType")
            {
                //NativeDbType
                if (row.Table.Columns.IndexOf("ProviderType") > -1)
                {
                    if (!ValueConverter.IsNullOrEmpty(row["ProviderType"]))
                        return Convert.ToInt32(row["ProviderType"], CultureInfo.InvariantCulture);
                }
            }
            #endregion
            #region CASE 'PrimaryKey'
            else if (memberName == "PrimaryKey")
            {
                //PrimaryKey
                if (row.Table.Columns.IndexOf("IsKey") > -1)
                {
                    // A non-empty IsKey value is returned as it stands, true or false. IsKeyColumn
                    // is consulted only when IsKey is absent or empty.
                    if (!ValueConverter.IsNullOrEmpty(row["IsKey"]))
                        return (bool)row["IsKey"];
                }
                if (row.Table.Columns.IndexOf("IsKeyColumn") > -1)
                {
                    if (!ValueConverter.IsNullOrEmpty(row["IsKeyColumn"]))
                        return (bool)row["IsKeyColumn"];
                }
            }
            #endregion
            #region CASE 'AutoIncrement'
            else if (memberName == "AutoIncrement")
            {
                // An explicit false returns None here, whereas AssignFieldProperties leaves the
                // field untouched for false.
                if (row.Table.Columns.IndexOf("IsAutoIncrement") > -1)
                {
                    if (!ValueConverter.IsNullOrEmpty(row["IsAutoIncrement"]))
                    {
                        if ((bool)row["IsAutoIncrement"])
                            return AutoIncrementEnum.ClientAndServer;
                        return AutoIncrementEnum.None;
                    }
                }
            }
            #endregion
            #region CASE 'DataSourceReadOnly'
            else if (memberName == "DataSourceReadOnly") 
            {
                //read-only or dbidentity (SQL Server "row_version" column)
                if (row.Table.Columns.IndexOf("IsReadOnly") > -1)
                {
                    // A non-empty IsReadOnly is returned as it stands, so IsRowVersion is
                    // consulted only when IsReadOnly is absent or empty, and it can only yield
                    // true.
                    if (!ValueConverter.IsNullOrEmpty(row["IsReadOnly"]))
                        return (bool)row["IsReadOnly"];
                }
                if (row.Table.Columns.IndexOf("IsRowVersion") > -1)
                {
                    if (!ValueConverter.IsNullOrEmpty(row["IsRowVersion"]))
                    {
                        if ((bool)row["IsRowVersion"])
                            return true;
                    }
                }
            }
            #endregion
            #region CASE 'NumericPrecision'
            else if (memberName == "NumericPrecision")
            {
                //Precision
                if (row.Table.Columns.IndexOf("NumericPrecision") > -1)
                {
                    // A precision of 255 maps to 0, as in AssignFieldProperties. An empty value
                    // also yields 0, so the caller cannot tell it apart from a real 0.
                    byte i = 0;
                    object o = row["NumericPrecision"];
                    if (!ValueConverter.IsNullOrEmpty(o))
                    {
                        i = Convert.ToByte(o, CultureInfo.InvariantCulture);
                        return (i == 255) ? (byte)0 : i;
                    }
                    else
                        return i;
                }
            }
            #endregion
            #region CASE 'NumericScale'
            else if (memberName == "NumericScale")
            {
                //Scale
                if (row.Table.Columns.IndexOf("NumericScale") > -1)
                {
                    byte i = 0;
                    object o = row["NumericScale"];
                    if (!ValueConverter.IsNullOrEmpty(o))
                    {
                        i = System.Convert.ToByte(o, CultureInfo.InvariantCulture);
                        return ((i == 255) ? (byte)0 : i);
                    }
                    else
                        return i;
                }
            }
            #endregion
            #region CASE 'AllowDbNull'
            else if (memberName == "AllowDbNull")
            {
                //AllowDbNull
                if (row.Table.Columns.IndexOf("AllowDbNull") > -1)
                {
                    if (!ValueConverter.IsNullOrEmpty(row["AllowDbNull"]))
                        return (bool)row["AllowDbNull"];
                }
            }
            #endregion
            #region CASE 'ColumnSize'
            else if (memberName == "MaxLength")
            {
                //MaxLength
                if (row.Table.Columns.IndexOf("ColumnSize") > -1)
                {
                    if (!ValueConverter.IsNullOrEmpty(row["ColumnSize"]))
                        return Convert.ToInt32(row["ColumnSize"], CultureInfo.InvariantCulture);
                }
            }
            #endregion
            #region CASE 'IsUnique'
            else if (memberName == "Unique")
            {
                //Unique
                if (row.Table.Columns.IndexOf("IsUnique") > -1)
                {
                    if (!ValueConverter.IsNullOrEmpty(row["IsUnique"]))
                        return (bool)row["IsUnique"];
                }
            }
            #endregion

            return null;
        }
        #endregion
        //---------------------------------------------------------------------------
        #region RetrieveSqlFields

        /// <summary>
        /// Retrieves the structure from the table within the data source and populates the Fields collection with DbTableField objects corresponding to the fields contained within the specified DbTable.
        /// </summary>
        public static void RetrieveSqlFields(DbTable t)
        {
            // Uses the table's own select command. Passing null as sql makes GetSqlSchemaTable
            // take SelectCommandType and SelectCommandText, so the Text given here is replaced.
            RetrieveSqlFields(t, null, CommandTypeEnum.Text);
        }

        /// <summary>
        /// adds a named parameter holding the given value to a command
        /// </summary>
        private static void AddCommandParameter(IDbCommand command, string name, object value)
        {
            // Goes through IDbCommand, so the same helper serves the SqlClient and Oracle commands
            // created in this class.
            IDbDataParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// executes DbTable.SelectCommandText or another SQL statement into a data reader
        /// and returns the result as a schema table.
        /// Remember to invoke DataTable.Dispose after leaving this function.
        /// </summary>
        internal static System.Data.DataTable GetSqlSchemaTable(DbTable t, string sql, CommandTypeEnum commandType)
        {
            // A null sql means the table's own select command runs, so its command type overrides
            // the argument.
            if (sql == null)
                commandType = t.SelectCommandType;
            System.Data.DataTable dt = null;
            // Returns null without touching the database when there is no table, connection,
            // connection string or command text. Callers treat null as "nothing to read".
            if ((t == null) || (t.Connection == null) || (t.Connection.ConnectionString.Length == 0))
                return null;
            if ((t.SelectCommandText.Length == 0) && (sql == null))
                return null;

            IDataReader dr = null;
            // The table's connection is opened here and closed in the finally, whatever happens in
            // between. The schema table returned is a standalone DataTable that the caller
            // disposes.
            t.Connection.Open();
            try
            {
                IDbCommand c = t.Connection.CreateCommand(commandType, sql == null ? t.SelectCommandText : sql, false);
                // For stored procedures, parameters are discovered from catalog metadata into
                // ioArg, with their ordinal positions kept in l in the same order. When a
                // parameter reports no position, l is set to null, which selects the unordered
                // path below.
                if (commandType == CommandTypeEnum.StoredProcedure)
                {
                    //some .NET providers require that defined parameters are properly associated to a command,
                    //according to the order they are defined (e.g. SqlClient, OleDb),
                    //others just use the parameter's name (e.g. Borland) ...
                    try
                    {
                        System.Collections.ArrayList l = new System.Collections.ArrayList();
                        System.Collections.ArrayList ioArg = new System.Collections.ArrayList();
                        switch (t.Connection.ConnectionType)
                        {
                            case ConnectionTypeEnum.OleDb:
                                OleDbConnection oleDbConnection = t.Connection.DbConnection as OleDbConnection;
                                if (oleDbConnection != null)
                                {
                                    // The restrictions array is sized for the rowset, and its
                                    // first slot, the catalog, is set to the current database. The
                                    // other slots stay null and do not restrict the rowset.
                                    object[] restrictions = new object[C1OleDbConnection.GetOleDbSchemaTableColumnCount(OleDbSchemaGuid.Procedure_Parameters)];
                                    restrictions[0] = oleDbConnection.Database;
                                    System.Data.DataTable tb = 
                                        oleDbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Procedure_Parameters, restrictions);

                                    // If filtering by the current database returns no parameter
                                    // rows, the catalog is queried again without restrictions. In
                                    // that fallback, tb still comes from the Procedure_Parameters rowset.
                                    if (tb.Rows.Count == 0)
                                    {
                                        tb = oleDbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Procedure_Parameters,
                                            new object[C1OleDbConnection.GetOleDbSchemaTableColumnCount(OleDbSchemaGuid.Procedure_Parameters)]);
                                    }
                                    // Rows are matched to the command by exact, case-sensitive
                                    // comparison of PROCEDURE_NAME with the command text.
                                    foreach (System.Data.DataRow tbrow in tb.Rows)
                                    {
                                        string procname = tbrow["PROCEDURE_NAME"].ToString();
                                        if (procname != c.CommandText)
                                            continue;

                                        //get input parameter
                                        object oPType = tbrow["PARAMETER_TYPE"];
                                        if ((oPType != null) && !(Convert.IsDBNull(oPType)))
                                        {
                                            // Other PARAMETER_TYPE values are skipped, so the
                                            // command gets no parameter for them.
                                            int pType = Convert.ToInt32(oPType, CultureInfo.InvariantCulture);
                                            //input or input/output parameter
                                            if ((pType == 1) || (pType == 2))
                                            {
                                                //CREATE DbParameter - OleDb
                                                OleDbParameter p = new OleDbParameter();
                                                object pName = tbrow["PARAMETER_NAME"];
                                                if ((pName != null) && !(Convert.IsDBNull(pName)))
                                                    p.ParameterName = pName.ToString();
                                                object pDataType = tbrow["DATA_TYPE"];
                                                if ((pDataType != null) && !(Convert.IsDBNull(pDataType)))
                                                {
                                                    // DATA_TYPE goes through UInt64 and Enum.ToObject,
                                                    // so a code that no named OleDbType carries still
                                                    // becomes an OleDbType value without throwing.
                                                    ulong pt = Convert.ToUInt64(pDataType, System.Globalization.CultureInfo.InvariantCulture);
                                                    p.OleDbType = (OleDbType)Enum.ToObject(typeof(OleDbType), pt);
                                                }
                                                object pMaxLen = tbrow["CHARACTER_MAXIMUM_LENGTH"];
                                                if ((pMaxLen != null) && !(Convert.IsDBNull(pMaxLen)))
                                                    p.Size = Convert.ToInt32(pMaxLen, CultureInfo.InvariantCulture);
                                                object pOrdPos = tbrow["ORDINAL_POSITION"];
                                                if ((pOrdPos == null) || (Convert.IsDBNull(pOrdPos)))
                                                {
                                                    l = null;
                                                }
                                                else
                                                {
                                                    int k = Convert.ToInt32(pOrdPos, CultureInfo.InvariantCulture);

                                                    l.Add(k);
                                                }

                                                ioArg.Add(p);
                                            }
                                        }
                                    }
                                    tb.Dispose();
                                }
                                break;

                            case ConnectionTypeEnum.SqlServer:
                            case ConnectionTypeEnum.Oracle:
                            case ConnectionTypeEnum.MSOracle:
                                {
                                    // SQL Server reads INFORMATION_SCHEMA.PARAMETERS where
                                    // SPECIFIC_SCHEMA equals USER_NAME(), matching the upper-cased
                                    // procedure name through a bound parameter. Oracle reads
                                    // USER_ARGUMENTS instead.
                                    IDbConnection connection = t.Connection.DbConnection;
                                    if (connection != null)
                                    {
                                        IDbCommand c2 = connection.CreateCommand();
                                        string sql2 = "";
                                        if (t.Connection.ConnectionType == ConnectionTypeEnum.SqlServer)
                                        {
                                            sql2 = "SELECT PARAMETER_MODE,PARAMETER_NAME,DATA_TYPE,CHARACTER_MAXIMUM_LENGTH,ORDINAL_POSITION FROM INFORMATION_SCHEMA.PARAMETERS WHERE SPECIFIC_SCHEMA=USER_NAME() AND UPPER(SPECIFIC_NAME)=@ProcName";
                                            AddCommandParameter(c2, "@ProcName", c.CommandText.ToUpper(CultureInfo.InvariantCulture));
                                        }
                                        else
                                        {
                                            //get Oracle 8i stored proc arguments
                                            sql2 = "SELECT IN_OUT,ARGUMENT_NAME,DATA_TYPE,DATA_LENGTH,POSITION FROM USER_ARGUMENTS WHERE ";
                                            // A dotted text is split into package and object
                                            // names. For example, "PKG.PROC" binds PKG to :p1 and
                                            // PROC to :p2, while a text without a dot binds only
                                            // :p1 against OBJECT_NAME. Parts after a second dot
                                            // are not used.
                                            string[] names = c.CommandText.Split('.');
                                            if (names.Length > 1)
                                            {
                                                sql2 += " UPPER(PACKAGE_NAME) = :p1 AND UPPER(OBJECT_NAME) = :p2";
                                                AddCommandParameter(c2, "p1", names[0].ToUpper(CultureInfo.InvariantCulture));
                                                AddCommandParameter(c2, "p2", names[1].ToUpper(CultureInfo.InvariantCulture));
                                            }
                                            else
                                            {
                                                sql2 += " UPPER(OBJECT_NAME) = :p1";
                                                AddCommandParameter(c2, "p1", names[0].ToUpper(CultureInfo.InvariantCulture));
                                            }
                                        }
                                        c2.CommandText = sql2;
                                        IDataReader r = c2.ExecuteReader();
                                        while (r.Read())
                                        {
                                            object t1 = r.GetValue(0);
                                            if (!ValueConverter.IsNullOrEmpty(t1))
                                            {
                                                // The mode text decides inclusion and direction.
                                                // Text containing OUT is output, for example "OUT"
                                                // or "INOUT", both getting Output direction. Text
                                                // starting with IN but lacking OUT stays input. Any
                                                // other mode is ignored.
                                                bool outArg = t1.ToString().ToUpper(CultureInfo.InvariantCulture).IndexOf("OUT") >= 0;
                                                if (outArg || t1.ToString().ToUpper(CultureInfo.InvariantCulture).StartsWith("IN"))
                                                {
                                                    if (!outArg || (t.Connection.ConnectionType != ConnectionTypeEnum.SqlServer))
                                                    {
                                                        //stored proc 'output' parameters are not supported for SQL Server.
                                                        IDbDataParameter p = t.Connection.CreateParameter();
                                                        if (outArg)
                                                            p.Direction = System.Data.ParameterDirection.Output;
                                                        object t2 = r.GetValue(1);
                                                        if (!ValueConverter.IsNullOrEmpty(t2))
                                                            p.ParameterName = t2.ToString();
                                                        object t3 = r.GetValue(2);
                                                        if (!ValueConverter.IsNullOrEmpty(t3))
                                                        {
                                                            try
                                                            {
                                                                // The connection maps the catalog type name to a
                                                                // native code. A result of -1 or an exception leaves
                                                                // the parameter untyped instead of stopping
                                                                // discovery.
                                                                int t4 = t.Connection.GetNativeDBTypeFromInternalType(t3.ToString());
                                                                if (t4 != -1)
                                                                    t.Connection.SetNativeDBType(p, t4, typeof(object));
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                        object t5 = r.GetValue(3);
                                                        if (!ValueConverter.IsNullOrEmpty(t5))
                                                            p.Size = Convert.ToInt32(t5, CultureInfo.InvariantCulture);
                                                        //a parameter value must not be null
                                                        if (p.Value == null)
                                                            p.Value = DBNull.Value;

                                                        // As in the OLE DB branch, a missing position sets l
                                                        // to null.
                                                        object t6 = r.GetValue(4);
                                                        if (ValueConverter.IsNullOrEmpty(t6))
                                                        {
                                                            l = null;
                                                        }
                                                        else
                                                        {
                                                            int _posOrder = Convert.ToInt32(t6, CultureInfo.InvariantCulture);
                                                            l.Add(_posOrder);
                                                        }

                                                        ioArg.Add(p);
                                                    }
                                                }
                                            }
                                        }
                                        r.Close(); r = null;
                                        c2.Dispose();
                                    }
                                }
                                break;

                            case ConnectionTypeEnum.BorlandDataProvider:
                            {
                                // BDP metadata is reached by reflection through BdpServices.
                                // GetProcedureParams is asked about t.SelectCommandText and
                                // returns a DataTable with one row per parameter.
                                Type type = BdpServices.BdpConnectionType; // BdpConnection type
                                MethodInfo mInfo = type.GetMethod("GetMetaData");
                                object obj = mInfo.Invoke(t.Connection.DbConnection, null);

                                MethodInfo mGetProcedureParams = obj.GetType().GetMethod("GetProcedureParams");
                                DataTable tb = (DataTable) mGetProcedureParams.Invoke(
                                    obj, new object[] { t.SelectCommandText, "" });
                                for (int i = 0; i < tb.Rows.Count; i++)
                                {
                                    DataRow tbrow = tb.Rows[i];
                                  
                                    //get input parameter
                                    object oPType = tbrow["ParamType"];
                                    if ((oPType != null) && !(Convert.IsDBNull(oPType)))
                                    {
                                        // ParamType is unboxed as short, so the provider must
                                        // return Int16 there. ParamIN becomes Input, ParamINOUT
                                        // becomes InputOutput, and other kinds are skipped.
                                        BdpServices.BdpParamType t0 = BdpServices.ParamTypeFromInt16((short)oPType);
                                        if ((t0 == BdpServices.BdpParamType.ParamIN) || (t0 == BdpServices.BdpParamType.ParamINOUT))
                                        {
                                            IDbDataParameter p = t.Connection.CreateParameter();
                                            //parameter name
                                            object oPName = tbrow["ParamName"];
                                            if ((oPName != null) && !(Convert.IsDBNull(oPName)))
                                                p.ParameterName = oPName.ToString();
                                            //parameter datatype
                                            object oPDataType = tbrow["ParamDataType"];
                                            object oPSubType = tbrow["ParamSubtype"];
                                            if ((oPDataType != null) && (oPSubType != null) && !(Convert.IsDBNull(oPDataType)) && !(Convert.IsDBNull(oPSubType)))
                                            {
                                                short dataType = (short)oPDataType;
                                                short subType = (short)oPSubType;

                                                // ReadingOracleMapping picks a CLR type from the
                                                // data type and subtype, while the raw data type
                                                // code becomes the parameter's native type.
                                                Type t2 = ReadingOracleMapping(dataType, subType);
                                                t.Connection.SetNativeDBType(p, dataType, t2);
                                            }
                                            //parameter direction
                                            if (t0 == BdpServices.BdpParamType.ParamIN)
                                            {
                                                p.Direction = System.Data.ParameterDirection.Input;
                                            }
                                            else if (t0 == BdpServices.BdpParamType.ParamINOUT)
                                            {
                                                p.Direction = System.Data.ParameterDirection.InputOutput;
                                            }
                                            //parameter precision
                                            object oPPrec = tbrow["ParamPrecision"];
                                            if ((oPPrec != null) && !(Convert.IsDBNull(oPPrec)))
                                            {
                                                p.Precision = (byte)oPPrec;
                                            }
                                            //parameter scale
                                            object oPScale = tbrow["ParamScale"];
                                            if ((oPScale != null) && !(Convert.IsDBNull(oPScale)))
                                            {
                                                p.Scale = (byte)oPScale;
                                            }
                                            //parameter length
                                            object oPLen = tbrow["ParamLength"];
                                            if ((oPLen != null) && !(Convert.IsDBNull(oPLen)))
                                            {
                                                p.Size = (int)oPLen;
                                            }
                                            object oPOrdPos = tbrow["ParamPosition"];
                                            if ((oPOrdPos == null) || (Convert.IsDBNull(oPOrdPos)))
                                            {
                                                l = null;
                                            }
                                            else
                                            {
                                                int k = Convert.ToInt32(oPOrdPos, CultureInfo.InvariantCulture);
                                                l.Add(k);
                                            }

                                            ioArg.Add(p);
                                        }
                                    }
                                }
                                tb.Dispose();
                                break;
                            }
                        }
                        // Without positions, parameters are added in discovery order. Otherwise a
                        // selection sort adds them by ascending position: positions 3, 1, 2 are
                        // added as 1, 2, 3. Both lists shrink together, so their indices stay
                        // aligned.
                        if (l == null) // ordinal position index is not available for current provider
                        {
                            foreach (object p in ioArg)
                            {
                                c.Parameters.Add(p);
                            }
                        } 
                        else while (l.Count > 0) // order by ordinal position index
                        {
                            // find least index, and retrieve parameter from parameter collection
                            int min_val = -1, min_idx2 = -1;
                            for (int p = 0; p < l.Count; p++)
                            {
                                int posOrder = (int)l[p];
                                // A min_val of -1 stands for "no minimum yet", so the first entry
                                // scanned always becomes the starting minimum.
                                if ((posOrder < min_val) || (min_val == -1))
                                {
                                    min_val = posOrder;
                                    min_idx2 = p;
                                }
                            }

                            if((min_idx2 < 0) || (min_idx2 >= ioArg.Count)) // should never occur
                                break;

                            // append derived parameter object in new order to parameters collection of the command
                            c.Parameters.Add(ioArg[min_idx2]);

                            // remove parameter object since already retrieved
                            ioArg.RemoveAt(min_idx2);
                            l.RemoveAt(min_idx2);
                        }
                    }
                    catch
                    {
                    }
                }

                // Any failure during parameter discovery is swallowed by the empty catch, and the
                // command runs with the parameters already added. SchemaOnly asks for column
                // metadata without rows; GetSchemaTable returns one row per result column.
                dr = c.ExecuteReader(CommandBehavior.SchemaOnly);
                if (dr != null)
                {
                    dt = dr.GetSchemaTable();
                    dr.Close(); dr = null;
                }
                c.Dispose();
            }
            finally
            {
                t.Connection.Close();
            }

            return dt;
        }

        /// <summary>
        /// Retrieves the structure from the table within the data source and populates the Fields collection with DbTableField objects corresponding to the fields contained within the specified DbTable.
        /// </summary>
        public static void RetrieveSqlFields(DbTable t, string sql, CommandTypeEnum commandType)
        {
            // Synchronises t.Fields with the schema table. Existing fields are updated in place,
            // new columns get new fields, and fields not seen in the result are removed.
            if ((t == null) || (t.Connection == null) || (t.Connection.ConnectionString.Length == 0))
                return;

            System.Data.DataTable dtSchema = GetSqlSchemaTable(t, sql, commandType);
            if (dtSchema != null)
            {
                System.Collections.ArrayList alViewedFields = new ArrayList();
                int j = 0;
                for (j = 0; j < dtSchema.Rows.Count; j++)
                {
                    // if field exists, get a reference..
                    string colName = (string)dtSchema.Rows[j]["ColumnName"];
                    DbTableField f = null;
                    // A field is found by the column name. When none exists, a new one is created
                    // with t as its owner.
                    if (t.Fields.IndexOf(colName) == -1)
                    {
                        // else add new column
                        f = new DbTableField(t);
                    }
                    else
                    {
                        f = (DbTableField)t.Fields[colName];
                    }
                    // assign field properties
                    AssignFieldProperties(f, dtSchema.Rows[j]);

                    // Uniqueness is enforced after the properties are copied, because
                    // AssignFieldProperties sets Name back to the column name.
                    f.Name = C1.Data.SchemaObjects.Schema.GetUniqueName(t.Fields, f.Name + "_", f.Name, f); 

                    alViewedFields.Add(f);
                }

                // remove Fields which need not exist anymore
                j = 0;
                // The removal loop advances only when nothing was removed, so indices stay valid.
                // For example, fields A, B and C with only A and C seen leaves A and C.
                while (j < t.Fields.Count)
                {
                    if (alViewedFields.IndexOf(t.Fields[j]) == -1)
                        t.Fields.RemoveAt(j);
                    else
                        j++;
                }
            }
        }

        /// <summary>
        /// executes select command text into a new data table
        /// </summary>
        public System.Data.DataTable RetrieveSqlFieldsToDataTable(DbTable t)
        {
            // Builds or rebuilds an iDataSet table named after t. A temporary DbTableField per
            // schema row lets both AssignFieldProperties overloads do the conversion. Returns null
            // when there is nothing to read.
            System.Data.DataTable dtSchema = GetSqlSchemaTable(t, t.SelectCommandText, t.SelectCommandType);
            if (dtSchema != null)
            {
                // remove old Table - if any.
                if (iDataSet.Tables.IndexOf(t.Name) > -1)
                    iDataSet.Tables.Remove(t.Name);
                // Any table with this name was removed first, because DataTableCollection.Add
                // throws on a duplicate name.
                System.Data.DataTable newT = InternalDataSet.Tables.Add(t.Name);

                // create new Column
                for (int j = 0; j < dtSchema.Rows.Count; j++)
                {
                    DbTableField f = new DbTableField();
                    // assign field properties
                    AssignFieldProperties(f, dtSchema.Rows[j]);
                    // The column joins newT before its properties are assigned, so a key field can
                    // be appended to newT.PrimaryKey. The ownerless field only carries values from
                    // the schema row to the column.
                    System.Data.DataColumn newC = newT.Columns.Add();
                    AssignFieldProperties(newC, f);
                }

                return newT;
            }
            return null;
        }

        /// <summary>
        /// retrieves the Fields collection of the dbTable into which records are being imported, 
        /// using indicated connection and table properties.
        /// </summary>
        public static void RetrieveFields(DbTable t, bool recreateAll)
        {
            // Without a connection nothing happens, even when recreateAll is set.
            if (t.Connection == null)
            {
                return;
            }
            if (recreateAll)
            {
                t.Fields.Clear();
            }
            // Bound tables describe the real database table. OLE DB reads it through a schema-only
            // SELECT *, and other providers through a temporary SchemaImporter. Unbound tables
            // fall back to their own select command.
            if (t.DataMode == DataModeEnum.Bound)
            {
                if (t.Connection.ConnectionType == ConnectionTypeEnum.OleDb)
                {
                    //read schema information through a schema-only query
                    string tName = t.DbTableName;
                    // The table name is quoted with the provider's marks when QuoteIfNeeded
                    // decides to, so the built SELECT addresses it as the provider expects.
                    NameHelper.QuoteIfNeeded(ref tName, t.Connection.SqlInfo.LeftNameQuotationMark,
                                             t.Connection.SqlInfo.RightNameQuotationMark,
                                             t.Connection.SqlInfo.AlwaysEscapeNames);
                    SchemaImporter.RetrieveSqlFields(t, "SELECT * FROM " + tName, CommandTypeEnum.Text);
                }
                else
                {
                    //retrieve schema information through the importer
                    ArrayList selectedTables = new ArrayList();
                    selectedTables.Add(t.DbTableName);

                    // The temporary importer accepts every table type and loads only this table.
                    // Since it passes a filter list, it also skips relationships.
                    // ImportTableStructure then adds new columns without removing old fields,
                    // while the OLE DB path removes fields that are no longer present.
                    SchemaImporter importer = new SchemaImporter(t.Schema, t.Connection.ConnectionType);
                    for (int i = 0; i < importer.TableTypes.Count; i++)
                        importer.TableTypes[i].ShouldImport = true;
                    importer.Open(t.Connection.ConnectionString, false, selectedTables);
                    importer.ImportTableStructure(t, t.DbTableName);
                }
            }
            else
            {
                RetrieveSqlFields(t);
            }
        }

        #endregion
        #endregion

        //---------------------------------------------------------------------------
        #region Helpers

        private static bool AnalyzeAndStripNameElement(ref string s)
        {
            // Removes trailing NUL characters from a name and reports whether any were present.
            // For example, "Orders\0\0" becomes "Orders". The callers in this class ignore the
            // return value.
            if((s.Length > 0) && (s[s.Length - 1] == (char)0))
            {
                s = s.TrimEnd('\0');
                return true;
            }
            return false;
        }

        /// <summary>
        /// locate table with specified name (schemaName.)tableName
        /// </summary>
        private DataTable 
            FindTable(string schemaName, string tableName) 
        {
            // Matches first by a qualified "schema.table" TableName, then by plain name, ignoring
            // case. For example, ("sales", "Orders") accepts "sales.Orders", or "Orders" whose
            // SchemaName is sales or which has no SchemaName, but not "Orders" with SchemaName hr.
            // An empty schema accepts the first plain match.
            for(int j = 0; j < iDataSet.Tables.Count; j++)
            {
                DataTable dt = iDataSet.Tables[j];
                if(schemaName.Length > 0)
                {
                    if(string.Compare(schemaName + "." + tableName, dt.TableName, true, CultureInfo.InvariantCulture) == 0)
                        return dt;
                }
                if(string.Compare(tableName, dt.TableName, true, CultureInfo.InvariantCulture) == 0)
                {
                    if(dt.ExtendedProperties.Contains("SchemaName") && (schemaName.Length > 0))
                    {
                        string s = (string)dt.ExtendedProperties["SchemaName"];
                        if(string.Compare(s, schemaName, true, CultureInfo.InvariantCulture) == 0)
                            return dt;
                    }
                    else return dt;
                }
            }
            return null;
        }

        private static bool StringCollectionContains(System.Collections.ArrayList sc, string item) 
        {
            // Case-insensitive membership test over a list of objects. An entry matches either as
            // a whole or, when it contains a dot, by its part after the first dot once
            // ParseBracketedName has processed it. For example, an entry "dbo.Orders" can match
            // the item "Orders".
            for(int i = 0; i < sc.Count; i++)
            {
                string s = sc[i].ToString();
                if(string.Compare(s, item, true, CultureInfo.InvariantCulture) == 0)
                    return true;
                int p = s.IndexOf('.');
                if(p > -1)
                {
                    string t = s.Substring(p + 1);
                    if(t.Length > 0)
                    {
                        int dummy = 0;
                        t = NameHelper.ParseBracketedName(t, ref dummy); // remove schema name qualifier
                        if(string.Compare(t, item, true, CultureInfo.InvariantCulture) == 0)
                            return true;
                    }
                }
            }
            return false;
        }

        #endregion
        // database-specific import routines
        #region Sql Server/OleDb/Oracle/BorlandDP
        #region Open OleDb
        private void OpenOleDb(Connection connection, bool tableNamesOnly, ArrayList onlyTheseTables)
        {
            // Reads the OLE DB Tables rowset without restrictions, then a Columns rowset for each
            // accepted table, then Primary_Keys and, when no filter list was given, Foreign_Keys.
            // Rowset columns are found by name, and the method returns quietly if TABLE_NAME or
            // TABLE_TYPE is absent.
            OleDbConnection _connection = connection.DbConnection as OleDbConnection;
            if (_connection == null)
                return;

            System.Data.DataTable schemaTable = _connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables,
                new object[C1OleDbConnection.GetOleDbSchemaTableColumnCount(OleDbSchemaGuid.Tables)]);

            int fTable = schemaTable.Columns.IndexOf("TABLE_NAME");
            if (fTable < 0)
                return;
            int fType = schemaTable.Columns.IndexOf("TABLE_TYPE");
            if (fType < 0)
                return;

            //note: OleDb 'catalog' and 'schema' need not be supported in OleDb providers
            bool bCatalog = true;
            bool bSchema = true;
            // build per-import parameters
            bool hasSchemaName = false, hasCatalogName = false;
            // Catalog and schema columns are optional in OLE DB rowsets, so their presence decides
            // whether rows are qualified below.
            int fSchema = schemaTable.Columns.IndexOf("TABLE_SCHEMA");
            if (fSchema < 0)
                bSchema = false;
            int fCatalog = schemaTable.Columns.IndexOf("TABLE_CATALOG");
            if (fCatalog < 0)
                bCatalog = false;
            // determine if specific to particular schema
            bool singleSchema = true, hasConnSchemaName = false;
            string schemaName = "";
            if (bSchema)
            {
                // One pass learns whether more than one schema appears and whether one of them
                // equals the user id. For example, schemas {sales, hr} with user hr set
                // hasConnSchemaName, which turns owner filtering on.
                for (int i = 0; i < schemaTable.Rows.Count; i++)
                {
                    object o = schemaTable.Rows[i][fSchema];
                    if ((o != null) && !(Convert.IsDBNull(o)))
                    {
                        string oo = o.ToString();
                        if (oo.Length > 0)
                        {
                            if (schemaName.Length == 0)
                                schemaName = oo;
                            else if (oo != schemaName)
                                singleSchema = false;
                            if (oo == this._userId)
                                hasConnSchemaName = true;
                        }
                    }
                }
            }
            // With a single schema there is nothing to filter by owner, so owner filtering is
            // switched off.
            if (singleSchema)
                hasConnSchemaName = false;

            for (int i = 0; i < schemaTable.Rows.Count; i++)
            {
                string s = schemaTable.Rows[i][fTable].ToString();
                AnalyzeAndStripNameElement(ref s); 
                string tabType = schemaTable.Rows[i][fType].ToString();
                string sName = "";
                if (bSchema)
                {
                    object o = schemaTable.Rows[i][fSchema];
                    hasSchemaName = (o != null) && !(Convert.IsDBNull(o));
                    if (hasSchemaName)
                        sName = o.ToString();
                    if (sName.Length == 0)
                        hasSchemaName = false;
                }
                string cattalogName = "";
                if (bCatalog)
                {
                    object o = schemaTable.Rows[i][fCatalog];
                    hasCatalogName = (o != null) && !(Convert.IsDBNull(o));
                    if (hasCatalogName)
                        cattalogName = o.ToString();
                    if (cattalogName.Length == 0)
                        hasCatalogName = false;
                }

                // A row is skipped when owner filtering is on and its schema is a different
                // non-empty name, or when its type may not be imported. For example, user hr skips
                // sales.Orders but keeps hr.Orders and rows with an empty schema.
                if((hasConnSchemaName && (this._userId != null) && (this._userId.Length > 0) && (sName.Length > 0) && (sName != this._userId)) // value of user ID is specified, but sName is not one of it
                || (!MayImportType(tabType))) // table-type is not specified to be imported
                {
                    continue;
                }

                // skip filtered tables
                if (!tableNamesOnly && (onlyTheseTables != null) && !StringCollectionContains(onlyTheseTables, s))
                    continue;

                // The filter list applies only to full imports; names-only mode lists every
                // accepted table. iDataSet is keyed by the bare name, so when the same name
                // appears twice the first row wins.
                if (!this.iDataSet.Tables.Contains(s))
                {
                    DataTable dt = this.iDataSet.Tables.Add(s);
                    if (hasSchemaName)
                        dt.ExtendedProperties.Add("SchemaName", sName);
                    //note: catalog name is discarded and NOT stored in the returned DataSet

                    if (tableNamesOnly)
                        continue;

                    // import available columns and key column specifications
                    object[] restrictions = new object[C1OleDbConnection.GetOleDbSchemaTableColumnCount(OleDbSchemaGuid.Columns)];
                    // Restrictions follow the rowset order catalog, schema, table. The table slot
                    // is always set; catalog and schema are set only when the row carried them,
                    // and null slots do not restrict.
                    restrictions[2] = s;
                    if (hasCatalogName)
                        restrictions[0] = cattalogName;
                    if (hasSchemaName)
                        restrictions[1] = sName;
                    System.Data.DataTable tbc = _connection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, restrictions);
                    for (int h = 0; h < tbc.Rows.Count; h++)
                    {
                        // The column name is read by position 3 of the Columns rowset, while the
                        // other attributes are found by name.
                        string colName = tbc.Rows[h][3].ToString(); // Column Name
                        AnalyzeAndStripNameElement(ref colName);

                        System.Data.DataColumn dc = dt.Columns.Add(colName);

                        // assign attributes available ...
                        OleDbType nativeDB = 0;
                        int fDataType = tbc.Columns.IndexOf("DATA_TYPE");
                        if (fDataType > -1)
                        {
                            // DATA_TYPE becomes an OleDbType, from which a CLR type is derived; an
                            // unmapped type, reported as object, falls back to string. The raw
                            // code is kept as NativeDbType for ImportTableStructure's size rules.
                            nativeDB = (OleDbType)(Convert.ToInt32(tbc.Rows[h][fDataType],
                                CultureInfo.InvariantCulture));
                            System.Type t1 = FieldTypes.OleDBTypeToStdType(nativeDB);
                            if (t1 == typeof(object)) // discard this type of association
                                t1 = typeof(string);
                            dc.DataType = t1;
                            dc.ExtendedProperties["NativeDbType"] = (int)nativeDB;
                        }
                        int fColumnFlags = tbc.Columns.IndexOf("COLUMN_FLAGS");
                        if (fColumnFlags > -1)
                        {
                            // COLUMN_FLAGS goes through Convert.ToInt32 before widening, so only
                            // the low 32 bits are tested. Neither write bit gives ReadOnly, and
                            // either the row-id or the row-version bit gives RowIdentity.
                            long colFlags = Convert.ToInt32(tbc.Rows[h][fColumnFlags], CultureInfo.InvariantCulture);
                            if ((colFlags & (ColumnFlagWriteUnknown | ColumnFlagWrite)) == 0)
                                dc.ExtendedProperties["ReadOnly"] = true;
                            if (((colFlags & ColumnFlagIsRowId) != 0) ||
                                ((colFlags & ColumnFlagIsRowVer) != 0))
                                dc.ExtendedProperties["RowIdentity"] = true;
                        }
                        // Precision and scale are read only for Decimal, VarNumeric, DBTimeStamp
                        // and Numeric columns; other columns get no Precision or Scale key.
                        switch (nativeDB)
                        {
                            case OleDbType.Decimal:
                            case OleDbType.VarNumeric:
                            case OleDbType.DBTimeStamp:
                            case OleDbType.Numeric:
                                {
                                    int fNumPrec = tbc.Columns.IndexOf("NUMERIC_PRECISION");
                                    if (fNumPrec > -1)
                                    {
                                        object chk = tbc.Rows[h][fNumPrec];
                                        if ((chk != null) && !(chk.Equals(System.DBNull.Value)))
                                        {
                                            dc.ExtendedProperties["Precision"] = System.Convert.ChangeType(chk, typeof(byte), CultureInfo.InvariantCulture);
                                        }
                                    }

                                    int fNumScale = tbc.Columns.IndexOf("NUMERIC_SCALE");
                                    if (fNumScale > -1)
                                    {
                                        object chk = tbc.Rows[h][fNumScale];
                                        if ((chk != null) && !(chk.Equals(System.DBNull.Value)))
                                        {
                                            dc.ExtendedProperties["Scale"] = System.Convert.ChangeType(chk, typeof(byte), CultureInfo.InvariantCulture);
                                        }
                                    }

                                }
                                break;
                        }

                        int fColLen = tbc.Columns.IndexOf("CHARACTER_MAXIMUM_LENGTH");
                        if (fColLen > -1)
                        {
                            object chk = tbc.Rows[h][fColLen];
                            if ((chk != null) && !(chk.Equals(System.DBNull.Value)))
                            {
                                try
                                {
                                    // A length that does not fit an int makes ChangeType throw,
                                    // and int.MaxValue is stored instead. For example, 4294967295
                                    // becomes 2147483647.
                                    dc.ExtendedProperties["MaxLength"] = System.Convert.ChangeType(chk, typeof(int), CultureInfo.InvariantCulture);
                                }
                                catch
                                {
                                    dc.ExtendedProperties["MaxLength"] = int.MaxValue;
                                }
                            }
                        }

                        int fNull = tbc.Columns.IndexOf("IS_NULLABLE");
                        if (fNull > -1)
                        {
                            object chk = tbc.Rows[h][fNull];
                            if ((chk != null) && !(chk.Equals(System.DBNull.Value)))
                            {
                                dc.ExtendedProperties["Nullable"] = System.Convert.ChangeType(chk, typeof(bool), CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
            }

            // Names-only mode stops here, before keys and relationships.
            if (tableNamesOnly)
                return;

            // primary key ...
            schemaTable.Clear();
            // The old rows were cleared first. If the Primary_Keys request throws, schemaTable
            // remains the emptied Tables rowset, which has no COLUMN_NAME column, so the key step
            // below is skipped.
            try
            {
                schemaTable = _connection.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys,
                    new object[C1OleDbConnection.GetOleDbSchemaTableColumnCount(OleDbSchemaGuid.Primary_Keys)]);
            }
            catch {}
            int i_fTABLE_NAME = schemaTable.Columns.IndexOf("TABLE_NAME");
            int i_fCOLUMN_NAME = schemaTable.Columns.IndexOf("COLUMN_NAME");
            int i_fTABLE_SCHEMA = schemaTable.Columns.IndexOf("TABLE_SCHEMA");
            if ((i_fTABLE_NAME > -1) && (i_fCOLUMN_NAME > -1))
            {
                for (int i = 0; i < schemaTable.Rows.Count; i++)
                {
                    // builds schema name that matches parameters - if any
                    string sName = "";
                    if (i_fTABLE_SCHEMA > -1)
                    {
                        object o = schemaTable.Rows[i][i_fTABLE_SCHEMA];
                        hasSchemaName = (o != null) && !(Convert.IsDBNull(o));
                        if (hasSchemaName)
                            sName = o.ToString();
                    }
                    //note: attributes only hold for specific connection settings
                    if (!hasConnSchemaName || (this._userId == null) || (this._userId.Length == 0) || (sName.Length == 0) || (sName == this._userId))
                    {
                        // Key rows are filtered by the same owner rule as tables. With user hr, a
                        // key row in sales is dropped, while rows without a schema pass.
                        string t = schemaTable.Rows[i][i_fTABLE_NAME].ToString();
                        AnalyzeAndStripNameElement(ref t);
                        // Each key column is appended to the table's PrimaryKey, so multi-column
                        // keys are built in rowset order. Assigning the new array replaces the
                        // table's key each time.
                        System.Data.DataTable dt = FindTable(sName, t);
                        if (dt != null)
                        {
                            string c = schemaTable.Rows[i][i_fCOLUMN_NAME].ToString();
                            AnalyzeAndStripNameElement(ref c);
                            System.Data.DataColumn dc = dt.Columns[c];
                            if (dc != null)
                            {
                                int idx = dt.PrimaryKey.GetLength(0);
                                System.Data.DataColumn[] newPK = new System.Data.DataColumn[idx + 1];
                                System.Array.Copy(dt.PrimaryKey, 0, newPK, 0, idx);
                                newPK[idx] = dc;
                                dt.PrimaryKey = newPK;
                            }

                        }
                    }
                }
            }

            // Filtered imports stop here, so only unfiltered imports collect relationships. The
            // Foreign_Keys request below is guarded the same way as the key request.
            if (onlyTheseTables != null)
                return;

            // foreign key
            schemaTable.Clear();
            try
            {
                schemaTable = _connection.GetOleDbSchemaTable(OleDbSchemaGuid.Foreign_Keys,
                    new object[C1OleDbConnection.GetOleDbSchemaTableColumnCount(OleDbSchemaGuid.Foreign_Keys)]);
            }
            catch {}
            int fPK_TABLE_NAME = schemaTable.Columns.IndexOf("PK_TABLE_NAME");
            int fPK_COLUMN_NAME = schemaTable.Columns.IndexOf("PK_COLUMN_NAME");
            int fFK_TABLE_NAME = schemaTable.Columns.IndexOf("FK_TABLE_NAME");
            int fFK_COLUMN_NAME = schemaTable.Columns.IndexOf("FK_COLUMN_NAME");
            int fFK_NAME = schemaTable.Columns.IndexOf("FK_NAME");
            int fFK_TABLE_SCHEMA = schemaTable.Columns.IndexOf("FK_TABLE_SCHEMA");
            int fPK_TABLE_SCHEMA = schemaTable.Columns.IndexOf("PK_TABLE_SCHEMA");
            if ((fPK_TABLE_NAME < 0) || (fPK_COLUMN_NAME < 0) || (fFK_TABLE_NAME < 0) || (fFK_COLUMN_NAME < 0))
                return;


            for (int i = 0; i < schemaTable.Rows.Count; i++)
            {
                string pkTableName = schemaTable.Rows[i][fPK_TABLE_NAME].ToString();
                AnalyzeAndStripNameElement(ref pkTableName);
                string fkTableName = schemaTable.Rows[i][fFK_TABLE_NAME].ToString();
                AnalyzeAndStripNameElement(ref fkTableName);
                string pkColumnName = schemaTable.Rows[i][fPK_COLUMN_NAME].ToString();
                AnalyzeAndStripNameElement(ref pkColumnName);
                string fkColumnName = schemaTable.Rows[i][fFK_COLUMN_NAME].ToString();
                AnalyzeAndStripNameElement(ref fkColumnName);

                string pkSchemaName = "", fkSchemaName = "";
                if ((fPK_TABLE_SCHEMA > -1) && (fFK_TABLE_SCHEMA > -1))
                {
                    // With owner filtering on, a foreign key is kept only when both ends are in
                    // the user's own schema. For example, user hr keeps hr-to-hr links and skips
                    // hr-to-sales links.
                    if (hasConnSchemaName && !((this._userId == null) || (this._userId.Length == 0)))
                    {
                        object pkSchemaObj = schemaTable.Rows[i][fPK_TABLE_SCHEMA];
                        object fkSchemaObj = schemaTable.Rows[i][fFK_TABLE_SCHEMA];

                        if ((pkSchemaObj != null) && !(Convert.IsDBNull(pkSchemaObj)))
                            pkSchemaName = pkSchemaObj.ToString();
                        if ((fkSchemaObj != null) && !(Convert.IsDBNull(fkSchemaObj)))
                            fkSchemaName = fkSchemaObj.ToString();

                        //note: attributes only hold for specific connection settings
                        if ((pkSchemaName != fkSchemaName)
                            || (this._userId != pkSchemaName)
                            || (this._userId != fkSchemaName))
                            continue;
                    }
                }

                // Tables are looked up with the name as reported, then with surrounding spaces
                // trimmed. The trimmed name is kept for the default relation name. Columns below
                // follow the same two-step lookup.
                DataTable pkTable = FindTable(pkSchemaName, pkTableName);
                if (pkTable == null)
                {
                    //have to consider whether table is in brackets or not to find table
                    pkTable = FindTable(pkSchemaName, pkTableName.Trim());
                    if (pkTable != null)
                    {
                        pkTableName = pkTableName.Trim();
                    }
                }

                DataTable fkTable = FindTable(fkSchemaName, fkTableName);
                if (fkTable == null)
                {
                    //have to consider whether table is in brackets or not to find table
                    fkTable = FindTable(fkSchemaName, fkTableName.Trim());
                    if (fkTable != null)
                    {
                        fkTableName = fkTableName.Trim();
                    }
                }

                if ((pkTable != null) && (fkTable != null))
                {
                    System.Data.DataColumn fkCol = fkTable.Columns[fkColumnName];
                    if (fkCol == null)
                    {
                        fkCol = fkTable.Columns[fkColumnName.Trim()];
                        if (fkCol != null)
                        {
                            fkColumnName = fkColumnName.Trim();
                        }
                    }
                    System.Data.DataColumn pkCol = pkTable.Columns[pkColumnName];
                    if (pkCol == null)
                    {
                        pkCol = pkTable.Columns[pkColumnName.Trim()];
                        if (pkCol != null)
                        {
                            pkColumnName = pkColumnName.Trim();
                        }
                    }
                    if ((fkCol != null) && (pkCol != null))
                    {
                        string newRelName = "";
                        object oFK_NAME = null;
                        if (fFK_NAME >= 0)
                        {
                            oFK_NAME = schemaTable.Rows[i][fFK_NAME];
                        }
                        if (!ValueConverter.IsNullOrEmpty(oFK_NAME))
                        {
                            newRelName = oFK_NAME.ToString();
                        }
                        else
                        {
                            // Rows without a constraint name are named "parent - child", for
                            // example "Customers - Orders", so unnamed keys between the same two
                            // tables merge into one relation.
                            newRelName = pkTableName + " - " + fkTableName;
                        }
                        // Foreign_Keys returns one row per column pair, so rows sharing a name
                        // accumulate into one RelationInfo. For example, a two-column key gives
                        // two rows and a relation with two column pairs in rowset order.
                        RelationInfo f = relDictionary[newRelName] as RelationInfo;
                        if (f == null)
                        {
                            f = new RelationInfo(newRelName);
                            f.ParentTableName = pkTable.TableName;
                            f.ChildTableName = fkTable.TableName;
                            relDictionary.Add(newRelName, f);
                        }

                        f.ParentColumns.Add(pkCol.ColumnName);
                        f.ChildColumns.Add(fkCol.ColumnName);
                    }
                }
            }
        }
        #endregion
        #region OpenSqlServer
        private void OpenSqlServer(Connection connection, bool tableNamesOnly, ArrayList onlyTheseTables)
        {
            // Entry 1 of the SQL Server list is the accessible-tables choice. When it is checked,
            // the sysobjects-based routine replaces this one entirely.
            if(fTablePairs[1].ShouldImport)
            {
                OpenSqlServerAccessibleTables(connection, tableNamesOnly, onlyTheseTables);
                return;
            }

            SqlConnection _connection = connection.DbConnection as SqlConnection;
            if (_connection == null)
                return;

            // USER_NAME() gives the current database user. Only tables whose TABLE_SCHEMA equals
            // it are kept, and an empty result turns that filter off.
            SqlCommand cmd = _connection.CreateCommand();
            cmd.CommandText = "SELECT USER_NAME()";
            string userName = cmd.ExecuteScalar() as string;
            if(userName == null)
                userName = "";
            cmd.Dispose();

            SqlCommand cmd2 = _connection.CreateCommand();
            // Ordering by type and then name puts base tables before views in iDataSet, and the
            // column and key loops below follow that order.
            cmd2.CommandText = "SELECT TABLE_SCHEMA,TABLE_NAME,TABLE_TYPE FROM INFORMATION_SCHEMA.TABLES ORDER BY TABLE_TYPE,TABLE_NAME";
            SqlDataReader dr = cmd2.ExecuteReader();
            while (dr.Read())
            {
                string sName = dr.GetString(0);
                string s = dr.GetString(1);
                string tabType = dr.GetString(2);
                // INFORMATION_SCHEMA reports BASE TABLE, which is mapped to the TABLE name used in
                // the table-type list.
                if (tabType == "BASE TABLE")
                    tabType = "TABLE";

                if (MayImportType(tabType))
                {
                    // only tables owned by the current user
                    if((userName.Length == 0) || (userName == sName))
                    {
                        // skip filtered tables
                        if (tableNamesOnly || (onlyTheseTables == null) || StringCollectionContains(onlyTheseTables, s))
                        {
                            // iDataSet is keyed by the bare table name and the schema is dropped.
                            // The user filter above keeps the tables read here within one schema
                            // when a user name is known.
                            if (!iDataSet.Tables.Contains(s))
                            {
                                // do not import these Tables (don't know how to get column info.) ..
                                if (!((s == "dtproperties") && (tabType == "TABLE")))
                                {
                                    iDataSet.Tables.Add(s);
                                }
                            }
                        }
                    }
                }
            }
            dr.Close();
            cmd2.Dispose();

            if (!tableNamesOnly)
            {
                // column attributes
                SqlCommand cmd3 = _connection.CreateCommand();
                foreach (System.Data.DataTable tab in iDataSet.Tables)
                {
                    // Each table's columns come from a schema-only SELECT on the bracket-quoted
                    // name, with ] doubled. For example, a table named a]b is queried as [a]]b].
                    cmd3.CommandText = "SELECT * FROM [" + tab.TableName.Replace("]", "]]") + "]";
                    SqlDataReader dr2 = cmd3.ExecuteReader(CommandBehavior.SchemaOnly);
                    System.Data.DataTable dtSchema = dr2.GetSchemaTable();
                    dr2.Close();

                    // assign type and switch on and off important switches, such as mode
                    foreach (System.Data.DataRow row in dtSchema.Rows)
                    {
                        // The column is created with the provider's CLR type. Extended properties
                        // then record size, precision, scale, uniqueness, nullability, provider
                        // type code, identity and read-only state for AssignFieldProperties.
                        System.Data.DataColumn dc = tab.Columns.Add((string)row["ColumnName"], (System.Type)row["DataType"]);

                        object oChk = row["ColumnSize"];
                        if((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                        {
                            try
                            {
                                dc.ExtendedProperties["MaxLength"] = System.Convert.ChangeType(oChk, typeof(int), CultureInfo.InvariantCulture);
                            }
                            catch
                            {
                                dc.ExtendedProperties["MaxLength"] = int.MaxValue;
                            }
                        }
                        // Precision and scale are kept only for decimal, float and double columns,
                        // with 255 stored as 0.
                        if((dc.DataType == typeof(decimal))
                        || (dc.DataType == typeof(float))
                        || (dc.DataType == typeof(double)))
                        {
                            oChk = row["NumericPrecision"];
                            if((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                            {
                                byte i = (byte)System.Convert.ChangeType(oChk, typeof(byte), CultureInfo.InvariantCulture);
                                dc.ExtendedProperties["Precision"] = ((i == 255) ? (byte)0 : i);
                            }

                            oChk = row["NumericScale"];
                            if((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                            {
                                byte i = (byte)System.Convert.ChangeType(oChk, typeof(byte), CultureInfo.InvariantCulture);
                                dc.ExtendedProperties["Scale"] = ((i == 255) ? (byte)0 : i);
                            }
                        }
                        oChk = row["IsUnique"];
                        if((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                        {
                            dc.ExtendedProperties["Unique"] = System.Convert.ChangeType(oChk, typeof(bool), CultureInfo.InvariantCulture);
                        }
                        oChk = row["AllowDBNull"];
                        if((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                        {
                            dc.ExtendedProperties["Nullable"] = System.Convert.ChangeType(oChk, typeof(bool), CultureInfo.InvariantCulture);
                        }

                        oChk = row["ProviderType"];
                        if((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                        {
                            dc.ExtendedProperties["NativeDbType"] = System.Convert.ChangeType(oChk, typeof(int), CultureInfo.InvariantCulture);
                        }

                        // Identity columns are marked RowIdentity, which later makes the field
                        // read-only and ClientAndServer auto-increment.
                        oChk = row["IsIdentity"];
                        if((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                        {
                            if((bool)System.Convert.ChangeType(oChk, typeof(bool), CultureInfo.InvariantCulture))
                            {
                                dc.ExtendedProperties["RowIdentity"] = true;
                            }
                        }
                        oChk = row["IsReadOnly"];
                        if((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                        {
                            if((bool)System.Convert.ChangeType(oChk, typeof(bool), CultureInfo.InvariantCulture))
                            {
                                dc.ExtendedProperties["ReadOnly"] = true;
                            }
                        }
                    }
                }
                cmd3.Dispose();

                //primary key
                SqlCommand cmd4 = _connection.CreateCommand();
                // Keys take two queries per table: the PRIMARY KEY constraint name from
                // TABLE_CONSTRAINTS, then the columns of that constraint from KEY_COLUMN_USAGE.
                // Prepare runs on first use inside the loop, so an empty DataSet never prepares
                // them.
                cmd4.CommandText = "SELECT CONSTRAINT_NAME,CONSTRAINT_TYPE FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS WHERE TABLE_NAME = @TableName";
                SqlParameter cmd4_pp1 = new SqlParameter("@TableName", SqlDbType.NVarChar, 128);
                cmd4.Parameters.Add(cmd4_pp1);
                SqlCommand cmd5 = _connection.CreateCommand();
                cmd5.CommandText = "SELECT COLUMN_NAME,CONSTRAINT_NAME FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE WHERE TABLE_NAME = @TableName";
                SqlParameter cmd5_pp1 = new SqlParameter("@TableName", SqlDbType.NVarChar, 128);
                cmd5.Parameters.Add(cmd5_pp1);

                bool bConsPrepared = false;
                bool bColPrepared = false;
                foreach (System.Data.DataTable t in iDataSet.Tables)
                {
                    if (!bConsPrepared)
                    {
                        cmd4.Prepare();
                        bConsPrepared = true;
                    }
                    string pkConstraintName = "";
                    cmd4_pp1.Value = t.TableName;
                    SqlDataReader dr2 = cmd4.ExecuteReader();
                    while (dr2.Read())
                    {
                        string constraintName = dr2.GetString(0);
                        string constraintType = dr2.GetString(1);
                        if (constraintType == "PRIMARY KEY")
                        {
                            pkConstraintName = constraintName;
                            break;
                        }
                    }
                    dr2.Close();
                    if (!bColPrepared)
                    {
                        cmd5.Prepare();
                        bColPrepared = true;
                    }
                    cmd5_pp1.Value = t.TableName;
                    SqlDataReader dr3 = cmd5.ExecuteReader();
                    while (dr3.Read())
                    {
                        string columnName = dr3.GetString(0);
                        string constraintName = dr3.GetString(1);
                        // The key constraint's columns are appended in reader order. A table
                        // without a PRIMARY KEY constraint keeps an empty pkConstraintName, which
                        // matches no constraint row.
                        if ((constraintName == pkConstraintName) && t.Columns.Contains(columnName))
                        {
                            System.Data.DataColumn dc = t.Columns[columnName];
                            int n = t.PrimaryKey.GetLength(0);
                            System.Data.DataColumn[] newPK = new System.Data.DataColumn[n + 1];
                            System.Array.Copy(t.PrimaryKey, 0, newPK, 0, n);
                            newPK[n] = dc;
                            t.PrimaryKey = newPK;
                        }
                    }
                    dr3.Close();
                }
                cmd5.Dispose();
                cmd4.Dispose();

                if (onlyTheseTables == null)
                {
                    /**
                    * This algorithm follows constraints and their respective column(s) on both
                    * sides, akin to an inner join in set-theoretic terms.
                    */
                    System.Collections.ArrayList fConstraintNameCollection = new System.Collections.ArrayList();
                    System.Collections.ArrayList pConstraintNameCollection = new System.Collections.ArrayList();
                    SqlCommand cmd6 = _connection.CreateCommand();
                    // Each foreign-key constraint is paired with the constraint it references. The
                    // two lists stay index-aligned, so entry j of one belongs to entry j of the
                    // other.
                    cmd6.CommandText = "SELECT T.CONSTRAINT_NAME,R.UNIQUE_CONSTRAINT_NAME FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS T JOIN INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS R ON (T.CONSTRAINT_NAME = R.CONSTRAINT_NAME) WHERE T.CONSTRAINT_TYPE = 'FOREIGN KEY'";
                    SqlDataReader dr4 = cmd6.ExecuteReader();
                    while (dr4.Read())
                    {
                        fConstraintNameCollection.Add(dr4.GetString(0));
                        pConstraintNameCollection.Add(dr4.GetString(1));
                    }
                    dr4.Close();
                    cmd6.Dispose();

                    SqlCommand cmd7 = _connection.CreateCommand();
                    // For each pair, one query returns the key columns of both constraints into
                    // four parallel lists: constraint, table, column and ordinal position. A row
                    // whose position cannot be read is skipped before anything is added, which
                    // keeps the lists aligned.
                    cmd7.CommandText = "SELECT CONSTRAINT_NAME,TABLE_NAME,COLUMN_NAME,ORDINAL_POSITION FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE WHERE CONSTRAINT_NAME = @ForeignKey OR CONSTRAINT_NAME = @PrimaryKey";
                    SqlParameter cmd7_pp1 = new SqlParameter("@ForeignKey", SqlDbType.VarChar, 256);
                    SqlParameter cmd7_pp2 = new SqlParameter("@PrimaryKey", SqlDbType.VarChar, 256);
                    cmd7.Parameters.Add(cmd7_pp1);
                    cmd7.Parameters.Add(cmd7_pp2);


                    bool bStmtPrepared7 = false;
                    System.Collections.ArrayList keyConstraintArray = new System.Collections.ArrayList();
                    System.Collections.ArrayList keyTableArray = new System.Collections.ArrayList();
                    System.Collections.ArrayList keyColumnArray = new System.Collections.ArrayList();
                    System.Collections.ArrayList ordinalPositionArray = new System.Collections.ArrayList();
                    for (int j = 0; j < fConstraintNameCollection.Count; j++)
                    {
                        if (!bStmtPrepared7)
                        {
                            cmd7.Prepare();
                            bStmtPrepared7 = true;
                        }
                        cmd7_pp1.Value = fConstraintNameCollection[j];
                        cmd7_pp2.Value = pConstraintNameCollection[j];
                        SqlDataReader dr5 = cmd7.ExecuteReader();
                        while (dr5.Read())
                        {
                            object oOrdPos = null;
                            try
                            {
                                oOrdPos = dr5.GetValue(3);
                                if ((oOrdPos == null) || Convert.IsDBNull(oOrdPos))
                                    continue;
                                ordinalPositionArray.Add(Convert.ToInt32(oOrdPos, CultureInfo.InvariantCulture));
                            }
                            catch { continue; }

                            keyConstraintArray.Add(dr5.GetString(0));
                            keyTableArray.Add(dr5.GetString(1));
                            keyColumnArray.Add(dr5.GetString(2));
                        }
                        dr5.Close();
                    }
                    cmd7.Dispose();

                    // Columns are paired by ordinal: position 1 of the foreign key with position 1
                    // of the referenced key, then 2, and so on until either side has no row. For
                    // example, FK (OrderId, LineNo) against PK (OrderId, LineNo) yields two column
                    // pairs.
                    for (int j = 0; j < fConstraintNameCollection.Count; j++)
                    {
                        // The relation is named by its index in the constraint list, such as "0"
                        // or "1", not by the constraint name.
                        RelationInfo f = new RelationInfo(j.ToString(CultureInfo.InvariantCulture));
                        string ff = fConstraintNameCollection[j].ToString();
                        string pp = pConstraintNameCollection[j].ToString();
                        int ic = 1;

                        while (true)
                        {
                            // are there matching constraint columns on both sides?
                            int pp1Idx = -1, pp2Idx = -1;
                            // Both scans cover the whole gathered list. The position test works
                            // because both sides are boxed ints and Equals compares their values.
                            for (int j1 = 0; (pp1Idx == -1) && (j1 < keyConstraintArray.Count); j1++)
                            {
                                if (keyConstraintArray[j1].Equals(ff) && ordinalPositionArray[j1].Equals(ic))
                                    pp1Idx = j1;
                            }
                            if (pp1Idx != -1)
                                for (int j1 = 0; (pp2Idx == -1) && (j1 < keyConstraintArray.Count); j1++)
                                {
                                    if (keyConstraintArray[j1].Equals(pp) && ordinalPositionArray[j1].Equals(ic))
                                        pp2Idx = j1;
                                }
                            if ((pp1Idx == -1) || (pp2Idx == -1))
                            {
                                // no more matching columns
                                break;
                            }
                            else // pp1Idx != -1 && pp2Idx != -1
                            {
                                // A missing table or column ends the pairing for this constraint
                                // but keeps the pairs already found. A relation with no pairs is
                                // not stored.
                                string keyTableNameValue = keyTableArray[pp1Idx].ToString();
                                f.ChildTableName = keyTableNameValue; // fk Table Name
                                if (!iDataSet.Tables.Contains(keyTableNameValue))
                                    break;

                                System.Data.DataTable keyDataTableValue = iDataSet.Tables[keyTableNameValue];
                                string keyColumnNameValue = keyColumnArray[pp1Idx].ToString();
                                if (!keyDataTableValue.Columns.Contains(keyColumnNameValue))
                                    break;

                                string pkKeyTableNameValue = keyTableArray[pp2Idx].ToString();
                                f.ParentTableName = pkKeyTableNameValue; // pk table name
                                if (!iDataSet.Tables.Contains(pkKeyTableNameValue))
                                    break;

                                System.Data.DataTable pkKeyDataTableValue = iDataSet.Tables[pkKeyTableNameValue];
                                string pkKeyColumnNameValue = keyColumnArray[pp2Idx].ToString();
                                if (!pkKeyDataTableValue.Columns.Contains(pkKeyColumnNameValue))
                                    break;

                                f.ParentColumns.Add(pkKeyColumnNameValue); // name of pk column
                                f.ChildColumns.Add(keyColumnNameValue); // name of fk column
                            }
                            ic++;
                        }
                        if (f.ParentColumns.Count > 0)
                        {
                            relDictionary.Add(f.RelationName, f);
                        }
                    }
                }
            }

            // The provider connection is closed and disposed here, and again by the wrapper in
            // Open's finally.
            _connection.Close();
            _connection.Dispose();
        }

        /// <summary>
        /// imports the tables the current SQL Server user owns or has been granted access to
        /// </summary>
        private void OpenSqlServerAccessibleTables(Connection connection, bool tableNamesOnly, ArrayList onlyTheseTables)
        {
            // Uses the sysusers, sysmembers, sysobjects and sysprotects catalogs to list user
            // tables and views that the current user owns or may SELECT. Owner-qualified names are
            // stored as PublishedName, FormattedName and DbTableName, and the object id as TableID
            // for the key and relationship queries.
            SqlConnection _connection = connection.DbConnection as SqlConnection;
            if (_connection == null)
                return;

            SqlCommand cmd = _connection.CreateCommand();
            SqlCommand cmdUser = _connection.CreateCommand();
            cmd.CommandText = "SELECT USER_NAME()";
            string userName = cmd.ExecuteScalar() as string;
            short userId = -1;
            short groupId = -1;
            ArrayList groupIds = new ArrayList();
            if (userName == null)
                userName = "";

            // find the current user and its group
            cmdUser.CommandText = "SELECT uid, gid, name FROM sysusers WHERE (uid <> gid)";
            // Rows where uid equals gid are excluded. The row whose name equals USER_NAME() gives
            // the user and group ids, and if no row matches both stay -1.
            SqlDataReader dr = cmdUser.ExecuteReader();
            while (dr.Read())
            {
                if (dr.GetString(2) == userName)
                {
                    userId = dr.GetInt16(0);
                    groupId = dr.GetInt16(1);
                    break;
                }
            }
            dr.Close();
            cmd.Dispose();
            // The user's own group id starts the list, and sysmembers adds the groups the user
            // belongs to. A grant to any of these ids counts as a group grant below.
            groupIds.Add(groupId);

            // groups the user is a member of
            SqlCommand cmdMembers = _connection.CreateCommand();
            cmdMembers.CommandText = "SELECT memberuid, groupuid FROM sysmembers WHERE memberuid = @memberuid";
            AddCommandParameter(cmdMembers, "@memberuid", userId);
            SqlDataReader drMembers = cmdMembers.ExecuteReader();
            while (drMembers.Read())
            {
                groupIds.Add(drMembers.GetInt16(1));
            }
            drMembers.Close();
            cmdMembers.Dispose();

            // candidate tables and views
            SqlCommand cmdObjects = _connection.CreateCommand();
            // Every sysobjects row is read. U and V map to TABLE and VIEW, and other type codes
            // reach MayImportType unchanged, where they pass only as LINK.
            cmdObjects.CommandText = "SELECT name, type, uid, id FROM sysobjects";
            SqlDataReader drObjects = cmdObjects.ExecuteReader();
            StringCollection objectNames = new StringCollection();
            ArrayList ownerIds = new ArrayList();
            ArrayList objectIds = new ArrayList();
            while (drObjects.Read())
            {
                string name = drObjects.GetString(0).Trim();
                string tabType = drObjects.GetString(1).Trim();
                short ownerId = drObjects.GetInt16(2);
                int objectId = drObjects.GetInt32(3);
                if (tabType == "U")
                    tabType = "TABLE";
                if (tabType == "V")
                    tabType = "VIEW";
                if (MayImportType(tabType))
                {
                    if (!((name == "dtproperties") && (tabType == "TABLE")))
                    {
                        objectNames.Add(name);
                        ownerIds.Add(ownerId);
                        objectIds.Add(objectId);
                    }
                }
            }
            drObjects.Close();
            cmdObjects.Dispose();

            // cmdUser is reused with a parameter to turn each owner id into a name. When no row is
            // found, the owner name stays the current user's name.
            cmdUser.CommandText = "SELECT name from sysusers WHERE uid = @uid";
            SqlParameter pUid = new SqlParameter("@uid", SqlDbType.SmallInt);
            cmdUser.Parameters.Add(pUid);
            for (int i = 0; i < objectNames.Count; i++)
            {
                string s = objectNames[i];
                short ownerId = (short)ownerIds[i];
                int objectId = (int)objectIds[i];
                pUid.Value = ownerId;
                string ownerName = userName;
                object o = cmdUser.ExecuteScalar();
                if (o != null)
                    ownerName = o.ToString();

                // the database owner and the object's owner always have access
                bool accessible = true;
                // Objects the user neither owns nor controls as uid 1 need a SELECT grant. A
                // separate sysprotects query runs per object, and only rows whose grantor is the
                // object's owner are considered.
                if ((userId != 1) && (ownerId != userId))
                {
                    accessible = false;
                    SqlCommand cmdProtects = _connection.CreateCommand();
                    cmdProtects.CommandText = "SELECT id, uid, action, protecttype, grantor FROM sysprotects WHERE id = @id";
                    AddCommandParameter(cmdProtects, "@id", objectId);
                    SqlDataReader drProtects = cmdProtects.ExecuteReader();
                    bool userGranted = false, userDenied = false, groupGranted = false, groupDenied = false;
                    while (drProtects.Read())
                    {
                        short granteeId = drProtects.GetInt16(1);
                        byte action = drProtects.GetByte(2);
                        byte protectType = drProtects.GetByte(3);
                        short grantorId = drProtects.GetInt16(4);
                        if (grantorId == ownerId)
                        {
                            bool isGroup = false;
                            for (int j = 0; j < groupIds.Count; j++)
                            {
                                if ((short)groupIds[j] == granteeId)
                                    isGroup = true;
                            }
                            // 193 = SELECT; 204/205 = GRANT, 206 = DENY
                            if (action == 193)
                            {
                                if ((protectType == 206) && isGroup)
                                    groupDenied = true;
                                if (((protectType == 204) || (protectType == 205)) && isGroup)
                                    groupGranted = true;
                                if ((protectType == 206) && (granteeId == userId))
                                    userDenied = true;
                                if (((protectType == 204) || (protectType == 205)) && (granteeId == userId))
                                    userGranted = true;
                            }
                        }
                    }
                    drProtects.Close();
                    cmdProtects.Dispose();
                    // Denials outweigh grants. A group grant counts only without a group or user
                    // denial, and a user grant only without a user denial. For example, a group
                    // grant with a user denial leaves the table out.
                    if (groupGranted && !groupDenied && !userDenied)
                        accessible = true;
                    if (userGranted && !userDenied)
                        accessible = true;
                }

                if (accessible)
                {
                    // skip filtered tables
                    if (tableNamesOnly || (onlyTheseTables == null) || StringCollectionContains(onlyTheseTables, s))
                    {
                        // iDataSet is keyed by the bare object name, so when two owners have
                        // objects of the same name, the first accessible one in sysobjects order
                        // is kept.
                        if (!iDataSet.Tables.Contains(s))
                        {
                            DataTable dt = iDataSet.Tables.Add(s);
                            bool ownTable = ownerName.Equals(userName);
                            // Own tables keep their plain name. Others are published as "name
                            // (owner)", queried as [owner].[name] with ] doubled, and given a
                            // DbTableName of [owner]. plus the quoted-if-needed name. For example,
                            // Orders owned by sales gets PublishedName "Orders (sales)" and
                            // FormattedName [sales].[Orders].
                            dt.ExtendedProperties.Add("PublishedName", ownTable ? s : s + " (" + ownerName + ")");
                            dt.ExtendedProperties.Add("FormattedName", ownTable
                                ? "[" + s.Replace("]", "]]") + "]"
                                : "[" + ownerName.Replace("]", "]]") + "].[" + s.Replace("]", "]]") + "]");
                            if (!ownTable)
                                NameHelper.QuoteIfNeeded(ref s, connection.SqlInfo.LeftNameQuotationMark, connection.SqlInfo.RightNameQuotationMark, false);
                            dt.ExtendedProperties.Add("DbTableName", ownTable ? s : "[" + ownerName + "]." + s);
                            dt.ExtendedProperties.Add("TableID", objectId);
                        }
                    }
                }
            }

            if (!tableNamesOnly)
            {
                // column attributes
                SqlCommand cmdColumns = _connection.CreateCommand();
                foreach (DataTable tab in iDataSet.Tables)
                {
                    // Columns come from a schema-only SELECT on the FormattedName that this
                    // routine stored for each table it added. AddSqlServerSchemaColumns then
                    // records the attributes.
                    cmdColumns.CommandText = "SELECT * FROM " + tab.ExtendedProperties["FormattedName"].ToString();
                    SqlDataReader drColumns = cmdColumns.ExecuteReader(CommandBehavior.SchemaOnly);
                    DataTable dtSchema = drColumns.GetSchemaTable();
                    drColumns.Close();
                    AddSqlServerSchemaColumns(tab, dtSchema);
                }
                cmdColumns.Dispose();

                // primary key
                SqlCommand cmdKeys = _connection.CreateCommand();
                // Key columns come from index rows whose name equals a constraint object of the
                // table, kept only when its xtype is PK and ordered by column id. A column already
                // in the key is not added again.
                cmdKeys.CommandText = "SELECT syscolumns.name, sysobjects.xtype FROM sysobjects JOIN sysindexes ON (sysobjects.parent_obj = sysindexes.id) JOIN sysindexkeys ON (sysindexes.id = sysindexkeys.id AND sysindexkeys.indid = sysindexes.indid) JOIN syscolumns ON (syscolumns.colid = sysindexkeys.colid AND syscolumns.id = sysobjects.parent_obj) WHERE (sysobjects.parent_obj = @tableid AND sysobjects.name = sysindexes.name) ORDER BY sysindexkeys.colid ASC";
                SqlParameter pTableId = new SqlParameter("@tableid", SqlDbType.Int);
                cmdKeys.Parameters.Add(pTableId);
                cmdKeys.Prepare();
                foreach (DataTable tab in iDataSet.Tables)
                {
                    pTableId.Value = (int)tab.ExtendedProperties["TableID"];
                    SqlDataReader drKeys = cmdKeys.ExecuteReader();
                    while (drKeys.Read())
                    {
                        if (drKeys.GetString(1) == "PK")
                        {
                            string colName = drKeys.GetString(0);
                            if (tab.Columns.IndexOf(colName) > -1)
                            {
                                bool found = false;
                                for (int k = 0; k < tab.PrimaryKey.Length; k++)
                                {
                                    if (tab.PrimaryKey[k].ColumnName == colName)
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found)
                                {
                                    DataColumn[] pk = new DataColumn[tab.PrimaryKey.Length + 1];
                                    tab.PrimaryKey.CopyTo(pk, 0);
                                    pk[pk.Length - 1] = tab.Columns[colName];
                                    tab.PrimaryKey = pk;
                                }
                            }
                        }
                    }
                    drKeys.Close();
                }
                cmdKeys.Dispose();

                // relationships between imported tables
                if ((onlyTheseTables == null) && (iDataSet.Tables.Count >= 2))
                {
                    // Relationships need an unfiltered import with at least two tables. Table ids
                    // are joined into an IN list, for example (101, 205), and spliced into the
                    // query text in place of @inlist.
                    Hashtable tableNames = new Hashtable();
                    SqlCommand cmdRel = _connection.CreateCommand();
                    cmdRel.CommandText = "SELECT sysobjects.id, sysobjects.name, sysobjects.type FROM sysobjects JOIN sysreferences ON (sysobjects.id = sysreferences.constid) WHERE (sysreferences.fkeyid IN @inlist) AND (sysreferences.rkeyid IN @inlist)";
                    string inList = "(";
                    for (int i = 0; i < iDataSet.Tables.Count; i++)
                    {
                        DataTable tab = iDataSet.Tables[i];
                        if (i > 0)
                            inList += ", ";
                        int tableId = (int)tab.ExtendedProperties["TableID"];
                        string dbName = tab.TableName;
                        if (tab.ExtendedProperties.Contains("DbTableName"))
                            dbName = (string)tab.ExtendedProperties["DbTableName"];
                        // tableNames maps each object id to the table's DbTableName, which becomes
                        // the parent and child names of the relations and is what Import compares.
                        tableNames.Add(tableId, dbName);
                        inList += tableId.ToString(CultureInfo.InvariantCulture);
                    }
                    inList += ")";
                    cmdRel.CommandText = cmdRel.CommandText.Replace("@inlist", inList);
                    SqlDataReader drRel = cmdRel.ExecuteReader();
                    Hashtable relations = new Hashtable();
                    Hashtable parentKeys = new Hashtable();
                    Hashtable childKeys = new Hashtable();
                    while (drRel.Read())
                    {
                        // Only objects of type F become relations. Each one is stored under its
                        // constraint name in relDictionary and by id in relations for the
                        // sysreferences pass.
                        if (drRel.GetString(2).Trim() == "F")
                        {
                            RelationInfo rel = new RelationInfo(drRel.GetString(1));
                            rel.RelationKey = drRel.GetInt32(0);
                            relations.Add(rel.RelationKey, rel);
                            relDictionary.Add(rel.RelationName, rel);
                        }
                    }
                    drRel.Close();

                    // Each sysreferences row holds keycnt and numbered fkeyN and rkeyN column ids.
                    // For example, keycnt 2 reads fkey1, fkey2, rkey1 and rkey2.
                    cmdRel.CommandText = "SELECT * from sysreferences WHERE constid IN @inlist";
                    inList = "(";
                    IDictionaryEnumerator relKeys = relations.GetEnumerator();
                    while (relKeys.MoveNext())
                    {
                        if (inList.Length > 1)
                            inList += ", ";
                        inList += ((int)relKeys.Key).ToString(CultureInfo.InvariantCulture);
                    }
                    // An IN list that is still just "(" means no foreign key was found, and the
                    // remaining queries are skipped.
                    if (inList.Length != 1)
                    {
                        inList += ")";
                        cmdRel.CommandText = cmdRel.CommandText.Replace("@inlist", inList);
                        drRel = cmdRel.ExecuteReader();
                        while (drRel.Read())
                        {
                            int constId = drRel.GetInt32(drRel.GetOrdinal("constid"));
                            RelationInfo rel = (RelationInfo)relations[constId];
                            int keyCountOrdinal = drRel.GetOrdinal("keycnt");
                            int fkeyIdOrdinal = drRel.GetOrdinal("fkeyid");
                            int rkeyIdOrdinal = drRel.GetOrdinal("rkeyid");
                            rel.ParentTableName = (string)tableNames[drRel.GetInt32(rkeyIdOrdinal)];
                            rel.ChildTableName = (string)tableNames[drRel.GetInt32(fkeyIdOrdinal)];
                            ArrayList fkeyColumns = new ArrayList();
                            ArrayList rkeyColumns = new ArrayList();
                            short keyCount = drRel.GetInt16(keyCountOrdinal);
                            for (int k = 1; k <= keyCount; k++)
                            {
                                string fkeyName = "fkey" + k.ToString(CultureInfo.InvariantCulture);
                                string rkeyName = "rkey" + k.ToString(CultureInfo.InvariantCulture);
                                fkeyColumns.Add(drRel.GetInt16(drRel.GetOrdinal(fkeyName)));
                                rkeyColumns.Add(drRel.GetInt16(drRel.GetOrdinal(rkeyName)));
                            }
                            parentKeys.Add(constId, rkeyColumns);
                            childKeys.Add(constId, fkeyColumns);
                        }
                        drRel.Close();

                        // resolve column ids into column names
                        cmdRel.CommandText = "SELECT name FROM syscolumns WHERE id = @tableid AND colid = @columnid";
                        // The command is reused with two Int parameters to resolve a column id
                        // within a table to its name.
                        cmdRel.Parameters.Clear();
                        cmdRel.Parameters.Add("@tableid", SqlDbType.Int);
                        cmdRel.Parameters.Add("@columnid", SqlDbType.Int);
                        IDictionaryEnumerator relEnum = relDictionary.GetEnumerator();
                        while (relEnum.MoveNext())
                        {
                            RelationInfo rel = (RelationInfo)relEnum.Value;
                            int constId = (int)rel.RelationKey;
                            ArrayList fkeyColumns = (ArrayList)childKeys[constId];
                            ArrayList rkeyColumns = (ArrayList)parentKeys[constId];
                            int parentId = -1;
                            int childId = -1;
                            // The parent and child table ids are found again by comparing each
                            // table's DbTableName with the names stored on the relation.
                            for (int k = 0; k < iDataSet.Tables.Count; k++)
                            {
                                DataTable tab = iDataSet.Tables[k];
                                if (tab.ExtendedProperties["DbTableName"].Equals(rel.ParentTableName))
                                    parentId = (int)tab.ExtendedProperties["TableID"];
                                if (tab.ExtendedProperties["DbTableName"].Equals(rel.ChildTableName))
                                    childId = (int)tab.ExtendedProperties["TableID"];
                            }
                            // Parent columns are resolved in rkey order and child columns in fkey
                            // order, so pair k of both lists belongs together. The ids are
                            // supplied as invariant-culture strings.
                            cmdRel.Parameters[0].Value = parentId.ToString(CultureInfo.InvariantCulture);
                            for (int k = 0; k < rkeyColumns.Count; k++)
                            {
                                cmdRel.Parameters[1].Value = ((short)rkeyColumns[k]).ToString(CultureInfo.InvariantCulture);
                                object colName = cmdRel.ExecuteScalar();
                                if (colName != null)
                                    rel.ParentColumns.Add(colName.ToString());
                            }
                            cmdRel.Parameters[0].Value = childId.ToString(CultureInfo.InvariantCulture);
                            for (int k = 0; k < fkeyColumns.Count; k++)
                            {
                                cmdRel.Parameters[1].Value = ((short)fkeyColumns[k]).ToString(CultureInfo.InvariantCulture);
                                object colName = cmdRel.ExecuteScalar();
                                if (colName != null)
                                    rel.ChildColumns.Add(colName.ToString());
                            }
                        }
                        cmdRel.Dispose();
                    }
                }
            }

            _connection.Close();
            _connection.Dispose();
        }

        /// <summary>
        /// adds columns described by a SQL Server schema table to a data table
        /// </summary>
        private static void AddSqlServerSchemaColumns(DataTable tab, DataTable dtSchema)
        {
            // Adds one typed column per schema row and copies size, precision, scale, uniqueness,
            // nullability, provider type, identity and read-only flags into extended properties.
            // The mapping is the same as the column loop in OpenSqlServer, including 255 stored as
            // 0.
            foreach (DataRow row in dtSchema.Rows)
            {
                DataColumn dc = tab.Columns.Add((string)row["ColumnName"], (System.Type)row["DataType"]);

                object oChk = row["ColumnSize"];
                if ((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                {
                    try
                    {
                        dc.ExtendedProperties["MaxLength"] = System.Convert.ChangeType(oChk, typeof(int), CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        dc.ExtendedProperties["MaxLength"] = int.MaxValue;
                    }
                }
                if ((dc.DataType == typeof(decimal))
                || (dc.DataType == typeof(float))
                || (dc.DataType == typeof(double)))
                {
                    oChk = row["NumericPrecision"];
                    if ((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                    {
                        byte i = (byte)System.Convert.ChangeType(oChk, typeof(byte), CultureInfo.InvariantCulture);
                        dc.ExtendedProperties["Precision"] = ((i == 255) ? (byte)0 : i);
                    }

                    oChk = row["NumericScale"];
                    if ((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                    {
                        byte i = (byte)System.Convert.ChangeType(oChk, typeof(byte), CultureInfo.InvariantCulture);
                        dc.ExtendedProperties["Scale"] = ((i == 255) ? (byte)0 : i);
                    }
                }
                oChk = row["IsUnique"];
                if ((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                {
                    dc.ExtendedProperties["Unique"] = System.Convert.ChangeType(oChk, typeof(bool), CultureInfo.InvariantCulture);
                }
                oChk = row["AllowDBNull"];
                if ((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                {
                    dc.ExtendedProperties["Nullable"] = System.Convert.ChangeType(oChk, typeof(bool), CultureInfo.InvariantCulture);
                }
                oChk = row["ProviderType"];
                if ((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                {
                    dc.ExtendedProperties["NativeDbType"] = System.Convert.ChangeType(oChk, typeof(int), CultureInfo.InvariantCulture);
                }
                oChk = row["IsIdentity"];
                if ((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                {
                    if ((bool)System.Convert.ChangeType(oChk, typeof(bool), CultureInfo.InvariantCulture))
                        dc.ExtendedProperties["RowIdentity"] = true;
                }
                oChk = row["IsReadOnly"];
                if ((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                {
                    if ((bool)System.Convert.ChangeType(oChk, typeof(bool), CultureInfo.InvariantCulture))
                        dc.ExtendedProperties["ReadOnly"] = true;
                }
            }
        }
        #endregion
        #region OpenOracle

        private void OpenOracle(Connection connection, bool tableNamesOnly, ArrayList onlyTheseTables)
        {
            // Reads the user's tables from USER_TABLES whatever the TABLE choice, and views from
            // USER_VIEWS when views are chosen. Columns come from schema-only SELECTs, keys from
            // USER_CONSTRAINTS and USER_CONS_COLUMNS, and relationships only for unfiltered
            // imports.
            IDbConnection _connection = connection.DbConnection;
            if (_connection == null)
                return;

            IDbCommand cmd = _connection.CreateCommand();
            cmd.CommandText = "SELECT TABLE_NAME FROM USER_TABLES ORDER BY TABLE_NAME";
            IDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                string s = dr.GetString(0);
                if (tableNamesOnly || (onlyTheseTables == null) || StringCollectionContains(onlyTheseTables, s))
                {
                    if (!iDataSet.Tables.Contains(s))
                    {
                        iDataSet.Tables.Add(s);
                    }
                }
            }
            dr.Close();
            if (MayImportType("VIEW"))
            { // tab, view
                cmd.CommandText = "SELECT VIEW_NAME FROM USER_VIEWS ORDER BY VIEW_NAME";
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    string s = dr.GetString(0);
                    if (tableNamesOnly || (onlyTheseTables == null) || StringCollectionContains(onlyTheseTables, s))
                    {
                        if (!iDataSet.Tables.Contains(s))
                        {
                            iDataSet.Tables.Add(s);
                        }
                    }
                }
                dr.Close();
            }
            cmd.Dispose();
            
            if (!tableNamesOnly)
            {
                // column attributes
                IDbCommand cmd2 = _connection.CreateCommand();
                foreach (System.Data.DataTable tab in iDataSet.Tables)
                {
                    // Names are wrapped in double quotes, with embedded quotes doubled, so the
                    // name is queried exactly as the catalog stores it.
                    cmd2.CommandText = "SELECT * FROM \"" + tab.TableName.Replace("\"", "\"\"") + "\"";
                    IDataReader dr2 = cmd2.ExecuteReader(CommandBehavior.SchemaOnly);
                    System.Data.DataTable dtSchema = dr2.GetSchemaTable();
                    dr2.Close();

                    // assign type and switch on and off important switches, such as mode
                    foreach (System.Data.DataRow row in dtSchema.Rows)
                    {
                        System.Data.DataColumn dc = tab.Columns.Add((string)row["ColumnName"], (System.Type)row["DataType"]);

                        object oChk = row["ColumnSize"];
                        if ((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                        {
                            try
                            {
                                dc.ExtendedProperties["MaxLength"] = System.Convert.ChangeType(oChk, typeof(int), CultureInfo.InvariantCulture);
                            }
                            catch
                            {
                                dc.ExtendedProperties["MaxLength"] = int.MaxValue;
                            }
                        }
                        // Unlike the SQL Server routine, precision and scale are kept for every
                        // column that reports them, with 255 stored as 0.
                        oChk = row["NumericPrecision"];
                        if ((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                        {
                            byte i = (byte)System.Convert.ChangeType(oChk, typeof(byte), CultureInfo.InvariantCulture);
                            dc.ExtendedProperties["Precision"] = ((i == 255) ? (byte)0 : i);
                        }
                        oChk = row["NumericScale"];
                        if ((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                        {
                            byte i = (byte)System.Convert.ChangeType(oChk, typeof(byte), CultureInfo.InvariantCulture);
                            dc.ExtendedProperties["Scale"] = ((i == 255) ? (byte)0 : i);
                        }
                        oChk = row["AllowDBNull"];
                        if ((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                        {
                            dc.ExtendedProperties["Nullable"] = System.Convert.ChangeType(oChk, typeof(bool), CultureInfo.InvariantCulture);
                        }

                        oChk = row["ProviderType"];
                        if ((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                        {
                            dc.ExtendedProperties["NativeDbType"] = System.Convert.ChangeType(oChk, typeof(int), CultureInfo.InvariantCulture);
                        }

                        // IsReadOnly is read only when the schema table has that column.
                        if (dtSchema.Columns.Contains("IsReadOnly"))
                        {
                            oChk = row["IsReadOnly"];
                            if ((oChk != null) && !(oChk.Equals(System.DBNull.Value)))
                            {
                                if ((bool)System.Convert.ChangeType(oChk, typeof(bool), CultureInfo.InvariantCulture))
                                {
                                    dc.ExtendedProperties["ReadOnly"] = true;
                                }
                            }
                        }
                    }
                }
                cmd2.Dispose();

                //primary key
                IDbCommand cmd3 = _connection.CreateCommand();
                // cmd3 takes the first P constraint of the table. cmd4 lists every constraint
                // column of the table, and those belonging to that constraint join the primary key
                // in reader order. Both commands bind the table name as p1.
                cmd3.CommandText = "SELECT CONSTRAINT_NAME FROM USER_CONSTRAINTS WHERE TABLE_NAME = :p1 AND CONSTRAINT_TYPE = 'P'";
                IDataParameter p1 = connection.CreateParameter();
                p1.ParameterName = "p1";
                cmd3.Parameters.Add(p1);
                IDbCommand cmd4 = _connection.CreateCommand();
                cmd4.CommandText = "SELECT COLUMN_NAME,CONSTRAINT_NAME FROM USER_CONS_COLUMNS WHERE TABLE_NAME = :p1";
                IDataParameter p2 = connection.CreateParameter();
                p2.ParameterName = "p1";
                cmd4.Parameters.Add(p2);

                bool bStmtPrepared3 = false;
                bool bStmtPrepared4 = false;
                foreach (System.Data.DataTable t in iDataSet.Tables)
                {
                    if (!bStmtPrepared3)
                    {
                        cmd3.Prepare();
                        bStmtPrepared3 = true;
                    }
                    string constraintName1 = "";
                    p1.Value = t.TableName;
                    IDataReader dr2 = cmd3.ExecuteReader();
                    while (dr2.Read())
                    {
                        constraintName1 = dr2.GetString(0);
                        break;
                    }
                    dr2.Close();
                    if (!bStmtPrepared4)
                    {
                        cmd4.Prepare();
                        bStmtPrepared4 = true;
                    }
                    p2.Value = t.TableName;
                    IDataReader dr3 = cmd4.ExecuteReader();
                    while (dr3.Read())
                    {
                        string columnName = dr3.GetString(0);
                        string constraintName = dr3.GetString(1);
                        if ((constraintName != constraintName1) || !(t.Columns.Contains(columnName)))
                            continue;
                        int n = t.PrimaryKey.GetLength(0);
                        System.Data.DataColumn dc = t.Columns[columnName];
                        System.Data.DataColumn[] pk = new System.Data.DataColumn[n + 1];
                        System.Array.Copy(t.PrimaryKey, 0, pk, 0, n);
                        pk[n] = dc;
                        t.PrimaryKey = pk;
                    }
                    dr3.Close();
                }
                cmd4.Dispose();
                cmd3.Dispose();

                if (onlyTheseTables == null)
                {
                    // relationship
                    System.Collections.ArrayList  cnArray =
                        new System.Collections.ArrayList();
                    System.Collections.ArrayList cn2Array =
                        new System.Collections.ArrayList();
                    IDbCommand cmd5 = _connection.CreateCommand();
                    // Referential constraints whose owner equals the referenced owner, each paired
                    // with the constraint it references, in two index-aligned lists.
                    cmd5.CommandText = "SELECT CONSTRAINT_NAME,R_CONSTRAINT_NAME FROM USER_CONSTRAINTS WHERE CONSTRAINT_TYPE = 'R' AND OWNER = R_OWNER";
                    IDataReader dr4 = cmd5.ExecuteReader();
                    while (dr4.Read())
                    {
                        cnArray.Add(dr4.GetString(0)); // "CONSTRAINT_NAME"
                        cn2Array.Add(dr4.GetString(1)); // "R_CONSTRAINT_NAME";
                    }
                    dr4.Close();
                    cmd5.Dispose();

                    IDbCommand cmd6 = _connection.CreateCommand();
                    cmd6.CommandText = "SELECT CONSTRAINT_NAME,TABLE_NAME,COLUMN_NAME,POSITION FROM USER_CONS_COLUMNS WHERE CONSTRAINT_NAME = :p1 OR CONSTRAINT_NAME = :p2";
                    IDataParameter p3 = connection.CreateParameter();
                    IDataParameter p4 = connection.CreateParameter();
                    p3.ParameterName = "p1";
                    p4.ParameterName = "p2";
                    cmd6.Parameters.Add(p3);
                    cmd6.Parameters.Add(p4);

                    bool bStmtPrepared6 = false;
                    System.Collections.ArrayList keyConstraintArray  = new System.Collections.ArrayList();
                    System.Collections.ArrayList keyTableArray       = new System.Collections.ArrayList();
                    System.Collections.ArrayList keyColumnArray      = new System.Collections.ArrayList();
                    System.Collections.ArrayList ordinalPositionArray= new System.Collections.ArrayList();
                    for (int j = 0; j < cnArray.Count; j++)
                    {
                        if (!bStmtPrepared6)
                        {
                            cmd6.Prepare();
                            bStmtPrepared6 = true;
                        }
                        p3.Value = cnArray[j];
                        p4.Value = cn2Array[j];
                        IDataReader dr5 = cmd6.ExecuteReader();
                        while (dr5.Read())
                        {
                            keyConstraintArray.Add(dr5.GetString(0)); // "CONSTRAINT_NAME"
                            keyTableArray.Add(dr5.GetString(1)); // "TABLE_NAME"
                            keyColumnArray.Add(dr5.GetString(2)); // "COLUMN_NAME"
                            // POSITION is read as decimal and converted to int, so the boxed
                            // values compare equal to the int counter ic in the pairing loop.
                            ordinalPositionArray.Add(System.Convert.ChangeType(dr5.GetDecimal(3), typeof(int), CultureInfo.InvariantCulture));
                        }
                        dr5.Close();
                    }
                    cmd6.Dispose();

                    for (int j = 0; j < cnArray.Count; j++)
                    {
                        // Pairing works as in OpenSqlServer: matching positions 1, 2 and so on are
                        // paired until either side has none, and a missing table or column stops
                        // the pairing. Names are the list index, such as "0".
                        RelationInfo f = new RelationInfo(j.ToString(CultureInfo.InvariantCulture));
                        string fk = cnArray[j].ToString();
                        string pk = cn2Array[j].ToString();
                        int ic = 1;
                        while (true)
                        {
                            // are there matching constraint columns on both sides?
                            int fkIdx = -1, pkIdx = -1;
                            for (int j1 = 0; (fkIdx == -1) && (j1 < keyConstraintArray.Count); j1++)
                            {
                                if (keyConstraintArray[j1].Equals(fk) && ordinalPositionArray[j1].Equals(ic))
                                    fkIdx = j1;
                            }
                            if (fkIdx != -1)
                                for (int j1 = 0; (pkIdx == -1) && (j1 < keyConstraintArray.Count); j1++)
                                {
                                    if (keyConstraintArray[j1].Equals(pk) && ordinalPositionArray[j1].Equals(ic))
                                        pkIdx = j1;
                                }

                            if ((fkIdx == -1) || (pkIdx == -1))
                            {
                                // no more matching columns
                                break;
                            }
                            else // fkIDx != -1 && pkIdx != -1
                            {
                                string fkeyTableName = keyTableArray[fkIdx].ToString();
                                f.ChildTableName = fkeyTableName;
                                if (!(iDataSet.Tables.Contains(fkeyTableName)))
                                    break;
                                System.Data.DataTable keyDataTableName = iDataSet.Tables[fkeyTableName];
                                string keyColumnName = keyColumnArray[fkIdx].ToString();
                                if (!keyDataTableName.Columns.Contains(keyColumnName))
                                    break;
                                string pkeyTableName = keyTableArray[pkIdx].ToString();
                                f.ParentTableName = pkeyTableName;
                                if (!(iDataSet.Tables.Contains(pkeyTableName)))
                                    break;
                                System.Data.DataTable pkeyDataTableName = iDataSet.Tables[pkeyTableName];
                                string pkKeyColumnName = keyColumnArray[pkIdx].ToString();
                                if (!pkeyDataTableName.Columns.Contains(pkKeyColumnName))
                                    break;
                                f.ParentColumns.Add(pkKeyColumnName);
                                f.ChildColumns.Add(keyColumnName);
                            }
                            ic++;
                        }
                        if (f.ParentColumns.Count > 0)
                        {
                            relDictionary.Add(f.RelationName, f);
                        }
                    }
                }
            }

            _connection.Close();
            _connection.Dispose();
        }

        #endregion
        #region OpenBDP

        /// <summary>
        /// returns the most appropriate .NET type for a given Borland.Data.Schema.ColumnType and Borland.Data.Schema.ColumnSubtype pair.
        /// host must be an Oracle database.
        /// </summary>
        /// <param name="BDPDataType">Borland.Data.Schema.ColumnType value of underlying DataRow object</param>
        /// <param name="BDPDataSubType">Borland.Data.Schema.ColumnSubtype value of underlying DataRow object</param>
        private static Type ReadingOracleMapping(int BDPDataType, int BDPDataSubType)
        {
            // Unlisted type codes fall back to string. BLOB, CLOB and MEMO map to byte[], MEMO
            // with subtype 53, 55 or 56 maps to char[], and type 16 maps to Guid.
            Type currentTFieldType = typeof(string);

            switch (BDPDataType)
            {
                #region VString
                // VARCHAR,
                case 1:
                    currentTFieldType = typeof(string);
                    break;
                #endregion
                #region Boolean
                // BOOLEAN,
                case 2:
                    currentTFieldType = typeof(bool);
                    break;
                #endregion
                #region Int16
                // SMALLINT,
                case 3:
                    currentTFieldType = typeof(Int16);
                    break;
                #endregion
                #region Int32
                // INTEGER,
                case 4:
                    currentTFieldType = typeof(Int32);
                    break;
                #endregion
                #region Int64
                // ORA_NUMBER,
                case 5:
                    currentTFieldType = typeof(Int64);
                    break;
                #endregion
                #region float
                // FLOAT,
                case 6:
                    currentTFieldType = typeof(float);
                    break;
                #endregion
                #region Double
                // DOUBLE,
                case 7:
                    currentTFieldType = typeof(double);
                    break;
                #endregion
                #region Decimal
                // BCD,
                case 8:
                    currentTFieldType = typeof(decimal);
                    break;
                #endregion
                #region DateTime
                // DATE,
                case 9:
                    currentTFieldType = typeof(DateTime);
                    break;
                #endregion
                #region Time
                // TIME,
                case 10:
                    currentTFieldType = typeof(DateTime);
                    break;
                #endregion
                #region TimeStamp
                // DATETIME,
                case 11:
                    currentTFieldType = typeof(DateTime);
                    break;
                #endregion
                #region BString
                // BLOB,
                case 12:
                    currentTFieldType = typeof(byte[]);
                    break;
                #endregion
                #region CString
                // CLOB,
                case 13:
                    currentTFieldType = typeof(byte[]);
                    break;
                #endregion
                #region MemoString
                // MEMO,
                case 14:
                    currentTFieldType = typeof(byte[]);
                    // Only the listed MEMO subtypes switch to char[]; any other subtype keeps the
                    // byte[] chosen above.
                    switch (BDPDataSubType)
                    {
                        // ftFixedChar
                        case 53:
                        // ftWideString
                        case 55:
                        // ftFmtMemo
                        case 56:
                            currentTFieldType = typeof(char[]);
                            break;
                    }
                    break;
                #endregion
                #region for Oracle RowId Type
                // UnknownType
                case 16:
                    currentTFieldType = typeof(Guid);
                    break;
                #endregion
                #region other BDP ColumnType values
                default:
                    break;
                #endregion
            }
            return currentTFieldType;
        }

        private void OpenBdp(Connection connection, bool tableNamesOnly, ArrayList onlyTheseTables)
        {
            // Works only with the BDP wrapper. Its metadata object is reached by reflection, its
            // enums are parsed by name, and table, view and synonym lists are fetched according to
            // the type choices.
            C1BorlandDPConnection _connection = connection as C1BorlandDPConnection;
            if (_connection == null)
                return;

            Type type = BdpServices.BdpConnectionType;
            MethodInfo methodInfo = type.GetMethod("GetMetaData");
            if (methodInfo == null)
                return;

            object o2 = methodInfo.Invoke(_connection.DbConnection, null);

            object propName = "";
            //using this method instead of usuing reflection for the enum directly incase we have binary incompatibilities
            MethodInfo meth1 = o2.GetType().GetMethod("GetProperty");
            MethodInfo meth2 = o2.GetType().GetMethod("GetTables");
            MethodInfo meth3 = o2.GetType().GetMethod("GetColumns");
            MethodInfo meth4 = o2.GetType().GetMethod("GetIndices");

            Type propTypes = BdpServices.CommonAssembly.GetType("Borland.Data.Schema.MetaDataProps");
            object prop1 = Enum.Parse(propTypes, "DatabaseName", true);
            meth1.Invoke(o2, new object[] { prop1, propName });//find the database name
            prop1 = Enum.Parse(propTypes, "SchemaName", true);
            object schemaName = "";
            meth1.Invoke(o2, new object[] { prop1, schemaName });//find the default schema name
            if ((schemaName != null) && !schemaName.Equals(propName) && (schemaName.ToString().Length > 0))
            {
                propName = schemaName; //schemaName more approx. than databaseName
            }
            bool bCatalog = true;
            System.Data.DataTable t = null, t2 = null, t3 = null;
            Type tblTypes = BdpServices.CommonAssembly.GetType("Borland.Data.Schema.TableType");
            Type idxTypes = BdpServices.CommonAssembly.GetType("Borland.Data.Schema.IndexType");
            prop1 = Enum.Parse(tblTypes, "Table", true);
            if (MayImportType("TABLE"))
                t = (System.Data.DataTable)meth2.Invoke(o2, new object[] { "", prop1 });
            if (MayImportType("VIEW"))
            { // tab, view
                prop1 = Enum.Parse(tblTypes, "View", true);
                t2 = (System.Data.DataTable)meth2.Invoke(o2, new object[] { "", prop1 });
            }
            if (MayImportType("ALIAS"))
            { // table, alias
                prop1 = Enum.Parse(tblTypes, "Synonym", true);
                t3 = (System.Data.DataTable)meth2.Invoke(o2, new object[] { "", prop1 });
            }

            // Rows from the three lists are merged and the distinct schema names collected.
            // bCatalog then means exactly one schema was seen, in which case names stay
            // unqualified.
            StringCollection schemaNames = new StringCollection();
            ArrayList uniTables = new ArrayList();
            if (t != null)
            {
                for (int i = 0; i < t.Rows.Count; i++)
                {
                    DataRow tbrow = t.Rows[i];
                    string sName = tbrow["SchemaName"].ToString();
                    if (!schemaNames.Contains(sName))
                        schemaNames.Add(sName);
                    uniTables.Add(tbrow);
                }
            }
            if (t2 != null)
            {
                if (bCatalog) for (int i = 0; i < t2.Rows.Count; i++)
                    {
                        DataRow tbrow = t2.Rows[i];
                        string sName = tbrow["SchemaName"].ToString();
                        if (!schemaNames.Contains(sName))
                            schemaNames.Add(sName);
                        uniTables.Add(tbrow);
                    }
            }
            if (t3 != null)
            {
                if (bCatalog) for (int i = 0; i < t3.Rows.Count; i++)
                    {
                        DataRow tbrow = t3.Rows[i];
                        string sName = tbrow["SchemaName"].ToString();
                        if (!schemaNames.Contains(sName))
                            schemaNames.Add(sName);
                        uniTables.Add(tbrow);
                    }
            }
            // determine if we always have ONE schema only, regardless of userId
            bCatalog = schemaNames.Count == 1;

            Type colTypes = BdpServices.CommonAssembly.GetType("Borland.Data.Schema.ColumnType");
            for (int i = 0; i < uniTables.Count; i++)
            {
                DataRow tbrow = (DataRow)uniTables[i];

                string tblName = tbrow["TableName"].ToString();
                string sName = tbrow["SchemaName"].ToString();
                string fullName = tblName;

                // With several schemas, a table outside the user's schema is qualified as the
                // quoted schema, a dot and the quoted-if-needed table name, for example
                // "sales".Orders when the marks are double quotes. The filter list is checked
                // against that qualified form.
                if((0 < sName.Length) && !bCatalog && (this._userId != sName))
                {
                    // qualify name
                    string leftQuotationMark = _connection.SqlInfo.LeftNameQuotationMark;
                    string rightQuotationMark = _connection.SqlInfo.RightNameQuotationMark;
                    string t1 = tblName;
                    NameHelper.QuoteIfNeeded(ref t1, leftQuotationMark, rightQuotationMark, false);
                    fullName = leftQuotationMark + sName + rightQuotationMark + "." + t1;
                }

                // skip filtered tables
                if (!tableNamesOnly && (onlyTheseTables != null) && !StringCollectionContains(onlyTheseTables, fullName))
                    continue;

                bool otherSchema = !bCatalog && (this._userId != sName);
                // Such tables enter iDataSet as schema_table, for example sales_Orders, with
                // PublishedName "Orders (sales)" and the qualified name as DbTableName. A name
                // already in iDataSet is not added again.
                string s = otherSchema ? sName + "_" + tblName : tblName;

                System.Data.DataTable dta = new System.Data.DataTable();
                dta.TableName = s;
                dta.ExtendedProperties.Add("PublishedName", otherSchema ? tblName + " (" + sName + ")" : tblName);
                dta.ExtendedProperties.Add("DbTableName", fullName);
                if (!iDataSet.Tables.Contains(dta.TableName))
                    iDataSet.Tables.Add(dta);

                // assign imported column types
                prop1 = Enum.Parse(colTypes, "Unknown", true);
                // GetColumns is asked by table name alone, so rows from other schemas are filtered
                // out by SchemaName.
                System.Data.DataTable t4 = (System.Data.DataTable)meth3.Invoke(o2, new object[] {tblName, "", prop1} );
                for (int j = 0; j < t4.Rows.Count; j++)
                {
                    DataRow colrow = t4.Rows[j];
                    if (colrow["SchemaName"].ToString() != sName)
                        continue;

                    System.Data.DataColumn dc = dta.Columns.Add();
                    dc.ColumnName = colrow["ColumnName"].ToString();
                    // ColumnDataType and ColumnSubtype are unboxed as short, and the raw data type
                    // is kept as NativeDbType.
                    dc.DataType = ReadingOracleMapping((short)colrow["ColumnDataType"], (short)colrow["ColumnSubtype"]);
                    dc.ExtendedProperties["NativeDbType"] = System.Convert.ChangeType(colrow["ColumnDataType"], typeof(int), CultureInfo.InvariantCulture); 

                    object oChk = colrow["ColumnLength"];
                    if ((oChk != System.DBNull.Value) && (oChk != null))
                    {
                        dc.ExtendedProperties["MaxLength"] = (int)oChk;
                    }
                    oChk = colrow["ColumnNullable"];
                    if ((oChk != System.DBNull.Value) && (oChk != null))
                    {
                        oChk = System.Convert.ChangeType(oChk, typeof(bool), CultureInfo.InvariantCulture);
                        if (oChk != null)
                            dc.ExtendedProperties["Nullable"] = oChk;
                    }
                    oChk = colrow["ColumnScale"];
                    if ((oChk != System.DBNull.Value) && (oChk != null))
                    {
                        oChk = System.Convert.ChangeType(oChk, typeof(byte), CultureInfo.InvariantCulture);
                        if (oChk != null)
                            dc.ExtendedProperties["Scale"] = oChk;
                    }
                    oChk = colrow["ColumnPrecision"];
                    // A precision above 255 is left out rather than passed to the byte conversion,
                    // which would throw.
                    if ((oChk != System.DBNull.Value) && (oChk != null) && System.Convert.ToInt32(oChk, CultureInfo.InvariantCulture) <= byte.MaxValue)
                    {
                        oChk = System.Convert.ChangeType(oChk, typeof(byte), CultureInfo.InvariantCulture);
                        if (oChk != null)
                            dc.ExtendedProperties["Precision"] = oChk;
                    }
                }

                // assign primary key(s)
                prop1 = Enum.Parse(idxTypes, "PrimaryKey", true);
                // Primary key rows come from GetIndices with the PrimaryKey index type. They are
                // filtered by schema and by existing column, then appended to dta's key in row
                // order.
                System.Data.DataTable t5 = (System.Data.DataTable)meth4.Invoke(o2, new object[] { tblName, prop1 });
                for (int j = 0; j < t5.Rows.Count; j++)
                {
                    DataRow colrow = t5.Rows[j];
                    if (colrow["SchemaName"].ToString() != sName)
                        continue;

                    string s1 = (string)colrow["ColumnName"];
                    if (!dta.Columns.Contains(s1))
                        continue;
                    System.Data.DataColumn dc2 = dta.Columns[s1];
                    int n = dta.PrimaryKey.GetLength(0);
                    System.Data.DataColumn[] pk = new System.Data.DataColumn[n + 1];
                    dta.PrimaryKey.CopyTo(pk, 0);
                    pk[n] = dc2;
                    dta.PrimaryKey = pk;
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// returns the names of the stored procedures available through the specified connection
        /// </summary>
        public static StringCollection GetStoredProcedures(ConnectionTypeEnum connectionType, string connectionStr)
        {
            // Lists procedure names for a connection type and string. An input rejected by
            // IsNullOrEmpty, or the OleDb type, returns an empty collection. Failures while
            // connecting or reading are swallowed, and the names gathered so far are returned.
            StringCollection procedures = new StringCollection();
            if (ValueConverter.IsNullOrEmpty(connectionStr) || (connectionType == ConnectionTypeEnum.OleDb))
                return procedures;

            try
            {
                Connection connection;
                // Wrapper classes follow CreateConnection, except that Custom falls to the OLE DB
                // wrapper here.
                switch (connectionType)
                {
                    case ConnectionTypeEnum.SqlServer:
                        connection = new C1SqlServerConnection();
                        break;

                    case ConnectionTypeEnum.Oracle:
                        connection = new C1OracleConnection();
                        break;

                    case ConnectionTypeEnum.MSOracle:
                        connection = new C1MSOracleConnection();
                        break;

                    case ConnectionTypeEnum.BorlandDataProvider:
                        connection = new C1BorlandDPConnection();
                        break;

                    default:
                        connection = new C1OleDbConnection();
                        break;
                }
                connection.ConnectionString = connectionStr;
                connection.Open();
                try
                {
                    switch (connectionType)
                    {
                        case ConnectionTypeEnum.OleDb:
                            {
                                OleDbConnection oleDbConnection = connection.DbConnection as OleDbConnection;
                                if (oleDbConnection != null)
                                {
                                    object[] restrictions = new object[C1OleDbConnection.GetOleDbSchemaTableColumnCount(OleDbSchemaGuid.Procedures)];
                                    restrictions[0] = oleDbConnection.Database;
                                    DataTable tb = oleDbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Procedures, restrictions);
                                    if (tb.Rows.Count == 0)
                                    {
                                        tb = oleDbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Procedures,
                                            new object[C1OleDbConnection.GetOleDbSchemaTableColumnCount(OleDbSchemaGuid.Procedures)]);
                                    }
                                    foreach (DataRow row in tb.Rows)
                                    {
                                        string procName = row["PROCEDURE_NAME"].ToString();
                                        if (!procedures.Contains(procName))
                                            procedures.Add(procName);
                                    }
                                    tb.Dispose();
                                }
                            }
                            break;

                        case ConnectionTypeEnum.SqlServer:
                            {
                                IDbConnection dbConnection = connection.DbConnection;
                                if (dbConnection != null)
                                {
                                    IDbCommand cmd = dbConnection.CreateCommand();
                                    // SQL Server names come from INFORMATION_SCHEMA.ROUTINES in
                                    // the schema named like the current user, so functions are
                                    // listed along with procedures.
                                    cmd.CommandText = "SELECT ROUTINE_NAME FROM INFORMATION_SCHEMA.ROUTINES WHERE ROUTINE_SCHEMA=USER_NAME() ORDER BY ROUTINE_NAME";
                                    IDataReader dr = cmd.ExecuteReader();
                                    while (dr.Read())
                                    {
                                        string procName = dr.GetString(0);
                                        if (!procedures.Contains(procName))
                                            procedures.Add(procName);
                                    }
                                    dr.Close();
                                    cmd.Dispose();
                                }
                            }
                            break;

                        case ConnectionTypeEnum.Oracle:
                        case ConnectionTypeEnum.MSOracle:
                            {
                                IDbConnection dbConnection = connection.DbConnection;
                                if (dbConnection != null)
                                {
                                    IDbCommand cmd = dbConnection.CreateCommand();
                                    // Oracle reads distinct package and object pairs from
                                    // USER_ARGUMENTS and names packaged procedures
                                    // package.procedure, the form GetSqlSchemaTable splits on the
                                    // dot. Reading stops at the first row without an object name.
                                    cmd.CommandText = "SELECT DISTINCT PACKAGE_NAME,OBJECT_NAME FROM USER_ARGUMENTS";
                                    IDataReader dr = cmd.ExecuteReader();
                                    while (dr.Read())
                                    {
                                        string packageName = "";
                                        object oPackage = dr.GetValue(0);
                                        if (!ValueConverter.IsNullOrEmpty(oPackage))
                                            packageName = oPackage.ToString();
                                        object oObject = dr.GetValue(1);
                                        if (ValueConverter.IsNullOrEmpty(oObject))
                                            break;
                                        string procName = oObject.ToString();
                                        if (packageName.Length > 0)
                                            procName = packageName + "." + procName;
                                        if (!procedures.Contains(procName))
                                            procedures.Add(procName);
                                    }
                                    dr.Close();
                                    cmd.Dispose();
                                }
                            }
                            break;

                        case ConnectionTypeEnum.BorlandDataProvider:
                            {
                                // BDP services are initialised before the connection type is
                                // reflected. If GetMetaData is missing, a new empty collection is
                                // returned.
                                BdpServices.Init();
                                Type type = BdpServices.BdpConnectionType;
                                MethodInfo methodInfo = type.GetMethod("GetMetaData");
                                if (methodInfo == null)
                                    return new StringCollection();
                                object metaData = methodInfo.Invoke(connection.DbConnection, null);
                                Type procTypes = BdpServices.CommonAssembly.GetType("Borland.Data.Schema.ProcedureType");
                                object procType = Enum.Parse(procTypes, "Procedure", true);
                                MethodInfo getProcedures = metaData.GetType().GetMethod("GetProcedures");
                                DataTable tb = (DataTable)getProcedures.Invoke(metaData, new object[] { "", procType });
                                for (int i = 0; i < tb.Rows.Count; i++)
                                {
                                    string procName = tb.Rows[i]["ProcedureName"].ToString();
                                    if (!procedures.Contains(procName))
                                        procedures.Add(procName);
                                }
                            }
                            break;
                    }
                }
                finally
                {
                    connection.Close();
                }
            }
            catch
            {
            }
            return procedures;
        }

        //---------------------------------------------------------------------------
        #region Formatting Helpers

        /// <summary>
        /// arranges the tables that have been imported so that the tables spread from left to right and from top to bottom in meaningful order.
        /// </summary>
        public void FormatTablePositions(int x, int y)
        {
            // Lays tables out in columns. The first imported table that is no relation's child
            // goes at (x, y). Each following column, dx further right, holds the not-yet-placed
            // tables related to the previous column, stacked dy apart.
            System.Collections.ArrayList al = new ArrayList();
            System.Collections.ArrayList processed = new ArrayList();
            // locate a 'parent' table and spread it at the xy coordinate
            int dx = 190;
            // 190 and 150 apply only when no root table is found. Otherwise the spacing is the
            // root's width plus 40 and height plus 30; for example, a 150 by 100 table gives steps
            // of 190 and 130.
            int dy = 150;
            for (int i = 0; i < importedTables.Count; i++)
            {
                C1.Data.SchemaObjects.Table t = (C1.Data.SchemaObjects.Table)importedTables[i];
                bool isChild = false;
                for (int j = 0; j < _schema.Relations.Count; j++)
                {
                    if (_schema.Relations[j].Child == t)
                        isChild = true;
                }
                // If every imported table is a child, nothing is placed at (x, y) and al stays
                // empty, so the loop below places nothing.
                if (!isChild)
                {
                    al.Add(t);
                    processed.Add(t);
                    t.DesignInfo.Left = x;
                    t.DesignInfo.Top = y;
                    dx = t.DesignInfo.Width + 40;
                    dy = t.DesignInfo.Height + 30;
                    break;
                }
            }

            // locate tables related to the table in the array and spread them horizontally
            for (int i = x; ;)
            {
                i += dx;
                int j = y;
                // for each recorded table and its children, check for connections with other not yet spread tables
                bool foundPair = true;
                System.Collections.ArrayList add2Array = new ArrayList();
                // The relation scan repeats, adding one table per pass, until a pass adds none.
                // add2Array stops a table from entering the same column twice, and processed stops
                // a table placed in an earlier column from moving.
                while (foundPair)
                {
                    foundPair = false;
                    for (int k = 0; k < _schema.Relations.Count; k++)
                    {
                        C1.Data.SchemaObjects.Table child = _schema.Relations[k].Child;
                        C1.Data.SchemaObjects.Table parent = _schema.Relations[k].Parent;
                        C1.Data.SchemaObjects.Table add2 = null;
                        if ((al.IndexOf(parent) > -1)
                            && (processed.IndexOf(child) == -1)
                            && (add2Array.IndexOf(child) == -1))
                            add2 = child;
                        // If a relation matches in both directions, the parent is taken, because
                        // this test runs second.
                        if ((al.IndexOf(child) > -1)
                            && (processed.IndexOf(parent) == -1)
                            && (add2Array.IndexOf(parent) == -1))
                            add2 = parent;
                        if (add2 != null)
                        {
                            add2Array.Add(add2);
                            add2.DesignInfo.Left = i;
                            add2.DesignInfo.Top = j;
                            j += dy;
                            foundPair = true;
                            break;
                        }
                    }
                }
                // record tables we found that was connected so that they will be spread out in next go
                al.Clear();
                // The newly placed tables become the next column's seeds. An empty column ends the
                // layout, so tables not connected to the root keep their Import positions.
                for (int k = 0; k < add2Array.Count; k++)
                {
                    al.Add(add2Array[k]);
                    processed.Add(add2Array[k]);
                }
                if (add2Array.Count == 0)
                    break;
            }
        }
        #endregion

    }
}
