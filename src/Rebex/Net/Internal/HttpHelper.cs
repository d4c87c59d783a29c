/*
 * Holds stateless helpers shared by the HTTP code. TryParseDate reads the three HTTP date layouts
 * into a UTC DateTime. WriteUrlEncodedForm and GetUrlEncodedFormLength walk a form through the
 * same enumeration and encoder, so the computed length always equals the number of bytes written.
 * ReadStringAsync and WriteString move text through fixed-size buffers with a stateful decoder or
 * encoder, so multi-byte characters split across chunks come out whole.
 */
using System.Collections.Specialized;
using System.IO;
using System;
using System.Text;
using System.Threading.Tasks;

namespace Rebex.Net.Internal
{
	/// <summary>
	/// Provides helpers for parsing dates, encoding forms and converting strings.
	/// </summary>
	internal static class HttpHelper
	{
		/// <summary>
		/// Capacity of a buffer used when converting a string with unknown size into the byte[] array.
		/// </summary>
		public const int EncodeBufferSize = 2048;

		/// <summary>
		/// Read buffer size used by default when reading the incoming response 
		/// </summary>
		public const int ReadBufferSize = 4096;

		/// <summary>
		/// Index plus one gives the month number, so "Nov" at index 10 becomes 11.
		/// </summary>
		private static readonly string[] MonthNames = new string[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

		/// <summary>
		/// Converts string representing RFC 1123 date formated date (Sun, 06 Nov 1994 08:49:37 GMT) into DateTime.
		/// </summary>
		/// <param name="value">String to convert.</param>
		/// <param name="date">Resulting date.</param>
		/// <returns><see langword="true"/> if conversion succeeds, otherwise <see langword="false"/>.</returns>
		public static bool TryParseDate(string value, out DateTime date)
		{
			// The out value is the default DateTime on every false return.
			date = default(DateTime);
			value = (value ?? "").Trim();

			if (value.Length == 0)
				return false;

			LiteralParser parser = new LiteralParser(value);
			bool oldStyle = false;

			string monthName = null;
			int year = 0;
			int month, dayOfMonth, hour, minute, second;
			TimeSpan offset = TimeSpan.Zero;
			try
			{
				// parse day of week
				if (!pririvia.StringUtil.IsAsciiDigit(parser.Current))
				{
					// A token ending in a comma, as in "Sun, 06 Nov 1994 08:49:37 GMT", starts the
					// RFC 1123 or RFC 850 layouts. Anything else, as in "Sun Nov  6 08:49:37
					// 1994", is the asctime layout, whose month comes either from this token or
					// from the next one.
					String token = parser.ReadToken(true);
					if (token == null || token[token.Length - 1] != ',')
					{
						oldStyle = true;

						if (pririvia.StringUtil.IsAsciiDigit(parser.Current))
							monthName = token;
						else
							monthName = parser.ReadToken(true) ?? string.Empty;
					}

					// Whichever layout was found, the day of the month must come next.
					if (!pririvia.StringUtil.IsAsciiDigit(parser.Current))
						return false;
				}

				dayOfMonth = parser.ReadNumber(2, null);
				parser.SkipSeparator('-');

				// The two comma layouts carry month and year before the time; asctime leaves the
				// month already read and puts the year after the time.
				if (!oldStyle)
				{
					monthName = parser.ReadWord(3);
					parser.SkipSeparator('-');
					year = parser.ReadYear(70);
					parser.SkipWhitespace();
				}

				hour = parser.ReadFixedNumber(2, false);
				parser.Expect(':');
				minute = parser.ReadFixedNumber(2, false);
				parser.Expect(':');
				second = parser.ReadFixedNumber(2, false);
				parser.SkipWhitespace();

				// Ranges are checked here; the parser only limits these fields to two digits.
				if (hour > 23 || minute > 59 || second > 59)
					return false;

				if (oldStyle)
				{
					year = parser.ReadYear(70);
					parser.SkipWhitespace();
				}

				// An unknown month name leaves month at 0, which the check below rejects.
				month = 0;
				for (int i = 0; i < MonthNames.Length; i++)
				{
					if (monthName.Equals(MonthNames[i], StringComparison.OrdinalIgnoreCase))
					{
						month = i + 1;
						break;
					}
				}

				// Only 1 to 31 is checked here. A date such as Feb 31 passes, makes the DateTime
				// constructor throw ArgumentOutOfRangeException, and ends as false through the
				// ArgumentException catch.
				if (year < 1
					|| month < 1
					|| dayOfMonth < 1
					|| dayOfMonth > 31)
				{
					return false;
				}

				// parse time zone
				if (!oldStyle && !parser.IsEof)
				{
					// Only the comma layouts read a zone; asctime times are taken as UTC.
					offset = parser.ReadZoneOffset();
				}

				date = new DateTime(year, month, dayOfMonth, hour, minute, second, DateTimeKind.Utc);
				// Subtracting the offset turns local time into UTC. For example, 10:00 with an
				// offset of +2 hours gives 08:00 UTC.
				date = date.Subtract(offset);
				return true;
			}
			catch (ParserEofException)
			{
			}
			catch (FormatException)
			{
			}
			catch (OverflowException)
			{
			}
			catch (ArgumentException)
			{
			}
			// Running out of input, bad digits and out-of-range values all end here as a plain
			// false.
			return false;
		}

		/// <summary>
		/// Converts a collection of name/value pairs (such as form fields) into a stream containing url encoded data.
		/// </summary>
		/// <param name="values">The form to be encoded.</param>
		/// <param name="stream">The stream to write output to.</param>
		/// <param name="encoding">Character encoding to use (e.g. <see cref="Encoding.UTF8"/>).</param>
		public static void WriteUrlEncodedForm(NameValueCollection values, Stream stream, Encoding encoding)
		{
			if (values == null)
				throw new ArgumentNullException("values");
			if (stream == null)
				throw new ArgumentNullException("stream");
			if (!stream.CanWrite)
				throw new ArgumentException("Stream is not writeable.");

			// An empty form writes nothing, not even a separator.
			if (values.Count == 0) return;

			// Separators are written as single bytes; names and values go through UrlEncode with
			// the given encoding.
			EnumerateForm(values, c => stream.WriteByte((byte)c), s =>
			{
				var tokenBuffer = UrlEncode(s, encoding);
				stream.Write(tokenBuffer, 0, tokenBuffer.Length);
			});
		}

		/// <summary>
		/// Determines the size of a URL encoded form data stream.
		/// </summary>
		/// <param name="values">Name/value pair collection.</param>
		/// <param name="encoding">Character encoding to use (e.g. <see cref="Encoding.UTF8"/>).</param>
		/// <returns>Length of the encoded form data.</returns>
		public static long GetUrlEncodedFormLength(NameValueCollection values, Encoding encoding)
		{
			if (values == null)
				throw new ArgumentNullException("values");
			if (values.Count == 0) return 0;

			long byteCount = 0;
			// Uses the same walk as WriteUrlEncodedForm. For example, name "a b" and value "é" in
			// UTF-8 give "a+b" (3 bytes), "=" (1) and "%C3%A9" (6), which is 10 bytes.
			EnumerateForm(values,
				c => byteCount++,
				str => byteCount += UrlEncode(str, encoding).Length);
			return byteCount;
		}

		private static void EnumerateForm(NameValueCollection values, Action<char> charAction, Action<string> strAction)
		{
			for (int i = 0; i < values.Count; i++)
			{
				// Pairs are written in collection order as name=value and joined with '&', so the
				// form {a:1, b:2} becomes "a=1&b=2".
				if (i > 0) charAction('&');

				strAction(values.GetKey(i));
				charAction('=');
				strAction(values[i]);
			}
		}

		private static byte[] UrlEncode(string data, Encoding encoding)
		{
			if (data == null) return null;

			var bytes = encoding.GetBytes(data);
			return UrlEncodeBytes(bytes, 0, bytes.Length);
		}

		private static byte[] UrlEncodeBytes(byte[] bytes, int offset, int count)
		{
			if (count == 0)
				return bytes;

			// A first pass sizes the output. A space stays one byte as '+', while each other
			// unsafe byte grows by two into %XX.
			int spaceCount = 0;
			int unsafeCount = 0;

			// count them first
			for (int i = 0; i < count; i++)
			{
				char ch = (char)bytes[offset + i];

				if (ch == ' ')
					spaceCount++;
				else if (!IsSafeChar(ch))
					unsafeCount++;
			}

			// nothing to expand?
			if (spaceCount == 0 && unsafeCount == 0)
				return bytes;

			// expand not 'safe' characters into %XX, spaces to +s
			var expandedBytes = new byte[count + (2 * unsafeCount)];
			// The output holds count plus two bytes per unsafe byte. For example, "x y/" has one
			// space and one unsafe '/', so it needs 4 + 2 = 6 bytes for "x+y%2F".
			int expandedLength = 0;

			for (int i = 0; i < count; i++)
			{
				byte b = bytes[offset + i];
				char ch = (char)b;

				if (IsSafeChar(ch))
				{
					expandedBytes[expandedLength++] = b;
				}
				else if (ch == ' ')
				{
					expandedBytes[expandedLength++] = (byte)'+';
				}
				else
				{
					expandedBytes[expandedLength++] = (byte)'%';
					// High nibble first, so byte 0x2F becomes "%2F".
					expandedBytes[expandedLength++] = (byte)ToHexDigit((b >> 4) & 0xf);
					expandedBytes[expandedLength++] = (byte)ToHexDigit(b & 0x0f);
				}
			}

			return expandedBytes;
		}

		private static char ToHexDigit(int i)
		{
			// Digits above 9 map to upper-case letters, so 10 becomes 'A' and 15 becomes 'F'.
			if (i <= 9)
				return (char)(i + '0');

			return (char)(i - 10 + 'A');
		}

		/// <summary>
		/// Determines whether the specified character is "safe" as defined by RFC1783.
		/// </summary>
		/// <param name="ch">The character to check.</param>
		/// <returns>True if safe.</returns>
		private static bool IsSafeChar(char ch)
		{
			// Letters, digits and the eight marks below pass unchanged; every other byte value,
			// including all those of 0x80 and above, is percent-encoded.
			if ((ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z') || (ch >= '0' && ch <= '9'))
				return true;

			switch (ch)
			{
				case '!':
				case '\'':
				case '(':
				case ')':
				case '*':
				case '-':
				case '.':
				case '_':
					return true;
			}

			return false;
		}

		/// <summary>
		/// Reads the string from the data stream.
		/// </summary>
		/// <param name="input">Stream to read from.</param>
		/// <param name="encoding">Encoding to use when converting retrieved bytes into the string.</param>
		/// <returns>The decoded string.</returns>
		public static async Task<string> ReadStringAsync(Stream input, Encoding encoding)
		{
			if (input == null)
				throw new ArgumentNullException("input");
			if (encoding == null)
				throw new ArgumentNullException("encoding");

			// One decoder serves the whole stream and keeps unfinished byte sequences between
			// reads, so a UTF-8 character split across two 4096-byte reads still decodes
			// correctly.
			var decoder = encoding.GetDecoder();

			var decodedData = new StringBuilder();
			var inputBuffer = new byte[ReadBufferSize];
			// Sized for the largest char count one full input buffer can produce, so GetChars
			// always has enough room.
			var outputBuffer = new char[encoding.GetMaxCharCount(inputBuffer.Length)];

			int inputRead;
			// The loop stops only when a read returns 0 bytes.
			while ((inputRead = await input.ReadAsync(inputBuffer, 0, inputBuffer.Length).ConfigureAwait(false)) > 0)
			{
				int decodedLength;
				try
				{
					// A fallback error is rethrown as InvalidOperationException, with the original
					// exception kept as the inner exception.
					decodedLength = decoder.GetChars(inputBuffer, 0, inputRead, outputBuffer, 0);
				}
				catch (DecoderFallbackException e)
				{
					// we need to modify the exception message, so the users sees better
					// description and not just the slightly generic DecoderFallbackException
					throw new InvalidOperationException("Unable to decode string. " + e.Message, e);
				}
				decodedData.Append(outputBuffer, 0, decodedLength);
			}

			return decodedData.ToString();
		}

		/// <summary>
		/// Writes the given string to the output <see cref="Stream"></see>.
		/// </summary>
		/// <param name="data">The string to be written to the given <paramref name="output"></paramref> stream.</param>
		/// <param name="output">The <see cref="Stream"></see> to write the <paramref name="data"> string</paramref>into.</param>
		/// <param name="encoding">The <see cref="Encoding"></see> to use when converting to string into byte array.</param>
		/// <remarks>The string is divided into chunks and each chunk is encoded and written separately.</remarks>
		public static void WriteString(string data, Stream output, Encoding encoding)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			if (encoding == null)
				throw new ArgumentNullException("encoding");
			if (output == null)
				throw new ArgumentNullException("output");

			var encoder = encoding.GetEncoder();
			// Sized by GetMaxByteCount for 2048 chars, so a full chunk always fits.
			var outputBuffer = new byte[encoding.GetMaxByteCount(EncodeBufferSize)];
			var inputBuffer = new char[EncodeBufferSize];

			int pos = 0;
			int inputRead;
			// Copies up to 2048 chars per pass. A 5000-char string goes as 2048, 2048 and 904
			// chars, and an empty string writes nothing.
			while ((inputRead = Math.Min(EncodeBufferSize, data.Length - pos)) > 0)
			{
				for (var i = 0; i < inputRead; i++)
				{
					inputBuffer[i] = data[pos++];
				}

				int outputWritten;
				try
				{
					// The shared encoder keeps state between chunks, so a surrogate pair split at
					// a chunk boundary is held over into the next call.
					outputWritten = encoder.GetBytes(inputBuffer, 0, inputRead, outputBuffer, 0, false);
				}
				catch (EncoderFallbackException e)
				{
					// we need to modify the exception message, so the users sees better
					// description and not just the slightly generic EncoderFallbackException
					throw new InvalidOperationException("Unable to encode string. " + e.Message, e);
				}
				output.Write(outputBuffer, 0, outputWritten);
			}
		}
	}
}
