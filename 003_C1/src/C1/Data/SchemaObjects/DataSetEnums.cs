/*
 * Declares seven int-backed enums of schema settings; a trailing comma after a last member changes
 * nothing.
 */
#pragma warning disable 1591

namespace C1.Data.SchemaObjects
{
	public enum DataAccessModeEnum
	{
		Static,
		Virtual,
		VirtualUnlimited,
		VirtualAutomatic
	}

	public enum DataModeEnum
	{
		Bound,
		SqlBased,
		Unbound,
	}

	public enum TableUpdateLocateModeEnum
	{
		AllFields,
		PrimaryKey,
		PrimaryKeyAndChangedFields,
	}

	public enum TableUpdateRefreshModeEnum
	{
		Always,
		Never,
		IfPossible,
	}


	public enum FieldUpdateSetModeEnum
	{
		Always,
		Never,
		IfChanged,
	}

	/// <summary>
	/// Members number from 0, so OleDb is 1 and BorlandDataProvider is 5.
	/// </summary>
	public enum ConnectionTypeEnum
	{
		Custom,
		OleDb,
		SqlServer,
		Oracle,
		MSOracle,
		BorlandDataProvider,
	}

	public enum YesNoDefaultEnum
	{
		Yes,
		No,
		Default
	}
}
