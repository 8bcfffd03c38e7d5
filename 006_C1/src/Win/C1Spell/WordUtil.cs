using System;

namespace C1.Win.C1Spell
{
	/// <summary>
	/// Helpers for splitting text into words.
	/// </summary>
	internal class WordUtil
	{
		private WordUtil()
		{
		}

		/// <summary>
		/// Returns the text up to its first white space, so "fast car" gives "fast"; text with no
		/// white space is returned whole, and "" gives "".
		/// </summary>
		public static string GetFirstWord(string text)
		{
			for(int i = 0; i < text.Length; i++)
			{
				if(Char.IsWhiteSpace(text[i]))
				{
					return text.Substring(0, i);
				}
			}
			return text;
		}
	}
}
