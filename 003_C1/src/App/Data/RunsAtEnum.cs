/*
 * Declares RunsAtEnum, whose five members take the default values 0 through 4.
 */
#pragma warning disable 1591

namespace App.Data
{
	public enum RunsAtEnum
	{
		DirectClient,
		TwoTierClient,
		ThreeTierServer,
		ThreeTierClient,
		WebForms
	}
}
