using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace App.Data
{
	#region Event classes

	internal class NameResolveEventArgs : EventArgs
	{
		private object _userData;
		private bool _firstAttempt;
		private string _fieldName = "";
		/// <summary>
		/// The name counts as accepted unless a handler clears this flag.
		/// </summary>
		private bool _processed = true;

		internal NameResolveEventArgs(string name, object userData, bool firstAttempt)
		{
			_fieldName = name;
			_userData = userData;
			_firstAttempt = firstAttempt;
		}

		internal bool Accepted
		{
			get {return _processed;}
			set {_processed = value;}
		}

		internal string SuggestedName
		{
			get {return _fieldName;}
			set {_fieldName = value;}
		}

		internal object UserData
		{
			get {return _userData;}
		}

		internal bool FirstAttempt
		{
			get {return _firstAttempt;}
		}
	}

	#endregion

	internal class NameHelper
	{
		// constants
		internal const string NamespacePrefix = "C1.";
		internal const string NameKey = "Name";

		// members
		private object _userObj;
		private DataEventHandler _onNameResolve;

		/// <summary>
		/// Builds a name that no checkList entry matches, ignoring case, and that the NameResolve
		/// handler accepts. When a clash is found, suffixes 1, 2 and so on are appended to the
		/// cleaned base name. For example, "Order" with "order" already in the list gives "Order1".
		/// </summary>
		internal string GenerateUniqueName(string value, bool replaceInvalidChars, ArrayList checkList, object userQuery)
		{
			_userObj = userQuery;

			// replace invalid characters with underscores
			string result = null;
			// Characters are only replaced when replaceInvalidChars is true. For example, "my field"
			// becomes "my_field".
			if(replaceInvalidChars)
			{
				for(int i = 0; i < value.Length; i++)
				{
					char c = value[i];
					if( (i == 0 && !IsIdentifierStart(c)) || (!IsIdentifierPart(c)) )
					{
						if(result == null)
							result = i == 0 ? "" : value.Substring(0, i);
						result += "_";
					}
					else if(result != null)
						result += c;
				}
			}
			if(result == null)
				result = value;

			// make sure it's not empty
			if(result.Length == 0)
				result = "Unnamed";

			// check the collection
			value = result;
			bool haveDuplicate = true;
			int suffix = 0;
			while(haveDuplicate)
			{
				haveDuplicate = false;

				// duplicates in collection 
				if(checkList != null)
				{
					foreach(string s in checkList)
					{
						if(string.Compare(s, value, true, CultureInfo.InvariantCulture) == 0)
							haveDuplicate = true;
					}
				}

				// call back to developer
				bool userSubstituted = false;
				if(!haveDuplicate && _onNameResolve != null)
				{
					NameResolveEventArgs e = new NameResolveEventArgs(value, _userObj, suffix == 0);
					_onNameResolve(this, e);
					haveDuplicate = !e.Accepted;
					// The handler's suggested name replaces the value only on the first attempt.
					// After that, the loop falls back to numbered suffixes.
					if(haveDuplicate && suffix == 0)
					{
						userSubstituted = (string.Compare(value, e.SuggestedName, true, CultureInfo.InvariantCulture) != 0);
						value = e.SuggestedName;
					}
				}

				// suffix
				if(haveDuplicate && !userSubstituted)
					value = result + (++suffix).ToString(CultureInfo.InvariantCulture);
			}

			return value;
		}

		/// <summary>
		/// Reads either a plain identifier or a [bracketed] name that may contain \] escapes. The
		/// position is left just past the name, including its closing bracket.
		/// </summary>
		internal static string ParseBracketedName(string value, ref int position)
		{
			// a string token can't be empty
			string s = "";
			int i = position;

			// check if this is a quoted name
			bool isQuoted = value[position] == '[';
			if(isQuoted) position++;

			// accumulate valid characters into the string
			// stop when we come to an invalid one
			bool isDelimited = false;
			while(!isDelimited && position < value.Length)
			{
				char ch = value[position];
				if(isQuoted)
				{
					// an escaped bracket is kept without its escape character
					if(ch == '\\' && position < value.Length - 1 && value[position+1] == ']')
					{
						position++;
						continue;
					}
					// an unescaped bracket ends a quoted string
					if(ch == ']' && position > i && value[position-1] != '\\')
					{
						isDelimited = true;
						position++;
						continue;
					}
				}
				if(!isQuoted && !IsIdentifierPart(ch))
					break;
				s += ch;
				position++;
			}

			return s;
		}

		internal static string ReadArgumentList(string value, ref int position)
		{
			if(value == null || value.Length == 0)
				return "";
			string s = value.Substring(position);
			int depth = 0;
			// The scan starts after the opening parenthesis and runs to the end
			// of the string. It returns the text from the open paren up to, but not including, the
			// matching close paren, and leaves position on that close paren. If no match is found
			// it returns "".
			for(int i=position+1; i<value.Length; i++)
			{
				if(value[i] == '(')
					depth++;
				else if((value[i] == ')') && (depth > 0))
					depth--;
				else if((value[i] == ')') && (depth == 0))
				{
					// found bracket string
					string ret = value.Substring(position, i-position);
					position = i;
					return ret;
				}
			}
			return "";
		}

		/// <summary>
		/// Reads one term of a sort list, such as "Name DESC" or "[A B] asc", and reports whether
		/// it is descending. Inside an unquoted term, whitespace is allowed between words.
		/// </summary>
		internal static string ParseSortTerm(string value, ref int position, out bool sortDescending)
		{
			sortDescending = false;
			string s = "";
			int i = position;

			// check if this is a quoted name
			bool isQuoted = value[position] == '[';
			if(isQuoted) position++;

			// accumulate valid characters into the string
			// stop when we come to an invalid one
			bool firstChar = true;
			int lastValid = -1;
			bool isDelimited = false;
			while(!isDelimited && position < value.Length)
			{
				char ch = value[position];
				if(isQuoted)
				{
					// an escaped bracket is kept without its escape character
					if(ch == '\\' && position < value.Length - 1 && value[position+1] == ']')
					{
						position++;
						continue;
					}
					// an unescaped bracket ends a quoted string
					if(ch == ']' && position > i && value[position-1] != '\\')
					{
						isDelimited = true;
						position++;
						continue;
					}
				}
				bool isSpace = IsWhitespace(ch);
				bool isFieldChar = IsIdentifierPart(ch);
				if(!isQuoted && !isFieldChar && !isSpace)
					break;
				if(isFieldChar)
				{
					if(firstChar)
						lastValid = position;
				}
				firstChar = isSpace;
				s += ch;
				position++;
			}
			string order = "";
			if(isQuoted)
			{
				if(isDelimited)
				{
					// after quoted name, look for order keywords
					position = SkipWhitespace(value, position);
					while(position < value.Length && IsIdentifierPart(value[position]))
					{
						order += value[position];
						position++;
					}
				}
			}
			else if(i != lastValid)
			{
				// look for order keywords
				order = value.Substring(lastValid, position-lastValid).Trim();
			}
			sortDescending = (String.Compare(order, "DESC", true) == 0);
			bool sortAscending = (!sortDescending && String.Compare(order, "ASC", true) == 0);
			s = s.Trim();
			if(sortDescending || sortAscending)
			{
				if(!isQuoted)
					s = s.Substring(0, s.Length - order.Length).Trim();
			}
			return s;
		}

		internal static int SkipWhitespace(string value, int position)
		{
			if(position < 0 || position >= value.Length)
				return position;
			int i=position;
			while(i<value.Length && IsWhitespace(value[i]))
				i++;
			return i;
		}

		internal static bool IsIdentifierStart(char ch)
		{
			return (Char.IsLetter(ch) || ch == '_');
		}

		internal static bool IsIdentifierPart(char ch)
		{
			return (Char.IsLetterOrDigit(ch) || ch == '_');
		}

		internal static bool IsWhitespace(char ch)
		{
			return Char.IsWhiteSpace(ch);
		}

		internal static void QuoteIfNeeded(ref string value, string startDelim, string endDelim, bool alwaysQuote)
		{
			// not quoted already and no dots
			if(value.IndexOf(startDelim) != -1 || value.IndexOf('.') != -1)
				return;

			// need quote
			bool isPlain = !alwaysQuote;
			for(int i=0; isPlain && i < value.Length; i++)
			{
				if( (i == 0 && !IsIdentifierStart(value[0])) || (!IsIdentifierPart(value[i])) )
					isPlain = false;
			}

			if(!isPlain)
				value = startDelim + value + endDelim;
		}

		/// <summary>
		/// Invalid characters at the first position are dropped, and any later ones become
		/// underscores. For example, "#a b" becomes "a_b". If nothing is left, the alias prefix is
		/// used.
		/// </summary>
		internal static string ToIdentifier(string value)
		{
			string result = "";
			for(int i = 0; i < value.Length; i++)
			{
				bool isValid = IsIdentifierPart(value[i]);
				if(!isValid)
				{
					// skip leading invalid chars
					if(i > 0) result += '_';
				}
				else
					result += value[i];
			}
			if(result.Length == 0)
				result = CommonConst.StrAliasPrefix;
			return result;
		}

		/// <summary>
		/// Removes matching single or double quotes from both ends. A value shorter than two
		/// characters, or one whose end quotes do not match, is returned unchanged.
		/// </summary>
		internal static string Unquote(string value)
		{
			string result = value;
			if(result.Length >= 2)
			{
				char ch = value[0];
				if(ch == '\'' || ch == '"')
				{
					if(ch == value[value.Length-1])
						result = value.Substring(1, value.Length-2);
				}
			}
			return result;
		}

		/// <summary>
		/// The first comma-separated segment is stored under "Name" in full. Every segment that
		/// holds exactly one '=' is also added as a key=value pair. Any exception leaves the
		/// collection with whatever was parsed before it.
		/// </summary>
		internal static NameValueCollection ParseOptions(string paramA)
		{
			NameValueCollection paramsN = new NameValueCollection();
			try
			{
				if(paramA != null)
				{
					string[] nv, nvs;
					nv = paramA.Split(new char[]{','});
					paramsN.Add(NameKey, nv[0].Trim());
					for(int i=0; i<nv.Length; i++)
					{
						nvs= nv[i].Split(new char[]{'='});
						if(nvs.Length == 2)
							paramsN.Add(nvs[0].Trim(), Unquote(( nvs[1].Trim() )));
					}
				}
			}
			catch
			{
			}
			return paramsN;
		}

		internal event DataEventHandler NameResolve
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _onNameResolve += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _onNameResolve -= value;}
		}
	}
}
