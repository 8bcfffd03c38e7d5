/*
 * Declares two enums in App.Data, one for row change kinds and one for row event statuses.
 */
#pragma warning disable 1591

namespace App.Data
{
	public enum RowChangedTypeEnum
	{
		FieldsChanged,
		CurrentRowChanged
	}

	public enum RowEventStatusEnum
	{
		Continue,
		ErrorsOccured,
		SkipAllRemainingRows,
		SkipCurrentRow
	}
}
