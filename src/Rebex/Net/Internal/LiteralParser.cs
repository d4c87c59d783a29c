using System;
using pririvia;

namespace Rebex.Net.Internal
{
	/// <summary>
	/// Reads tokens, words and numbers from a string, left to right.
	/// Running past the end throws <see cref="ParserEofException"/>; text of the wrong kind throws <see cref="FormatException"/>.
	/// </summary>
	internal class LiteralParser
	{
		private readonly string text;
		private int position;

		public LiteralParser(string text)
		{
			this.text = text;
		}

		/// <summary>
		/// Gets whether the whole text has been read.
		/// </summary>
		public bool IsEof
		{
			get { return position >= text.Length; }
		}

		/// <summary>
		/// Gets the character at the current position.
		/// </summary>
		public char Current
		{
			get
			{
				if (IsEof)
					throw new ParserEofException();

				return text[position];
			}
		}

		/// <summary>
		/// Skips any whitespace at the current position.
		/// </summary>
		public void SkipWhitespace()
		{
			while (!IsEof && char.IsWhiteSpace(text[position]))
				position++;
		}

		/// <summary>
		/// Skips whitespace, one <paramref name="separator"/> if present, and whitespace again.
		/// </summary>
		public void SkipSeparator(char separator)
		{
			SkipWhitespace();
			if (!IsEof && text[position] == separator)
				position++;
			SkipWhitespace();
		}

		/// <summary>
		/// Reads the given character, which must come next.
		/// </summary>
		public void Expect(char c)
		{
			if (Current != c)
				throw new FormatException(StringUtil.Format("'{0}' expected at position {1}.", c, position));

			position++;
		}

		/// <summary>
		/// Reads the characters up to the next whitespace; <see langword="null"/> at the end of the text.
		/// </summary>
		/// <param name="skipWhitespace">Whether to skip the whitespace that follows the token.</param>
		public string ReadToken(bool skipWhitespace)
		{
			if (IsEof)
				return null;

			int start = position;
			while (!IsEof && !char.IsWhiteSpace(text[position]))
				position++;

			string token = text.Substring(start, position - start);
			if (skipWhitespace)
				SkipWhitespace();

			return token;
		}

		/// <summary>
		/// Reads a word of one to <paramref name="maxLength"/> ASCII letters.
		/// </summary>
		public string ReadWord(int maxLength)
		{
			int start = position;
			while (position - start < maxLength && StringUtil.IsAsciiLetter(Current))
			{
				position++;
				if (IsEof)
					break;
			}

			if (position == start)
				throw new FormatException(StringUtil.Format("Word expected at position {0}.", position));

			return text.Substring(start, position - start);
		}

		/// <summary>
		/// Reads a number of one to <paramref name="maxDigits"/> digits.
		/// </summary>
		/// <param name="maxDigits">Most digits to read.</param>
		/// <param name="terminators">Characters one of which must follow the number unless the text ends there, or <see langword="null"/> to allow any.</param>
		public int ReadNumber(int maxDigits, char[] terminators)
		{
			int start = position;
			int value = ReadDigits(maxDigits);
			if (position == start)
				throw new FormatException(StringUtil.Format("Number expected at position {0}.", position));

			if (terminators != null && !IsEof && Array.IndexOf(terminators, text[position]) < 0)
				throw new FormatException(StringUtil.Format("Unexpected character at position {0}.", position));

			return value;
		}

		/// <summary>
		/// Reads a number of exactly <paramref name="digits"/> digits.
		/// </summary>
		/// <param name="digits">Number of digits.</param>
		/// <param name="allowFewer">Whether fewer digits (at least one) are accepted.</param>
		public int ReadFixedNumber(int digits, bool allowFewer)
		{
			int start = position;
			int value = ReadDigits(digits);
			int count = position - start;
			if (count == 0 || (count < digits && !allowFewer))
				throw new FormatException(StringUtil.Format("{0}-digit number expected at position {1}.", digits, start));

			return value;
		}

		/// <summary>
		/// Reads a year of two to four digits. A two-digit year below <paramref name="pivot"/> is
		/// taken as 20xx, any other as 19xx.
		/// </summary>
		public int ReadYear(int pivot)
		{
			int start = position;
			int year = ReadDigits(4);
			int count = position - start;
			if (count < 2)
				throw new FormatException(StringUtil.Format("Year expected at position {0}.", start));

			if (count == 2)
				year += year < pivot ? 2000 : 1900;

			return year;
		}

		/// <summary>
		/// Reads a time zone, either a name such as "GMT" or "EST", or a numeric offset such as "+0200".
		/// </summary>
		public TimeSpan ReadZoneOffset()
		{
			SkipWhitespace();

			char c = Current;
			if (c == '+' || c == '-')
			{
				position++;
				int hours = ReadFixedNumber(2, false);
				int minutes = ReadFixedNumber(2, false);
				if (minutes > 59)
					throw new FormatException(StringUtil.Format("Invalid time zone offset at position {0}.", position));

				TimeSpan offset = new TimeSpan(hours, minutes, 0);
				return c == '-' ? offset.Negate() : offset;
			}

			return StringUtil.GetTimeZoneOffset(ReadWord(5));
		}

		private int ReadDigits(int maxDigits)
		{
			int value = 0;
			int start = position;
			while (position - start < maxDigits && StringUtil.IsAsciiDigit(Current))
			{
				value = value * 10 + (text[position] - '0');
				position++;
				if (IsEof)
					break;
			}

			return value;
		}
	}
}
