/*
 * Declares a provider that looks up an IValueComparer by name, and that comparer's boolean
 * two-argument Compare method.
 */
#pragma warning disable 1591

namespace Controls.Util.Design
{
	internal interface IComparerProvider
	{
		IValueComparer GetComparer(string name);
	}
	
	internal interface IValueComparer
	{
		bool Compare(object x, object y);
	}
}
