/*
 * Holds the library's localized message texts and fixed names, and defines how per-row constraints
 * are described, stored and checked. ConstraintInfo carries one constraint's expression text,
 * optional condition text and error description, and ConstraintCollection is a typed list of them.
 * ConstraintCheck turns one ConstraintInfo into Boolean evaluators over an InternalRowset, and its
 * CheckRow throws ConstraintException for a row whose expression is false.
 * ConstraintCheckCollection records ConstraintInfo objects through AddConstraint, builds one
 * ConstraintCheck per recorded constraint in Rebuild, and recompiles them all in ResetChecks. A
 * constraint added after the last Rebuild has no check in Checks until Rebuild runs again.
 */
using System;

using C1.Util;
using C1.Util.Localization;
using Controls.Util.Design;

namespace App.Data
{
	#region class DataObjectsResources
	/// <summary>
	/// Localized messages and fixed names shared across the library. Fields using Localizer.GetString are
	/// resolved once, in the static initializer, so the values reflect the culture in effect when
	/// the class is first used.
	/// </summary>
	internal class DataObjectsResources
	{
		/// <summary>
		/// The field initializers run in declaration order when the type is initialized, so all of
		/// the messages below, down to the two option tables, are looked up together rather than
		/// one at a time as each field is first read.
		/// </summary>
		internal static readonly string ConcurrencyRowMissingMessage = Localizer.GetString("Can't locate row for updating. It must have been changed by another user");
		internal static readonly string RefreshRowMissingMessage = Localizer.GetString("Can't locate row for refreshing after update");
		internal static readonly string ActionCanceledMessage = Localizer.GetString("Action canceled by event code.");
		internal static readonly string C1DataObjectsCaption = Localizer.GetString("C1 DataObjects");
		internal static readonly string C1DataObjectsErrorCaption = Localizer.GetString("C1 DataObjects Error");
		internal static readonly string NotSpecifiedText = Localizer.GetString("Not specified");
		internal static readonly string UnnamedText = Localizer.GetString("Unnamed");
		/// <summary>
		/// Messages that end in ": " expect a name or value to be appended after them. For example,
		/// concatenating this field with "Qty" yields "Invalid variable: Qty", and the other
		/// messages ending in ": " below follow the same shape.
		/// </summary>
		internal static readonly string InvalidVariableMessage = Localizer.GetString("Invalid variable: ");
		internal static readonly string InvalidParentRowMessage = Localizer.GetString("Invalid parent row");
		internal static readonly string ChildQualifierAggregateMessage = Localizer.GetString("Child qualifier is not allowed in aggregation over all rows: ");
		internal static readonly string AggregationTypeNotSupportedMessage = Localizer.GetString("Type not supported in aggregation: ");
		internal static readonly string AdditionTypeNotSupportedMessage = Localizer.GetString("Type not supported in addition: ");
		internal static readonly string SubtractionTypeNotSupportedMessage = Localizer.GetString("Type not supported in subtraction: ");
		internal static readonly string MultiplicationTypeNotSupportedMessage = Localizer.GetString("Type not supported in multiplication: ");
		internal static readonly string DivisionTypeNotSupportedMessage = Localizer.GetString("Type not supported in division: ");
		internal static readonly string ComparisonTypeNotSupportedMessage = Localizer.GetString("Type not supported in comparison: ");
		internal static readonly string SquareRootTypeNotSupportedMessage = Localizer.GetString("Type not supported in square root: ");
		/// <summary>
		/// This message and TransactionInProgressMessage are complete sentences with a final
		/// period, so they stand alone and are not meant to have text appended.
		/// </summary>
		internal static readonly string ObjectClosedOperationMessage = Localizer.GetString("Operation is not allowed when the object is closed or cannot be activated due to incorrect property settings.");
		internal static readonly string TransactionInProgressMessage = Localizer.GetString("Operation is not allowed when a transaction is in progress.");
		/// <summary>
		/// Suffixes such as this one start with a space so they can follow a subject directly. For
		/// example, "Update" plus this text reads "Update is not allowed with current property
		/// settings."
		/// </summary>
		internal static readonly string PropertySettingsNotAllowedSuffix = Localizer.GetString(" is not allowed with current property settings.");
		/// <summary>
		/// The five action names from here through FetchingDataActionName are short phrases with no
		/// punctuation, so they can come before the suffixes. For example, AddingRowActionName +
		/// NotAllowedSuffix + InInitializationSuffix reads "Adding a new row is not allowed in
		/// initialization".
		/// </summary>
		internal static readonly string AddingRowActionName = Localizer.GetString("Adding a new row");
		internal static readonly string DeletingRowsActionName = Localizer.GetString("Deleting rows");
		internal static readonly string ModifyingDataActionName = Localizer.GetString("Modifying data");
		internal static readonly string UpdateActionName = Localizer.GetString("Update");
		internal static readonly string FetchingDataActionName = Localizer.GetString("Fetching data (Fill)");
		internal static readonly string NotAllowedSuffix = Localizer.GetString(" is not allowed");
		internal static readonly string InInitializationSuffix = Localizer.GetString(" in initialization");
		internal static readonly string UpdateFailedMessage = Localizer.GetString("Update failed.");
		internal static readonly string ServiceClassNameInvalidMessage = Localizer.GetString("Type specified in the ServiceClassName property is either not found or is not derived from RemoteDataService.");
		internal static readonly string InvalidJoinFieldMessage = Localizer.GetString("Invalid field in join condition: ");
		internal static readonly string DatabaseConnectFailedMessage = Localizer.GetString("Failed to connect to the database.");
		internal static readonly string DatabaseConnectFailedTableViewMessage = Localizer.GetString("Failed to connect to the database. TableView: ");
		internal static readonly string CircularCalculationMessage = Localizer.GetString("Circular dependencies detected in calculation expressions.");
		internal static readonly string EmptyExpressionMessage = Localizer.GetString("Empty expression.");
		internal static readonly string TableViewFieldCompositeMessage = Localizer.GetString("TableViewField must belong to the same CompositeTableDef.");
		internal static readonly string TableFieldSameTableMessage = Localizer.GetString("TableField must belong to the same Table.");
		internal static readonly string ObjectHasNoFieldsMessage = Localizer.GetString("Object has no fields.");
		internal static readonly string IncorrectCompositeJoinsMessage = Localizer.GetString("Incorrect joins in composite table: ");
		internal static readonly string TableNotFoundMessage = Localizer.GetString("Table not found.");
		internal static readonly string MultiConnectionJoinMessage = Localizer.GetString("Joins spanning multiple database connections are allowed only for the first table of each connection.");
		internal static readonly string UnmatchedFilterMessage = Localizer.GetString("Some filter conditions do not apply to any TableView of this C1DataSet.");
		internal static readonly string InvalidRelationParentChildMessage = Localizer.GetString("Invalid Parent or Child in the relation: ");
		internal static readonly string InvalidViewRelationMessage = Localizer.GetString("Invalid view relation: ");
		internal static readonly string InvalidCompositeViewRelationMessage = Localizer.GetString("Invalid view relation in composite table: ");
		internal static readonly string NoJoinConditionMessage = Localizer.GetString("No join condition in relation: ");
		internal static readonly string NoTableViewsInCompositeMessage = Localizer.GetString("No TableView objects in CompositeTable: ");
		internal static readonly string CompositeDiagramLoopsMessage = Localizer.GetString("Composite table diagram contains loops: ");
		internal static readonly string MultipleParentsMessage = Localizer.GetString("One of the TableView objects in a composite table diagram has multiple parents: ");
		internal static readonly string NonFirstTableViewParentMessage = Localizer.GetString("All TableView objects in a composite table diagram except the first one must have exactly one parent.");
		internal static readonly string CompositeDiagramUnrelatedMessage = Localizer.GetString("Composite table diagram contains loops or unrelated TableView objects: ");
		internal static readonly string CompositeFieldTypeMessage = Localizer.GetString("All fields of a composite table must be CompositeTableField objects.");
		/// <summary>
		/// Unlike its neighbours, this value is a composite format string. string.Format with
		/// "Name" fills {0} and yields "Field 'Name' cannot be null or empty."
		/// </summary>
		internal static readonly string FieldNullOrEmptyFormat = Localizer.GetString("Field '{0}' cannot be null or empty.");
		internal static readonly string NoTargetRowMessage = Localizer.GetString("There is no target row for this operation.");
		internal static readonly string DataFieldOtherTableMessage = Localizer.GetString("DataField does not belong to the same C1DataTable.");
		internal static readonly string DataTableNotTableMessage = Localizer.GetString("The C1DataTable must represent a Table.");
		internal static readonly string SchemaPathMissingMessage = Localizer.GetString("Schema file path not specified.");
		/// <summary>
		/// This message and the next end in a trailing space with no punctuation, so the table or
		/// data set name is appended straight after "table " or "data set ".
		/// </summary>
		internal static readonly string DuplicateTableLogicMessage = Localizer.GetString("There already exists a C1TableLogic component for the table ");
		internal static readonly string DuplicateDataSetLogicMessage = Localizer.GetString("There already exists a C1DataSetLogic component for the data set ");
		internal static readonly string DbFieldNameEmptyMessage = Localizer.GetString("DbFieldName property is empty in field ");
		internal static readonly string DbTableEmptyMessage = Localizer.GetString("DbTable property is empty in table ");
		internal static readonly string InvalidJoinParentChildMessage = Localizer.GetString("Invalid parent or child fields in a join condition in the relation: ");
		internal static readonly string TableViewNameEmptyMessage = Localizer.GetString("Both Name and alias are empty for TableView ");
		/// <summary>
		/// The four messages from here through NoUpdateLocatorFieldsMessage keep the INSERT, DELETE
		/// and UPDATE cases apart, and each ends with a space before the table name that follows
		/// it.
		/// </summary>
		internal static readonly string NoInsertFieldsMessage = Localizer.GetString("There are no fields for database INSERT in table ");
		internal static readonly string NoDeleteLocatorFieldsMessage = Localizer.GetString("There are no fields to locate the record for database DELETE in table ");
		internal static readonly string NoUpdateFieldsMessage = Localizer.GetString("There are no fields for database UPDATE in table ");
		internal static readonly string NoUpdateLocatorFieldsMessage = Localizer.GetString("There are no fields to locate the record for database UPDATE in table ");
		/// <summary>
		/// The three RowStateFilter messages state three separate rules. ModifiedOriginal and
		/// ModifiedCurrent cannot be shown together, ModifiedOriginal cannot be shown for a child
		/// view, and ModifiedOriginal can be shown only for a SimpleTable.
		/// </summary>
		internal static readonly string RowStateFilterConflictMessage = Localizer.GetString("RowStateFilter can't show ModifiedOriginal and ModifiedCurrent at the same time.");
		internal static readonly string RowStateFilterChildMessage = Localizer.GetString("RowStateFilter can't show ModifiedOriginal for a child view.");
		internal static readonly string RowStateFilterSimpleTableMessage = Localizer.GetString("RowStateFilter can show ModifiedOriginal only for a SimpleTable.");
		internal static readonly string DefaultViewNameRequiredMessage = Localizer.GetString("C1DataView.IsDefault=True requires non-empty C1DataView.TableViewName.");
		internal static readonly string AddChildrenToNewParentMessage = Localizer.GetString("Can't add children to a newly added parent row until EndEdit is called.");
		internal static readonly string RelationSchemaMismatchMessage = Localizer.GetString("Parent and child of a relation belong to different schemas");
		internal static readonly string CompositeConnectionsMessage = Localizer.GetString("Composite table with AllowMultipleConnections=false has tables belonging to different connections.");
		internal static readonly string DuplicatePrimaryKeyCompositeMessage = Localizer.GetString("Adding this row would create a duplicate primary key row in the composite table.");
		internal static readonly string VirtualCompositeSingleConnectionMessage = Localizer.GetString("Composite table in virtual access mode can include only DBTables all belonging to a single Connection.");
		internal static readonly string VirtualPrimaryKeyMessage = Localizer.GetString("Primary key not defined or invalid in virtual access mode.");
		internal static readonly string VirtualSortFieldsMessage = Localizer.GetString("Invalid sort fields in virtual access mode.");
		internal static readonly string FillSortUniqueKeyMessage = Localizer.GetString("FillSort does not define a unique key. It must be unique in virtual access mode. Add primary key to the end of FillSort to ensure uniqueness.");
		internal static readonly string ViewsVirtualModeMessage = Localizer.GetString("Views cannot be used with a table view in virtual mode (DataAccessMode = Virtual or VirtualUnlimited).");
		internal static readonly string VirtualChildRelationMessage = Localizer.GetString("Virtual mode cannot be used in the child part of a parent-child relation (child must have TableView.DataAccessMode = Static).");
		internal static readonly string CommitRowErrorMessage = Localizer.GetString("Error when commiting the row to the database");
		internal static readonly string CommitFailedCaption = Localizer.GetString("Commit failed");
		internal static readonly string ErrorsOccurredCaption = Localizer.GetString("Errors occurred");
		internal static readonly string ConflictingCardinalityMessage = Localizer.GetString("Conflicting cardinality in relations: ");
		internal static readonly string ConflictingEnforceConstraintsMessage = Localizer.GetString("Conflicting EnforceConstraints property value in relations: ");
		internal static readonly string ConflictingDeleteCascadeMessage = Localizer.GetString("Conflicting DeleteCascadeRule property value in relations: ");
		internal static readonly string ConflictingUpdateCascadeMessage = Localizer.GetString("Conflicting UpdateCascadeRule property value in relations: ");
		internal static readonly string ConflictingUpdateCascadeServerMessage = Localizer.GetString("Conflicting UpdateCascadeServer property value in relations: ");
		internal static readonly string MissingPrimaryKeyFieldsMessage = Localizer.GetString("Not all table primary key fields included in TableView: ");
		internal static readonly string PrimaryKeyRequiredMessage = Localizer.GetString("Primary key not defined or invalid. Modifiable tables and table views must have primary keys.");
		internal static readonly string OracleProviderMissingMessage = Localizer.GetString("Cannot create Oracle Data Provider connection object. Check that Oracle.DataAccess.dll is properly installed.");
		internal static readonly string MsOracleProviderMissingMessage = Localizer.GetString("Cannot create Microsoft Data Provider for Oracle connection object. Check that System.Data.OracleClient.dll is properly installed.");
		internal static readonly string BorlandProviderMissingMessage = Localizer.GetString("Cannot create Borland Data Provider connection object. Check that Borland.Data.Provider.dll is properly installed.");
		internal static readonly string ConnectionCreateErrorMessage = Localizer.GetString("Cannot create connection object. The connection type of the data provider does not implement IDbConnection.");
		internal static readonly string PoolTimeoutMessage = Localizer.GetString("Server operation timed out. Not less than PoolSize objects are already created, and they have all been busy for PoolTimeout seconds (PoolTimeout is non-zero)");
		internal static readonly string MemoryResidentViewMessage = Localizer.GetString("MemoryResident table view must be ReadOnly and can contain only ReadOnly tables.");
		internal static readonly string SchemaVersionUnsupportedMessage = Localizer.GetString("The schema is marked as a version not supported by the current version of C1DataObjects and cannot be loaded.");
		internal static readonly string SchemaVersionOldMessage = Localizer.GetString("The schema was saved with a previous version of C1DataObjects. When saved, it will be saved in the current version format.");
		internal static readonly string EvaluationWarningMessage = Localizer.GetString("THIS EXCEPTION WILL NOT APPEAR IF YOU WAIT 10 SECONDS AND REFRESH THIS PAGE IN THE BROWSER. This web application was built with unlicensed version of C1DataObjects. It is functioning in evaluation mode. It requires a 10 sec pause before attempting to fill a data set after first request (also, it will only function for 30 minutes without restarting IIS).");
		internal static readonly string EvaluationExpiryMessage = Localizer.GetString("This web application was built with unlicensed version of C1DataObjects. It is functioning in evaluation mode. To continue using this application after 30 minutes, you must restart IIS.");
		internal static readonly string CachedTablePrimaryKeyMessage = Localizer.GetString("Cached tables (CacheModeEnum != NotCached) must have primary keys.");
		internal static readonly string CachedViewAccessModeMessage = Localizer.GetString("Cached table views (CacheModeEnum != NotCached) must have DataAccessMode = Static.");
		internal static readonly string GetRowsRowNotInViewMessage = Localizer.GetString("Row added to row list in GetRows event does not belong to the table view on which C1DataView is based.");
		internal static readonly string GetRowsInvalidRowMessage = Localizer.GetString("Invalid row object added to row list in GetRows event.");
		internal static readonly string GetChildRowsNotInChildViewMessage = Localizer.GetString("Row added to row list in GetChildRows event does not belong to the child table view.");
		internal static readonly string GetChildRowsInvalidRowMessage = Localizer.GetString("Invalid row object added to row list in GetChildRows event.");
		internal static readonly string RelationNoGetParentRowMessage = Localizer.GetString("Relation does not support GetParentRow: ");
		internal static readonly string GetParentRowInvalidMessage = Localizer.GetString("Invalid row object returned from GetParentRow event.");
		internal static readonly string GetParentRowNotInParentViewMessage = Localizer.GetString("Row returned from GetParentRow event does not belong to the parent table view.");
		internal static readonly string EnableConstraintsFailedMessage = Localizer.GetString("Failed to enable constraints. One or more rows contain values violating non-null, unique, or foreign-key constraints in table(s): ");
		internal static readonly string DataAdapterRequiresSqlMessage = Localizer.GetString("C1TableLogic.DataAdapter property can be specified only if DbTable.DataMode = SqlBased.");
		internal static readonly string DataAdapterBaseTypeMessage = Localizer.GetString("C1TableLogic.DataAdapter must inherit from System.Data.Common.DbDataAdapter.");
		internal static readonly string UpdateOneToManyNotAllowedMessage = Localizer.GetString("Update or GetChange for individual tables used with 1-M relation in a composite table is not allowed. Use Update() to update the whole data set.");
		internal static readonly string UpdateCompositeNotAllowedMessage = Localizer.GetString("Update or GetChange for individual composite tables is not allowed. Use Update() to update the whole data set.");
		internal static readonly string AcceptChangesOneToManyMessage = Localizer.GetString("AcceptChanges for individual tables used with 1-M relation in a composite table is not allowed. Use C1DataSet.AcceptChanges() to accept changes in the whole data set.");
		internal static readonly string RejectChangesOneToManyMessage = Localizer.GetString("RejectChanges for individual tables used with 1-M relation in a composite table is not allowed. Use C1DataSet.RejectChanges() to reject changes in the whole data set.");
		internal static readonly string AcceptChangesSimpleOnlyMessage = Localizer.GetString("AcceptChanges is allowed only for data tables representing simple schema tables.");
		internal static readonly string RejectChangesSimpleOnlyMessage = Localizer.GetString("RejectChanges is allowed only for data tables representing simple schema tables.");
		internal static readonly string SimpleTableNotFoundMessage = Localizer.GetString("Simple table not found or not used in the data set: ");
		internal static readonly string DynamicConnectionsMessage = Localizer.GetString("Connections added to DynamicConnections must be created with Connection.Clone or new *Connection(null).");
		internal static readonly string ProviderAssemblyNameMissingMessage = Localizer.GetString("Data provider DLL name (CustomProviderInfo.AssemblyName) not specified");
		/// <summary>
		/// This message and the three after it end with "=", so the missing assembly or type name
		/// follows with no space. For example, appending "x.dll" gives "...AssemblyName=x.dll".
		/// </summary>
		internal static readonly string ProviderDllNotFoundMessage = Localizer.GetString("Data provider DLL not found. AssemblyName=");
		internal static readonly string ConnectionTypeNotFoundMessage = Localizer.GetString("Connection type not found in the data provider DLL. ConnectionTypeName=");
		internal static readonly string CommandTypeNotFoundMessage = Localizer.GetString("Command type not found in the data provider DLL. CommandTypeName=");
		internal static readonly string ParameterTypeNotFoundMessage = Localizer.GetString("Parameter type not found in the data provider DLL. ParameterTypeName=");
		internal static readonly string CustomConnectionImportMessage = Localizer.GetString("Database structure import is not supported for ConnectionType=Custom.");
		/// <summary>
		/// The four StorageChange messages cover StorageChangeBegin, StorageChangeEnd and
		/// StorageChanged being called twice, or StorageChangeEnd being reached without a preceding
		/// StorageChangeBegin.
		/// </summary>
		internal static readonly string StorageChangeBeginTwiceMessage = Localizer.GetString("StorageChangeBegin has already been called.");
		internal static readonly string StorageChangeBeginMissingMessage = Localizer.GetString("StorageChangeBegin has not been called.");
		internal static readonly string StorageChangeEndTwiceMessage = Localizer.GetString("StorageChangeEnd has already been called.");
		internal static readonly string StorageChangedTwiceMessage = Localizer.GetString("StorageChanged has already been called.");
		internal static readonly string VirtualDefaultRowsMessage = Localizer.GetString("Table views in virtual mode are not allowed in GetDefaultTableViewRows method.");
		internal static readonly string VirtualSetRowsMessage = Localizer.GetString("Table views in virtual mode are not allowed in SetTableViewRows method.");
		internal static readonly string CompositeRowsArrayMessage = Localizer.GetString("For a composite table view, each element of tableRows must be an array of rows of constituent simple tables.");
		internal static readonly string TableRowsElementTypeMessage = Localizer.GetString("An element of tableRows is neither a C1DataRow and an ICollection.");
		internal static readonly string TableRowsCountMessage = Localizer.GetString("The number of elements (table rows) in a collection element of tableRows is not equal to the number of main constituent simple tables in the composite table view.");
		internal static readonly string InvalidSortVariableMessage = Localizer.GetString("Invalid variable in Sort: ");
		internal static readonly string SerializeRequiresLibraryMessage = Localizer.GetString("C1DataSet can be serialized only if it has non-empty DataLibrary property and empty SchemaDef property.");
		internal static readonly string LibraryPropertiesInvalidMessage = Localizer.GetString("C1DataSet.DataLibrary/SchemaClassName properties have invalid values or the class they represent does not contain a public C1SchemaDef component.");
		internal static readonly string SerializeRequiresDefMessage = Localizer.GetString("C1DataSet cannot be serialized with empty DataSetDef property.");
		internal static readonly string LibraryMismatchMessage = Localizer.GetString("C1DataSet has DataLibrary, SchemaClassName or DataSetDef different from this data set.");
		internal static readonly string SelfAssignMessage = Localizer.GetString("Can't assign a data set to itself.");
		internal static readonly string MergeSimpleRowsOnlyMessage = Localizer.GetString("Parameter data set in Merge can contain only simple table rows. Table views and composite tables must be empty.");
		internal static readonly string UpdateAfterGetChangesMessage = Localizer.GetString("Only Update() without parameters can be called for a data set obtained from GetChanges().");
		internal static readonly string SerializedLibraryMismatchMessage = Localizer.GetString("Serialized data set belongs to a different data library, according to its properties DataLibrary/SchemaClassName/DataSetDef.");
		internal static readonly string SetDbConnectionAfterOpenMessage = Localizer.GetString("Can't set Connection.DbConnection after DbConnection was created automatically in Open.");
		internal static readonly string SetDbTransactionAfterOpenMessage = Localizer.GetString("Can't set Connection.DbTransaction after DbTransaction was started automatically in Open.");
		internal static readonly string SetDbConnectionBeforeTransactionMessage = Localizer.GetString("Set Connection.DbConnection before setting Connection.DbTransaction.");
		internal static readonly string SetDbTransactionAutoConnectionMessage = Localizer.GetString("Can't set Connection.DbTransaction for DbConnection opened automatically in Open. Set Connection.DbConnection before setting Connection.DbTransaction.");
		internal static readonly string TransactionConnectionMismatchMessage = Localizer.GetString("IDbTransaction.Connection is not equal to Connection.DbConnection.");
		internal static readonly string DerivedSerializeMessage = Localizer.GetString("Objects of a C1DataSet-derived class cannot be serialized. Only C1DataSet is serializable.");
		internal static readonly string DataProviderVersionMismatchMessage = Localizer.GetString("Could not open database connection. Make sure that .NET data provider and calling assemblies use the same System.Data assembly version.");
		internal static readonly string DuplicateDefaultViewMessage = Localizer.GetString("There is another default C1DataView for this view.");
		internal static readonly string InvalidRowTypeMessage = Localizer.GetString("Invalid row type. Must be a descendant of the C1DataRow class.");
		/// <summary>
		/// Each row has four cells: a ListChangedFlags value, a DesignLayoutEnum value, a Boolean
		/// that is false in every row here, and a description. The array's element type is object,
		/// so a reader must cast each cell to its column's type. GetLength(0) gives the row count,
		/// which is five here.
		/// </summary>
		internal static readonly object[,] ListChangedFlagOptions = {
			{ListChangedFlags.None, DesignLayoutEnum.Default, false, Localizer.GetString("Indicates that no flags are set (default), the method of sending notifications is optimized, but may not work with some non-C1 bound controls, because it's not ADO.NET-compatible.")},
			{ListChangedFlags.SuppressInEditMode, DesignLayoutEnum.Flag, false, Localizer.GetString("Indicates that notifications are not sent while in edit mode.")},
			{ListChangedFlags.NotifyEndEdit, DesignLayoutEnum.Flag, false, Localizer.GetString("Indicates that notifications are sent on exiting edit mode, in EndEdit.")},
			{ListChangedFlags.NotifyAddNewTwice, DesignLayoutEnum.Flag, false, Localizer.GetString("Indicates that a second ListChangedType.ItemAdded notification is sent when an added row exits 'new' state (on EndAddNew).")},
			{ListChangedFlags.AdoNet, DesignLayoutEnum.Exclusive, false, Localizer.GetString("Indicates that the method of sending notifications is ADO.NET-compatible.")}};
		/// <summary>
		/// This table uses the same four-column layout as ListChangedFlagOptions, here for
		/// DataObjectsAssemblyFlags. None and All carry DesignLayoutEnum.Exclusive, while the two
		/// single flags carry DesignLayoutEnum.Flag.
		/// </summary>
		internal static readonly object[,] AssemblyFlagOptions = {
			{DataObjectsAssemblyFlags.None, DesignLayoutEnum.Exclusive, false, Localizer.GetString("Indicates that no flags are set.")},
			{DataObjectsAssemblyFlags.DataSetNamespaces, DesignLayoutEnum.Flag, false, Localizer.GetString("Indicates that each data set has its own namespace.")},
			{DataObjectsAssemblyFlags.StaticNameFields, DesignLayoutEnum.Flag, false, Localizer.GetString("Indicates that static fields for field, table, table view and relation names are to be generated.")},
			{DataObjectsAssemblyFlags.All, DesignLayoutEnum.Exclusive, false, Localizer.GetString("Indicates that all flags are set.")}};
		/// <summary>
		/// From here on the strings are not passed through Localizer, so their text is the same
		/// under every culture. They are names, prefixes, an extension and key formats rather than
		/// user messages.
		/// </summary>
		internal static readonly string SchemaDefClassName = "C1SchemaDef";
		/// <summary>
		/// TablePrefix and DataSetPrefix end in an underscore, so a prefix followed by "Orders"
		/// gives "table_Orders" or "dataset_Orders".
		/// </summary>
		internal static readonly string TablePrefix = "table_";
		internal static readonly string DataSetPrefix = "dataset_";
		internal static readonly string DataSchemaTypeName = "C1DataSchema";
		internal static readonly string DllExtension = ".DLL";
		internal static readonly string OleDbProviderName = "OLE DB";
		internal static readonly string SqlServerProviderName = "SqlServer";
		internal static readonly string OracleProviderName = "Oracle";
		internal static readonly string MsOracleProviderName = "MSOracle";
		internal static readonly string BorlandProviderName = "BorlandDataProvider";
		internal static readonly string CustomProviderName = "Custom";
		internal static readonly string SimpleRefName = "SimpleRef";
		internal static readonly string ComplexRefName = "ComplexRef";
		internal static readonly string ComplexDefRefName = "ComplexDefRef";
		internal static readonly string BaseRefName = "BaseRef";
		internal static readonly string DataSetTypeName = "C1DataSet";
		/// <summary>
		/// This composite format has two slots. string.Format(SchemaKeySessionKeyFormat, "A", "B")
		/// yields "_C1Data_A:B:_SchemaKeyInSession".
		/// </summary>
		internal static readonly string SchemaKeySessionKeyFormat = "_C1Data_{0}:{1}:_SchemaKeyInSession";
		/// <summary>
		/// This format has the same layout as the schema key and differs only in its final segment.
		/// As a result, the schema key and the pool key built from the same two arguments are never
		/// equal.
		/// </summary>
		internal static readonly string PoolKeySessionKeyFormat = "_C1Data_{0}:{1}:_PoolKeyInSession";
		/// <summary>
		/// The escaped quote makes the value end with a double quote character. The closing quote
		/// of the value that follows is not part of this field.
		/// </summary>
		internal static readonly string ExtendedPropertiesPrefix = "Extended Properties=\"";
		/// <summary>
		/// The fields from here to the end of the class are public, while every field above is
		/// internal, so code outside the assembly can read these eight.
		/// </summary>
		public static readonly string BorlandDataProviderAssembly = "Borland.Data.Provider.dll";
		public static readonly string BorlandDataProviderNamespace = "Borland.Data.Provider";
		public static readonly string BorlandDataCommonAssembly = "Borland.Data.Common.dll";
		public static readonly string BorlandDataCommonNamespace = "Borland.Data.Common";
		/// <summary>
		/// The doubled backslashes are C# escapes. At run time each separator is a single
		/// backslash, which gives a registry-style key path.
		/// </summary>
		public static readonly string BorlandRegistryKeyPath = "SOFTWARE\\Microsoft\\.NETFramework\\AssemblyFolders\\BorlandComponents";
		public static readonly string BorlandBdsRegistryPath = "SOFTWARE\\Borland\\BDS\\1.0";
		/// <summary>
		/// This name and BdpConnectionsFileName are bare file names with no directory part, so a
		/// folder has to be combined with them to locate the file.
		/// </summary>
		public static readonly string BdpDataSourcesFileName = "BdpDataSources.xml";
		public static readonly string BdpConnectionsFileName = "BdpConnections.xml";
	}
	#endregion
	
