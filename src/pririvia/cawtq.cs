/*
 * Converts DSA keys between the CNG blob that starts with a DsaKeyBlobV2 header and the
 * PrivateKeyInfo/PublicKeyInfo types, going through DSAParameters. The four public members are
 * thin wrappers. The decoders pass the blob to Decode and wrap the parameters it returns. The
 * encoders null-check the info object, pull out its DSAParameters and call Encode. Encode and
 * Decode must agree on one field order: magic, key size, hash algorithm, a fixed field, seed
 * length, group size, counter, seed, Q, P, G, then a keySize-long Y slot and, for private keys, X.
 */
namespace pririvia
{
    /// <summary>
    /// Handles BCRYPT_DSA_PRIVATE_BLOB key format.
    /// </summary>
    internal class cawtq :
        global::pririvia.vsuhi,
        global::pririvia.zwbbw,
        global::pririvia.ewwmx
    {
        /// <summary>
        /// Decodes the BCRYPT_DSA_PRIVATE_BLOB key blob to PrivateKeyInfo.
        /// </summary>
        /// <param name="keyBlob">Key blob.</param>
        public global::Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo bqizp(
            byte[] keyBlob)
        {
            // Decode throws ArgumentNullException for a null blob. Passing true makes Decode
            // require a private-key magic and read X after the Y slot.
            return new global::Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo(this.Decode(keyBlob, true));
        }

        /// <summary>
        /// Encodes the PrivateKeyInfo structure to BCRYPT_DSA_PRIVATE_BLOB format.
        /// </summary>
        public byte[] loscr(
            global::Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo privateKeyInfo)
        {
            if (privateKeyInfo == null)
            {
                throw new global::System.ArgumentNullException("privateKeyInfo");
            }

            global::System.Security.Cryptography.DSAParameters parameters = privateKeyInfo.GetDSAParameters();
            // Passing true makes Encode check that X is present, write the private magic and
            // append X.
            return this.Encode(ref parameters, true);
        }

        /// <summary>
        /// Decodes the BCRYPT_DSA_PUBLIC_BLOB public key blob to PublicKeyInfo.
        /// </summary>
        public global::Rebex.Security.Cryptography.Pkcs.PublicKeyInfo dbfsf(
            byte[] keyBlob)
        {
            return new global::Rebex.Security.Cryptography.Pkcs.PublicKeyInfo(this.Decode(keyBlob, false));
        }

        /// <summary>
        /// Encodes the PublicKeyInfo structure to BCRYPT_DSA_PUBLIC_BLOB format.
        /// </summary>
        public byte[] wgdrn(
            global::Rebex.Security.Cryptography.Pkcs.PublicKeyInfo publicKeyInfo)
        {
            if (publicKeyInfo == null)
            {
                throw new global::System.ArgumentNullException("publicKeyInfo");
            }

            global::System.Security.Cryptography.DSAParameters parameters = publicKeyInfo.GetDSAParameters();
            return this.Encode(ref parameters, false);
        }

        /// <summary>
        /// Encodes DSA parameters to BCRYPT_DSA_PRIVATE_BLOB or BCRYPT_DSA_PUBLIC_BLOB format.
        /// </summary>
        private byte[] Encode(
            ref global::System.Security.Cryptography.DSAParameters parameters,
            bool isPrivate)
        {
            // check structure
            global::pririvia.nwlam.zydcf(ref parameters, isPrivate);

            // Encoding a private key also requires X. zydcf has already checked P, Q and G, and it
            // only requires Y for public keys.
            if (isPrivate)
            {
                // check private part
                global::pririvia.nwlam.yawhm(ref parameters);
            }

            // Q size
            int groupSize = parameters.Q.Length;

            // P size
            int keySize = parameters.P.Length;

            // key blob length
            int size = global::System.Runtime.InteropServices.Marshal.SizeOf(typeof(global::pririvia.BCryptNative.DsaKeyBlobV2)) +
                ((parameters.Seed != null && parameters.Counter > 0) ? parameters.Seed.Length : groupSize) + // dwSeedLength
                groupSize + // Q
                parameters.P.Length +
                parameters.G.Length +
                keySize;

            // Example with a 256-byte P and G, a 32-byte Q and no seed: the header plus 32 for the
            // seed slot, 32 for Q, and 256 each for P, G and the Y slot gives header + 832. A
            // 32-byte X raises this to header + 864.
            if (isPrivate)
            {
                size += parameters.X.Length;
            }

            // key blob
            byte[] blob = new byte[size];
            global::pririvia.PacketStream writer = new global::pririvia.PacketStream(blob);

            // These are the private and public magic values. When decoding, nwlam.aayto accepts
            // them alongside the DSA magics used by the other DSA blob class.
            int magic = isPrivate ? 0x32565044 : 0x32425044;

            writer.getrk(magic);

            // key size
            writer.getrk(keySize);

            // The hash algorithm is inferred from Q's byte length through fhhzj.fdnxg. A 32-byte Q
            // gives Sha256. Any Q length other than 20, 32 or 64 throws
            // ArgumentOutOfRangeException before anything else is written.
            global::pririvia.BCryptNative.DsaHashAlgorithm hashAlgorithm = global::pririvia.fhhzj.fdnxg(groupSize);

            writer.getrk((int)hashAlgorithm);
            // Writes the constant 1 into the header field that Decode reads and discards right
            // after the hash algorithm.
            writer.getrk(1);

            // Without both a positive Counter and a non-null Seed, the seed length is recorded as
            // the group size. The counter-plus-seed area of groupSize + 4 bytes is then handed to
            // vshje with nwlam.pmujs. This condition mirrors the seed term in the size
            // computation, so the two must be changed together or the writes will not match the
            // allocated length.
            if (parameters.Counter <= 0 || parameters.Seed == null)
            {
                writer.getrk(groupSize);
                writer.getrk(groupSize);
                writer.vshje(global::pririvia.nwlam.pmujs, groupSize + 4);
            }
            else
            {
                writer.getrk(parameters.Seed.Length);
                writer.getrk(groupSize);
                // The counter is written with hihor, while the other header integers use getrk.
                // Decode reads it back with nbtge.
                writer.hihor(parameters.Counter);
                writer.WriteBytes(parameters.Seed);
            }

            writer.WriteBytes(parameters.Q);
            writer.WriteBytes(parameters.P);
            writer.WriteBytes(parameters.G);

            // A private blob still reserves keySize bytes where Y would go. vnakw(keySize) is
            // called for that slot before X is written, which matches Decode reading a Y-sized
            // field before X.
            if (isPrivate)
            {
                writer.vnakw(keySize);
                writer.WriteBytes(parameters.X);
                return blob;
            }

            writer.WriteBytes(parameters.Y);
            return blob;
        }

        /// <summary>
        /// Decodes public / private BCRYPT_DSA_PRIVATE_BLOB or BCRYPT_DSA_PUBLIC_BLOB data.
        /// </summary>
        /// <param name="keyBlob">Blob to decode.</param>
        /// <param name="isPrivate">True - expect private key; False - expect public key.</param>
        private global::System.Security.Cryptography.DSAParameters Decode(
            byte[] keyBlob,
            bool isPrivate)
        {
            if (keyBlob == null)
            {
                throw new global::System.ArgumentNullException("keyBlob");
            }

            global::System.Security.Cryptography.DSAParameters parameters = default(global::System.Security.Cryptography.DSAParameters);

            // Reading is strictly sequential, so every length used below comes from a header field
            // read earlier.
            global::pririvia.PacketStream reader = new global::pririvia.PacketStream(keyBlob);

            // check magic constant
            global::pririvia.nwlam.aayto(reader, isPrivate);

            // read header

            // key size
            int keySize = reader.opjgf();

            // hash algorithm
            reader.opjgf();

            // Standard dwFlags field
            reader.opjgf();

            // dwSeedLength
            int seedLength = reader.opjgf();

            // group size
            int groupSize = reader.opjgf();

            // counter
            int counter = reader.nbtge();

            // seed
            byte[] seed = reader.hczkv(seedLength);

            // Q
            byte[] q = reader.hczkv(groupSize);

            // P
            byte[] p = reader.hczkv(keySize);

            // G
            byte[] g = reader.hczkv(keySize);

            // public key
            byte[] y = reader.hczkv(keySize);

            // private key
            byte[] x = isPrivate ? reader.hczkv(groupSize) : null;

            // The hash algorithm and the fixed header field are read and dropped, so only the
            // counter, seed, P, Q, G, Y and, for private blobs, X reach the result. Y is filled
            // even for private blobs because both layouts carry that slot.
            parameters.Counter = counter;
            parameters.Seed = seed;
            parameters.P = p;
            parameters.Q = q;

            parameters.G = g;
            parameters.Y = y;

            // X is read with the group size taken from the header, not with the key size.
            if (isPrivate)
            {
                parameters.X = x;
            }

            return parameters;
        }
    }
}
