/*
 * Splits cookie-style header text into a list of items, each an ordered list of name/value pairs,
 * by walking one string with a forward-only character cursor. The static Parse method drives a
 * small state machine: it alternates between reading a name and reading a value through
 * ReadUnquoted, then acts on the separator that follows. A ';' ends a pair and keeps the current
 * item open, while a ',' ends the pair and also closes the item. Quoted runs are read whole by
 * ReadQuotedString, so separators inside quotes do not split anything. A per-item pair counter
 * lets the caller decide, pair by pair, whether a comma ends a value.
 */
using System;
using System.Collections.Generic;
using NameValuePairs = HttpInternal.KeyValueList;

namespace HttpLib
{
    /// <summary>
    /// ABNF-like implementation of these two:
    /// http://tools.ietf.org/html/rfc2965 (Set-Cookie2) .
    /// http://tools.ietf.org/html/rfc2109 (Set-Cookie).
    /// 
    /// "set-cookie" ":" cookies
    /// cookies      = 1#cookie
    /// cookie       = NAME "=" VALUE *( ";" set-cookie-av )
    /// NAME         = attr
    /// VALUE        = value
    /// set-cookie-av= "Comment" "=" value
    ///              | "Domain" "=" value
    ///              | "Max-Age" "=" value
    ///              | "Path" "=" value
    ///              | "Secure"
    ///              | "HttpOnly"
    ///              | "Version" "=" 1*DIGIT
    /// 
    /// </summary>
    class CookieStringTokenizer
    {
        /// <summary>
        /// Value stop set used when the callback says commas do not separate, so only ';' ends the
        /// value and a comma stays inside it.
        /// </summary>
        readonly static char[] kAVSeparatorChars = new char[] { ';' };
        /// <summary>
        /// Value stop set used when commas separate, so a value ends at either ';' or ','.
        /// </summary>
        readonly static char[] kCookieSeparatorChars = new char[] { ';', ',' };
        /// <summary>
        /// Name stop set: a name ends at '=', ';' or ','.
        /// </summary>
        readonly static char[] kSpecialChars = new char[] { '=', ';', ',' };

        /// <summary>
        /// Ready-made callbacks that ignore the pair index and name; the bool overloads pick one of
        /// them from isCommaSeparated.
        /// </summary>
        public static readonly Func<int, string, bool> func_true = ((tag, name) => true);
        public static readonly Func<int, string, bool> func_false = ((tag, name) => false);

        /// <summary>
        /// Sentinel that Peek and Read return once the cursor is past the end of the string.
        /// </summary>
        const char UNEXPECTED_EOF_CHAR = (char)(UInt16.MaxValue);

        private readonly string _value;
        private readonly bool _doIncludeQuotes;
        private readonly bool _doEnforceTermination;
        /// <summary>
        /// Cursor into _value, starting at 0; every reader below only moves it forward.
        /// </summary>
        private int _idx;

        private CookieStringTokenizer(string value, bool doIncludeQuotes, bool doEnforceTermination)
        {
            _value = value;
            _doIncludeQuotes = doIncludeQuotes;
            _doEnforceTermination = doEnforceTermination;
        }

        /// <returns>
        /// The parsed items, each holding its name-value pairs; <c>null</c> for an empty string.
        /// </returns>
        /// <param name='value'>A string containing name-value pairs to parse.</param>
        public static IList<NameValuePairs> Parse(
            string value,
            bool isCommaSeparated = true,
            bool doIncludeQuotes = false,
            bool doEnforceQuotedStringTermination = false)
        {
            // The malformed flag is discarded here, but an exception thrown for an unterminated
            // quoted string still reaches the caller.
            bool malformed;
            var p = Parse(
                value,
                isCommaSeparated ? func_true : func_false,
                doIncludeQuotes,
                doEnforceQuotedStringTermination,
                out malformed);
            return p;
        }

        public static bool TryParse(
            string value,
            out IList<NameValuePairs> results,
            bool isCommaSeparated = true,
            bool doIncludeQuotes = false,
            bool doEnforceQuotedStringTermination = false)
        {
            bool malformed;
            results = Parse(
                value,
                isCommaSeparated ? func_true : func_false,
                doIncludeQuotes,
                doEnforceQuotedStringTermination,
                out malformed);
            // results is assigned even when this returns false, so a caller can still inspect the
            // pairs read before the error.
            return malformed == false;
        }