	#region ConstraintException
	/// <summary>
	/// An exception which is thrown when trying to set an invalid value to a field.
	/// </summary>
	[Serializable]
	public class ConstraintException : ApplicationException
	{
		/// <summary>
		/// Only the (message, table, field) constructor sets this field. Every other constructor
		/// leaves it null, so ErrorTable can return null.
		/// </summary>
		private C1DataTable errorTable;
		/// <summary>
		/// Like errorTable, this is set only by the three-argument constructor. ConstraintCheck
		/// passes null here when it has no target field.
		/// </summary>
		private DataField errorField;

		#region Serialization
		/// <summary>
		/// Constructs a new instance of this class with a specified error message, table and field.
		/// </summary>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		public ConstraintException(String message, C1DataTable table, DataField field) : base(message)
		{
			errorTable = table;
			errorField = field;
		}

		/// <summary>
		/// Constructs an instance of this class by using serialized data.
		/// </summary>
		protected ConstraintException(System.Runtime.Serialization.SerializationInfo si, 
			System.Runtime.Serialization.StreamingContext context)
			: base(si, context)
		{
		}
		#endregion

		/// <summary>
		/// Constructs a new instance of this class.
		/// </summary>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		public ConstraintException()
		{
		}

		/// <summary>
		/// Constructs a new instance of this class with a specified error message.
		/// </summary>
		/// <param name="message">A string message that describes the exception being thrown.</param>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		public ConstraintException(String message) : base(message)
		{
		}

