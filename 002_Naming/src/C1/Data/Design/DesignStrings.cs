/*
 * Supplies the text and fixed names used by the data designers, as static readonly fields that are
 * set once during the type's static initialization. The first group passes English text through
 * Localizer.GetString, so what users see depends on that call's result and callers need no change.
 * The entries after the unlocalized marker are literal names, file names, suffixes, a registry
 * path and four integers. In the table-name editor, NoneItemText is both a list value and its
 * label, CompositeItemText labels the last list entry, and DeleteFieldsWarning with ProductName
 * forms the yes/no box shown before the composite designer opens.
 */
using System;

namespace C1.Data.Design
{
	/// <summary>
	/// Strings used by the designers.
	/// </summary>
	internal class DesignStrings
	{

		/// <summary>
		/// Each localized entry passes its English text through Localizer.GetString, so these fields hold whatever
		/// that call returns and are fixed once the class is initialized.
		/// </summary>
		internal static readonly string DataObjectsTitle = C1.Util.Localization.Localizer.GetString("C1 DataObjects");
		/// <summary>
		/// Phrased as a question about creating another adapter for a table that already has one,
		/// so the box that shows it needs Yes and No buttons.
		/// </summary>
		internal static readonly string AdapterExistsPrompt = C1.Util.Localization.Localizer.GetString("DataAdapter for this table already exists. Do you want to create a new one?");
		/// <summary>
		/// The leading space lets it follow a name directly; "Orders" plus this gives "Orders -
		/// Business Logic Events" when the English text comes back unchanged.
		/// </summary>
		internal static readonly string BusinessLogicEventsSuffix = C1.Util.Localization.Localizer.GetString(" - Business Logic Events");
		internal static readonly string BusinessLogicEventsTitle = C1.Util.Localization.Localizer.GetString("Business Logic Events");
		internal static readonly string SchemaDesignerTitle = C1.Util.Localization.Localizer.GetString("Schema Designer");
		internal static readonly string CreateBusinessLogicComponentsText = C1.Util.Localization.Localizer.GetString("Create Business Logic Components");
		internal static readonly string CreateDataAdapterText = C1.Util.Localization.Localizer.GetString("Create DataAdapter");
		internal static readonly string SchemaDesignerRunningMessage = C1.Util.Localization.Localizer.GetString("Schema Designer is already running");
		/// <summary>
		/// Ends with a carriage return and line feed, so error detail appended after it starts on
		/// its own line.
		/// </summary>
		internal static readonly string SchemaDesignerStartError = C1.Util.Localization.Localizer.GetString("Could not start Schema Designer. Error: \r\n");
		/// <summary>
		/// Ends with a space so that a connection type name can follow directly.
		/// </summary>
		internal static readonly string AdapterTypeNotFoundMessage = C1.Util.Localization.Localizer.GetString("Data adapter type not found for connection type ");
		internal static readonly string PropertyLockedMessage = C1.Util.Localization.Localizer.GetString("This property cannot be changed while Schema Designer is open.");
		internal static readonly string C1TableLogicAdapterNotice = C1.Util.Localization.Localizer.GetString("C1TableLogic.DataAdapter property can be specified only if DbTable.DataMode = SqlBased.");
		internal static readonly string C1ExpressAdapterNotice = C1.Util.Localization.Localizer.GetString("C1ExpressTable.DataAdapter property can be specified only if C1ExpressTable.SelectCommandText is not empty.");
		/// <summary>
		/// Takes three format arguments in order: file {0}, directory {1} and error {2}.
		/// String.Format throws FormatException if fewer are passed.
		/// </summary>
		internal static readonly string AssemblyCreationError = C1.Util.Localization.Localizer.GetString("Can't create data objects assembly. File: {0} Directory: {1} Error: {2}");

