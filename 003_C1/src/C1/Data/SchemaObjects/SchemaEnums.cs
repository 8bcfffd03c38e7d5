#pragma warning disable CA1012

namespace C1.Data.SchemaObjects
{
	public enum IdentityColumnRetrieveModeEnum
	{
		BeforeInsertCommand,
		InInsertCommand,
		AfterInsertCommand,
	}

	public enum SqlSyntaxEnum
	{
		SQL2,
		Oracle,
		SQL1,
	}

	public enum SqlQuoteEnum
	{
		None,
		Brackets,
		DoubleQuote,
		SingleQuote,
	}

	public enum ReferentialIntegrityRuleEnum
	{
		Cascade,
		None,
		SetDefault,
		SetNull,
	}

	public enum AutoIncrementEnum
	{
		None,
		Client,
		Server,
		ClientAndServer,
	}

	/// <summary>
	/// OneToMany is 0 and ManyToOne is 1, so a default-initialized field reads OneToMany.
	/// </summary>
	public enum RelationCardinalityEnum
	{
		OneToMany,
		ManyToOne,
	}
}
