/*
 * Converts signatures between raw and encoded form through DerSignatureConverter, but only when
 * the Pkcs format is requested; every other format passes the array through unchanged. The key's
 * algorithm and size pick the raw length. Identifier matching for ML-DSA is separate and works on
 * strings only.
 */
namespace CryptoInternals {
    using System.Security.Cryptography;
    using System.Resources;
    using Rebex.Security.Cryptography;
    using Rebex;
    using Rebex.Security.Certificates;

    internal static class SignatureFormatHelper
    {
        public static byte[] EncodeSignature(AsymmetricKeyInfo key, byte[] signature, SignatureFormat format)
        {
            if (format != SignatureFormat.Pkcs)
                return signature;

            switch (key.Algorithm)
            {
                case AsymmetricKeyAlgorithmId.DSA:
                    // DSA always uses a fixed raw length of 40 bytes, whatever the key size.
                    signature = DerSignatureConverter.Encode(signature, 40);
                    return signature;
                case AsymmetricKeyAlgorithmId.ECDsa:
                    // Key bits are rounded up to whole bytes, then doubled for two equal-length
                    // values; for example, KeySize 521 gives (528 / 8) * 2 = 132, and 256 gives
                    // 64.
                    int r = (key.KeySize + 7) / 8 * 2;
                    signature = DerSignatureConverter.Encode(signature, r);
                    return signature;
                case AsymmetricKeyAlgorithmId.RSA:
                // For these algorithms the signature is returned untouched even when Pkcs is
                // requested.
                case AsymmetricKeyAlgorithmId.EdDsa:
                case AsymmetricKeyAlgorithmId.MLDsa:
                    return signature;
                default:
                    // An unlisted algorithm throws instead of passing the signature through.
                    throw new CryptographicException("Specified signature format is not supported for this algorithm.");
            }
        }

        public static byte[] DecodeSignature(AsymmetricKeyInfo key, byte[] signature, SignatureFormat format)
        {
            if (format != SignatureFormat.Pkcs)
                return signature;

            switch (key.Algorithm)
            {
                case AsymmetricKeyAlgorithmId.DSA:
                    // Uses the same lengths as EncodeSignature; the two must stay in step.
                    signature = DerSignatureConverter.Decode(signature, 40);
                    return signature;
                case AsymmetricKeyAlgorithmId.ECDsa:
                    int r = (key.KeySize + 7) / 8 * 2;
                    signature = DerSignatureConverter.Decode(signature, r);
                    return signature;
                case AsymmetricKeyAlgorithmId.RSA:
                case AsymmetricKeyAlgorithmId.EdDsa:
                case AsymmetricKeyAlgorithmId.MLDsa:
                    return signature;
                default:
                    throw new CryptographicException("Specified signature format is not supported for this algorithm.");
            }
        }

        public static bool IsMLDsaAlgorithm(string algorithmId)
        {
            // Comparison is exact and case-sensitive, matching either a dotted identifier or a
            // lowercase short name; null gives false.
            return (algorithmId == "2.16.840.1.101.3.4.3.17" || algorithmId == "2.16.840.1.101.3.4.3.18" || algorithmId == "2.16.840.1.101.3.4.3.19"
                || algorithmId == "mldsa44" || algorithmId == "mldsa65" || algorithmId == "mldsa87");
        }
    }
}
