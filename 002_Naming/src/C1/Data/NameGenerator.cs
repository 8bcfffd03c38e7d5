/*
 * Produces unique, identifier-safe names and reads tokens, sort items and comma-separated
 * key/value strings out of text. MakeUniqueName first turns the input into a base name, then tests
 * candidates against a case-insensitive list and any NameResolve subscribers, appending a counter
 * until one is free. The static readers all advance a shared position by ref. They rely on the
 * same character rules, IsIdentifierStart, IsIdentifierPart and IsWhitespaceChar, so tokens,
 * wrapping and sanitising agree on what counts as an identifier.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Runtime.CompilerServices;
using App.Data;

namespace C1.Data
{
	/// <summary>
	/// Creates unique identifier names and parses names, sort items and connection strings.
	/// </summary>
	internal class NameGenerator
	{
		internal const string NamePrefix = "C1.";
		internal const string NameKey = "Name";

		/// <summary>
		/// Set on each MakeUniqueName call and handed to NameResolve subscribers in the event
		/// arguments.
		/// </summary>
		private object _context;
		private NameResolveHandler _nameResolve;

		internal string MakeUniqueName(string name, bool makeValid, ArrayList existingNames, object context)
		{
			_context = context;
			string baseName = null;
			if (makeValid)
			{
				for (int i = 0; i < name.Length; i++)
				{
					char c = name[i];
					// Each invalid character becomes "_"; for example "1a b" builds "_", "_a",
					// "_a_", "_a_b". baseName stays null while every character is valid, so the
					// input is reused as is.
					if ((i == 0 && !IsIdentifierStart(c)) || !IsIdentifierPart(c))
					{
						if (baseName == null)
							baseName = i == 0 ? "" : name.Substring(0, i);
						baseName += "_";
					}
					else if (baseName != null)
					{
						baseName += c;
					}
				}
			}
			if (baseName == null)
				baseName = name;
			if (baseName.Length == 0)
				baseName = "Unnamed";
			name = baseName;

			bool taken = true;
			int counter = 0;
			while (taken)
			{
				taken = false;
				bool renamed = false;
				if (existingNames != null)
				{
					foreach (string existing in existingNames)
					{
						// The comparison ignores case, so "orders" blocks "Orders".
						if (string.Compare(existing, name, true, CultureInfo.InvariantCulture) == 0)
							taken = true;
					}
				}
				if (!taken && _nameResolve != null)
				{
					// A subscriber accepts the name by setting Handled. The last argument is true
					// only on the first round, when the subscriber may propose a different
					// AttemptName.
					LoadAttemptEventArgs args = new LoadAttemptEventArgs(name, _context, counter == 0);
					_nameResolve(this, args);
					taken = !args.Handled;
					// If the proposed name differs, it is retried without incrementing the
					// counter. On later rounds AttemptName is ignored.
					if (taken && counter == 0)
					{
						renamed = string.Compare(name, args.AttemptName, true, CultureInfo.InvariantCulture) != 0;
						name = args.AttemptName;
					}
				}
				if (taken && !renamed)
				{
					counter++;
					// Suffixes always restart from baseName, so "Orders" is followed by "Orders1",
					// then "Orders2".
					name = baseName + counter.ToString(CultureInfo.InvariantCulture);
				}
			}
			return name;
		}

		/// <summary>
		/// Reads either a bracketed token, where "\]" yields a literal "]" (so "[a\]b]" gives
		/// "a]b"), or a run of identifier characters. pos ends just past the closing bracket or at
		/// the first non-identifier character.
		/// </summary>
		internal static string ReadToken(string text, ref int pos)
		{
			string token = "";
			int start = pos;
			bool bracketed = text[pos] == '[';
			if (bracketed)
				pos++;
			bool closed = false;
			while (!closed && pos < text.Length)
			{
				char c = text[pos];
				bool skip = false;
				if (bracketed)
				{
					if (c == '\\' && pos < text.Length - 1 && text[pos + 1] == ']')
					{
						skip = true;
					}
					else if (c == ']' && pos > start && text[pos - 1] != '\\')
					{
						closed = true;
						skip = true;
					}
				}
				if (!skip)
				{
					if (!bracketed && !IsIdentifierPart(c))
						break;
					token += c;
				}
				pos++;
			}
			return token;
		}

		/// <summary>
		/// The returned text starts at pos itself, so it includes the character there; on success
		/// pos is left on the matching ")".
		/// </summary>
		internal static string ReadParenthesized(string text, ref int pos)
		{
			if (text == null || text.Length == 0)
				return "";
			int depth = 0;
			// Every character after pos is examined; if no matching closing parenthesis is found,
			// "" is returned.
			for (int i = pos + 1; i < text.Length; i++)
			{
				if (text[i] == '(')
				{
					depth++;
				}
				else if (text[i] == ')' && depth > 0)
				{
					depth--;
				}
				else if (text[i] == ')' && depth == 0)
				{
					string result = text.Substring(pos, i - pos);
					pos = i;
					return result;
				}
			}
			return "";
		}

		/// <summary>
		/// For "Name DESC", wordStart marks the last word, "DESC", which becomes the direction and
		/// is cut from the item, giving "Name". For "[Order Date] asc", the direction is read after
		/// the closing bracket. A single word yields no direction, because wordStart equals start.
		/// </summary>
		internal static string ReadOrderItem(string text, ref int pos, out bool descending)
		{
			descending = false;
			string item = "";
			int start = pos;
			bool bracketed = text[pos] == '[';
			if (bracketed)
				pos++;
			int wordStart = -1;
			bool afterSpace = true;
			bool closed = false;
			while (!closed && pos < text.Length)
			{
				char c = text[pos];
				bool skip = false;
				if (bracketed)
				{
					if (c == '\\' && pos < text.Length - 1 && text[pos + 1] == ']')
					{
						skip = true;
					}
					else if (c == ']' && pos > start && text[pos - 1] != '\\')
					{
						closed = true;
						skip = true;
					}
				}
				if (!skip)
				{
					bool isSpace = IsWhitespaceChar(c);
					bool isPart = IsIdentifierPart(c);
					if (!bracketed && !isPart && !isSpace)
						break;
					if (isPart && afterSpace)
						wordStart = pos;
					afterSpace = isSpace;
					item += c;
				}
				pos++;
			}

			string direction = "";
			if (bracketed)
			{
				if (closed)
				{
					pos = SkipWhitespace(text, pos);
					while (pos < text.Length && IsIdentifierPart(text[pos]))
					{
						direction += text[pos];
						pos++;
					}
				}
			}
			else if (wordStart != -1 && start != wordStart)
			{
				direction = text.Substring(wordStart, pos - wordStart).Trim();
			}

			descending = string.Compare(direction, "DESC", true) == 0;
			bool ascending = !descending && string.Compare(direction, "ASC", true) == 0;
			item = item.Trim();
			if (descending || ascending)
			{
				if (!bracketed)
					item = item.Substring(0, item.Length - direction.Length).Trim();
			}
			return item;
		}

		internal static int SkipWhitespace(string text, int pos)
		{
			// An out-of-range position is returned unchanged rather than throwing.
			if (pos < 0 || pos >= text.Length)
				return pos;
			int i = pos;
			while (i < text.Length && IsWhitespaceChar(text[i]))
				i++;
			return i;
		}

		internal static bool IsIdentifierStart(char c)
		{
			return char.IsLetter(c) || c == '_';
		}

		internal static bool IsIdentifierPart(char c)
		{
			return char.IsLetterOrDigit(c) || c == '_';
		}

		internal static bool IsWhitespaceChar(char c)
		{
			return char.IsWhiteSpace(c);
		}

		internal static void WrapIdentifier(ref string name, string open, string close, bool force)
		{
			// Names that already contain the opening delimiter or a dot are left alone.
			if (name.IndexOf(open) != -1 || name.IndexOf('.') != -1)
				return;
			bool plain = !force;
			for (int i = 0; plain && i < name.Length; i++)
			{
				if ((i == 0 && !IsIdentifierStart(name[0])) || !IsIdentifierPart(name[i]))
					plain = false;
			}
			if (!plain)
				name = open + name + close;
		}

		/// <summary>
		/// Non-identifier characters become "_" unless they come first, so "(a b)" gives "a_b_"; if
		/// nothing is left, CommonConst.StrAliasPrefix is used.
		/// </summary>
		internal static string ToIdentifier(string text)
		{
			string result = "";
			for (int i = 0; i < text.Length; i++)
			{
				if (!IsIdentifierPart(text[i]))
				{
					if (i > 0)
						result += '_';
				}
				else
				{
					result += text[i];
				}
			}
			if (result.Length == 0)
				result = CommonConst.StrAliasPrefix;
			return result;
		}

		internal static string Unquote(string text)
		{
			string result = text;
			if (result.Length >= 2)
			{
				char quote = text[0];
				if (quote == '\'' || quote == '"')
				{
					// Quotes are stripped only when the first and last characters are the same
					// quote, so "'x'" gives "x".
					if (quote == text[text.Length - 1])
						result = text.Substring(1, text.Length - 2);
				}
			}
			return result;
		}

		/// <summary>
		/// "Db1, Mode='r'" yields Name=Db1 and Mode=r. Segments without exactly one "=" are
		/// skipped, and any exception ends parsing, keeping what was added so far.
		/// </summary>
		internal static NameValueCollection ParseConnectionString(string text)
		{
			NameValueCollection values = new NameValueCollection();
			try
			{
				if (text != null)
				{
					string[] parts = text.Split(new char[] { ',' });
					values.Add(NameKey, parts[0].Trim());
					for (int i = 0; i < parts.Length; i++)
					{
						string[] pair = parts[i].Split(new char[] { '=' });
						if (pair.Length == 2)
							values.Add(pair[0].Trim(), Unquote(pair[1].Trim()));
					}
				}
			}
			catch
			{
			}
			return values;
		}

		internal event NameResolveHandler NameResolve
		{
			// Synchronized accessors lock on the instance while the handler list changes.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_nameResolve += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_nameResolve -= value;
			}
		}
	}
}