		/// <summary>
		/// Constructs a new instance of this class with a specified error message.
		/// </summary>
		/// <param name="message">A string message that describes the exception being thrown.</param>
		/// <param name="innerException">Another exception being the original cause for this exception.</param>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		public ConstraintException(String message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Gets the table that was being modified when the constraint violation occurred.
		/// </summary>
		public C1DataTable ErrorTable
		{
			get { return errorTable; }
		}

		/// <summary>
		/// Gets the field related to the constraint violation.
		/// </summary>
		public DataField ErrorField
		{
			// When ConstraintCheck.CheckRow throws, this is targetField.DataFieldObject, or null
			// if the check was built without a field.
			get { return errorField; }
		}
	}
	#endregion
	
	#region ConstraintInfo
	/// <summary>
	/// Represents one "constraint" clause in an XML structure schema.
	/// </summary>
	public class ConstraintInfo
	{
		/// <summary>
		/// All three fields start as "" rather than null, which matches their DefaultValue("")
		/// attributes. XmlSerializer therefore leaves out an attribute that still holds "", and
		/// ConstraintCheck can read Condition.Length on a fresh instance.
		/// </summary>
		private string expression = "";
		private string condition = "";
		private string errorDescription = "";

		/// <summary>
		/// Gets or sets the expression for the constraint.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute()] 
        [System.ComponentModel.DefaultValue("")]
		public string Expression
		{
			get { return expression; }
			// The setter does no validation. ConstraintCheck hands this text unchanged to a new
			// DataExpression with a Boolean result type.
			set { expression = value; }
		}

