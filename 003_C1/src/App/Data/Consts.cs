/*
 * Holds the designer's user-visible text, numeric codes and settings keys as static fields, and
 * maps schema objects and schema-check results to display strings and icon indices. Most strings
 * go through Localizer.GetString, while the settings keys, the help path and the help prefix are
 * plain literals. A check result flows from a SchemaChecker into FormatMessage. FormatMessage uses
 * GetMessageFormat to find the code's position in SchemaCodes.AllCodes, takes the message at the
 * same position in the verification message array, and fills it with the object details.
 * GetIconIndex maps the same codes to one of the IconIndex values. GetObjectTypeName and
 * GetObjectName give a type label and a name for any schema object, with fallbacks for unknown
 * types, null and objects lacking a Name property.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using C1.Util.Localization;
using SchemaObjects = C1.Data.SchemaObjects;

#pragma warning disable 618
namespace App.Data
{
	#region Consts
	/// <summary>
	/// Every field is static readonly, so each Localizer.GetString call runs once when the class is first
	/// used. Captions keep the UI culture of that moment and do not change if the culture changes
	/// later.
	/// </summary>
	public class Consts {
		// base error codes
		internal static readonly int ErrorCode0 = 0;
		/// <summary>
		/// Each ErrorCodeN field holds exactly N, so the series runs from 0 to 39 with no gaps, and
		/// code comparing against these fields depends on that numbering staying fixed.
		/// </summary>
		internal static readonly int ErrorCode1 = 1;
		internal static readonly int ErrorCode2 = 2;
		internal static readonly int ErrorCode3 = 3;
		internal static readonly int ErrorCode4 = 4;
		internal static readonly int ErrorCode5 = 5;
		internal static readonly int ErrorCode6 = 6;
		internal static readonly int ErrorCode7 = 7;
		internal static readonly int ErrorCode8 = 8;
		internal static readonly int ErrorCode9 = 9;
		internal static readonly int ErrorCode10 = 10;
		internal static readonly int ErrorCode11 = 11;
		internal static readonly int ErrorCode12 = 12;
		internal static readonly int ErrorCode13 = 13;
		internal static readonly int ErrorCode14 = 14;
		internal static readonly int ErrorCode15 = 15;
		internal static readonly int ErrorCode16 = 16;
		internal static readonly int ErrorCode17 = 17;
		internal static readonly int ErrorCode18 = 18;
		internal static readonly int ErrorCode19 = 19;
		internal static readonly int ErrorCode20 = 20;
		internal static readonly int ErrorCode21 = 21;
		internal static readonly int ErrorCode22 = 22;
		internal static readonly int ErrorCode23 = 23;
		internal static readonly int ErrorCode24 = 24;
		internal static readonly int ErrorCode25 = 25;
		internal static readonly int ErrorCode26 = 26;
		internal static readonly int ErrorCode27 = 27;
		internal static readonly int ErrorCode28 = 28;
		internal static readonly int ErrorCode29 = 29;
		internal static readonly int ErrorCode30 = 30;
		internal static readonly int ErrorCode31 = 31;
		internal static readonly int ErrorCode32 = 32;
		internal static readonly int ErrorCode33 = 33;
		internal static readonly int ErrorCode34 = 34;
		internal static readonly int ErrorCode35 = 35;
		internal static readonly int ErrorCode36 = 36;
		internal static readonly int ErrorCode37 = 37;
		internal static readonly int ErrorCode38 = 38;
		internal static readonly int ErrorCode39 = 39;

		// icon indices
		internal static readonly int IconIndex0 = 0;
		/// <summary>
		/// Each IconIndexN holds N, from 0 to 10, and GetIconIndex returns eight of them:
		/// IconIndex0 through IconIndex7.
		/// </summary>
		internal static readonly int IconIndex1 = 1;
		internal static readonly int IconIndex2 = 2;
		internal static readonly int IconIndex3 = 3;
		internal static readonly int IconIndex4 = 4;
		internal static readonly int IconIndex5 = 5;
		internal static readonly int IconIndex6 = 6;
		internal static readonly int IconIndex7 = 7;
		internal static readonly int IconIndex8 = 8;
		internal static readonly int IconIndex9 = 9;
		internal static readonly int IconIndex10 = 10;

		// Title messages
		internal static readonly string AppTitle = Localizer.GetString("VelteNor DataObjects Schema Designer");
		internal static readonly string ProductName = Localizer.GetString("VelteNor DataObjects for .NET");
		internal static readonly string DesignerName = Localizer.GetString("Schema Designer");
		internal static readonly string ErrorCaption = Localizer.GetString("Error");
		internal static readonly string UntitledCaption = Localizer.GetString("Untitled");
		
		// Window names
		internal static readonly string TablesCaption = Localizer.GetString("Tables");
		internal static readonly string TableCaption = Localizer.GetString("Table");
		internal static readonly string RelationsCaption = Localizer.GetString("Relations");
		internal static readonly string RelationCaption = Localizer.GetString("Relation");
		internal static readonly string DatabaseTablesCaption = Localizer.GetString("Database Tables");
		internal static readonly string DbTableCaption = Localizer.GetString("DB Table");
		internal static readonly string DataSetsCaption = Localizer.GetString("DataSets");
		internal static readonly string DataSetCaption = Localizer.GetString("DataSet");
		internal static readonly string CompositeTablesCaption = Localizer.GetString("Composite Tables");
		internal static readonly string CompositeTableCaption = Localizer.GetString("Composite Table");
		/// <summary>
		/// The ...TypeName fields spell a type name as one word, while the matching ...Caption
		/// fields use spaced words. GetObjectTypeName mixes both kinds, for example returning
		/// CompositeTableCaption for a composite table but CompositeDefViewTypeName for a
		/// CompositeDefView.
		/// </summary>
		internal static readonly string CompositeTableTypeName = Localizer.GetString("CompositeTable");
		internal static readonly string SimpleTablesCaption = Localizer.GetString("Simple Tables");
		internal static readonly string SimpleTableCaption = Localizer.GetString("Simple Table");
		/// <summary>
		/// TableTypeName and TableCaption look up the same text, "Table", and GetObjectTypeName
		/// uses TableTypeName for a DbTable.
		/// </summary>
		internal static readonly string TableTypeName = Localizer.GetString("Table");
		internal static readonly string FieldTypeName = Localizer.GetString("Field");
		internal static readonly string TableFieldTypeName = Localizer.GetString("TableField");
		internal static readonly string CompositeTableFieldTypeName = Localizer.GetString("CompositeTableField");
		/// <summary>
		/// FieldCaption and FieldTypeName both look up "Field", and GetObjectTypeName returns
		/// FieldTypeName for a TableField rather than TableFieldTypeName.
		/// </summary>
		internal static readonly string FieldCaption = Localizer.GetString("Field");
		internal static readonly string ConnectionsCaption = Localizer.GetString("Connections");
		internal static readonly string ConnectionCaption = Localizer.GetString("Connection");
		internal static readonly string ViewCaption = Localizer.GetString("View");
		internal static readonly string ViewsCaption = Localizer.GetString("Views");
		internal static readonly string AliasCaption = Localizer.GetString("Alias");
		internal static readonly string AliasesCaption = Localizer.GetString("Aliases");
		internal static readonly string SchemaCaption = Localizer.GetString("Schema");
		internal static readonly string ViewRelationTypeName = Localizer.GetString("ViewRelation");
		internal static readonly string CompositeDefRelationTypeName = Localizer.GetString("CompositeDefRelation");
		internal static readonly string ViewRelationsCaption = Localizer.GetString("View relations");
		internal static readonly string ConstraintsCaption = Localizer.GetString("Constraints");
		internal static readonly string CalculationsCaption = Localizer.GetString("Calculations");
		internal static readonly string JoinConditionsCaption = Localizer.GetString("Join Conditions");
		internal static readonly string CollectionCaption = Localizer.GetString("Collection");
		internal static readonly string TableViewCaption = Localizer.GetString("Table view");
		internal static readonly string CompositeDefViewTypeName = Localizer.GetString("CompositeDefView");
		internal static readonly string TableViewFieldCaption = Localizer.GetString("Table view field");


		// error messages
		internal static readonly string ConfirmDeleteTableViewFields = Localizer.GetString("Existing TableView fields will be deleted. Continue?");
		internal static readonly string ConfirmDeleteTableFields = Localizer.GetString("Existing Table fields will be deleted. Continue?");
		/// <summary>
		/// Takes two arguments placed one after the other, so "Table" and "Orders" give "Could not
		/// rename Table Orders. Make sure the new name is unique."; a call with only one argument
		/// makes string.Format throw a FormatException.
		/// </summary>
		internal static readonly string RenameFailedMessage = Localizer.GetString("Could not rename {0} {1}. Make sure the new name is unique.");
		internal static readonly string RenameTableFieldFailedMessage = Localizer.GetString("Could not rename table field {0}. Make sure the new name is unique.");
		internal static readonly string RetrieveFieldsNoConnectionMessage = Localizer.GetString("Could not retrieve fields. Connection property not specified.");
		internal static readonly string RetrieveFieldsNoCommandTextMessage = Localizer.GetString("Could not retrieve fields. SelectCommandText property not specified.");
		internal static readonly string RetrieveFieldsNoTableNameMessage = Localizer.GetString("Could not retrieve fields. DbTableName property not specified.");
		internal static readonly string RetrieveFieldsCheckPropertiesMessage = Localizer.GetString("Could not retrieve fields. Check Connection, DbTableName and SelectCommandText properties.");
	    internal static readonly string TableNotSpecifiedMessage = Localizer.GetString("Table property is not specified.");
		internal static readonly string LoadSchemaErrorMessage = Localizer.GetString("Error loading schema from file. Additional information: {0}");
		internal static readonly string SaveSchemaErrorMessage = Localizer.GetString("Error saving schema to file. Additional information: {0}");
		internal static readonly string SaveChangesPrompt = Localizer.GetString("Do you want to save changes to {0}?");
		internal static readonly string ConnectionStringMissingMessage = Localizer.GetString("Connection string is not specified");
		internal static readonly string DatabaseConnectionErrorMessage = Localizer.GetString("Database connection error. Check connection string, user name and password.");
		internal static readonly string NoTablesMessage = Localizer.GetString("Database contains no tables for this user.");
		/// <summary>
		/// The four Delete...Prompt strings with {0} take the name of the table, field, relation or
		/// connection being deleted. DeleteTableFieldsPrompt has no placeholder because it covers
		/// several fields at once.
		/// </summary>
		internal static readonly string DeleteTablePrompt = Localizer.GetString("Table {0} is used in other schema objects. Some properties will be set to null and some objects will be removed. Do you want to delete the table?");
		internal static readonly string DeleteFieldPrompt = Localizer.GetString("Field {0} is used in one or more relations. Some properties will be set to null and some objects will be removed. Do you want to delete the field?");
		internal static readonly string DeleteRelationPrompt = Localizer.GetString("Relation {0} is used in other schema objects. Some properties will be set to null and some objects will be removed. Do you want to delete the relation?");
		internal static readonly string DeleteConnectionPrompt = Localizer.GetString("Connection {0} is used in other schema objects. Some properties will be set to null and some objects will be removed. Do you want to delete the connection?");
		internal static readonly string DeleteTableFieldsPrompt = Localizer.GetString("One or more existing table fields are used in other schema objects. Some properties will be set to null and some objects will be removed. Do you want to proceed?");
		/// <summary>
		/// Takes a type label in {0} and a name in {1}, the kind of pair GetObjectTypeName and
		/// GetObjectName return, for example "Do you want to delete Relation CustOrders?".
		/// DeleteObjectsPrompt takes a count in {0} instead.
		/// </summary>
		internal static readonly string DeleteObjectPrompt = Localizer.GetString("Do you want to delete {0} {1}?");
		internal static readonly string DeleteObjectsPrompt = Localizer.GetString("Do you want to delete {0} objects(s)?");
		internal static readonly string RetrieveFieldsPrompt = Localizer.GetString("Do you want to retrieve fields? All existing fields will be deleted.");
		/// <summary>
		/// Starts with a space so it can be appended straight to a name, as in "CustOrders
		/// (inverted)". SqlSuffix follows the same pattern.
		/// </summary>
		internal static readonly string InvertedSuffix = Localizer.GetString(" (inverted)");
		internal static readonly string ClearSchemaBeforeImportPrompt = Localizer.GetString("Clear schema before import?");
		/// <summary>
		/// VerificationFailedPrompt and ClearSchemaBeforeImportPrompt are questions with no
		/// placeholders, worded to be answered yes or no.
		/// </summary>
		internal static readonly string VerificationFailedPrompt = Localizer.GetString("Schema verification failed. Using this schema may cause errors. Save anyway?");
		internal static readonly string NoTablesToImportMessage = Localizer.GetString("No selected tables to import. Please select tables you want to import to schema.");
		internal static readonly string ConnectionBuilderOpenMessage = Localizer.GetString("Connection String Builder (Data Link Properties dialog) already open.");
		internal static readonly string HelpFileNotFoundMessage = Localizer.GetString("Cannot find the help file. C1DataObjects may not be correctly installed.");
		internal static readonly string HelpRegistryMissingMessage = Localizer.GetString("Could not find information about help file in registry. Check that C1DataObjects is correctly installed.");


		internal static readonly string NoCategoryCheckedMessage = Localizer.GetString("You need to check at least one category of objects for import to proceed.");
		/// <summary>
		/// ImportNextHint and ImportFinishHint name the Next and Finish buttons, whose captions are
		/// NextButtonCaption and FinishButtonCaption further down, so rewording one side should
		/// keep the two in step.
		/// </summary>
		internal static readonly string ImportNextHint = Localizer.GetString("Press Next when you have selected all necessary tables and fields. Press Cancel to exit.");
		internal static readonly string ImportFinishHint = Localizer.GetString("Press Finish to add selected tables and fields to the schema. Press Cancel to exit.");
		internal static readonly string SelectConnectionMessage = Localizer.GetString("Please select connection object.");

		internal static readonly string ReportTitle = Localizer.GetString("VelteNor Data(tm) Schema Designer report");
		internal static readonly string OperationAbortedMessage = Localizer.GetString("Operation aborted.");

		/// <summary>
		/// The three ...CustomNotSupportedMessage strings all concern ConnectionType=Custom and
		/// take no arguments.
		/// </summary>
		internal static readonly string ConnectCustomNotSupportedMessage = Localizer.GetString("Connecting to database is not supported for ConnectionType=Custom.");
		internal static readonly string ImportCustomNotSupportedMessage = Localizer.GetString("Database structure import is not supported for ConnectionType=Custom.");
		internal static readonly string DataLinkCustomNotSupportedMessage = Localizer.GetString("Data Link dialog is not supported for ConnectionType=Custom. Type ConnectionString manually.");
		internal static readonly string SpecifyDllPathMessage = Localizer.GetString("Please specify path to the DataObjects DLL.");
		
		internal static readonly string ClearAllObjectsPrompt = Localizer.GetString("All existing schema objects will be deleted. Continue?");

		/// <summary>
		/// The help file path and help URI prefix are not passed through Localizer, so they are the
		/// same in every UI culture. The path begins with a backslash, so it reads as a subpath to
		/// be appended to a directory path.
		/// </summary>
		internal static readonly string HelpFileRelativePath = "\\Help\\C1DataObjectsNet.chm";
		internal static readonly string HelpUriPrefix = "ms-help://C1.Data";

		internal static readonly string NotLicensedMessage = Localizer.GetString("VelteNor DataObjects for .NET is not licensed for design-time use on this computer.");

		// schema designer
		internal static readonly string RetrieveFieldsCommand = Localizer.GetString("Retrieve fields");
		internal static readonly string RetrieveAllFieldsCommand = Localizer.GetString("Retrieve all fields");
		internal static readonly string AddAbsentFieldsCommand = Localizer.GetString("Add absent fields");
		internal static readonly string FieldsEllipsisCaption = Localizer.GetString("Fields...");
		internal static readonly string FieldsCaption = Localizer.GetString("Fields");
		internal static readonly string RemoveCaption = Localizer.GetString("Remove");
		internal static readonly string ModifiedCaption = Localizer.GetString("Modified");
		internal static readonly string NextButtonCaption = Localizer.GetString("Next >");
		internal static readonly string FinishButtonCaption = Localizer.GetString("Finish");
        internal static readonly string UseNewConnectionStringCaption = Localizer.GetString("Use new connection string");

		// widgets
		internal static readonly string EmptyCaption = Localizer.GetString("Empty");

		// reports
		internal static readonly string OutputCaption = Localizer.GetString("Output");
		/// <summary>
		/// The parentheses are part of the localized text, so a translation controls them as well.
		/// </summary>
		internal static readonly string NoneCaption = Localizer.GetString("(None)");
		internal static readonly string SqlSuffix = Localizer.GetString(" (SQL)");

		internal static readonly string ConnectToDatabaseCaption = Localizer.GetString("Connect to database");

		// help texts
		internal static readonly string InformationCaption = Localizer.GetString("Information");
		internal static readonly string CloseCaption = Localizer.GetString("Close");
		internal static readonly string DesignCaption = Localizer.GetString("Design");
		internal static readonly string PreviewDataCaption = Localizer.GetString("Preview data");
		/// <summary>
		/// The angle brackets are part of these hint texts, which sets them apart from real field
		/// or table names shown in the same place.
		/// </summary>
		internal static readonly string ConnectForFieldsHint = Localizer.GetString("<Connect to database to retrieve fields...>");
		internal static readonly string ConnectForTableNamesHint = Localizer.GetString("<Connect to database to retrieve table names...>");
		internal static readonly string NotConnectedCaption = Localizer.GetString("not connected");
		internal static readonly string UnnamedConnectionCaption = Localizer.GetString("unnamed connection");

		// previewer
		internal static readonly string CreatingTempSchemaMessage = Localizer.GetString("Creating temporary schema...");
		internal static readonly string FetchingDataMessage = Localizer.GetString("Fetching data...");
		internal static readonly string PressCloseMessage = Localizer.GetString("Press Close, correct the problem and try again");
		internal static readonly string CommitFailedMessage = Localizer.GetString("Commiting changes (C1DataSet.Update) failed with the following error message: {0}");
		internal static readonly string CommitConfirmPrompt = Localizer.GetString("Are you sure you want to commit the changes to the database?");
		internal static readonly string NoChangesToCommitMessage = Localizer.GetString("No changes to commit.");


		// global variables
		internal static readonly string ShowMissingTablesKey = "ShowMissingTables";
		internal static readonly string ShowMissingFieldsKey = "ShowMissingFields";
		internal static readonly string ShowMissingRelationsKey = "ShowMissingRelations";
		internal static readonly string ShowWarningForEmptyCommandTextKey = "ShowWarningForEmptyCommandText";
		internal static readonly string CheckColumnPropertiesKey = "CheckColumnProperties";

		// toolbar buttons tips
		internal static readonly string ExitDesignerTooltip = Localizer.GetString("Exit schema designer");
		internal static readonly string SaveSchemaTooltip = Localizer.GetString("Save the current schema");
		internal static readonly string ReadSchemaTooltip = Localizer.GetString("Read schema from a file");
		internal static readonly string SaveSchemaAsTooltip = Localizer.GetString("Save the schema with a new name");
		internal static readonly string OpenRecentSchemaTooltip = Localizer.GetString("Open recently edited schema");
		internal static readonly string CutTooltip = Localizer.GetString("Cuts the selection and moves it to the clipboard");
		internal static readonly string CopyTooltip = Localizer.GetString("Copies the selection to the clipboard");
		internal static readonly string DeleteTooltip = Localizer.GetString("Deletes the selected items");
		internal static readonly string PasteTooltip = Localizer.GetString("Inserts the clipboard contents");
		internal static readonly string ToggleTablesWindowTooltip = Localizer.GetString("Shows or hides the Tables window");
		internal static readonly string ToggleDataSetsWindowTooltip = Localizer.GetString("Shows or hides the DataSets window");
		internal static readonly string ToggleRelationsWindowTooltip = Localizer.GetString("Shows or hides the Relations window");
		internal static readonly string ToggleConnectionsWindowTooltip = Localizer.GetString("Shows or hides the Connections window");
		internal static readonly string ToggleDatabaseTablesWindowTooltip = Localizer.GetString("Shows or hides the Database Tables window");
		internal static readonly string ToggleOutputWindowTooltip = Localizer.GetString("Shows or hides the Output window");
		internal static readonly string ToggleInformationWindowTooltip = Localizer.GetString("Shows or hides the Information window");
		internal static readonly string VerifySchemaTooltip = Localizer.GetString("Verifies the schema");
		internal static readonly string ConnectTooltip = Localizer.GetString("Connects to a database");
		internal static readonly string ClearSchemaTooltip = Localizer.GetString("Removes all schema objects");
		internal static readonly string ImportStructureTooltip = Localizer.GetString("Imports database structure");
		internal static readonly string OptionsTooltip = Localizer.GetString("Shows the Options dialog");

		internal static readonly string ImportObjectsTooltip = Localizer.GetString("Imports database objects (tables, fields, relations) existing in the database and absent in the schema.");
		internal static readonly string FindDifferencesTooltip = Localizer.GetString("Finds differences between schema and database structure that can result from changing the database and other reasons.");
		internal static readonly string CloseWindowTooltip = Localizer.GetString("Close active window");
		internal static readonly string CloseAllWindowsTooltip = Localizer.GetString("Close all windows");
		internal static readonly string HelpTopicsCaption = Localizer.GetString("Help topics");
		internal static readonly string AboutTitle = Localizer.GetString("About VelteNor DataObjects");

		/// <summary>
		/// Differs from AboutTitle only by a trailing space, so text appended to it stays separated
		/// by that space.
		/// </summary>
		internal static readonly string AboutTitleWithSpace = Localizer.GetString("About VelteNor DataObjects ");
		internal static readonly string OtherProductsText = Localizer.GetString("For information about our other fine products, please visit:");

		// DbSchema, TableView, TableField
		internal static readonly string ParentTableMessage = Localizer.GetString("Parent table: {0}");
		internal static readonly string ChildTableMessage = Localizer.GetString("Child table: {0}");
		internal static readonly string CardinalityMessage = Localizer.GetString("Cardinality: {0}");
		internal static readonly string TotalViewRelationsMessage = Localizer.GetString("Total view relations: {0}");
		internal static readonly string TotalRelationsMessage = Localizer.GetString("Total relations: {0}");
		internal static readonly string RelationContextMenuHint = Localizer.GetString("To get additional information about a relation, select it in the context menu");
		internal static readonly string ParentTableViewMessage = Localizer.GetString("Parent table view: {0}");
		internal static readonly string ChildTableViewMessage = Localizer.GetString("Child table view: {0}");
		internal static readonly string SelectedCaption = Localizer.GetString("Selected:");

		// messages
		private static string[] verificationMessages = new string[]
			{
				Localizer.GetString("Verifying..."),
				Localizer.GetString("Table: {0}"),
				Localizer.GetString("Table name not specified"),
				Localizer.GetString("Bound table must have non-empty Connection and DbTableName"),
				Localizer.GetString("SQL-based table must have non-empty Connection and empty DbTableName"),
				Localizer.GetString("Unbound table must have empty Connection and empty DbTableName"),
				Localizer.GetString("Invalid Constraint condition"),
				Localizer.GetString("Invalid Constraint expression"),
				Localizer.GetString("Not all CompositeDefView objects in the composite table are properly connected by relations (connectivity conditions are not satisfied)"),
				Localizer.GetString("There are loops in the composite table diagram"),
				Localizer.GetString("Some CompositeDefView objects have more than one parent"),
				Localizer.GetString("CompositeDefView objects {0} and {1} with incoming 1-M relations are mutually unrelated"),
				Localizer.GetString("Table property not specified for the following CompositeDefView: {0}"),
				Localizer.GetString("Relation property not specified for the following CompositeDefRelation: {0}"),

				Localizer.GetString("Name property is not specified for one or more TableViews in this DataSet"),
				Localizer.GetString("Name property is not unique for CompositeDef {0}"),
				Localizer.GetString("Name property is not specified for one or more CompositeDefRelation objects"),
				Localizer.GetString("Name property is not unique for CompositeDefRelation {0}"),

				Localizer.GetString("Table name {0} is not unique"),
				Localizer.GetString("Table with empty PrimaryKey must be read-only"),
				Localizer.GetString("CompositeDefView {0} is based on an unbound or SQL-based table. It must have DataMode=Bound to be used in a composite table."),
				Localizer.GetString("CompositeDefView {0} is based on a table with empty PrimaryKey. It cannot be used in a composite table"),

				Localizer.GetString("Empty expression: {0}"),
				Localizer.GetString("SelectCommandText property can be used only with DataMode=SqlBased."),

				Localizer.GetString("Composite table with AllowMultipleConnections=False cannot have tables belonging to different connections."),
				Localizer.GetString("Relation {0} has field(s) on the parent side with ReadOnly=False. In order to be used as a 1-M relation in a composite table, it must have EnforceConstraints=True and UpdateCascadeRule=Cascade."),

				Localizer.GetString("Table view {0}: If MemoryResident=True, the table view's ReadOnly and the underlying table's ReadOnly must be set to True."),

				"",
				Localizer.GetString("DataSet: {0}"),
				Localizer.GetString("DataSet name is not specified"),
				Localizer.GetString("TableDef property not specified for the following TableView: {0}"),
				Localizer.GetString("RelationDef property not specified for the following ViewRelation: {0}"),
				Localizer.GetString("Name property is not specified for one or more TableView objects in this DataSet"),
				Localizer.GetString("Name property is not unique for TableView {0}"),
				Localizer.GetString("Name property is not specified for one or more ViewRelation objects in this DataSet"),
				Localizer.GetString("Name property is not unique for ViewRelation {0}"),
                Localizer.GetString("DataSet name is not unique"),
				Localizer.GetString("Empty expression: {0}"),
				Localizer.GetString("TableView {0} in virtual mode (see DataAccessMode property) cannot have empty PrimaryKey."),
				Localizer.GetString("Table view {0}: If MemoryResident=True, the table view's ReadOnly and the underlying table's ReadOnly must be set to True."),
				Localizer.GetString("TableView {0} in virtual mode (see DataAccessMode property) cannot be used in a cached dataset (CacheProperties.CacheMode other than InWebForms)."),
				Localizer.GetString("TableView {0} with empty PrimaryKey cannot be used in a cached dataset (CacheProperties.CacheMode other than NotCached)."),

				"",
				Localizer.GetString("Relation: {0}"),
				Localizer.GetString("Relation name not specified"),
				Localizer.GetString("Parent property value not specified"),
				Localizer.GetString("Child property value not specified"),
				Localizer.GetString("ParentTableView property value not specified"),
				Localizer.GetString("ChildTableView property value not specified"),
				Localizer.GetString("ParentField property not specified for join {0}"),
				Localizer.GetString("ChildField property not specified for join {0}"),
				Localizer.GetString("Relation name is not unique"),
				Localizer.GetString("ParentField and ChildField types are not equal in join {0}."),
				Localizer.GetString("Relation has the same parent/child fields as relation {0}. Remove one of the duplicate relations from the schema."),

				"",
				Localizer.GetString("Connection: {0}"),
				Localizer.GetString("Name not specified"),
				Localizer.GetString("Connection name is not unique"),

				"",
				Localizer.GetString("Warning(s) in table: {0}"),
				Localizer.GetString("No fields"),

				"",
				Localizer.GetString("Warning(s) in DataSet: {0}"),
				Localizer.GetString("No TableViews specified"),

				"",
				Localizer.GetString("Warning(s) in relation: {0}"),
				Localizer.GetString("No join conditions specified"),

				"",
				Localizer.GetString("Warning(s) in connection: {0}"),
				Localizer.GetString("No connection string specified"),

				"",
				Localizer.GetString("Total {0} error(s), {1} warning(s)")
			};
		#region Methods
		/// <summary>
		/// Exposes the message array used by verification formatting. Entries are matched to
		/// SchemaCodes.AllCodes purely by position: entry i is the format for AllCodes[i], so
		/// inserting, removing or reordering an entry shifts every later mapping. The empty strings
		/// sit between the table, DataSet, relation, connection and warning groups and give an
		/// empty format to whatever codes occupy those positions. The array is private and can be
		/// reached only through this property.
		/// </summary>
		internal static string[] VerificationMessages
		{
			// Returns the shared array itself, so a change made to an element through this
			// property changes what GetMessageFormat returns from then on.
			get { return Consts.verificationMessages; }
		}

		/// <summary>
		/// Returns a localized label for the kind of schema object passed in. The type tests run in
		/// a fixed order and the first match wins, so an object that passes more than one test gets
		/// the earliest label. Null passes none of the is tests and ends up as "Unknown", unlike
		/// GetObjectName, which gives null its own message.
		/// </summary>
		internal static string GetObjectTypeName(object c)
		{
			if (c is SchemaObjects.DbTable)	return Consts.TableTypeName;
			if (c is SchemaObjects.CompositeTable) return Consts.CompositeTableCaption;
			if (c is SchemaObjects.TableField)	return Consts.FieldTypeName;
			if (c is SchemaObjects.Relation) return Consts.RelationCaption;
			if (c is SchemaObjects.Diagram) return Consts.DataSetCaption;
			if (c is SchemaObjects.Connection) return Consts.ConnectionCaption;
			if (c is SchemaObjects.Schema) return Consts.SchemaCaption;
			if (c is SchemaObjects.TableView) return Consts.TableViewCaption;
			if (c is SchemaObjects.CompositeDefView) return Consts.CompositeDefViewTypeName;
			if (c is SchemaObjects.TableViewField) return Consts.TableViewFieldCaption;
			if (c is SchemaObjects.ViewRelation) return Consts.ViewRelationTypeName;
			if (c is SchemaObjects.CompositeDefRelation) return Consts.CompositeDefRelationTypeName;
			// Looked up on each call instead of being kept in a field, so this text follows the UI
			// culture current at the time of the call.
			return Localizer.GetString("Unknown");
		}

		/// <summary>
		/// Returns a display name for a schema object. The name comes from reflection rather than
		/// type tests, so any object with a public instance Name property works, whatever its type.
		/// </summary>
		internal static string GetObjectName(object c)
		{
			// Null is handled first because the c.GetType() call below would throw a
			// NullReferenceException on it.
			if (c == null) return Localizer.GetString("No object specified");
			// A Schema always gets SimpleTablesCaption, even if it has a Name property of its own.
			if (c is SchemaObjects.Schema) return Consts.SimpleTablesCaption;

			Type t = c.GetType();
			// GetProperty with only a name finds a public property called exactly "Name", matched
			// case-sensitively. An object without one gets "Untitled", looked up fresh on each
			// call rather than taken from the cached UntitledCaption.
			PropertyInfo p = t.GetProperty("Name");
			if (p != null) 
			{
				// The value's ToString supplies the result, so a Name that is not a string is
				// shown in its text form.
				object o = p.GetValue(c, null);
				if (o != null) 
				{
					return o.ToString();
				} 
				else 
				{
					// A Name property that exists but holds null yields an empty string, not
					// "Untitled", so callers can get back an empty name.
					return "";
				}
			}
			else return Localizer.GetString("Untitled");
		}

		/// <summary>
		/// Finds the format for a verification code by searching SchemaCodes.AllCodes and returning
		/// the VerificationMessages entry at the same index. For example, a code found at index 2
		/// gives "Table name not specified". A code found nowhere yields an empty string, which
		/// string.Format later turns into empty text.
		/// </summary>
		internal static string GetMessageFormat(int code)
		{
			// Scans from index 0, so a code occurring twice in AllCodes only ever maps to its
			// first position. The loop bound comes from AllCodes alone, so VerificationMessages
			// must hold at least as many entries for the lookup to stay in range.
			for (int i=0; i<SchemaObjects.SchemaCodes.AllCodes.Length; i++) 
			{
				if (SchemaObjects.SchemaCodes.AllCodes[i] == code) return Consts.VerificationMessages[i];
			}
			return "";
		}

		/// <summary>
		/// Picks an icon index for a verification code. The exact matches against Code0, Code1000,
		/// Code100, Code200, Code300 and Code400 are tested before the range test, so each of those
		/// codes gets its own icon even if it would also satisfy the test against Code500. Any
		/// other code at or above Code500 gets IconIndex2, and everything else gets IconIndex1.
		/// </summary>
		internal static int GetIconIndex(int code)
		{
			if (code == SchemaObjects.SchemaCodes.Code0) return Consts.IconIndex0;
			if (code == SchemaObjects.SchemaCodes.Code1000) return Consts.IconIndex7;
			if (code == SchemaObjects.SchemaCodes.Code100) return Consts.IconIndex3;
			if (code == SchemaObjects.SchemaCodes.Code200) return Consts.IconIndex4;
			if (code == SchemaObjects.SchemaCodes.Code300) return Consts.IconIndex5;
			if (code == SchemaObjects.SchemaCodes.Code400) return Consts.IconIndex6;
			if (code >= SchemaObjects.SchemaCodes.Code500) return Consts.IconIndex2;
			// Reached by any code that equals none of the six listed values and is below Code500;
			// such a code gets 1.
			return Consts.IconIndex1;
		}
		/// <summary>
		/// Builds the text of one verification result. index selects the same position in the
		/// checker's CodeDetails and ObjectDetails, which run in parallel. The code chooses the
		/// format through GetMessageFormat, and the object detail fills the placeholders.
		/// Formatting uses the UI culture current at call time, while the format strings themselves
		/// were fixed when Consts was first used.
		/// </summary>
		internal static string FormatMessage(SchemaChecker sc, int index)
		{

			// If CodeDetails yields object elements, each must be a boxed int for this unboxing
			// cast to succeed; a boxed long, for instance, throws InvalidCastException.
			int code = (int)sc.CodeDetails[index];
			string tstr = GetMessageFormat(code);
			object argerr = sc.ObjectDetails[index];
			// An array detail stands for a message with two placeholders, such as the one naming
			// two CompositeDefView objects. For example, {"A","B"} gives "CompositeDefView objects
			// A and B with incoming 1-M relations are mutually unrelated".
			if ((argerr != null) && (argerr.GetType().IsArray))
			{
				// The cast needs an object[], and only the first two elements are read, so the
				// array must hold at least two; any further elements are ignored.
				object[] argarray = (object[])argerr;
				return string.Format(System.Globalization.CultureInfo.CurrentUICulture,
									tstr, argarray[0], argarray[1]);
			}
			// Any other detail, null included, is passed as the single argument. With "Table: {0}"
			// and "Orders" the result is "Table: Orders", and a null detail formats as empty text.
			// Formats without placeholders, such as "No fields", come back unchanged.
			return string.Format(System.Globalization.CultureInfo.CurrentUICulture,tstr, argerr);

		}
		#endregion//Methods
	}
	#endregion//Consts
}
#pragma warning restore 618
