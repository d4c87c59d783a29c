/*
 * Describes one supported elliptic-curve key kind, ECDsa or ECDH on one of three curves, parsed
 * from an algorithm name, and hands key creation and import to utvch. Instances are made only by
 * wwoln, which returns null when ArgumentChecks.jfwhh is false or when the name, algorithm or curve is not
 * supported. Generation and private key import use the stored algorithm, generation also uses the
 * curve OID, and public key import also uses the parsed key size.
 */
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
    internal class xhzck : IAsymmetricKeyAlgorithmAdapterInternal
    {
        private readonly AsymmetricKeyAlgorithmId algorithm;
        private readonly string curveOid;
        /// <summary>
        /// Used only by FromPublicKeyInfo when importing a public key.
        /// </summary>
        private readonly int keySize;

        private xhzck(AsymmetricKeyAlgorithmId algorithm, string curveOid, int keySize)
            : base()
        {
            this.algorithm = algorithm;
            this.curveOid = curveOid;
            this.keySize = keySize;
        }

        public static IAsymmetricKeyAlgorithmAdapterInternal wwoln(string name)
        {
            // When ArgumentChecks.jfwhh is false no factory is made, so callers get the same null as for an
            // unknown name.
            if (!ArgumentChecks.jfwhh)
            {
                return null;
            }

            AsymmetricKeyAlgorithmId parsedAlgorithm;
            string parsedCurveOid;
            int otherSize, parsedKeySize;

            if (!ParseAlgorithm(name, out parsedAlgorithm, out parsedCurveOid, out otherSize, out parsedKeySize))
            {
                return null;
            }

            switch (parsedAlgorithm)
            {
                case AsymmetricKeyAlgorithmId.ECDH:
                case AsymmetricKeyAlgorithmId.ECDsa:
                    break;
                default:
                    return null;
            }

            // These are the same three OIDs that utvch.mnhsm maps, so CreateKey never reaches mnhsm's
            // null result for an unknown curve.
            switch (parsedCurveOid)
            {
                case "1.2.840.10045.3.1.7":
                case "1.3.132.0.34":
                case "1.3.132.0.35":
                    break;
                default:
                    return null;
            }

            return new xhzck(parsedAlgorithm, parsedCurveOid, parsedKeySize);
        }

        /// <exception cref="System.Security.Cryptography.CryptographicException">Unsupported key algorithm.</exception>
        IAsymmetricKeyInternal IAsymmetricKeyAlgorithmAdapterInternal.CreateKey()
        {
            // Creates a new key on the stored curve for the stored algorithm.
            return utvch.mnhsm(algorithm, curveOid);
        }

        /// <exception cref="System.Security.Cryptography.CryptographicException">Unsupported key algorithm.</exception>
        IAsymmetricKeyInternal IAsymmetricKeyAlgorithmAdapterInternal.FromPrivateKeyInfo(PrivateKeyInfo privateKeyInfo)
        {
            return utvch.mtxaz(algorithm, privateKeyInfo);
        }

        /// <exception cref="System.Security.Cryptography.CryptographicException">Unsupported key algorithm.</exception>
        IAsymmetricKeyInternal IAsymmetricKeyAlgorithmAdapterInternal.FromPublicKeyInfo(PublicKeyInfo publicKeyInfo)
        {
            // Passes the key size parsed from the name to the public key conversion.
            return utvch.cqxkl(algorithm, keySize, publicKeyInfo);
        }

        private static bool ParseAlgorithm(string name, out AsymmetricKeyAlgorithmId keyAlgorithm, out string oid, out int otherSize, out int size)
        {
            string opid;
            int otherValue;
            HashingAlgorithmId hash;

            // The operation name, the extra value and the hash from the parse are discarded here.
            return eodht.kbadu(name,
                out opid, out keyAlgorithm, out oid, out otherSize, out size,
                out otherValue, out hash);
        }
    }
}
