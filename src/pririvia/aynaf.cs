namespace pririvia
{
    /// <summary>
    /// Decoder.
    /// </summary>
    internal class aynaf : global::pririvia.IAsymmetricKeyAlgorithmAdapterInternal
    {
        private readonly global::pririvia.ejjws keyFactory;

        /// <summary>
        /// Private key info decoder.
        /// </summary>
        private aynaf(global::pririvia.ejjws factory)
        {
            this.keyFactory = factory;
        }

        /// <summary>
        /// Creates new instance of the decoder.
        /// </summary>
        public static global::pririvia.IAsymmetricKeyAlgorithmAdapterInternal ppqoa(
            string algorithm)
        {
            if (global::pririvia.myzat.qkpyx(algorithm) == 0)
            {
                return null;
            }
            ejjws factory = ejjws.xcfbw(algorithm, false);
            if (factory != null)
            {
                return new aynaf(factory);
            }
            return null;
        }

        /// <summary>
        /// Converts the object to JLtkn object.
        /// </summary>
        global::pririvia.IAsymmetricKeyInternal global::pririvia.IAsymmetricKeyAlgorithmAdapterInternal.FromPrivateKeyInfo(global::Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo privateKeyInfo)
        {
            myzat key = this.keyFactory.zathn();
            key.prcgj(privateKeyInfo);
            return key;
        }

        /// <summary>
        /// Converts the object to JLtkn object.
        /// </summary>
        global::pririvia.IAsymmetricKeyInternal global::pririvia.IAsymmetricKeyAlgorithmAdapterInternal.FromPublicKeyInfo(global::Rebex.Security.Cryptography.Pkcs.PublicKeyInfo publicKeyInfo)
        {
            myzat key = this.keyFactory.zathn();
            key.ytdqz(publicKeyInfo);
            return key;
        }

        /// <summary>
        /// Creates empty JLtkn object.
        /// </summary>
        global::pririvia.IAsymmetricKeyInternal global::pririvia.IAsymmetricKeyAlgorithmAdapterInternal.CreateKey()
        {
            myzat key = this.keyFactory.zathn();
            key.GetPublicKeyInfo();
            return key;
        }
    }
}
