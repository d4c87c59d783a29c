namespace pririvia
{
    /// <summary>
    /// Decoder.
    /// </summary>
    internal class aynaf : global::pririvia.azvxa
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
        public static global::pririvia.azvxa ppqoa(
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
        global::pririvia.jltkn global::pririvia.azvxa.yotoz(global::Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo privateKeyInfo)
        {
            myzat key = this.keyFactory.zathn();
            key.prcgj(privateKeyInfo);
            return key;
        }

        /// <summary>
        /// Converts the object to JLtkn object.
        /// </summary>
        global::pririvia.jltkn global::pririvia.azvxa.jyscm(global::Rebex.Security.Cryptography.Pkcs.PublicKeyInfo publicKeyInfo)
        {
            myzat key = this.keyFactory.zathn();
            key.ytdqz(publicKeyInfo);
            return key;
        }

        /// <summary>
        /// Creates empty JLtkn object.
        /// </summary>
        global::pririvia.jltkn global::pririvia.azvxa.tizbt()
        {
            myzat key = this.keyFactory.zathn();
            key.envjc();
            return key;
        }
    }
}
