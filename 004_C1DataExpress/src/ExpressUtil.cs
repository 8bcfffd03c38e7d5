using System;
using C1.Util.Localization;

namespace C1.Data.Express
{
	/// <summary>
	/// Checks shared by the express components.
	/// </summary>
	internal class ExpressUtil
	{
		private ExpressUtil()
		{
		}

		/// <summary>
		/// Whether a table name that is none of the table views of a composite table may still be
		/// given to an express field: only an empty name is, and the field then has no table.
		/// </summary>
		internal static bool IsValidTableName(string name)
		{
			return name == null || name.Trim().Length == 0;
		}
	}

	/// <summary>
	/// Messages of the express components. As for every message of the library, the English text
	/// is the key of its translation.
	/// </summary>
	internal sealed class ExpressStrings
	{
		private ExpressStrings()
		{
		}

		internal static readonly string InvalidDbTableNameMessage = Localizer.GetString("DbTableName must be empty or the name of a table of the composite table.");
		internal static readonly string UnknownDbTableMessage = Localizer.GetString("DbTableName does not name a table of the composite table: set it before DbFieldName.");
		internal static readonly string DbFieldNameConflictMessage = Localizer.GetString("The field cannot be shown: it joins its table to the composite table, or it has no table.");
		internal static readonly string EmptyNameMessage = Localizer.GetString("The name of a field cannot be empty.");
		internal static readonly string NameConflictMessage = Localizer.GetString("The table already has a field of this name.");
		internal static readonly string OnlyPrimaryKeyMessage = Localizer.GetString("The only primary key field of the table cannot be removed.");
	}
}
