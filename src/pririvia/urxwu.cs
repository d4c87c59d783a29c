/*
 * Small static helpers for the HTTP layer: copying a header collection, turning an HttpException
 * into a WebException, building a connection key string and testing for the https scheme.
 */
namespace pririvia
{
    using Rebex.Net;
    using System;
    using System.Net;

    internal static class urxwu
    {
        public static WebHeaderCollection rpovm(WebHeaderCollection source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // The initializer adds source as a whole collection, so the copy is independent of
            // later changes to source.
            return new WebHeaderCollection { source };
        }

        public static WebException fsufx(HttpException exception, WebResponse response)
        {
            // The status is cast by number, so HttpException status values are taken to match
            // WebExceptionStatus.
            return new WebException(exception.Message, exception, (WebExceptionStatus)exception.Status, response);
        }

        public static string adtyx(string host, int port, string scheme, NetworkCredential credentials)
        {
            var str = "";
            if (credentials != null)
            {
                str += credentials.Domain + "/" + credentials.UserName + "@";
            }

            str += scheme + "://" + host + ":" + port;
            return str;
        }

        public static bool vjnit(this Uri uri)
        {
            return uri.Scheme.Equals("https", StringComparison.OrdinalIgnoreCase);
        }
    }
}