		/// <summary>
		/// Gets or sets the condition expression for the constraint.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute()] 
        [System.ComponentModel.DefaultValue("")]
		public string Condition
		{
			get { return condition; }
			// Assign "" to mean "no condition". ConstraintCheck reads Condition.Length directly,
			// so a null stored here makes its constructor throw NullReferenceException.
			set { condition = value; }
		}

		/// <summary>
		/// Gets or sets the error message for the constraint.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute()] 
        [System.ComponentModel.DefaultValue("")]
		public string ErrorDescription
		{
			get { return errorDescription; }
			// This text becomes the message of the ConstraintException that
			// ConstraintCheck.CheckRow throws when the expression is false. It is used as is, even
			// when it is empty.
			set { errorDescription = value; }
		}
	}
	#endregion
	
	#region ConstraintCollection
	/// <summary>
	/// Represents a collection of <see cref="ConstraintInfo"/> objects.
	/// </summary>
	public class ConstraintCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Gets a reference to the element at the specified zero-based index.
		/// </summary>
		public ConstraintInfo this[Int32 index]
		{
			// The indexer has no setter, so an element is replaced with Remove and then Insert. An
			// index outside 0 to Count-1 throws ArgumentOutOfRangeException from the underlying
			// list.
			get 
			{
				// The cast succeeds for items placed through Add and Insert, because both accept
				// only ConstraintInfo.
				return ((ConstraintInfo)base.List[index]);
			}
		}

