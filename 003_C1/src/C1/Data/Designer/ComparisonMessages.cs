/*
 * Holds the localized texts reported while a schema is compared with a database. Each text is a
 * composite format string whose numbered placeholders the caller fills in, in the order each
 * string expects. Every field is looked up once through Localizer.GetString, when the class's
 * static fields are initialized, and the lookup does not run again on later reads. Texts that
 * report a finding begin with "Error:" or "Warning:", while progress and summary texts carry
 * neither prefix.
 */
using System;
using C1.Util.Localization;

namespace C1.Data.Designer
{
	/// <summary>
	/// Localized messages used when comparing a schema with a database.
	/// </summary>
	internal class ComparisonMessages
	{
		/// <summary>
		/// Takes two arguments: {0} is the target of the failed connection and {1} is the error
		/// message.
		/// </summary>
		internal static readonly string ConnectionFailed = Localizer.GetString("Connection error: Could not connect to {0}. Error message: {1}");
		internal static readonly string GenericError = Localizer.GetString("Error: {0}");
		internal static readonly string FieldRetrieveError = Localizer.GetString("Error: Could not retrieve fields for SQL-based table {0}. Error message: {1}");
		internal static readonly string ComparingObjects = Localizer.GetString("Comparing objects from {0}...");
		/// <summary>
		/// Takes two counts, errors as {0} and then warnings as {1}.
		/// </summary>
		internal static readonly string ComparisonFinished = Localizer.GetString("Comparison finished. Total {0} error(s), {1} warning(s).");
		/// <summary>
		/// Both table texts take the database table as {0} and the schema table name as {1}.
		/// </summary>
		internal static readonly string TableErrorsWarnings = Localizer.GetString("Table {0} (Schema table name: {1}) errors/warnings");
		internal static readonly string TableOk = Localizer.GetString("Table {0} (Schema table name: {1}): OK.");
		internal static readonly string TableMissingInSchema = Localizer.GetString("Warning: Table {0} does not exist in the schema.");
		internal static readonly string BoundTableMissingInDatabase = Localizer.GetString("Error: Bound schema table {0} has no corresponding database table '{1}'.");
		internal static readonly string EmptySelectCommandText = Localizer.GetString("Warning: SelectCommandText property is empty.");
		internal static readonly string FieldMissingInSchemaTable = Localizer.GetString("Warning: Field {0}.{1} does not exist in the schema table.");
		internal static readonly string BoundFieldInvalidDbFieldName = Localizer.GetString("Error: Bound schema field {0} has incorrect DbFieldName property (does not exist in the database).");
		internal static readonly string SqlFieldInvalidDbFieldName = Localizer.GetString("Error: SQL-based schema field {0} has incorrect DbFieldName property.");
		internal static readonly string FieldPropertyInconsistent = Localizer.GetString("Warning: Schema field {0} has {1} property value inconsistent with the database field property value. Recommended value: {2}");
		/// <summary>
		/// The placeholders appear out of order here: {0} is the schema relation name and {1} is
		/// the relation. RelationOk below uses the opposite order, so arguments must be passed to
		/// suit each string.
		/// </summary>
		internal static readonly string RelationErrorsWarnings = Localizer.GetString("Relation {1} (Schema relation name: {0}) errors/warnings");
		internal static readonly string RelationOk = Localizer.GetString("Relation {0} (Schema relation name: {1}): OK.");
		/// <summary>
		/// Ends with a colon, as a heading for relationship conditions rather than a complete
		/// sentence.
		/// </summary>
		internal static readonly string DatabaseRelationNotInSchema = Localizer.GetString("Warning: Database relationship {0} has no corresponding schema relation. Relationship condition(s):");
		internal static readonly string RelationConditionMissing = Localizer.GetString("Warning: Database relationship condition {1} does not exist in the schema relation {0}.");
		internal static readonly string SchemaRelationNotInDatabase = Localizer.GetString("Warning: Schema relation {0} has no corresponding database relationship.");
		internal static readonly string SchemaJoinConditionMissing = Localizer.GetString("Warning: Schema join condition {0} does not exist in the database relationship.");
		/// <summary>
		/// Has no placeholder, so any format arguments passed with it are ignored.
		/// </summary>
		internal static readonly string CardinalityInconsistent = Localizer.GetString("Error: Schema relation Cardinality is inconsistent with database relationship cardinality (set to RelationCardinalityEnum.OneToMany).");
		/// <summary>
		/// Needs three arguments: {2} is the relationship name, and {0} and {1} are the two tables.
		/// </summary>
		internal static readonly string DatabaseRelationBetweenTablesMissing = Localizer.GetString("Warning: Database relationship {2} has no corresponding schema relation between tables {0} and {1}. Relationship condition(s):");
		internal static readonly string RelationDifferentConnections = Localizer.GetString("Warning: Could not process schema relation {0}. Its parent and child tables use different connections.");
		internal static readonly string RelationTableNotSpecified = Localizer.GetString("Warning: Could not process schema relation {0}. Parent or child table not specified.");
		/// <summary>
		/// This text and the two below it have no placeholders.
		/// </summary>
		internal static readonly string ConnectingToDatabase = Localizer.GetString("Connecting to the database...");
		internal static readonly string ComparingTables = Localizer.GetString("Comparing tables...");
		internal static readonly string ComparingRelations = Localizer.GetString("Comparing relations...");
	}
}
