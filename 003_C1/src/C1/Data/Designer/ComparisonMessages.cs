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
		/// Resolved once when the type is first used, so a later change of UI culture does not
		/// alter these texts.
		/// </summary>
		internal static readonly string ConnectionFailed = Localizer.RY("Connection error: Could not connect to {0}. Error message: {1}");
		internal static readonly string GenericError = Localizer.RY("Error: {0}");
		internal static readonly string FieldRetrieveError = Localizer.RY("Error: Could not retrieve fields for SQL-based table {0}. Error message: {1}");
		internal static readonly string ComparingObjects = Localizer.RY("Comparing objects from {0}...");
		/// <summary>
		/// {0} is the error count and {1} the warning count.
		/// </summary>
		internal static readonly string ComparisonFinished = Localizer.RY("Comparison finished. Total {0} error(s), {1} warning(s).");
		/// <summary>
		/// {0} is the database table name and {1} the schema table name.
		/// </summary>
		internal static readonly string TableErrorsWarnings = Localizer.RY("Table {0} (Schema table name: {1}) errors/warnings");
		internal static readonly string TableOk = Localizer.RY("Table {0} (Schema table name: {1}): OK.");
		internal static readonly string TableMissingInSchema = Localizer.RY("Warning: Table {0} does not exist in the schema.");
		internal static readonly string BoundTableMissingInDatabase = Localizer.RY("Error: Bound schema table {0} has no corresponding database table '{1}'.");
		internal static readonly string EmptySelectCommandText = Localizer.RY("Warning: SelectCommandText property is empty.");
		internal static readonly string FieldMissingInSchemaTable = Localizer.RY("Warning: Field {0}.{1} does not exist in the schema table.");
		internal static readonly string BoundFieldInvalidDbFieldName = Localizer.RY("Error: Bound schema field {0} has incorrect DbFieldName property (does not exist in the database).");
		internal static readonly string SqlFieldInvalidDbFieldName = Localizer.RY("Error: SQL-based schema field {0} has incorrect DbFieldName property.");
		internal static readonly string FieldPropertyInconsistent = Localizer.RY("Warning: Schema field {0} has {1} property value inconsistent with the database field property value. Recommended value: {2}");
		/// <summary>
		/// Argument order is reversed compared with RelationOk: {1} is the database relation and
		/// {0} the schema name, so callers must pass the arguments to match.
		/// </summary>
		internal static readonly string RelationErrorsWarnings = Localizer.RY("Relation {1} (Schema relation name: {0}) errors/warnings");
		internal static readonly string RelationOk = Localizer.RY("Relation {0} (Schema relation name: {1}): OK.");
		/// <summary>
		/// Ends with a colon; the conditions are expected to follow as separate entries.
		/// </summary>
		internal static readonly string DatabaseRelationNotInSchema = Localizer.RY("Warning: Database relationship {0} has no corresponding schema relation. Relationship condition(s):");
		internal static readonly string RelationConditionMissing = Localizer.RY("Warning: Database relationship condition {1} does not exist in the schema relation {0}.");
		internal static readonly string SchemaRelationNotInDatabase = Localizer.RY("Warning: Schema relation {0} has no corresponding database relationship.");
		internal static readonly string SchemaJoinConditionMissing = Localizer.RY("Warning: Schema join condition {0} does not exist in the database relationship.");
		/// <summary>
		/// No placeholders; the text states the cardinality that is set.
		/// </summary>
		internal static readonly string CardinalityInconsistent = Localizer.RY("Error: Schema relation Cardinality is inconsistent with database relationship cardinality (set to RelationCardinalityEnum.OneToMany).");
		/// <summary>
		/// {2} is the relationship name; {0} and {1} are the tables.
		/// </summary>
		internal static readonly string DatabaseRelationBetweenTablesMissing = Localizer.RY("Warning: Database relationship {2} has no corresponding schema relation between tables {0} and {1}. Relationship condition(s):");
		internal static readonly string RelationDifferentConnections = Localizer.RY("Warning: Could not process schema relation {0}. Its parent and child tables use different connections.");
		internal static readonly string RelationTableNotSpecified = Localizer.RY("Warning: Could not process schema relation {0}. Parent or child table not specified.");
		internal static readonly string ConnectingToDatabase = Localizer.RY("Connecting to the database...");
		internal static readonly string ComparingTables = Localizer.RY("Comparing tables...");
		internal static readonly string ComparingRelations = Localizer.RY("Comparing relations...");
	}
}