		internal static readonly string SchemaNotSavedMessage = C1.Util.Localization.Localizer.GetString("Error. Schema was not saved in the component.");
		internal static readonly string SaveXmlSchemaMenuText = C1.Util.Localization.Localizer.GetString("Save Export XML Schema...");
		internal static readonly string SaveSchemaToFileText = C1.Util.Localization.Localizer.GetString("Save schema to a file");
		/// <summary>
		/// Has a leading space like BusinessLogicEventsSuffix, so "Table1" plus this reads "Table1
		/// Properties".
		/// </summary>
		internal static readonly string PropertiesSuffix = C1.Util.Localization.Localizer.GetString(" Properties");
		/// <summary>
		/// The {0} is filled in before display, so a name "X" gives "About X...".
		/// </summary>
		internal static readonly string AboutMenuText = C1.Util.Localization.Localizer.GetString("About {0}...");
		internal static readonly string ConversionWizardMenuText = C1.Util.Localization.Localizer.GetString("Conversion Wizard...");
		internal static readonly string SelectDataSetPrompt = C1.Util.Localization.Localizer.GetString("Please select an ADO.NET DataSet component to import from.");
		internal static readonly string SelectXsdPrompt = C1.Util.Localization.Localizer.GetString("Please select an ADO.NET schema (.XSD) file to import from.");
		internal static readonly string SelectExpressComponentPrompt = C1.Util.Localization.Localizer.GetString("Please select a C1DataExpress component to import from.");
		internal static readonly string ConnectionTypeLabel = C1.Util.Localization.Localizer.GetString("Connection type:");
		internal static readonly string AdoConnectionLabel = C1.Util.Localization.Localizer.GetString("ADO.NET Connection:");
		internal static readonly string SchemaConnectionLabel = C1.Util.Localization.Localizer.GetString("Schema Connection:");
		internal static readonly string ExistingSchemaConnectionOption = C1.Util.Localization.Localizer.GetString("Existing schema connection");
		internal static readonly string SpecifyConnectionPrompt = C1.Util.Localization.Localizer.GetString("Please specify Connection.");
		/// <summary>
		/// Worded as a warning, not an error: the text says the user may continue and set
		/// connection properties later in the Schema Designer.
		/// </summary>
		internal static readonly string EmptyConnectionStringWarning = C1.Util.Localization.Localizer.GetString("Warning: Connection String is empty. If you decide to continue, you can specify connection properties later in the Schema Designer.");
		/// <summary>
		/// Quotes the OK and Cancel buttons and the 'Clear existing schema' checkbox by name, so
		/// this text must change if that dialog's labels do.
		/// </summary>
		internal static readonly string ClearExistingSchemaPrompt = C1.Util.Localization.Localizer.GetString("Do you really want to clear all existing schema objects before import? Press OK to continue or press Cancel and uncheck the 'Clear existing schema' checkbox to add new tables and relations to the existing schema.");
		internal static readonly string SelectSchemaConnectionPrompt = C1.Util.Localization.Localizer.GetString("Please select a schema connection.");
		internal static readonly string SelectNewDatasetTablePrompt = C1.Util.Localization.Localizer.GetString("Please select at least one table in the new dataset.");
		internal static readonly string ExpressNoTablesMessage = C1.Util.Localization.Localizer.GetString("C1DataExpress component does not contain any tables.");

		internal static readonly string EditRelationsMenuText = C1.Util.Localization.Localizer.GetString("Edit Relations...");
		internal static readonly string SaveSchemaMenuText = C1.Util.Localization.Localizer.GetString("Save schema...");
		/// <summary>
		/// The table-name editor uses this as the caption of its composite warning box.
		/// </summary>
		internal static readonly string ProductName = C1.Util.Localization.Localizer.GetString("VelteNor DataExpress");
		/// <summary>
		/// In this prompt and the next two, {0} is the relation's name, as the wording "relation
		/// {0}" shows.
		/// </summary>
		internal static readonly string RelationParentChildPrompt = C1.Util.Localization.Localizer.GetString("Please specify Parent and Child tables for relation {0}.");
		internal static readonly string RelationCompositeFieldsPrompt = C1.Util.Localization.Localizer.GetString("Please specify \"using fields of\" for composite table in relation {0}.");
		internal static readonly string RelationJoinsPrompt = C1.Util.Localization.Localizer.GetString("Please specify joins for relation {0}.");
		internal static readonly string CompositeTableEditorMenuText = C1.Util.Localization.Localizer.GetString("Composite Table Editor...");
		internal static readonly string EditFieldsMenuText = C1.Util.Localization.Localizer.GetString("Edit Fields...");
		internal static readonly string RetrieveFieldsText = C1.Util.Localization.Localizer.GetString("Retrieve Fields");
		/// <summary>
		/// The table-name editor shows this with Yes/No buttons only when a table that is not yet
		/// composite, and already has fields, is switched to composite. Any answer but Yes returns
		/// without changing the value.
		/// </summary>
		internal static readonly string DeleteFieldsWarning = C1.Util.Localization.Localizer.GetString("Warning: All existing fields will be deleted. Proceed?");
		internal static readonly string InvalidTableNameMessage = C1.Util.Localization.Localizer.GetString("Invalid database table name");
		internal static readonly string TableNameMissingMessage = C1.Util.Localization.Localizer.GetString("Database table name is not specified for table {0}.");
		internal static readonly string UnderlyingRelationMissingMessage = C1.Util.Localization.Localizer.GetString("Internal error (normally, you should not see this message): No underlying relation for one or more view relations.");
		internal static readonly string TableJoinMissingMessage = C1.Util.Localization.Localizer.GetString("Table {0} does not have joins connecting it to its parent.");
		internal static readonly string InvalidJoinConditionMessage = C1.Util.Localization.Localizer.GetString("Invalid join condition for table {0}.");
		internal static readonly string JoinAddFailedMessage = C1.Util.Localization.Localizer.GetString("Could not add join. Check that table names are specified for this node and its parent.");
		internal static readonly string EditJoinTitle = C1.Util.Localization.Localizer.GetString("Edit join");
		internal static readonly string SelectTablePrompt = C1.Util.Localization.Localizer.GetString("Please select a table from the list.");
		/// <summary>
		/// Has the same English text as DeleteFieldsWarning. It is a separate field, so editing one
		/// leaves the others unchanged.
		/// </summary>
		internal static readonly string DeleteFieldsConfirmA = C1.Util.Localization.Localizer.GetString("Warning: All existing fields will be deleted. Proceed?");
		internal static readonly string DeleteFieldsConfirmB = C1.Util.Localization.Localizer.GetString("Warning: All existing fields will be deleted. Proceed?");
		internal static readonly string RetrieveFieldsFailedMessage = C1.Util.Localization.Localizer.GetString("Could not retrieve fields. Make sure that ConnectionString or ConnectionComponent is specified.");
		internal static readonly string SqlFieldsLabel = C1.Util.Localization.Localizer.GetString("SQL fields");
		/// <summary>
		/// Angle brackets set these list entries apart from real table or connection names.
		/// </summary>
		internal static readonly string CustomItemText = C1.Util.Localization.Localizer.GetString("<Custom...>");
		internal static readonly string BorlandProviderName = C1.Util.Localization.Localizer.GetString("Borland Data Provider");
		internal static readonly string ConnectionSuccessfulMessage = C1.Util.Localization.Localizer.GetString("Connection Successful");
		internal static readonly string UserDefinedItemText = C1.Util.Localization.Localizer.GetString("<user-defined>");
		internal static readonly string DataLinkAlreadyRunningMessage = C1.Util.Localization.Localizer.GetString("Data Link Properties dialog already running.");
		internal static readonly string EditConnectionItemText = C1.Util.Localization.Localizer.GetString("<Edit connection...>");
		/// <summary>
		/// {0} takes the error text from the failed connection attempt.
		/// </summary>
		internal static readonly string ConnectFailedMessage = C1.Util.Localization.Localizer.GetString("Could not connect to the database to retrieve tables and fields. Error: {0}");
		/// <summary>
		/// The table-name editor uses this string as both the value and the label of its first list
		/// item. A choice is recognized by Equals against this field, and it sets the table name to
		/// an empty string.
		/// </summary>
		internal static readonly string NoneItemText = C1.Util.Localization.Localizer.GetString("(none)");
		internal static readonly string RetrieveFieldsConnectionPrompt = C1.Util.Localization.Localizer.GetString("Do you want to retrieve fields for all Express Tables connected to this express connection?");
		internal static readonly string RetrieveFieldsTablePrompt = C1.Util.Localization.Localizer.GetString("Do you want to retrieve fields for all Express Tables connected to this express table?");