		/// <summary>
		/// Adds a constraint to the collection.
		/// </summary>
		/// <param name="constraint">Constraint to add.</param>
		public void Add(ConstraintInfo constraint)
		{
			// The call goes through CollectionBase.List, whose validation rejects null with
			// ArgumentNullException. Duplicates are accepted, so adding the same instance twice
			// gives Count 2.
			base.List.Add(constraint);
		}

		/// <summary>
		/// Inserts a constraint into the collection at the specified index
		/// </summary>
		/// <param name="index">Index to insert into.</param>
		/// <param name="constraint">Constraint to insert.</param>
		public void Insert(int index, ConstraintInfo constraint)
		{
			// Valid indexes run from 0 to Count inclusive, and an index equal to Count appends.
			// For example, with two items, index 2 puts the new constraint last.
			base.List.Insert(index, constraint);
		}

		/// <summary>
		/// Removes a constraint from the collection.
		/// </summary>
		/// <param name="constraint">Constraint to remove.</param>
		public void Remove(ConstraintInfo constraint)
		{
			// ConstraintInfo does not override Equals, so the constraint is matched by reference,
			// and only the first occurrence is removed. CollectionBase throws ArgumentException
			// when the instance is not in the list, even if an equal-looking one is.
			base.List.Remove(constraint);
		}

