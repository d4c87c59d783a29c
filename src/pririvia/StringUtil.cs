/*
 * Gathers text helpers that mostly reject a null string and then call the matching framework
 * method, formatting with the invariant culture so output does not vary with the current culture.
 * Hex conversion reads and writes two digits per byte, and the TryParseHex methods accept an
 * optional 0x prefix. Base32 encoding splits input into 5-byte blocks and writes each as 8
 * characters from Base32Alphabet, padding the last block with '=' to full length. Decoding
 * reverses this block by block into a frkks buffer. The AllowNull option lets a null array travel
 * as the one-character string "0".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace pririvia
{
	/// <summary>
	/// String, hexadecimal and base32 helpers.
	/// </summary>
	internal static class StringUtil
	{
		/// <summary>
		/// Indexes 0 to 31 map 5-bit values to characters: 'A' to 'Z' are 0 to 25 and '2' to '7'
		/// are 26 to 31, which DecodeBlock reverses with UpperCaseOffset and DigitOffset.
		/// </summary>
		private static readonly char[] Base32Alphabet = new char[] { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z', '2', '3', '4', '5', '6', '7', '=' };

		/// <summary>
		/// Used by EncodeBlock and EncodeFinalBlock in step with a shift that starts at 35 and
		/// drops by 5, so entry i pairs with shift 35 - 5 * i when a 40-bit block value is turned
		/// into alphabet indexes.
		/// </summary>
		private static readonly long[] Base32Masks = new long[] { 1065151889408L, 33285996544L, 1040187392L, 32505856L, 1015808L, 31744L, 992L, 31L };

		/// <summary>
		/// This is the char code of 'A', so subtracting it maps 'A' to 'Z' onto 0 to 25.
		/// </summary>
		private static int UpperCaseOffset = 65;

		/// <summary>
		/// Subtracting 24 maps '2' (code 50) to 26 and '7' (code 55) to 31, which are their
		/// positions in Base32Alphabet.
		/// </summary>
		private static int DigitOffset = 24;

		private static char PaddingChar = '=';

		/// <summary>
		/// AllowNull makes ToBase32 write null as "0" and makes FromBase32 read "0" back as null
		/// instead of throwing.
		/// </summary>
		[Flags]
		public enum Base32Options
		{
			None = 0,
			AllowNull = 1,
		}

		/// <summary>
		/// Copies the UTF-16 code units into a new array from the end, so "abc" gives "cba" and ""
		/// gives "".
		/// </summary>
		public static string Reverse(this string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			int last = value.Length - 1;
			var chars = new char[value.Length];

			for (int i = 0; i <= last; i++)
			{
				chars[last - i] = value[i];
			}

			return new string(chars);
		}

		/// <summary>
		/// A null str throws ArgumentNullException with a message here, rather than the
		/// NullReferenceException that calling the string method directly would give; the helpers
		/// below follow the same pattern.
		/// </summary>
		public static int LastIndexOf(string str, char value)
		{
			if (str == null)
			{
				throw new ArgumentNullException("str", "String cannot be null.");
			}

			return str.LastIndexOf(value);
		}

		public static int LastIndexOfAny(string str, params char[] anyOf)
		{
			if (str == null)
			{
				throw new ArgumentNullException("str", "String cannot be null.");
			}

			return str.LastIndexOfAny(anyOf);
		}

		public static int IndexOfAny(string str, params char[] anyOf)
		{
			if (str == null)
			{
				throw new ArgumentNullException("str", "String cannot be null.");
			}

			return str.IndexOfAny(anyOf);
		}

		public static bool ContainsText(this string str, string value)
		{
			if (str == null)
			{
				throw new ArgumentNullException("str", "String cannot be null.");
			}

			return str.Contains(value);
		}

		public static bool ContainsText(this string str, string value, StringComparison comparison)
		{
			if (str == null)
			{
				throw new ArgumentNullException("str", "String cannot be null.");
			}

			// IndexOf with the given comparison acts as a Contains that honours the comparison,
			// and any index of 0 or more counts as a match.
			return str.IndexOf(value, comparison) >= 0;
		}

		public static bool IsNullOrWhiteSpace(string value)
		{
			return string.IsNullOrWhiteSpace(value);
		}

		public static bool IsNullOrEmpty(string value)
		{
			return string.IsNullOrEmpty(value);
		}

		/// <summary>
		/// With no args the format text is returned untouched, so braces in it such as "{x}" cause
		/// no FormatException; with args it is formatted with the invariant culture.
		/// </summary>
		public static string FormatOptional(string format, params object[] args)
		{
			if (args == null || args.Length == 0)
			{
				return format;
			}

			return string.Format(CultureInfo.InvariantCulture, format, args);
		}

		public static string Join(string separator, IEnumerable<string> values)
		{
			return string.Join(separator, values);
		}

		public static string Join<T>(string separator, IEnumerable<T> values)
		{
			return string.Join<T>(separator, values);
		}

		public static string Concat(params string[] values)
		{
			if (values == null)
			{
				throw new ArgumentNullException("values");
			}

			return string.Concat(values);
		}

		public static string ConcatInvariant(params object[] values)
		{
			if (values == null)
			{
				throw new ArgumentNullException("values");
			}

			var sb = new StringBuilder();

			// Null elements are skipped and the rest are written with the invariant culture, so
			// 1.5 gives "1.5" under any current culture.
			foreach (object value in values)
			{
				if (value != null)
				{
					sb.AppendFormat(CultureInfo.InvariantCulture, "{0}", value);
				}
			}

			return sb.ToString();
		}

		public static string Format(string format, params object[] args)
		{
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}

		/// <summary>
		/// The fixed-arity overloads build the argument array themselves and format with the
		/// invariant culture, just like the params overload.
		/// </summary>
		public static string Format(string format, object arg0)
		{
			return string.Format(CultureInfo.InvariantCulture, format, new object[] { arg0 });
		}

		public static string Format(string format, object arg0, object arg1)
		{
			return string.Format(CultureInfo.InvariantCulture, format, new object[] { arg0, arg1 });
		}

		public static string Format(string format, object arg0, object arg1, object arg2)
		{
			return string.Format(CultureInfo.InvariantCulture, format, new object[] { arg0, arg1, arg2 });
		}

		public static string Replace(string str, string oldValue, string newValue)
		{
			if (str == null)
			{
				throw new ArgumentNullException("str", "String cannot be null.");
			}

			return str.Replace(oldValue, newValue);
		}

		public static char ToLowerInvariant(char c)
		{
			return char.ToLower(c, CultureInfo.InvariantCulture);
		}

		public static char ToUpperInvariant(char c)
		{
			return char.ToUpper(c, CultureInfo.InvariantCulture);
		}

		public static byte[] FromHex(string data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data", "String cannot be null.");
			}

			if (data.Length == 0)
			{
				return new byte[0];
			}

			// Each byte needs two characters, so an odd length cannot be decoded and throws
			// ArgumentException.
			if (data.Length % 2 == 1)
			{
				throw new ArgumentException("String has invalid length.", "data");
			}

			var result = new byte[data.Length / 2];

			for (int i = 0, position = 0; i < result.Length; i++, position += 2)
			{
				// The first character of each pair is the high digit, so "0aFF" gives { 0x0A, 0xFF
				// }; a non-hex character throws FormatException from ParseHexDigit.
				result[i] = (byte)((ParseHexDigit(data, position) << 4) | ParseHexDigit(data, position + 1));
			}

			return result;
		}

		/// <summary>
		/// Accepts '0' to '9' and letters a to f in either case, and reports the character position
		/// in the FormatException message.
		/// </summary>
		private static int ParseHexDigit(string data, int position)
		{
			char c = data[position];

			if (c >= '0' && c <= '9')
			{
				return c - '0';
			}

			if (c >= 'a' && c <= 'f')
			{
				return c - 'a' + 10;
			}

			if (c >= 'A' && c <= 'F')
			{
				return c - 'A' + 10;
			}

			throw new FormatException(Format("Character at position {0} is not a valid hexadecimal digit.", position));
		}

		/// <summary>
		/// Passes each byte to jvuae.gnxor with the two-digit lowercase hex format "{0:x2}", which
		/// makes this the reverse of FromHex.
		/// </summary>
		public static string ToHex(byte[] data)
		{
			var sb = new StringBuilder();

			for (int i = 0; i < data.Length; i++)
			{
				jvuae.gnxor(sb, "{0:x2}", data[i]);
			}

			return sb.ToString();
		}

		/// <summary>
		/// These parse with the current culture, unlike the invariant-culture formatting elsewhere
		/// in this class.
		/// </summary>
		public static bool TryParseInt32(string s, out int result)
		{
			return int.TryParse(s, out result);
		}

		public static bool TryParseInt64(string s, out long result)
		{
			return long.TryParse(s, out result);
		}

		public static bool TryParseDateTime(string s, out DateTime result)
		{
			return DateTime.TryParse(s, out result);
		}

		public static bool TryParseEnum<TEnum>(string value, bool ignoreCase, out TEnum result) where TEnum : struct
		{
			return Enum.TryParse<TEnum>(value, ignoreCase, out result);
		}

		/// <summary>
		/// Matching is case-insensitive through ToUpperInvariant, so "edt" gives -4 hours; any name
		/// outside the list throws qcrpw.
		/// </summary>
		public static TimeSpan GetTimeZoneOffset(string zone)
		{
			switch (zone.ToUpperInvariant())
			{
				case "Z":
				case "UT":
				case "UTC":
				case "GMT":
					return TimeSpan.Zero;
				case "AST":
					return new TimeSpan(-4, 0, 0);
				case "ADT":
					return new TimeSpan(-3, 0, 0);
				case "EST":
					return new TimeSpan(-5, 0, 0);
				case "EDT":
					return new TimeSpan(-4, 0, 0);
				case "CST":
					return new TimeSpan(-6, 0, 0);
				case "CDT":
					return new TimeSpan(-5, 0, 0);
				case "MST":
					return new TimeSpan(-7, 0, 0);
				case "MDT":
					return new TimeSpan(-6, 0, 0);
				case "PST":
					return new TimeSpan(-8, 0, 0);
				case "PDT":
					return new TimeSpan(-7, 0, 0);
				default:
					throw new qcrpw(Format("Unknown time zone ({0}).", zone));
			}
		}

		/// <summary>
		/// The limit of 4 characters leaves room for "0x" plus two digits; CheckHexDigits lets 'x'
		/// or 'X' through only at index 1 after a '0'.
		/// </summary>
		public static bool TryParseHexByte(string value, out byte result)
		{
			result = 0;

			if (value == null || value.Length == 0 || value.Length > 4)
			{
				return false;
			}

			bool hasPrefix;
			if (!CheckHexDigits(value, out hasPrefix))
			{
				return false;
			}

			// A bare "0x" has no digits and fails, and without a prefix at most two digits fit in
			// a byte, so "0xff" gives 255 while "100" fails.
			if (hasPrefix)
			{
				if (value.Length == 2)
				{
					return false;
				}
			}
			else if (value.Length > 2)
			{
				return false;
			}

			// Convert.ToByte with base 16 accepts the 0x prefix, so both forms that passed the
			// checks parse here.
			result = Convert.ToByte(value, 16);
			return true;
		}

		/// <summary>
		/// Applies the same checks as TryParseHexByte but allows eight digits, or up to ten
		/// characters with the prefix.
		/// </summary>
		public static bool TryParseHexInt32(string value, out int result)
		{
			result = 0;

			if (value == null || value.Length == 0 || value.Length > 10)
			{
				return false;
			}

			bool hasPrefix;
			if (!CheckHexDigits(value, out hasPrefix))
			{
				return false;
			}

			if (hasPrefix)
			{
				if (value.Length == 2)
				{
					return false;
				}
			}
			else if (value.Length > 8)
			{
				return false;
			}

			// Base-16 text is read as a 32-bit pattern, so "FFFFFFFF" gives -1; the catch turns
			// any conversion error into false.
			try
			{
				result = Convert.ToInt32(value, 16);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Returns false at the first character that is neither a hex digit nor the 'x' of a
		/// leading "0x"; "0x" alone passes here, so callers must check its length.
		/// </summary>
		private static bool CheckHexDigits(string value, out bool hasPrefix)
		{
			hasPrefix = false;

			for (int i = 0; i < value.Length; i++)
			{
				char c = value[i];

				if ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F'))
				{
					continue;
				}

				if (i == 1 && (c == 'x' || c == 'X') && value[0] == '0')
				{
					hasPrefix = true;
					continue;
				}

				return false;
			}

			return true;
		}

		/// <summary>
		/// Reads data 5 bytes at a time from a MemoryStream; empty data gives "" because the first
		/// read already returns 0.
		/// </summary>
		public static string ToBase32(byte[] data)
		{
			return ToBase32(data, Base32Options.None);
		}

		public static string ToBase32(byte[] data, Base32Options options)
		{
			if (data == null)
			{
				if ((options & Base32Options.AllowNull) == 0)
				{
					throw new ArgumentNullException("data");
				}

				return "0";
			}

			var sb = new StringBuilder();
			var stream = new MemoryStream(data);

			while (true)
			{
				var block = new byte[5];
				int read = stream.Read(block, 0, block.Length);

				if (read == 0)
				{
					break;
				}

				// MemoryStream returns every requested byte while enough remain, so a short read
				// can only be the last block, which is then padded.
				if (read != block.Length)
				{
					EncodeFinalBlock(block, read, sb);
					break;
				}

				EncodeBlock(block, sb);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Packs the five bytes big-endian into a 40-bit value with block[0] in the top byte, then
		/// writes eight characters from the highest bits down, one mask and shift pair per
		/// character.
		/// </summary>
		private static void EncodeBlock(byte[] block, StringBuilder output)
		{
			long value = block[0];

			for (int i = 1; i < 5; i++)
			{
				value <<= 8;
				value += block[i];
			}

			int shift = 35;

			for (int i = 0; i < 8; i++)
			{
				int index = (int)((value & Base32Masks[i]) >> shift);
				output.Append(Base32Alphabet[index]);
				shift -= 5;
			}
		}

		/// <summary>
		/// Lays out the count bytes exactly as a full block would, leaving zero bits where bytes
		/// are missing, and writes characters until they cover count * 8 bits, then pads to eight.
		/// For count 2 that is 16 bits: characters are written at 0, 5, 10 and 15 written bits,
		/// then four '=' follow.
		/// </summary>
		private static void EncodeFinalBlock(byte[] block, int count, StringBuilder output)
		{
			long value = 0L;

			for (int i = 0; i < 5; i++)
			{
				if (i > 0)
				{
					value <<= 8;
				}

				if (i < count)
				{
					value += block[i];
				}
			}

			int totalBits = count << 3;
			int writtenBits = 0;
			int shift = 35;

			for (int i = 0; i < 8; i++)
			{
				if (writtenBits < totalBits)
				{
					int index = (int)((value & Base32Masks[i]) >> shift);
					output.Append(Base32Alphabet[index]);
					writtenBits += 5;
					shift -= 5;
				}
				else
				{
					output.Append(PaddingChar);
				}
			}
		}

		public static byte[] FromBase32(string data)
		{
			return FromBase32(data, Base32Options.None);
		}

		public static byte[] FromBase32(string data, Base32Options options)
		{
			if (data == null)
			{
				if ((options & Base32Options.AllowNull) == 0)
				{
					throw new ArgumentNullException("data");
				}

				return sytor.hntcq;
			}

			if (data.Length == 0)
			{
				return sytor.hntcq;
			}

			// A single character is valid only as the "0" that ToBase32 writes for null with
			// AllowNull; any other single character reaches the length check below and throws.
			if (data.Length == 1)
			{
				if ((options & Base32Options.AllowNull) == 0)
				{
					throw new FormatException("Data are not base32 encoded.");
				}

				if (data[0] == '0')
				{
					return null;
				}
			}

			// Every encoded block is eight characters long, so the length must be a multiple of 8;
			// data.Length & 7 is the remainder.
			if ((data.Length & 7) > 0)
			{
				throw new FormatException("Data are not base32 encoded.");
			}

			// Bytes collect in the frkks value from tjbqw.hcxcx<byte>(8), which is passed by ref
			// so that DecodeBlock's changes carry over, and jtupx turns it into the result.
			frkks<byte, SharedArrayPoolAllocator<byte>> output = tjbqw.hcxcx<byte>(8);
			var chars = new ArraySlice<char>(data.ToCharArray());

			for (int i = 0; i < data.Length; i += 8)
			{
				DecodeBlock(chars.Slice(i, 8), ref output);
			}

			return output.jtupx();
		}

		private static void DecodeBlock(ArraySlice<char> block, ref frkks<byte, SharedArrayPoolAllocator<byte>> output)
		{
			long value = 0L;
			int paddingIndex = block.zsskh(PaddingChar);
			int byteCount;

			// The cases match where EncodeFinalBlock starts padding for 1, 2, 3 and 4 input bytes,
			// after 2, 4, 5 and 7 characters; -1 means a full block of 5 bytes, and any other
			// position throws.
			switch (paddingIndex)
			{
				case -1:
					byteCount = 5;
					break;
				case 2:
					byteCount = 1;
					break;
				case 4:
					byteCount = 2;
					break;
				case 5:
					byteCount = 3;
					break;
				case 7:
					byteCount = 4;
					break;
				default:
					throw new FormatException("Padding does not match base32 encoding.");
			}

			// Each character adds 5 bits, so eight characters make 40 bits with the first one
			// highest; '=' is neither letter nor digit, so it adds nothing and leaves zero bits.
			for (int i = 0; i < block.Count; i++)
			{
				if (i > 0)
				{
					value <<= 5;
				}

				if (char.IsLetter(block[i]))
				{
					value += block[i] - UpperCaseOffset;
				}
				else if (char.IsDigit(block[i]))
				{
					value += block[i] - DigitOffset;
				}
			}

			// Bytes are taken from the top of the 40 bits down, at shift 32, then 24 and so on,
			// stopping after byteCount so the bits under padding are dropped.
			int shift = 32;

			for (int i = 0; i < byteCount; i++)
			{
				output.iqvzq((byte)((value >> shift) & 255L));
				shift -= 8;
			}
		}

		public static bool IsAsciiLetter(char c)
		{
			return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
		}

		public static bool IsAsciiDigit(char c)
		{
			return c >= '0' && c <= '9';
		}

		public static bool IsAsciiLetterOrDigit(char c)
		{
			return IsAsciiLetter(c) || IsAsciiDigit(c);
		}

		/// <summary>
		/// Empty text returns false here because the range overload would throw for it, since start
		/// must be below text.Length.
		/// </summary>
		public static bool IsDigits(string text)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}

			if (text.Length == 0)
			{
				return false;
			}

			return IsDigits(text, 0, text.Length);
		}

		/// <summary>
		/// start must point at an existing character, and a count of 0 returns true; only ASCII '0'
		/// to '9' count, unlike char.IsDigit.
		/// </summary>
		public static bool IsDigits(string text, int start, int count)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}

			if (start < 0 || start >= text.Length)
			{
				throw new ArgumentException("start");
			}

			if (count < 0 || start + count > text.Length)
			{
				throw new ArgumentException("count");
			}

			for (int i = 0; i < count; i++)
			{
				if (!IsAsciiDigit(text[start++]))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Empty text counts as alphanumeric, and only ASCII letters and digits pass.
		/// </summary>
		public static bool IsAlphanumeric(string text)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}

			for (int i = 0; i < text.Length; i++)
			{
				if (!IsAsciiLetterOrDigit(text[i]))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// allowedChars adds extra accepted characters, so "a-b" with '-' is true; a null or empty
		/// list falls back to the plain check.
		/// </summary>
		public static bool IsAlphanumeric(string text, params char[] allowedChars)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}

			if (allowedChars == null || allowedChars.Length == 0)
			{
				return IsAlphanumeric(text);
			}

			for (int i = 0; i < text.Length; i++)
			{
				if (!IsAsciiLetterOrDigit(text[i]) && Array.IndexOf<char>(allowedChars, text[i]) < 0)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Both methods call the static string.Equals, so a null receiver does not throw and two
		/// nulls compare equal.
		/// </summary>
		public static bool EqualsOrdinal(this string a, string b)
		{
			return string.Equals(a, b, StringComparison.Ordinal);
		}

		public static bool EqualsIgnoreCase(this string a, string b)
		{
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Text without control characters comes back as the same instance; otherwise the copy
		/// starts with the clean prefix up to the first control character.
		/// </summary>
		public static string ReplaceControlChars(string text, char replacement, bool keepTabs = true, bool collapseCrLf = true)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}

			int first = -1;

			for (int i = 0; i < text.Length; i++)
			{
				if (IsControlChar(text[i]))
				{
					first = i;
					break;
				}
			}

			if (first < 0)
			{
				return text;
			}

			var sb = new StringBuilder(text.Length);
			sb.Append(text, 0, first);

			for (int i = first; i < text.Length; i++)
			{
				char c = text[i];

				if (!IsControlChar(c))
				{
					sb.Append(c);
				}
				else if (keepTabs && c == '\t')
				{
					sb.Append(c);
				}
				else
				{
					sb.Append(replacement);

					// With collapseCrLf a "\r\n" pair becomes a single replacement, so "a\r\nb"
					// with ' ' gives "a b"; without it each character is replaced, giving two
					// spaces.
					if (collapseCrLf && c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
					{
						i++;
					}
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Control characters are codes below 32 and codes 127 through 159, which include tab,
		/// carriage return and line feed.
		/// </summary>
		private static bool IsControlChar(char c)
		{
			return c < ' ' || (c >= 127 && c < 160);
		}
	}
}
