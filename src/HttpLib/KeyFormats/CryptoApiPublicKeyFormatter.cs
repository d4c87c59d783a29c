using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace HttpLib.KeyFormats
{
    /// <summary>
    /// Writes RSA public keys in the CryptoAPI public key blob format.
    /// </summary>
    internal class CryptoApiPublicKeyFormatter : IPublicKeyFormatter
    {
        private const byte PublicKeyBlobType = 6;
        private const byte CurrentBlobVersion = 2;
        private const int CalgRsaKeyExchange = 0xA400;
        private const int RsaPublicMagic = 0x31415352;

        /// <summary>
        /// Converts PublicKeyInfo content into the public key blob format.
        /// </summary>
        public byte[] FormatPublicKey (PublicKeyInfo publicKeyInfo)
        {
            if (publicKeyInfo == null)
                throw new ArgumentNullException ("publicKeyInfo");

            // prepare output
            RSAParameters rsaParameters = publicKeyInfo.GetRSAParameters ();
            return ConvertToPublicKeyBlob (ref rsaParameters);
        }

        private byte[] ConvertToPublicKeyBlob (ref RSAParameters rsaParams)
        {
            RsaKeyHelper.CheckRSAParams (ref rsaParams);

            BlobWriter formattingBuffer = new BlobWriter (new byte [Marshal.SizeOf (typeof (CryptoApi.PublicKeyBlobHeader)) + rsaParams.Modulus.Length]);

            // blob type
            formattingBuffer.SetByte (PublicKeyBlobType);

            // blob version
            formattingBuffer.SetByte (CurrentBlobVersion);

            // reserved
            formattingBuffer.SetUInt16 (0);

            // key algorithm
            formattingBuffer.SetUInt32 (CalgRsaKeyExchange);

            // RSA1 magic
            formattingBuffer.SetUInt32 (RsaPublicMagic);

            int bits = rsaParams.Modulus.Length * 8;

            // write the number of bits
            formattingBuffer.SetUInt32 (bits);

            // write the exponent
            byte [] exponent = new byte [4];
            Array.Copy (rsaParams.Exponent, 0, exponent, exponent.Length - rsaParams.Exponent.Length, rsaParams.Exponent.Length);
            Array.Reverse (exponent, 0, exponent.Length);
            formattingBuffer.SetBytes (exponent);

            // write modulus
            byte [] modulus = (byte []) rsaParams.Modulus.Clone ();
            Array.Reverse (modulus, 0, modulus.Length);
            formattingBuffer.SetBytes (modulus);

            return formattingBuffer.GetBytes ();
        }
    }
}
