/*
 * Declares SqlResultStatusEnum, whose six members take the default values 0 through 5.
 */
#pragma warning disable 1591

namespace App.Data
{
	public enum SqlResultStatusEnum
	{
		Succeeded,
		InsertFailed,
		DeleteFailed,
		UpdateFailed,
		SelectFailed,
		ConcurrencyConflict
	}
}
