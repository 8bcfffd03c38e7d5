using System;

namespace C1.Win.C1Thesaurus
{
	/// <summary>
	/// The language of the words in a thesaurus file.
	/// </summary>
	public enum LanguageEnum
	{
		LangEnglish,
		LangSpanish,
		LangGerman,
		LangFrench
	}

	/// <summary>
	/// The kinds of error reported through the ThesError event.
	/// </summary>
	public enum ErrorTypeEnum
	{
		NoErrors,
		CanNotFindFile,
		CanNotOpenFile,
		WrongFileVersion,
		InvalidFile
	}

	/// <summary>
	/// Whether CheckWord shows the synonym dialog, and in which language.
	/// </summary>
	public enum AutomaticDialogEnum
	{
		Disabled,
		EnglishDialog,
		SpanishDialog,
		GermanDialog,
		FrenchDialog
	}

	/// <summary>
	/// The problem reported through the NotFound event.
	/// </summary>
	public enum ProblemEnum
	{
		NotInThes
	}
}
