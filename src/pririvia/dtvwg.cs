/*
 * Parses cookie header text into Cookie objects with their port lists, and formats cookies back
 * into a request Cookie header. oxmtk lets dkoaq.mjxho split the text into attribute lists, takes
 * each list's first pair as name and value, and applies the known attributes that follow. Bad
 * input never escapes as an exception: the failing cookie is dropped and hasErrors is set. hhynb
 * writes the non-expired cookies of a collection, adding $-attributes for versioned cookies. tayfe
 * derives a cookie path from a URI.
 */
namespace pririvia
{
    using Rebex;
    using Rebex.Net;
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Text;

    internal class dtvwg
    {
        private static readonly char[] spaceSeparator = new[] { ' ' };

        private Cookie cookie;
        /// <summary>
        /// Filled from a non-empty Port attribute; null when the cookie has none.
        /// </summary>
        private int[] ports;

        public Cookie NetCookie
        {
            get { return cookie; }
            private set { cookie = value; }
        }

        public int[] Ports
        {
            get { return ports; }
            private set { ports = value; }
        }

        /// <summary>
        /// An empty path, or one not starting with '/', yields "/". With includeSlash false and
        /// mode 0 the whole path is returned. Otherwise the path is cut at its last '/': "/a/b/c"
        /// gives "/a/b/" with includeSlash and "/a/b" without, and "/a" gives "/".
        /// </summary>
        public static string tayfe(Uri uri, bool includeSlash, int mode)
        {
            var path = uri.AbsolutePath;
            if (path.Length == 0)
            {
                return "/";
            }

            if (path[0] != '/')
            {
                return "/";
            }

            if (!includeSlash && mode == 0)
            {
                return path;
            }

            var sepPos = path.LastIndexOf('/');
            if (sepPos == 0)
            {
                return "/";
            }

            return path.Substring(0, includeSlash ? sepPos + 1 : sepPos);
        }

        /// <summary>
        /// Cookies are joined with "; ", and an empty collection gives an empty string. For
        /// example, a version 1 cookie a=b with path /x is written as "$Version=1;a=b;$Path=/x",
        /// while a version 0 cookie is written as just "a=b".
        /// </summary>
        public static string hhynb(CookieCollection cookies)
        {
            var sb = new StringBuilder();
            foreach (Cookie cookie in cookies)
            {
                if (cookie.Expired)
                {
                    continue;
                }

                if (sb.Length > 0)
                {
                    sb.Append("; ");
                }

                if (cookie.Version > 0)
                {
                    sb.Append(string.Format("$Version={0};", cookie.Version));
                }

                sb.Append(string.Format("{0}={1}", cookie.Name, cookie.Value));

                if (cookie.Version > 0)
                {
                    if (!string.IsNullOrEmpty(cookie.Path))
                    {
                        sb.Append(string.Format(";$Path={0}", cookie.Path));
                    }

                    if (!string.IsNullOrEmpty(cookie.Domain))
                    {
                        sb.Append(string.Format(";$Domain={0}", cookie.Domain));
                    }

                    if (!string.IsNullOrEmpty(cookie.Port))
                    {
                        sb.Append(string.Format(";$Port={0}", QuotePort(cookie.Port)));
                    }
                }
            }

            return sb.ToString();
        }

        private static IList<HttpInternal.KeyValueList> ParseAttributes(string text, out bool hasErrors)
        {
            return HttpLib.CookieStringTokenizer.Parse(
                text,
                (index, name) => index <= 0 || !name.Equals("Expires", StringComparison.OrdinalIgnoreCase),
                true,
                false,
                out hasErrors
            );
        }

        public static IList<dtvwg> oxmtk(string text, out bool hasErrors)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            var attributeLists = ParseAttributes(text, out hasErrors);
            // Returns null when nothing was parsed; hasErrors keeps whatever the parser reported.
            if (attributeLists == null || attributeLists.Count == 0)
            {
                return null;
            }

