/*
 * Holds the designer's user-visible text and a set of fixed identifiers as static readonly fields.
 * The entries up to RetrieveFieldsForTablePrompt go through the localizer; those from
 * DataObjectsSuffix on are plain literals that read the same in every culture. Several entries are
 * composite formats with numbered placeholders, and a few end in a space, colon or line break so
 * that a caller can append detail text straight after them. Nothing in the class changes after
 * initialization, and callers read the fields by name.
 */
using System.Resources;
#pragma warning disable 1591
namespace C1.Data.Design
{
	/// <summary>
	/// Each localized entry passes its English text through Localizer.GetString once, at type
	/// initialization, so a change of UI culture after first use is not picked up by these fields.
	/// </summary>
	internal class ResourceStrings
	{
		/// <summary>
		/// The argument is the English text, and the field holds whatever the localizer returns for
		/// it at initialization.
		/// </summary>
		internal static readonly string DataObjectsTitle = C1.Util.Localization.Localizer.GetString("C1 DataObjects");

		internal static readonly string DataAdapterExistsMessage = C1.Util.Localization.Localizer.GetString("DataAdapter for this table already exists. Do you want to create a new one?");

		/// <summary>
		/// Starts with a space and a dash so it can follow a name directly; a table named Orders
		/// gives "Orders - Business Logic Events" in English.
		/// </summary>
		internal static readonly string BusinessLogicEventsSuffix = C1.Util.Localization.Localizer.GetString(" - Business Logic Events");

		internal static readonly string BusinessLogicEventsTitle = C1.Util.Localization.Localizer.GetString("Business Logic Events");

		internal static readonly string SchemaDesignerTitle = C1.Util.Localization.Localizer.GetString("Schema Designer");

		internal static readonly string CreateBusinessLogicComponentsText = C1.Util.Localization.Localizer.GetString("Create Business Logic Components");

		internal static readonly string CreateDataAdapterText = C1.Util.Localization.Localizer.GetString("Create DataAdapter");

		internal static readonly string SchemaDesignerRunningMessage = C1.Util.Localization.Localizer.GetString("Schema Designer is already running");

		/// <summary>
		/// Ends with a carriage return and line feed, so error text appended after it starts on a
		/// new line.
		/// </summary>
		internal static readonly string SchemaDesignerStartErrorMessage = C1.Util.Localization.Localizer.GetString("Could not start Schema Designer. Error: \r\n");

		/// <summary>
		/// Ends with a space, so an appended connection type name reads as a separate word.
		/// </summary>
		internal static readonly string DataAdapterTypeNotFoundMessage = C1.Util.Localization.Localizer.GetString("Data adapter type not found for connection type ");

		internal static readonly string PropertyLockedWhileDesignerOpenMessage = C1.Util.Localization.Localizer.GetString("This property cannot be changed while Schema Designer is open.");

		internal static readonly string TableLogicDataAdapterRequirementMessage = C1.Util.Localization.Localizer.GetString("C1TableLogic.DataAdapter property can be specified only if DbTable.DataMode = SqlBased.");

		internal static readonly string ExpressTableDataAdapterRequirementMessage = C1.Util.Localization.Localizer.GetString("C1ExpressTable.DataAdapter property can be specified only if C1ExpressTable.SelectCommandText is not empty.");

		/// <summary>
		/// Composite format with three placeholders, filled in order with the file, the directory
		/// and the error; string.Format throws FormatException if fewer than three arguments are
		/// passed.
		/// </summary>
		internal static readonly string AssemblyCreationErrorMessage = C1.Util.Localization.Localizer.GetString("Can't create data objects assembly. File: {0} Directory: {1} Error: {2}");

		internal static readonly string SchemaNotSavedMessage = C1.Util.Localization.Localizer.GetString("Error. Schema was not saved in the component.");

		internal static readonly string SaveExportXmlSchemaMenuText = C1.Util.Localization.Localizer.GetString("Save Export XML Schema...");

		internal static readonly string SaveSchemaToFileText = C1.Util.Localization.Localizer.GetString("Save schema to a file");

		/// <summary>
		/// The leading space lets it follow a component name, giving for example "orders
		/// Properties".
		/// </summary>
		internal static readonly string PropertiesSuffix = C1.Util.Localization.Localizer.GetString(" Properties");

		/// <summary>
		/// One placeholder: string.Format(AboutMenuFormat, name) yields "About name..." in English.
		/// </summary>
		internal static readonly string AboutMenuFormat = C1.Util.Localization.Localizer.GetString("About {0}...");

		internal static readonly string ConversionWizardMenuText = C1.Util.Localization.Localizer.GetString("Conversion Wizard...");