		/// <summary>
		/// Copies the entire <see cref="ConstraintCollection"/> to a compatible 
		/// one-dimensional <see cref="ConstraintInfo"/> array, starting at the specified index 
		/// of the target array.
		/// </summary>
		/// <param name="ar">The one-dimensional <see cref="ConstraintInfo"/> array to copy to.</param>
		/// <param name="index">The zero-based index in <paramref name="ar"/> at which 
		/// copying begins.</param>
		public void CopyTo(ConstraintInfo[] ar, Int32 index) 
		{
			// The target array needs room for Count items starting at index. For example, copying
			// three items at index 2 needs an array of length 5 or more.
			base.List.CopyTo(ar, index);
		}

		/// <summary>
		/// Returns the zero-based index of the first occurrence of a constraint 
		/// in a <see cref="ConstraintCollection"/>.
		/// </summary>
		/// <param name="constraint">Constraint to search for.</param>
		public int IndexOf(ConstraintInfo constraint)
		{
			// Returns -1 when the constraint is absent, matching by reference as Remove does.
			return base.List.IndexOf(constraint);
		}

		/// <summary>
		/// Determines whether a constraint is in the <see cref="ConstraintCollection"/>. 
		/// </summary>
		/// <param name="constraint">Constraint to locate in the <see cref="ConstraintCollection"/>.</param>
		/// <returns>True if constraint is found; otherwise, false.</returns>
		public bool Contains(ConstraintInfo constraint)
		{
			// This relies on IndexOf, so it is a linear scan with the same reference matching, and
			// a separate instance with identical text is not found.
			return IndexOf(constraint) >= 0;
		}
	}
	#endregion
	
	#region ConstraintCheck
	/// <summary>
	/// Evaluates one ConstraintInfo against rows of an InternalRowset. The constructor builds an
	/// evaluator for the expression and, only when a condition is given, a second one for the
	/// condition. CheckRow applies both to a row index and throws ConstraintException when the
	/// expression fails.
	/// </summary>
	internal class ConstraintCheck
	{
		protected InternalRowset rowset;
		/// <summary>
		/// This may be null. CheckRow then puts null as the field of the exception it throws.
		/// </summary>
		protected FieldBase targetField;
		protected AggregateEvaluator expressionCheck;
		/// <summary>
		/// This is null when the ConstraintInfo had an empty Condition. Reset and CheckRow both
		/// test for that null before using it.
		/// </summary>
		protected AggregateEvaluator conditionCheck;
		/// <summary>
		/// This flag affects only the main expression, which the constructor marks IsSuppressed.
		/// The condition evaluator is built the same way whatever the flag is.
		/// </summary>
		protected Boolean isFieldLevel;
		protected ConstraintInfo constraintInfo;

		internal ConstraintCheck(InternalRowset rowset, FieldBase field, ConstraintInfo info, Boolean isFieldLevel)
		{
			this.rowset = rowset;
			targetField = field;
			constraintInfo = info;
			this.isFieldLevel = isFieldLevel;
			// Both evaluators are created with typeof(Boolean) as the result type, matching the
			// EvaluateBool calls in CheckRow. This one is built even when info.Expression is
			// empty.
			var expression = new DataExpression(info.Expression, typeof(Boolean));
			// Only the expression is marked suppressed for field-level checks; the condition built
			// below never is.
			if (this.isFieldLevel)
				expression.IsSuppressed = true;
			expressionCheck = new AggregateEvaluator(expression, rowset);
			// An empty Condition leaves conditionCheck null, which CheckRow treats as a condition
			// that always applies. A constraint with Condition "" is therefore checked on every
			// row passed to CheckRow.
			if (info.Condition.Length != 0)
			{
				expression = new DataExpression(info.Condition, typeof(Boolean));
				conditionCheck = new AggregateEvaluator(expression, rowset);
			}
		}

		/// <summary>
		/// Calls Compile on the evaluators the constructor built, keeping the same ConstraintInfo
		/// and rowset. ConstraintCheckCollection.ResetChecks calls this on every check it holds.
		/// </summary>
		internal void Reset()
		{
            expressionCheck.Compile();
            if (conditionCheck != null)
            {
                conditionCheck.Compile();
            }
        }

		/// <summary>
		/// row is the index handed unchanged to the evaluators. A condition that is present and
		/// false ends the check, and so does an empty expression text; otherwise a false expression
		/// throws. For example, a row whose condition is false passes even when its expression
		/// would be false.
		/// </summary>
		internal void CheckRow(int row)
		{
			// The condition is evaluated before the expression text is tested, so it still runs
			// for a constraint whose expression is empty.
			if (conditionCheck != null && !conditionCheck.EvaluateBool(row))
				return;
			// When the expression evaluator's text is empty, the row is accepted without the
			// expression being evaluated at all.
			if ((expressionCheck.ExpressionText.Length == 0) != false)
			{
				return;
			}
			// This point is reached only when the condition is absent or true for this row and the
			// expression text is non-empty.
			if (!expressionCheck.EvaluateBool(row))
			{
				// The message is ErrorDescription as stored, possibly "". The table is the
				// rowset's UserRowsetObj, and the field is null when this check has no target
				// field.
				throw new ConstraintException(constraintInfo.ErrorDescription, rowset.UserRowsetObj, (targetField != null ? targetField.DataFieldObject : null));
			}
		}
	}
	#endregion
	
	#region ConstraintCheckCollection
	/// <summary>
	/// Keeps two lists. The ConstraintInfo objects given to AddConstraint go in a private
	/// ArrayList, and the ConstraintCheck objects built from them go in the CollectionBase list
	/// exposed as Checks. Every check built here shares the rowset, target field and isFieldLevel
	/// given to the constructor.
	/// </summary>
	internal class ConstraintCheckCollection : System.Collections.CollectionBase
	{
		private InternalRowset rowset;
		private FieldBase targetField;
		protected Boolean isFieldLevel;
		/// <summary>
		/// This is the source list for Rebuild. Nothing here removes from it, so AddConstraint only
		/// accumulates, and adding the same ConstraintInfo twice produces two checks.
		/// </summary>
		private System.Collections.ArrayList constraints = new System.Collections.ArrayList();

		internal ConstraintCheckCollection(InternalRowset rowset, FieldBase field, Boolean isFieldLevel)
		{
			this.rowset = rowset;
			targetField = field;
			this.isFieldLevel = isFieldLevel;
		}

		internal void Rebuild()
		{
			// Clearing first means each Rebuild replaces every check instead of adding to them.
			// For example, two constraints rebuilt twice still give two checks, not four.
			base.Clear();
			foreach (ConstraintInfo c in constraints)
			{
				// Each check is built from this collection's rowset, target field and
				// isFieldLevel, so the checks differ only in their ConstraintInfo.
				base.List.Add(new ConstraintCheck(rowset, targetField, c, isFieldLevel));
			}
		}

		/// <summary>
		/// Calls Reset on each current check in the order Rebuild added them. No checks are created
		/// here, so a constraint added since the last Rebuild is not covered.
		/// </summary>
		internal void ResetChecks()
		{
			// Rebuild is the only code here that adds to List, and it adds only ConstraintCheck
			// objects.
			foreach (ConstraintCheck c in (System.Collections.IEnumerable)base.List)
			{
				c.Reset();
			}
		}

		/// <summary>
		/// This only records the constraint. Checks.Count stays the same until the next Rebuild
		/// creates a ConstraintCheck for it.
		/// </summary>
		public void AddConstraint(ConstraintInfo c)
		{
			constraints.Add(c);
		}

		/// <summary>
		/// Returns CollectionBase's live list, not a copy. Changes made through it alter this
		/// collection, and the next Rebuild discards them.
		/// </summary>
		internal System.Collections.IList Checks
		{
			get { return base.List; }
		}
	}
	#endregion
}