        /// <summary>
        /// Worked example with commas separating: for "a=1; Path=/, b=2" the name a is read, '=' is
        /// consumed, "1" is read, and ';' stores (a,1). Then " Path" loses its leading space, "/"
        /// stops at ',', and (Path,/) closes the first item. The input ends after b=2, and the
        /// result is [[a=1, Path=/], [b=2]].
        /// </summary>
        public static IList<NameValuePairs> Parse(
            string value,
            Func<int, string, bool> isCommaSeparated,
            bool doIncludeQuotes,
            bool doEnforceQuotedStringTermination,
            out bool malformed)
        {
            malformed = false;
            {
                // An empty string yields null rather than an empty list.
                if (value.Length == 0)
                    return null;

                var results = new List<NameValuePairs>();
                var result = new NameValuePairs();

                // Index of the pair within the current item, passed to the callback; ';'
                // increments it and ',' resets it to 0.
                int tag = 0;

                string curName = null;
                string curValue = null;

                var tokenizer =
                    new CookieStringTokenizer(value,
                        doIncludeQuotes,
                        doEnforceQuotedStringTermination);

                while (tokenizer.Peek != UNEXPECTED_EOF_CHAR)
                {
                    // tokenizer behavior
                    if (curName == null)
                    {
                        // The name runs up to the first '=', ';' or ','. It comes back null only
                        // from an unterminated quoted name when termination is not enforced.
                        curName = tokenizer.ReadUnquoted(kSpecialChars);
                        if (curName == null)
                        {
                            malformed = true;
                            break;
                        }

                        // trim the name... just in case
                        curName = curName.Trim();
                        // A fresh name starts with no value, so a bare name such as "Secure"
                        // followed by ';' or end of input is stored with a null value.
                        curValue = null;
                    }
                    else
                    {
                        // The callback sees the index and name of the pair being filled, so it can
                        // let a comma belong to this value.
                        curValue = isCommaSeparated(tag, curName)
                            ? tokenizer.ReadUnquoted(kCookieSeparatorChars)
                            : tokenizer.ReadUnquoted(kAVSeparatorChars);

                        // Null here means an unterminated quoted value; parsing stops, and the
                        // partial name/value is still added after the loop.
                        if (curValue == null)
                        {
                            malformed = true;
                            break;
                        }
                    }

                    // reading behavior
                    bool isSeparatorHandled = false;
                    // The loop repeats only after a malformed case has skipped ahead with
                    // ReadUnquoted. That skip always stops at ';', ',' or the end, so the next
                    // pass handles the separator.
                    while (!isSeparatorHandled)
                    {
                        switch (tokenizer.Peek)
                        {
                            case UNEXPECTED_EOF_CHAR:
                                isSeparatorHandled = true;
                                break;

                            // A comma finishes the pair and closes the item, so the next name
                            // starts a new item.
                            case ',':
                                tokenizer.Read();

                                // Include the last name/value pair
                                // and start a new result
                                result.Add(new KeyValuePair<string, string>(curName, curValue));
                                results.Add(result);
                                result = new NameValuePairs();

                                // clear state
                                curName = null;

                                // reset the tag
                                tag = 0;
                                isSeparatorHandled = true;
                                break;

                            // A semicolon finishes the pair but keeps the item open for further
                            // attributes.
                            case ';': // there can be more pairs
                                tokenizer.Read();

                                // aggregate the values
                                result.Add(new KeyValuePair<string, string>(curName, curValue));
                                curName = null;

                                // increment the tag
                                ++tag;
                                isSeparatorHandled = true;
                                break;

                            // The first '=' after a name switches to value reading. The value is
                            // set to empty so that "a=" at the end of input still stores (a, "").
                            case '=':
                                if (curValue == null)
                                {
                                    // advance the tokenizer behavior
                                    tokenizer.Read();

                                    // present a default value for the empty string
                                    curValue = String.Empty;
                                    isSeparatorHandled = true;
                                }
                                else
                                {
                                    // A second '=' after a value, as in "a=1=2", marks the input
                                    // malformed, and the rest up to the next separator is thrown
                                    // away.
                                    malformed = true;
                                    tokenizer.ReadUnquoted(kCookieSeparatorChars);
                                }
                                break;

                            default:
                                // Any other character right after a token, such as the
                                // quote-adjacent x in "\"a\"x", marks the input malformed and is
                                // skipped up to the next separator.
                                malformed = true;
                                tokenizer.ReadUnquoted(kCookieSeparatorChars);
                                break;
                        } // switch
                    }
                } // while

                // Stores the pair that was still open when the input ran out, which happens when
                // the last pair has no trailing separator.
                if (tokenizer.Peek == UNEXPECTED_EOF_CHAR && curName != null)
                {
                    result.Add(new KeyValuePair<string, string>(curName, curValue));
                }

                // A trailing separator, as in "a=1;", leaves the item non-empty but with no open
                // pair. A trailing ',' leaves it empty, and an empty item is not added.
                if (result.Count > 0)
                {
                    results.Add(result);
                }

                return results;
            }
        }

