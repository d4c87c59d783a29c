/*
 * Maps ECDSA curves between their SSH names (RFC 5656 section 6.1) and their object identifiers:
 * the three NIST curves have short names, any other curve is named by its OID in dotted-decimal
 * form, as in ecdsa-sha2-1.3.132.0.10.
 */
using System.Formats.Asn1;
using System.Security.Cryptography;

namespace SshKeyFormats
{
    internal static class AlgorithmNames
    {
        private const string EcdsaPrefix = "ecdsa-sha2-";

        /// <summary>
        /// Returns the curve OID of an ECDSA key type name.
        /// </summary>
        public static string GetCurveOid(string name)
        {
            if (name == null || !name.StartsWith(EcdsaPrefix, System.StringComparison.Ordinal))
            {
                throw new CryptographicException("Not an ECDSA key type.");
            }
            string curve = name.Substring(EcdsaPrefix.Length);
            switch (curve)
            {
                case "nistp256":
                    return "1.2.840.10045.3.1.7";
                case "nistp384":
                    return "1.3.132.0.34";
                case "nistp521":
                    return "1.3.132.0.35";
                default:
                    return curve;
            }
        }

        /// <summary>
        /// Returns the curve identifier that ECDSA key blobs carry after the key type, such as
        /// nistp256, from the named curve in the key's algorithm parameters.
        /// </summary>
        public static string GetSshKeyType(Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier keyAlgorithm)
        {
            byte[] parameters = keyAlgorithm.Parameters;
            if (parameters == null)
            {
                throw new CryptographicException("The key names no curve.");
            }
            string oid = AsnDecoder.ReadObjectIdentifier(parameters, AsnEncodingRules.DER, out _);
            switch (oid)
            {
                case "1.2.840.10045.3.1.7":
                    return "nistp256";
                case "1.3.132.0.34":
                    return "nistp384";
                case "1.3.132.0.35":
                    return "nistp521";
                default:
                    return oid;
            }
        }
    }
}
