using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Text;

using C1.Win.C1Spell;

namespace C1.Win.C1Thesaurus
{
	/// <summary>
	/// Reads a thesaurus in the MyThes text format. The first line names the encoding of the file;
	/// then each entry is a line "word|count" followed by count meaning lines
	/// "(part of speech)|synonym|synonym...". Open checks the file and indexes the entries by word;
	/// Lookup and ReturnWordSynonyms read one entry back from the file.
	/// </summary>
	internal class ThesaurusFile : SpellFileAccessor
	{
		/// <summary>
		/// Where an entry lies in the file: the offset of its "word|count" line and its length in
		/// bytes up to the next entry.
		/// </summary>
		private class Entry
		{
			internal long Offset;
			internal int Length;
		}

		// Word -> Entry. Words are matched without regard to case; of two entries differing only
		// in case the first one in the file is kept.
		private Hashtable entries = null;
		private Encoding encoding = null;
		private LanguageEnum language = LanguageEnum.LangEnglish;
		private int version = 1;

		/// <summary>
		/// Raised by Open for each error it finds.
		/// </summary>
		public event ThesErrorEventHandler ThesError;

		public ThesaurusFile(string filePath) : base(filePath)
		{
		}

		/// <summary>
		/// The language named in the file name ("th_en_US..." is English; es, de and fr are Spanish,
		/// German and French); any other name is taken as English.
		/// </summary>
		public LanguageEnum ThesaurusLanguage
		{
			get
			{
				return language;
			}
		}

		/// <summary>
		/// The format version named in the file name ("..._v2.dat" is 2); 1 when it names none.
		/// </summary>
		public int ThesaurusVersion
		{
			get
			{
				return version;
			}
		}

		/// <summary>
		/// Opens the file and indexes it; a file already open is closed and read again. A missing
		/// file returns FileNotFound and raises CanNotFindFile; a file that cannot be opened returns
		/// CannotOpenFile and raises CanNotOpenFile. A file that opens but is not a thesaurus is
		/// closed and also returns CannotOpenFile: an encoding line naming an encoding that cannot be
		/// read raises WrongFileVersion, and a missing encoding line or a broken entry raises
		/// InvalidFile.
		/// </summary>
		public FileStatus Open()
		{
			Close();
			entries = null;

			FileStatus status = OpenForReading(true);
			if(status == FileStatus.FileNotFound)
			{
				RaiseThesError(ErrorTypeEnum.CanNotFindFile, "Thesaurus file not found: " + FilePath);
				return status;
			}
			if(status == FileStatus.CannotOpenFile)
			{
				RaiseThesError(ErrorTypeEnum.CanNotOpenFile, "Cannot open thesaurus file: " + FilePath);
				return status;
			}

			ErrorTypeEnum error = ReadIndex();
			if(error != ErrorTypeEnum.NoErrors)
			{
				Close();
				entries = null;
				RaiseThesError(error, "Not a thesaurus file: " + FilePath);
				return FileStatus.CannotOpenFile;
			}

			ReadFileName();
			return FileStatus.Ok;
		}

		/// <summary>
		/// Returns the offset of the word's entry, or -1 when the word is not in the thesaurus or
		/// its entry gives no synonym.
		/// </summary>
		public int Lookup(string word)
		{
			Entry entry = FindEntry(word);
			if(entry == null || ReadSynonyms(entry).Count == 0)
			{
				return -1;
			}
			return (int)entry.Offset;
		}

		/// <summary>
		/// Returns the synonyms of all meanings of the word, each once, in file order. Terms marked
		/// "(antonym)" are left out, and the other marks in parentheses ("(similar term)",
		/// "(related term)", "(generic term)"...) are cut off. Returns null for a word not in the
		/// thesaurus.
		/// </summary>
		public StringCollection ReturnWordSynonyms(string word)
		{
			Entry entry = FindEntry(word);
			if(entry == null)
			{
				return null;
			}
			return ReadSynonyms(entry);
		}

		private Entry FindEntry(string word)
		{
			if(entries == null || word == null)
			{
				return null;
			}
			return (Entry)entries[word];
		}

		private StringCollection ReadSynonyms(Entry entry)
		{
			long bytesRead;
			byte[] bytes = ReadBlockAt(entry.Offset, entry.Length, out bytesRead);
			string[] lines = encoding.GetString(bytes, 0, (int)bytesRead).Split('\n');

			StringCollection synonyms = new StringCollection();
			// lines[0] is "word|count"; the meanings follow.
			for(int i = 1; i < lines.Length; i++)
			{
				string[] fields = lines[i].TrimEnd('\r').Split('|');
				// fields[0] is the part of speech.
				for(int j = 1; j < fields.Length; j++)
				{
					string synonym = fields[j].Trim();
					if(synonym.EndsWith("(antonym)"))
					{
						continue;
					}
					int mark = synonym.IndexOf(" (");
					if(mark > 0 && synonym.EndsWith(")"))
					{
						synonym = synonym.Substring(0, mark);
					}
					if(synonym.Length > 0 && !synonyms.Contains(synonym))
					{
						synonyms.Add(synonym);
					}
				}
			}
			return synonyms;
		}

