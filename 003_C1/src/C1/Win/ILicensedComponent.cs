using System.Reflection;

namespace C1.Win
{
	/// <summary>
	/// A licensed component that remembers the assembly which created it.
	/// </summary>
	internal interface ILicensedComponent
	{
		Assembly GetCallingAssembly();
	}
}
