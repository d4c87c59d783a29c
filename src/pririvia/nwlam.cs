namespace pririvia
{
    /// <summary>
    /// Constants and methods for DSA key blob manipulation.
    /// </summary>
    internal static class nwlam
    {
        public const byte pmujs = 0xff;

        public const string vtjlg =
@"Invalid dsa parameters.";

        public const int qfwsg = 0x14;

        private const string ExpectedPrivateKeyMessage =
@"Expected BCRYPT_DSAKEY_BLOB with private key.";

        private const string ExpectedPublicKeyMessage =
@"Expected BCRYPT_DSAKEY_BLOB with public key.";

        /// <summary>
        /// Checks the magic constant of a DSA blob.
        /// </summary>
        /// <param name="reader">Blob to check.</param>
        /// <param name="isPrivate">True - expect private key; False - expect public key.</param>
        public static void aayto(
            global::pririvia.PacketStream reader,
            bool isPrivate)
        {
            int magic = reader.opjgf();

            if (isPrivate && magic != 0x56505344 && magic != 0x32565044)
            {
                throw new global::System.Security.Cryptography.CryptographicException(nwlam.ExpectedPrivateKeyMessage);
            }
            if (!isPrivate && magic != 0x42505344 && magic != 0x32425044)
            {
                throw new global::System.Security.Cryptography.CryptographicException(nwlam.ExpectedPublicKeyMessage);
            }
        }

        /// <summary>
        /// Checks parameter validity for DSA private key.
        /// </summary>
        /// <param name="parameters">Parameters to check.</param>
        public static void yawhm(
            ref global::System.Security.Cryptography.DSAParameters parameters)
        {
            if (parameters.X == null)
            {
                throw new global::System.Security.Cryptography.CryptographicException(nwlam.vtjlg);
            }
        }

        /// <summary>
        /// Checks parameter validity.
        /// </summary>
        /// <param name="parameters">Parameters to check.</param>
        /// <param name="isPrivate">True - expect private key; False - expect public key.</param>
        public static void zydcf(
            ref global::System.Security.Cryptography.DSAParameters parameters,
            bool isPrivate)
        {
            if (parameters.P == null ||
                parameters.Q == null ||
                parameters.G == null ||
                (parameters.Y == null && !isPrivate))
            {
                throw new global::System.Security.Cryptography.CryptographicException(nwlam.vtjlg);
            }
        }
    }
}