		//Misc (not localized)
		internal static readonly string DataObjectsSuffix = ".DataObjects";
		/// <summary>
		/// These literals are not passed through Localizer, so they stay the same in every
		/// language.
		/// </summary>
		internal static readonly string AssemblyManagerName = "C1DataObjectsAssemblyManager";
		internal static readonly string DllExtension = ".DLL";
		/// <summary>
		/// Appended to a name, so "Orders" gives "Orders_table", and with the next field
		/// "Orders_tableView".
		/// </summary>
		internal static readonly string TableSuffix = "_table";
		internal static readonly string TableViewSuffix = "_tableView";
		/// <summary>
		/// The doubled backslashes are C# escapes, so the stored key path contains single
		/// backslashes.
		/// </summary>
		internal static readonly string AssemblyFoldersRegistryKey = "SOFTWARE\\Microsoft\\.NETFramework\\AssemblyFolders\\C1Studio";
		internal static readonly string DesignerExecutableName = "C1.Data.Designer.exe";
		/// <summary>
		/// The executable name plus ".config", which is the name .NET uses for an application's
		/// configuration file.
		/// </summary>
		internal static readonly string DesignerConfigFileName = "C1.Data.Designer.exe.config";
		internal static readonly string CompositeMarkerName = "C1_DATAEXPRESS_COMPOSITE";
		/// <summary>
		/// Labels the last entry in the table-name editor. That entry's value is the express table
		/// itself when the table is already composite and null otherwise. Picking it opens the
		/// composite table designer.
		/// </summary>
		internal static readonly string CompositeItemText = "<Composite...>";
		internal static readonly string ConnectionStringProperty = "ConnectionString";
		internal static readonly string NewRelationName = "NewRelation";
		internal static readonly string NewViewRelationName = "NewViewRelation";
		internal static readonly string ExpressFieldName = "ExpressField";
		/// <summary>
		/// These are static readonly rather than const, so each use reads the field at run time
		/// instead of having the number copied in at compile time.
		/// </summary>
		internal static readonly int ValueOne = 1;
		internal static readonly int ValueZero = 0;
		internal static readonly int ValueThree = 3;
		internal static readonly int ValueTwo = 2;
	}
}