            var result = new List<dtvwg>();
            foreach (var list in attributeLists)
            {
                if (list.Count == 0)
                {
                    continue;
                }

                var keypair = list[0];

                string name = keypair.Key;
                // A cookie with an empty name is flagged and skipped, and the remaining cookies
                // are still processed.
                if (name.Length == 0)
                {
                    hasErrors = true;
                    continue;
                }

                string value = keypair.Value;
                if (value != null)
                {
                    value = value.Trim();
                }
                else
                {
                    value = string.Empty;
                }

                // Any of the exceptions caught below drops only this cookie and sets hasErrors.
                // They can come from the Cookie constructor, int.Parse, Uri, ParsePorts,
                // ParseExpires or AddSeconds.
                try
                {
                    var c = new Cookie(name, value);

                    var v = new dtvwg { NetCookie = c };

                    for (var i = 1; i < list.Count; i++)
                    {
                        // Attribute names are matched case-insensitively, and unknown names are
                        // ignored.
                        var x = list[i].Key.ToLowerInvariant();
                        var y = list[i].Value;
                        if (y != null)
                        {
                            y = y.Trim();

                            switch (x)
                            {
                                case "expires":

                                    // Only the first Expires applies, because later ones see a
                                    // non-default value. Max-Age always overwrites, so with
                                    // Max-Age before Expires the Expires attribute is ignored.
                                    if (c.Expires == default(DateTime))
                                    {
                                        c.Expires = ParseExpires(y);
                                    }

                                    break;

                                case "max-age":
                                    // Max-Age counts from the local current time; a non-numeric or
                                    // out-of-range value throws and is caught below.
                                    c.Expires = DateTime.Now.AddSeconds(int.Parse(y));
                                    break;

                                case "domain":
                                    c.Domain = y;
                                    break;

                                case "path":
                                    c.Path = y;
                                    break;

                                case "comment":
                                    c.Comment = y;
                                    break;

                                case "commenturl":
                                    c.CommentUri = new Uri(y);
                                    break;

                                case "port":

                                    // An empty Port value is ignored; a value without surrounding
                                    // quotes makes ParsePorts throw, which drops the cookie.
                                    if (y.Length > 0)
                                    {
                                        c.Port = y;
                                        v.Ports = ParsePorts(y);
                                    }

                                    break;

                                case "version":
                                    c.Version = int.Parse(y);
                                    break;
                            }
                        }
                        else
                        {
                            // Flags count only when they carry no value; "secure=x" falls into the
                            // valued switch and is ignored.
                            switch (x)
                            {
                                case "secure":
                                    c.Secure = true;
                                    break;

                                case "httponly":
                                    c.HttpOnly = true;
                                    break;

                                case "discard":
                                    c.Discard = true;
                                    break;
                            }
                        }
                    }

                    result.Add(v);
                }
                catch (CookieException)
                {
                    hasErrors = true;
                }
                catch (UriFormatException)
                {
                    hasErrors = true;
                }
                catch (FormatException)
                {
                    hasErrors = true;
                }
                catch (OverflowException)
                {
                    hasErrors = true;
                }
                catch (ArgumentException)
                {
                    hasErrors = true;
                }
            }

            return result;
        }

        /// <summary>
        /// For example, "\"80, 8080,\"" yields [80, 8080]: the surrounding quotes are trimmed,
        /// items are split on commas, and empty items are skipped. Unquoted text or text shorter
        /// than two characters throws FormatException.
        /// </summary>
        private static int[] ParsePorts(string text)
        {
            var charsToTrim = new[] { '"' };

            if (text.Length < 2 || text[0] != '"' || text[text.Length - 1] != '"')
            {
                throw new FormatException("Invalid Port part.");
            }

            var stringValues = text.TrimStart(charsToTrim).TrimEnd(charsToTrim).Split(new[] { ',' });

            var ints = new List<int>();
            foreach (var val in stringValues)
            {
                var intString = val.Trim();
                if (intString.Length > 0)
                {
                    ints.Add(int.Parse(intString));
                }
            }

            return ints.ToArray();
        }

        /// <summary>
        /// DateTime.TryParse with the current culture is tried first. Otherwise the text must have
        /// exactly five space-separated parts in asctime order, and parts "A B C D E" are rebuilt
        /// as "A, C B E D GMT" before parsing.
        /// </summary>
        private static DateTime ParseExpires(string text)
        {
            DateTime dt;
            if (DateTime.TryParse(text, out dt))
            {
                return dt;
            }

            var parts = text.Trim().Split(spaceSeparator, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 5)
            {
                throw new FormatException("Invalid date time format.");
            }

            return DateTime.Parse(string.Format("{0}, {1} {2} {3} {4} GMT", parts[0], parts[2], parts[1], parts[4], parts[3]));
        }

        private static string QuotePort(string port)
        {
            // An empty port, or one already wrapped in quotes, is returned unchanged. Anything
            // else is quoted with inner quotes escaped, so 80,8080 becomes "80,8080" in quotes.
            if (port.Length == 0 || (port.Length > 1 && port[0] == '"' && port[port.Length - 1] == '"'))
            {
                return port;
            }

            return string.Format("\"{0}\"", port.Replace("\"", "\\\""));
        }
    }
}