        /// <summary>
        /// Gets the current character in the tokenization process.
        /// </summary>
        /// <value>The the current character.</value>
        public char Peek
        {
            get
            {
                // Looks at the current character without consuming it.
                return
                (_idx >= _value.Length)
                    ? UNEXPECTED_EOF_CHAR
                    : _value[_idx];
            }
        }

        /// <summary>
        /// Reads the next character in the tokenization process.
        /// </summary>
        /// <returns>The next character.</returns>
        public char Read()
        {
            // Consumes one character; at the end it returns the sentinel and leaves the cursor
            // where it is.
            return
                (_idx < _value.Length)
                    ? _value[_idx++]
                    : UNEXPECTED_EOF_CHAR;
        }

        /// <summary>
        /// Advances past every character that IsWhiteSpace accepts and stops at the first other
        /// character or at the end.
        /// </summary>
        public void MoveWhiteSpace()
        {
            while (_idx < _value.Length)
            {
                if (!IsWhiteSpace(_value[_idx]))
                    break;

                _idx++;
            }
        }

        private bool IsWhiteSpace(char c)
        {
            // Counts every control character (tab, CR and LF included), the space and DEL (127) as
            // whitespace.
            return c <= ' ' || c == 127;
        }

        /// <summary>
        /// Reads an potentially quotted part consisting of a whitespace seperated
        /// sequence of non-space and non-control characters.
        /// </summary>
        /// <returns>The unquoted.</returns>
        public String ReadUnquoted(char[] stops)
        {
            MoveWhiteSpace();

            // A leading quote means the whole quoted run is the token, and separators inside it
            // are not seen. Whitespace after the closing quote is also skipped.
            if (this.Peek == '\"')
            {
                var quoted = ReadQuotedString();
                MoveWhiteSpace();
                return quoted;
            }

            // At the end of input it returns an empty string, not null, so callers see null only
            // from ReadQuotedString.
            if (this.Peek == UNEXPECTED_EOF_CHAR)
                return String.Empty;

            // Leading whitespace was already skipped, so only trailing whitespace needs trimming;
            // the stop character itself is not consumed.
            return ReadToken(stops).TrimEnd();
        }

        public string ReadQuotedString()
        {
            if (this.Peek != '\"')
                throw new InvalidOperationException("Not a quoted string.");

            // With quotes included, the substring starts at the opening quote. Otherwise it starts
            // just after it, and the cursor moves past the quote in both cases.
            var start = 
                (this._doIncludeQuotes)
                    ? _idx++
                    : ++_idx;

            while (_idx < this._value.Length)
            {
                switch (_value[_idx])
                {
                    case '\\':
                        // A backslash skips the next character, so \" does not end the string. The
                        // backslash is kept in the result, not unescaped.
                        _idx += 2;
                        break;
                    case '"':
                        {
                            var substr = this._value.Substring
                                (
                                    startIndex: start,
                                    length: ((this._doIncludeQuotes ? ++_idx : _idx++) - start));

                            return substr;
                        }
                    default:
                        ++_idx;
                        break;
                }
            }

            // With no closing quote, it either throws or returns null, and that null is what Parse
            // treats as malformed.
            if (this._doEnforceTermination)
                throw new InvalidOperationException("Quoted string not finished.");
            else
                return null;
        }

        public String ReadToken(params char[] stops)
        {
            if (this._idx > this._value.Length)
                return string.Empty;

            var start = _idx;
            while (_idx < this._value.Length)
            {
                // A stop character ends the token without being consumed, so the caller can Peek
                // it as the separator.
                var idx = Array.IndexOf(stops, _value[_idx]);
                if (idx >= 0)
                    return this._value.Substring(start, (_idx - start));
                else
                    ++_idx;
            }

            // If no stop character is found, the token is the rest of the string and the cursor is
            // left at the end.
            return this._value.Substring(start);
        }
    }
}
