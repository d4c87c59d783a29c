/*
 * Converts Diffie-Hellman keys between the CNG DH key blob and DiffieHellmanParameters. Every
 * PrivateKeyInfo/PublicKeyInfo member required by the interfaces throws NotSupportedException, so
 * conversions go through the static members instead. lehpt, wfbvt and twtfj decode through Decode,
 * and bxxbk encodes. Each number in the blob occupies exactly the key-length field's byte count,
 * in the order P, G, Y, then X. bxxbk relies on AdjustLengths to bring G, Y and X to P's length
 * before writing.
 */
namespace pririvia
{
    /// <summary>
    /// Handles BCRYPT_DH_KEYBLOB key format.
    /// </summary>
    internal class zvzkc :
        global::pririvia.vsuhi,
        global::pririvia.zwbbw,
        global::pririvia.ewwmx
    {
        private const string ExpectedPrivateKeyMessage =
@"Expected BCRYPT_DH_KEYBLOB with private key.";

        private const string ExpectedPublicKeyMessage =
@"Expected BCRYPT_DH_KEYBLOB with public key.";

        private const string InvalidParametersMessage =
@"Invalid Diffie-Hellman parameters.";

        /// <summary>
        /// Not implemented.
        /// </summary>
        public global::Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo bqizp(
            byte[] keyBlob)
        {
            // Each of the four interface members throws unconditionally.
            throw new global::System.NotSupportedException();
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        public byte[] loscr(
            global::Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo privateKeyInfo)
        {
            throw new global::System.NotSupportedException();
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        public global::Rebex.Security.Cryptography.Pkcs.PublicKeyInfo dbfsf(
            byte[] keyBlob)
        {
            throw new global::System.NotSupportedException();
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        public byte[] wgdrn(
            global::Rebex.Security.Cryptography.Pkcs.PublicKeyInfo publicKeyInfo)
        {
            throw new global::System.NotSupportedException();
        }

        /// <summary>
        /// Converts a BCRYPT_DH_KEYBLOB containing a public key to DiffieHellmanParameters type.
        /// </summary>
        /// <param name="keyBlob">Key blob to process.</param>
        /// <returns>A DiffieHellmanParameters instance.</returns>
        public static global::Rebex.Security.Cryptography.DiffieHellmanParameters lehpt(
            byte[] keyBlob)
        {
            return zvzkc.Decode(keyBlob, false);
        }

        /// <summary>
        /// Converts a BCRYPT_DH_KEYBLOB containing a private key to DiffieHellmanParameters type.
        /// </summary>
        /// <param name="keyBlob">Key blob to process.</param>
        /// <returns>A DiffieHellmanParameters instance.</returns>
        public static global::Rebex.Security.Cryptography.DiffieHellmanParameters wfbvt(
            byte[] keyBlob)
        {
            return zvzkc.Decode(keyBlob, true);
        }

        /// <summary>
        /// Converts a BCRYPT_DH_KEYBLOB containing a public key to "Y" octet string.
        /// </summary>
        public static byte[] twtfj(
            byte[] keyBlob)
        {
            // Runs the full public-key decode, including glgah on P and G, and keeps only Y.
            return zvzkc.Decode(keyBlob, false).Y;
        }

        /// <summary>
        /// Decodes public or private DH BCRYPT_DH_KEYBLOB key blob to a DiffieHellmanParameters structure.
        /// </summary>
        /// <param name="keyBlob">BCRYPT_DH_KEYBLOB with public or private key.</param>
        /// <param name="isPrivate">True = expect private key; False = expect public key.</param>
        private static global::Rebex.Security.Cryptography.DiffieHellmanParameters Decode(
            byte[] keyBlob,
            bool isPrivate)
        {
            if (keyBlob == null)
            {
                throw new global::System.ArgumentNullException("keyBlob");
            }

            global::pririvia.PacketStream reader = new global::pririvia.PacketStream(keyBlob);
            // The magic is the first 4-byte field. A private request accepts only the private
            // magic and a public request only the public one; neither falls back to the other.
            int magic = reader.opjgf();

            if (isPrivate && magic != 0x56504844)
            {
                throw new global::System.Security.Cryptography.CryptographicException(zvzkc.ExpectedPrivateKeyMessage);
            }
            if (!isPrivate && magic != 0x42504844)
            {
                throw new global::System.Security.Cryptography.CryptographicException(zvzkc.ExpectedPublicKeyMessage);
            }

            // key length
            int length = reader.opjgf();

            // key parameters
            byte[] prime = reader.hczkv(length);
            // G is read with the same byte count as P.
            byte[] generator = reader.hczkv(length);

            // public key
            byte[] publicKey = reader.hczkv(length);

            // Each value goes through ByteUtil.glgah before being stored, so the returned arrays
            // may not keep the blob's fixed field width.
            prime = global::pririvia.ByteUtil.glgah(prime);
            generator = global::pririvia.ByteUtil.glgah(generator);
            publicKey = global::pririvia.ByteUtil.glgah(publicKey);

            global::Rebex.Security.Cryptography.DiffieHellmanParameters parameters = new global::Rebex.Security.Cryptography.DiffieHellmanParameters()
            {
                P = prime,
                G = generator,
                Y = publicKey
            };

            // Decode expects Y before X in a private blob as well, so Y is filled for both kinds
            // and X is the fourth length-sized field.
            if (isPrivate)
            {
                // private key
                byte[] privateKey = reader.hczkv(length); privateKey = global::pririvia.ByteUtil.glgah(privateKey);
                parameters.X = privateKey;
            }

            return parameters;
        }

        /// <summary>
        /// Encodes DiffieHellmanParameters to BCRYPT_DH_KEYBLOB buffer.
        /// </summary>
        /// <param name="parameters">Parameters.</param>
        /// <param name="hasPrivateKey">True = contains private key.</param>
        /// <param name="hasPublicKey">True = contains public key.</param>
        public static byte[] bxxbk(
            global::Rebex.Security.Cryptography.DiffieHellmanParameters parameters,
            bool hasPrivateKey,
            bool hasPublicKey)
        {
            // When neither flag is set, the result is a parameters-only blob. It has no Y or X, a
            // different header type, a leading total-size field and its own magic.
            bool isParameterBlob = !hasPrivateKey && !hasPublicKey;

            // P and G are always required. Y must be non-empty only when hasPublicKey is set, and
            // X only when hasPrivateKey is set.
            if ((hasPublicKey && (parameters.Y == null || parameters.Y.Length == 0)) ||
                parameters.G == null ||
                parameters.P == null)
            {
                throw new global::System.Security.Cryptography.CryptographicException(zvzkc.InvalidParametersMessage);
            }

            if (hasPrivateKey)
            {
                if (parameters.X == null || parameters.X.Length == 0)
                {
                    throw new global::System.Security.Cryptography.CryptographicException(zvzkc.InvalidParametersMessage);
                }
            }

            // fix parameter lengths
            zvzkc.AdjustLengths(ref parameters, hasPrivateKey, hasPublicKey);

            // This is read after AdjustLengths, so it is P's possibly altered length, and every
            // field below is written at that width.
            int length = parameters.P.Length;

            int size = isParameterBlob ?
                global::System.Runtime.InteropServices.Marshal.SizeOf(typeof(global::pririvia.BCryptNative.DhParameterHeader)) :
                global::System.Runtime.InteropServices.Marshal.SizeOf(typeof(global::pririvia.BCryptNative.KeyBlobHeader));

            // P, G, Y, X
            size += length + length;
            // Example with a 256-byte P and both flags set: key-blob header plus 4 × 256 = 1024
            // bytes. With only the public flag it is the header plus 768, and with neither flag
            // the parameter header plus 512.
            if (hasPublicKey)
            {
                size += length;
            }
            if (hasPrivateKey)
            {
                size += length;
            }

            byte[] blob = new byte[size];

            global::pririvia.PacketStream writer = new global::pririvia.PacketStream(blob);

            // magic
            int magic = hasPrivateKey ? 0x56504844 :
                    hasPublicKey ? 0x42504844 :
                    0x4D504844;

            // A parameter blob begins with its total size, header included, ahead of the magic.
            if (isParameterBlob)
            {
                // blob size
                writer.getrk(size);
            }

            // magic
            writer.getrk(magic);

            // key length
            writer.getrk(length);

            // P
            writer.WriteBytes(parameters.P);

            // G
            writer.WriteBytes(parameters.G);

            // public key
            if (hasPublicKey)
            {
                // Y is written only when hasPublicKey is set, and X only when hasPrivateKey is
                // set, each in that order after G.
                writer.WriteBytes(parameters.Y);
            }

            // private key
            if (hasPrivateKey)
            {
                writer.WriteBytes(parameters.X);
            }

            return blob;
        }

        /// <summary>
        /// Adjusts the lengths of the DH parameters to the length of P.
        /// </summary>
        private static void AdjustLengths(
            ref global::Rebex.Security.Cryptography.DiffieHellmanParameters parameters,
            bool hasPrivateKey,
            bool hasPublicKey)
        {
            // P goes through glgah first, and its resulting length becomes the target for G, X and
            // Y.
            parameters.P = global::pririvia.ByteUtil.glgah(parameters.P);

            int length = parameters.P.Length;

            // Order matters here. A value longer than P first goes through glgah, and the second
            // check sees the result, so a value that comes out shorter than P is still passed to
            // pcdvb with P's length.
            if (parameters.G.Length > length)
            {
                parameters.G = global::pririvia.ByteUtil.glgah(parameters.G);
            }
            if (parameters.G.Length < length)
            {
                parameters.G = global::pririvia.ByteUtil.pcdvb(parameters.G, length);
            }

            // X and Y get the same two-step treatment, but only when their flag is set, so an
            // absent X or Y is never read.
            if (hasPrivateKey)
            {
                if (parameters.X.Length > length)
                {
                    parameters.X = global::pririvia.ByteUtil.glgah(parameters.X);
                }
                if (parameters.X.Length < length)
                {
                    parameters.X = global::pririvia.ByteUtil.pcdvb(parameters.X, length);
                }
            }

            if (hasPublicKey)
            {
                if (parameters.Y.Length > length)
                {
                    parameters.Y = global::pririvia.ByteUtil.glgah(parameters.Y);
                }
                if (parameters.Y.Length < length)
                {
                    parameters.Y = global::pririvia.ByteUtil.pcdvb(parameters.Y, length);
                }
            }
        }
    }
}
