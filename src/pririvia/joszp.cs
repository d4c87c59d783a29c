namespace pririvia
{
    /// <summary>
    /// Handles BCRYPT_DSAKEY_BLOB key format.
    /// </summary>
    internal class joszp :
        global::pririvia.vsuhi,
        global::pririvia.zwbbw,
        global::pririvia.ewwmx
    {
        private const int SeedLength = 0x14;

        private const int QLength = 0x14;

        /// <summary>
        /// Decodes the BCRYPT_DSAKEY_BLOB private key to a PrivateKeyInfo structure.
        /// </summary>
        /// <param name="keyBlob">Key blob.</param>
        public global::Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo bqizp(
            byte[] keyBlob)
        {
            return new global::Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo(this.Decode(keyBlob, true));
        }

        /// <summary>
        /// Encodes the PrivateKeyInfo structure to BCRYPT_DSAKEY_BLOB format.
        /// </summary>
        /// <param name="privateKeyInfo">Structure.</param>
        public byte[] loscr(
            global::Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo privateKeyInfo)
        {
            if (privateKeyInfo == null)
            {
                throw new global::System.ArgumentNullException("privateKeyInfo");
            }

            global::System.Security.Cryptography.DSAParameters parameters = privateKeyInfo.GetDSAParameters();
            return this.Encode(ref parameters, true);
        }

        /// <summary>
        /// Decodes a BCRYPT_DSAKEY_BLOB public key to a PublicKeyInfo structure.
        /// </summary>
        /// <param name="keyBlob">Key blob.</param>
        public global::Rebex.Security.Cryptography.Pkcs.PublicKeyInfo dbfsf(
            byte[] keyBlob)
        {
            return new global::Rebex.Security.Cryptography.Pkcs.PublicKeyInfo(this.Decode(keyBlob, false));
        }

        /// <summary>
        /// Encodes the PublicKeyInfo structure to BCRYPT_DSAKEY_BLOB format.
        /// </summary>
        /// <param name="publicKeyInfo">Structure.</param>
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
        /// Encodes DSA parameters to BCRYPT_DSAKEY_BLOB or BCRYPT_DSAPUBLIC_BLOB format.
        /// </summary>
        /// <param name="parameters">Parameters to encode.</param>
        /// <param name="isPrivate">True - DSAParameters contain a private key; False - DSAParameters contain a public key.</param>
        private byte[] Encode(
            ref global::System.Security.Cryptography.DSAParameters parameters,
            bool isPrivate)
        {
            // check structure
            global::pririvia.nwlam.zydcf(ref parameters, isPrivate);

            if (isPrivate)
            {
                // check private part
                global::pririvia.nwlam.yawhm(ref parameters);
            }

            // P size
            int pLength = parameters.P.Length;

            // key blob length
            int size = global::System.Runtime.InteropServices.Marshal.SizeOf(typeof(global::pririvia.BCryptNative.DsaKeyBlob)) +
                parameters.P.Length +
                parameters.G.Length +
                pLength;

            if (isPrivate)
            {
                size += joszp.QLength;
            }

            // key blob
            byte[] blob = new byte[size];

            global::pririvia.PacketStream writer = new global::pririvia.PacketStream(blob);

            int magic = isPrivate ? 0x56505344 : 0x42505344;

            writer.getrk(magic);

            // key size
            writer.getrk(parameters.P.Length);

            if (parameters.Counter <= 0 || parameters.Seed == null)
            {
                writer.vshje(global::pririvia.nwlam.pmujs, global::pririvia.joszp.SeedLength + 4);
            }
            else
            {
                writer.getrk(parameters.Counter);
                writer.WriteBytes(parameters.Seed);
            }

            writer.WriteBytes(parameters.Q);
            writer.WriteBytes(parameters.P);
            writer.WriteBytes(parameters.G);

            if (isPrivate)
            {
                writer.vnakw(pLength);
                writer.WriteBytes(parameters.X);
                return blob;
            }

            writer.WriteBytes(parameters.Y);
            return blob;
        }

        /// <summary>
        /// Decodes a public/private BCRYPT_DSAKEY_BLOB to DSAParameters.
        /// </summary>
        /// <param name="keyBlob">Blob to decode.</param>
        /// <param name="isPrivate">True - expect private key, False - expect public key.</param>
        private global::System.Security.Cryptography.DSAParameters Decode(
            byte[] keyBlob,
            bool isPrivate)
        {
            if (keyBlob == null)
            {
                throw new global::System.ArgumentNullException("keyBlob");
            }

            global::System.Security.Cryptography.DSAParameters parameters = default(global::System.Security.Cryptography.DSAParameters);

            global::pririvia.PacketStream reader = new global::pririvia.PacketStream(keyBlob);

            // check magic
            global::pririvia.nwlam.aayto(reader, isPrivate);

            // read header

            // key length
            int keyLength = reader.opjgf();

            // counter
            int counter = reader.opjgf();

            // Seed
            byte[] seed = reader.hczkv(joszp.SeedLength);

            // Q
            byte[] q = reader.hczkv(joszp.QLength);

            // P
            byte[] p = reader.hczkv(keyLength);

            // G
            byte[] g = reader.hczkv(keyLength);

            // public key
            byte[] y = reader.hczkv(keyLength);

            // private key
            byte[] x = isPrivate ? reader.hczkv(joszp.QLength) : null;

            parameters.Counter = counter;
            parameters.Seed = seed;
            parameters.P = p;
            parameters.Q = q;
            parameters.G = g;
            parameters.Y = y;

            if (isPrivate)
            {
                parameters.X = x;
            }

            return parameters;
        }
    }
}
