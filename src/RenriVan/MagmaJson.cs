/*
 * A recursive-descent JSON reader. Deserialize calls readValue, which looks at the first non-space
 * character to pick readObject, readArray, readString, a literal word or readNumber, and each
 * reader moves the shared position pos past what it consumed. Objects and arrays call readValue
 * for each member, so nesting recurses. After the top value only whitespace may remain.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace RenriVan
{
	/*
	 * Reads JSON text into Dictionary<string, object>, List<object>, string, long or double,
	 * bool and null. Text that is not JSON throws a FormatException that gives the position.
	 */
	public static class MagmaJson
	{
		/// <summary>
		/// Words are matched as prefixes, so "trueX" reads true and then fails on the X.
		/// </summary>
		private static readonly KeyValuePair<string, object>[] words =
		{
			new KeyValuePair<string, object>("true", true),
			new KeyValuePair<string, object>("false", false),
			new KeyValuePair<string, object>("null", null)
		};

		public static object Deserialize(string json)
		{
			int pos = 0;
			object value = readValue(json, ref pos);
			skipSpaces(json, ref pos);
			if (pos != json.Length)
				throw error(pos);
			return value;
		}

		private static FormatException error(int pos)
		{
			return new FormatException("Invalid JSON at character " + pos);
		}

		private static void skipSpaces(string s, ref int pos)
		{
			while (pos < s.Length && char.IsWhiteSpace(s[pos]))
				++pos;
		}

		private static void expect(string s, ref int pos, char c)
		{
			skipSpaces(s, ref pos);
			if (pos >= s.Length || s[pos] != c)
				throw error(pos);
			++pos;
		}

		private static object readValue(string s, ref int pos)
		{
			skipSpaces(s, ref pos);
			if (pos >= s.Length)
				throw error(pos);

			switch (s[pos])
			{
			case '{':
				return readObject(s, ref pos);
			case '[':
				return readArray(s, ref pos);
			case '"':
				return readString(s, ref pos);
			}

			foreach (KeyValuePair<string, object> word in words)
			{
				if (string.CompareOrdinal(s, pos, word.Key, 0, word.Key.Length) == 0)
				{
					pos += word.Key.Length;
					return word.Value;
				}
			}
			return readNumber(s, ref pos);
		}

		private static Dictionary<string, object> readObject(string s, ref int pos)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			expect(s, ref pos, '{');
			skipSpaces(s, ref pos);
			if (pos < s.Length && s[pos] == '}')
			{
				++pos;
				return result;
			}
			while (true)
			{
				skipSpaces(s, ref pos);
				if (pos >= s.Length || s[pos] != '"')
					throw error(pos);
				string key = readString(s, ref pos);
				expect(s, ref pos, ':');
				// A repeated key keeps its last value.
				result[key] = readValue(s, ref pos);
				skipSpaces(s, ref pos);
				if (pos < s.Length && s[pos] == ',')
				{
					++pos;
					continue;
				}
				expect(s, ref pos, '}');
				return result;
			}
		}

		private static List<object> readArray(string s, ref int pos)
		{
			List<object> result = new List<object>();
			expect(s, ref pos, '[');
			skipSpaces(s, ref pos);
			if (pos < s.Length && s[pos] == ']')
			{
				++pos;
				return result;
			}
			while (true)
			{
				result.Add(readValue(s, ref pos));
				skipSpaces(s, ref pos);
				if (pos < s.Length && s[pos] == ',')
				{
					++pos;
					continue;
				}
				expect(s, ref pos, ']');
				return result;
			}
		}

		private static string readString(string s, ref int pos)
		{
			StringBuilder sb = new StringBuilder();
			// Skips the opening quote, which the caller has already seen.
			++pos;
			while (pos < s.Length && s[pos] != '"')
			{
				char c = s[pos++];
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				// A backslash as the last character is an error.
				if (pos >= s.Length)
					throw error(pos);
				char e = s[pos++];
				switch (e)
				{
				case 'n': sb.Append('\n'); break;
				case 't': sb.Append('\t'); break;
				case 'r': sb.Append('\r'); break;
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'u':
					if (pos + 4 > s.Length)
						throw error(pos);
					sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber));
					pos += 4;
					break;
				// Any other escaped character stands for itself, so \" gives a quote and \\ a
				// backslash.
				default: sb.Append(e); break;
				}
			}
			// Reaching the end without a closing quote is an error.
			if (pos >= s.Length)
				throw error(pos);
			++pos;
			return sb.ToString();
		}

		private static object readNumber(string s, ref int pos)
		{
			int start = pos;
			// Takes the longest run of number characters without checking their order; the parsers
			// below reject bad runs.
			while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0)
				++pos;
			string text = s.Substring(start, pos - start);
			long l;
			double d;
			// E.g. "42" gives long 42, while "4.2" and "1e3" fail as long and give doubles 4.2 and
			// 1000; digits too large for long also fall through to double. An empty run, as for an
			// unknown word, throws at start.
			if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
				return l;
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				return d;
			throw error(start);
		}
	}
}
