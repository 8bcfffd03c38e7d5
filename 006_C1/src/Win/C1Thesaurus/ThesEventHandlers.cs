using System;

namespace C1.Win.C1Thesaurus
{
	/// <summary>
	/// Handles the NotFound event.
	/// </summary>
	public delegate void BadWordEventHandler(object sender, NotFoundEventArgs e);

	/// <summary>
	/// Handles the Complete event.
	/// </summary>
	public delegate void CompleteEventHandler(object sender, CompleteEventArgs e);

	/// <summary>
	/// Handles the Suggestion event.
	/// </summary>
	public delegate void SuggestionEventHandler(object sender, SuggestionEventArgs e);

	/// <summary>
	/// Handles the ThesError event.
	/// </summary>
	public delegate void ThesErrorEventHandler(object sender, ThesErrorEventArgs e);
}