		internal static readonly string SelectDataSetPrompt = C1.Util.Localization.Localizer.GetString("Please select an ADO.NET DataSet component to import from.");

		internal static readonly string SelectXsdFilePrompt = C1.Util.Localization.Localizer.GetString("Please select an ADO.NET schema (.XSD) file to import from.");

		internal static readonly string SelectDataExpressPrompt = C1.Util.Localization.Localizer.GetString("Please select a C1DataExpress component to import from.");

		internal static readonly string ConnectionTypeLabel = C1.Util.Localization.Localizer.GetString("Connection type:");

		internal static readonly string AdoNetConnectionLabel = C1.Util.Localization.Localizer.GetString("ADO.NET Connection:");

		internal static readonly string SchemaConnectionLabel = C1.Util.Localization.Localizer.GetString("Schema Connection:");

		internal static readonly string ExistingSchemaConnectionText = C1.Util.Localization.Localizer.GetString("Existing schema connection");

		internal static readonly string SpecifyConnectionPrompt = C1.Util.Localization.Localizer.GetString("Please specify Connection.");

		internal static readonly string EmptyConnectionStringWarning = C1.Util.Localization.Localizer.GetString("Warning: Connection String is empty. If you decide to continue, you can specify connection properties later in the Schema Designer.");

		internal static readonly string ClearExistingSchemaConfirmation = C1.Util.Localization.Localizer.GetString("Do you really want to clear all existing schema objects before import? Press OK to continue or press Cancel and uncheck the 'Clear existing schema' checkbox to add new tables and relations to the existing schema.");

		internal static readonly string SelectSchemaConnectionPrompt = C1.Util.Localization.Localizer.GetString("Please select a schema connection.");

		internal static readonly string SelectAtLeastOneTablePrompt = C1.Util.Localization.Localizer.GetString("Please select at least one table in the new dataset.");

		internal static readonly string NoTablesInComponentMessage = C1.Util.Localization.Localizer.GetString("C1DataExpress component does not contain any tables.");

		internal static readonly string EditRelationsMenuText = C1.Util.Localization.Localizer.GetString("Edit Relations...");

		internal static readonly string SaveSchemaMenuText = C1.Util.Localization.Localizer.GetString("Save schema...");

		internal static readonly string DataExpressProductName = C1.Util.Localization.Localizer.GetString("VelteNor DataExpress");

		/// <summary>
		/// {0} takes the relation name, as it does in the two relation messages that follow.
		/// </summary>
		internal static readonly string RelationParentChildMissingMessage = C1.Util.Localization.Localizer.GetString("Please specify Parent and Child tables for relation {0}.");

		/// <summary>
		/// The escaped double quotes put the phrase "using fields of" in quotes in the displayed
		/// text.
		/// </summary>
		internal static readonly string RelationCompositeFieldsMissingMessage = C1.Util.Localization.Localizer.GetString("Please specify \"using fields of\" for composite table in relation {0}.");

		internal static readonly string RelationJoinsMissingMessage = C1.Util.Localization.Localizer.GetString("Please specify joins for relation {0}.");

		internal static readonly string CompositeTableEditorMenuText = C1.Util.Localization.Localizer.GetString("Composite Table Editor...");

		internal static readonly string EditFieldsMenuText = C1.Util.Localization.Localizer.GetString("Edit Fields...");

		internal static readonly string RetrieveFieldsText = C1.Util.Localization.Localizer.GetString("Retrieve Fields");

		/// <summary>
		/// The same English text is also held by DeleteExistingFieldsWarning and
		/// DeleteExistingFieldsPrompt; each field is localized on its own, so editing one literal
		/// leaves the other two as they are.
		/// </summary>
		internal static readonly string DeleteFieldsWarning = C1.Util.Localization.Localizer.GetString("Warning: All existing fields will be deleted. Proceed?");

		internal static readonly string InvalidTableNameMessage = C1.Util.Localization.Localizer.GetString("Invalid database table name");

		/// <summary>
		/// The text reads "for table {0}", so a single argument, the table name, fills it.
		/// </summary>
		internal static readonly string TableNameMissingMessage = C1.Util.Localization.Localizer.GetString("Database table name is not specified for table {0}.");

		internal static readonly string MissingUnderlyingRelationMessage = C1.Util.Localization.Localizer.GetString("Internal error (normally, you should not see this message): No underlying relation for one or more view relations.");

		internal static readonly string TableMissingParentJoinMessage = C1.Util.Localization.Localizer.GetString("Table {0} does not have joins connecting it to its parent.");

