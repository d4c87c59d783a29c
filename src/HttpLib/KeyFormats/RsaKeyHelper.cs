using System;
using System.Security.Cryptography;

namespace HttpLib.KeyFormats
{
    internal static class RsaKeyHelper
    {
        /// <summary>
        /// Makes sure an RSA public key can be written: the modulus and the exponent must be
        /// present, lose their leading zero bytes, and the exponent must fit in 32 bits.
        /// </summary>
        public static void CheckRSAParams(ref RSAParameters parameters)
        {
            if (parameters.Modulus == null || parameters.Exponent == null)
            {
                throw new CryptographicException("Invalid RSA key.");
            }
            parameters.Modulus = TrimLeadingZeros(parameters.Modulus);
            parameters.Exponent = TrimLeadingZeros(parameters.Exponent);
            if (parameters.Modulus.Length == 0 || parameters.Exponent.Length == 0 || parameters.Exponent.Length > 4)
            {
                throw new CryptographicException("Invalid RSA key.");
            }
        }

        private static byte[] TrimLeadingZeros(byte[] value)
        {
            int start = 0;
            while (start < value.Length && value[start] == 0)
            {
                start++;
            }
            if (start == 0)
            {
                return value;
            }
            byte[] result = new byte[value.Length - start];
            Buffer.BlockCopy(value, start, result, 0, result.Length);
            return result;
        }
    }
}
