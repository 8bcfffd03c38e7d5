/*
 * Declares UpdateModeEnum with two members: Client is 0 and Server is 1.
 */
#pragma warning disable 1591

namespace App.Data
{
	public enum UpdateModeEnum
	{
		Client,
		Server
	}
}