		internal static readonly string InvalidJoinConditionMessage = C1.Util.Localization.Localizer.GetString("Invalid join condition for table {0}.");

		internal static readonly string AddJoinFailedMessage = C1.Util.Localization.Localizer.GetString("Could not add join. Check that table names are specified for this node and its parent.");

		internal static readonly string EditJoinText = C1.Util.Localization.Localizer.GetString("Edit join");

		internal static readonly string SelectTableFromListPrompt = C1.Util.Localization.Localizer.GetString("Please select a table from the list.");

		internal static readonly string DeleteExistingFieldsWarning = C1.Util.Localization.Localizer.GetString("Warning: All existing fields will be deleted. Proceed?");

		internal static readonly string DeleteExistingFieldsPrompt = C1.Util.Localization.Localizer.GetString("Warning: All existing fields will be deleted. Proceed?");

		internal static readonly string RetrieveFieldsFailedMessage = C1.Util.Localization.Localizer.GetString("Could not retrieve fields. Make sure that ConnectionString or ConnectionComponent is specified.");

		internal static readonly string SqlFieldsText = C1.Util.Localization.Localizer.GetString("SQL fields");

		internal static readonly string CustomProviderItemText = C1.Util.Localization.Localizer.GetString("<Custom...>");

		internal static readonly string BorlandProviderName = C1.Util.Localization.Localizer.GetString("Borland Data Provider");

		internal static readonly string ConnectionSuccessfulMessage = C1.Util.Localization.Localizer.GetString("Connection Successful");

		internal static readonly string UserDefinedItemText = C1.Util.Localization.Localizer.GetString("<user-defined>");

		internal static readonly string DataLinkDialogRunningMessage = C1.Util.Localization.Localizer.GetString("Data Link Properties dialog already running.");

		internal static readonly string EditConnectionItemText = C1.Util.Localization.Localizer.GetString("<Edit connection...>");

		/// <summary>
		/// One placeholder, filled with the connection error text.
		/// </summary>
		internal static readonly string ConnectionFailedMessageFormat = C1.Util.Localization.Localizer.GetString("Could not connect to the database to retrieve tables and fields. Error: {0}");

		internal static readonly string NoneItemText = C1.Util.Localization.Localizer.GetString("(none)");

		internal static readonly string RetrieveFieldsForConnectionPrompt = C1.Util.Localization.Localizer.GetString("Do you want to retrieve fields for all Express Tables connected to this express connection?");

		internal static readonly string RetrieveFieldsForTablePrompt = C1.Util.Localization.Localizer.GetString("Do you want to retrieve fields for all Express Tables connected to this express table?");

		/// <summary>
		/// From here on the values skip the localizer; they include file names, a registry path and
		/// a property name, which only match what they refer to if spelled exactly.
		/// </summary>
		internal static readonly string DataObjectsSuffix = ".DataObjects";

		internal static readonly string AssemblyManagerName = "C1DataObjectsAssemblyManager";

		internal static readonly string DllExtension = ".DLL";

		internal static readonly string TableSuffix = "_table";

		internal static readonly string TableViewSuffix = "_tableView";

		/// <summary>
		/// The doubled backslashes are C# escapes, so the runtime value has single separators; the
		/// path names no hive, so the root key comes from whoever opens it.
		/// </summary>
		internal static readonly string AssemblyFoldersRegistryKey = "SOFTWARE\\Microsoft\\.NETFramework\\AssemblyFolders\\C1Studio";

		/// <summary>
		/// The config name is the executable name followed by .config, so renaming one means
		/// renaming both.
		/// </summary>
		internal static readonly string DesignerExecutableName = "C1.Data.Designer.exe";

		internal static readonly string DesignerExecutableConfigName = "C1.Data.Designer.exe.config";

		internal static readonly string CompositeDataExpressKey = "C1_DATAEXPRESS_COMPOSITE";

		internal static readonly string CompositeItemText = "<Composite...>";

		/// <summary>
		/// A literal property name; renaming the property it names does not update this string.
		/// </summary>
		internal static readonly string ConnectionStringPropertyName = "ConnectionString";

		internal static readonly string NewRelationName = "NewRelation";

		internal static readonly string NewViewRelationName = "NewViewRelation";

		internal static readonly string ExpressFieldName = "ExpressField";

		/// <summary>
		/// Small integers kept as static readonly fields rather than const, so their values are
		/// read at run time instead of being copied into calling code at compile time.
		/// </summary>
		internal static readonly int IntegerOne = 1;

		internal static readonly int IntegerZero = 0;

		internal static readonly int IntegerThree = 3;

		internal static readonly int IntegerTwo = 2;
	}
}
