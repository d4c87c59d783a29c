/*
 * Maps an exception to a TLS 1.3 alert description: the alert a Tls13Exception carries, or okiri
 * for any other exception; a null exception throws.
 */
namespace pririvia
{
    using System;
    using Rebex.Net.Tls13;

    internal static class ebkyt
    {
        public static Tls13AlertDescription hnelf(this Exception exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException(nameof(exception));
            }
            var tls13Exception = exception as Tls13Exception;
            if (tls13Exception == null)
            {
                return Tls13AlertDescription.okiri;
            }
            // A Tls13Exception without an alert also falls back to okiri.
            return tls13Exception.Tls13Alert.xsyee(alert => alert.dmuvu, () => Tls13AlertDescription.okiri);
        }
    }
}
