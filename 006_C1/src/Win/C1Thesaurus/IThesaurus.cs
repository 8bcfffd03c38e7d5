using System;

namespace C1.Win.C1Thesaurus
{
	/// <summary>
	/// The thesaurus component's interface.
	/// </summary>
	public interface IThesaurus
	{
	}
}