		/// <summary>
		/// Reads the whole file once and records where each entry lies. Returns NoErrors,
		/// WrongFileVersion or InvalidFile.
		/// </summary>
		private ErrorTypeEnum ReadIndex()
		{
			long length = GetTextLength();
			byte[] data = new byte[length];
			long total = 0;
			while(total < length)
			{
				long bytesRead;
				byte[] block = ReadBlockAt(total, length - total, out bytesRead);
				if(block == null)
				{
					break;
				}
				Array.Copy(block, 0, data, total, bytesRead);
				total += bytesRead;
			}

			// The encoding line. '|', '\r' and '\n' are the same byte in every encoding MyThes uses,
			// so lines can be split before the encoding is known.
			int position = 0;
			string header = ReadLine(data, total, ref position, Encoding.ASCII);
			if(header == null || header.Trim().Length == 0 || header.IndexOf('|') >= 0)
			{
				return ErrorTypeEnum.InvalidFile;
			}
			encoding = GetEncoding(header.Trim());
			if(encoding == null)
			{
				return ErrorTypeEnum.WrongFileVersion;
			}

			Hashtable index = new Hashtable(StringComparer.OrdinalIgnoreCase);
			while(position < total)
			{
				int entryStart = position;
				string line = ReadLine(data, total, ref position, encoding);
				if(line.Length == 0 && position >= total)
				{
					break;
				}
				int bar = line.LastIndexOf('|');
				int count;
				if(bar <= 0 || !Int32.TryParse(line.Substring(bar + 1), out count) || count < 0)
				{
					return ErrorTypeEnum.InvalidFile;
				}
				for(int i = 0; i < count; i++)
				{
					if(position >= total)
					{
						return ErrorTypeEnum.InvalidFile;
					}
					ReadLine(data, total, ref position, encoding);
				}
				string word = line.Substring(0, bar);
				if(!index.ContainsKey(word))
				{
					Entry entry = new Entry();
					entry.Offset = entryStart;
					entry.Length = position - entryStart;
					index.Add(word, entry);
				}
			}
			entries = index;
			return ErrorTypeEnum.NoErrors;
		}

		/// <summary>
		/// Returns the line starting at position without its line end, and moves position past the
		/// line end.
		/// </summary>
		private static string ReadLine(byte[] data, long total, ref int position, Encoding lineEncoding)
		{
			if(position >= total)
			{
				return null;
			}
			int start = position;
			while(position < total && data[position] != (byte)'\n')
			{
				position++;
			}
			int end = position;
			if(end > start && data[end - 1] == (byte)'\r')
			{
				end--;
			}
			if(position < total)
			{
				position++;
			}
			return lineEncoding.GetString(data, start, end - start);
		}

		/// <summary>
		/// Returns the encoding named by the encoding line, or null when it names none that can be
		/// read. MyThes writes "ISO8859-1" where .NET knows "ISO-8859-1".
		/// </summary>
		private static Encoding GetEncoding(string name)
		{
			try
			{
				return Encoding.GetEncoding(name);
			}
			catch(ArgumentException)
			{
			}
			if(name.ToUpper().StartsWith("ISO8859"))
			{
				try
				{
					return Encoding.GetEncoding("ISO-" + name.Substring(3));
				}
				catch(ArgumentException)
				{
				}
			}
			return null;
		}

		/// <summary>
		/// Takes the language and version from the file name, as in "th_en_US_v2.dat".
		/// </summary>
		private void ReadFileName()
		{
			string name = Path.GetFileNameWithoutExtension(FilePath).ToLower();

			language = LanguageEnum.LangEnglish;
			if(name.StartsWith("th_es"))
			{
				language = LanguageEnum.LangSpanish;
			}
			else if(name.StartsWith("th_de"))
			{
				language = LanguageEnum.LangGerman;
			}
			else if(name.StartsWith("th_fr"))
			{
				language = LanguageEnum.LangFrench;
			}

			version = 1;
			int mark = name.LastIndexOf("_v");
			int number;
			if(mark >= 0 && Int32.TryParse(name.Substring(mark + 2), out number))
			{
				version = number;
			}
		}

		private void RaiseThesError(ErrorTypeEnum errorType, string description)
		{
			if(ThesError != null)
			{
				ThesError(this, new ThesErrorEventArgs(errorType, description));
			}
		}
	}
}
