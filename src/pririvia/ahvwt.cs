namespace pririvia
{
    /// <summary>
    /// Key derivation function object.
    /// </summary>
    [global::System.Security.SecuritySafeCritical]
    internal class ahvwt : global::Rebex.Security.Cryptography.KeyMaterialDeriver
    {
        private readonly global::pririvia.BCryptNative.SafeKeyHandle publicKey;
        private readonly global::pririvia.BCryptNative.SafeKeyHandle privateKey;

        private global::pririvia.BCryptNative.SafeSecretHandle secret;

        /// <summary>
        /// Takes the key handles; the public key is disposed later.
        /// </summary>
        public ahvwt(
            global::pririvia.BCryptNative.SafeKeyHandle privateKeyHandle,
            global::pririvia.BCryptNative.SafeKeyHandle publicKeyHandle)
        {
            this.privateKey = privateKeyHandle;
            this.publicKey = publicKeyHandle;
        }

        /// <summary>
        /// Destroys the native state.
        /// </summary>
        [global::System.Security.SecuritySafeCritical]
        private void ReleaseKeys()
        {
            this.publicKey.Dispose();
        }

        /// <summary>
        /// Disposes/finalizes the object.
        /// </summary>
        internal override void bkdzm(
            bool disposing)
        {
            if (disposing)
            {
                // managed
                this.ReleaseKeys();
            }

            // always
            base.bkdzm(disposing);
        }

        /// <summary>
        /// Derives a secret using the chosen KDF according to the NIST Special Publication 800-56A specifications.
        /// </summary>
        /// <param name="parameters">Key derivation parameters.</param>
        public override byte[] DeriveKeyMaterial(
            global::Rebex.Security.Cryptography.KeyDerivationParameters parameters)
        {
            switch (parameters.KeyDerivationFunction)
            {
                case "HASH":
                    return this.DeriveHash(parameters);
                case "HMAC":
                    return this.DeriveHmac(parameters);
                case "TLS_PRF":
                    return this.DeriveTlsPrf(parameters);
                case "TRUNCATE":
                    return this.DeriveTruncate();
            }
            throw new global::System.Security.Cryptography.CryptographicException("Unsupported key derivation function.");
        }

        /// <summary>
        /// Derives a shared secret using a truncation of the original shared secret.
        /// </summary>
        private byte[] DeriveTruncate()
        {
            using (global::pririvia.BCryptNative.SafeSecretHandle agreedSecret = this.AgreeSecret())
            {
                return DeriveKey(global::pririvia.ArraySlice<global::pririvia.ahvtg>.Empty, agreedSecret, "TRUNCATE");
            }
        }

        /// <summary>
        /// Derives a shared secret using a keyed hashing function approved in NIST Special Publication 800-56A.
        /// </summary>
        private byte[] DeriveHmac(
            global::Rebex.Security.Cryptography.KeyDerivationParameters parameters)
        {
            using (global::pririvia.BCryptNative.SafeSecretHandle agreedSecret = this.AgreeSecret())
            {
                bool hasHmacKey = parameters.HmacKey != null && parameters.HmacKey.Length != 0;

                // compute parameter count
                int count = this.CountHashAlgorithm(parameters) + this.CountSecretPrepend(parameters) + this.CountSecretAppend(parameters) + this.CountOptional(hasHmacKey);
                if (count == 0)
                {
                    // if no other parameters are specified, the hash algorithm is passed directly in pbInput
                    return DeriveKey(global::pririvia.ArraySlice<global::pririvia.ahvtg>.Empty, agreedSecret, "HMAC", global::pririvia.BCryptNative.KdfUseSecretAsHmacKeyFlag);
                }

                // create parameter set
                global::pririvia.ArraySlice<global::pririvia.ahvtg> parameterSet = global::pririvia.ArrayUtil.AsReadOnlyMemory<global::pririvia.ahvtg>(new global::pririvia.ahvtg[count]);

                // iterator
                global::pririvia.frkks<global::pririvia.ahvtg, global::pririvia.xoiaq<global::pririvia.ahvtg>> iterator = global::pririvia.tjbqw.ppfsb(parameterSet.yrttp);

                // set properties
                AddHashAlgorithm(parameters, ref iterator);
                AddSecretPrepend(parameters, ref iterator);
                AddSecretAppend(parameters, ref iterator);

                // hmac key
                if (hasHmacKey)
                {
                    global::pririvia.ahvtg hmacKey = new global::pririvia.ahvtg(global::pririvia.BCryptNative.KdfBufferType.HmacKey, parameters.HmacKey);
                    iterator.iqvzq(hmacKey);
                }

                return DeriveKey(parameterSet, agreedSecret, "HMAC", hasHmacKey ? 0 : global::pririvia.BCryptNative.KdfUseSecretAsHmacKeyFlag);
            }
        }

        /// <summary>
        /// Derives a shared secret using the TLS PRF described in IETF RFC 5246.
        /// </summary>
        private byte[] DeriveTlsPrf(
            global::Rebex.Security.Cryptography.KeyDerivationParameters parameters)
        {
            if (parameters.txzip == null || parameters.txzip.Length == 0)
            {
                throw new global::System.Security.Cryptography.CryptographicException("Label required.");
            }

            if (parameters.wodui == null || parameters.wodui.Length == 0)
            {
                throw new global::System.Security.Cryptography.CryptographicException("Seed required.");
            }

            using (global::pririvia.BCryptNative.SafeSecretHandle agreedSecret = this.AgreeSecret())
            {
                bool hasVersion = parameters.coudv != 0;

                // compute parameter count
                int count = 2 + this.CountHashAlgorithm(parameters) + this.CountOptional(hasVersion);

                // create parameter set
                global::pririvia.ArraySlice<global::pririvia.ahvtg> parameterSet = global::pririvia.ArrayUtil.AsReadOnlyMemory<global::pririvia.ahvtg>(new global::pririvia.ahvtg[count]);

                // iterator
                global::pririvia.frkks<global::pririvia.ahvtg, global::pririvia.xoiaq<global::pririvia.ahvtg>> iterator = global::pririvia.tjbqw.ppfsb(parameterSet.yrttp);

                global::pririvia.ahvtg label = new global::pririvia.ahvtg(global::pririvia.BCryptNative.KdfBufferType.TlsPrfLabel, parameters.txzip);
                iterator.iqvzq(label);

                global::pririvia.ahvtg seed = new global::pririvia.ahvtg(global::pririvia.BCryptNative.KdfBufferType.TlsPrfSeed, parameters.wodui);
                iterator.iqvzq(seed);

                if (hasVersion)
                {
                    global::pririvia.ahvtg version = new global::pririvia.ahvtg(global::pririvia.BCryptNative.KdfBufferType.TlsPrfProtocol, (object)parameters.coudv);
                    iterator.iqvzq(version);
                }

                // set properties
                AddHashAlgorithm(parameters, ref iterator);

                return DeriveKey(parameterSet, agreedSecret, "TLS_PRF");
            }
        }

        /// <summary>
        /// Returns 1 if the optional parameter is present, otherwise 0.
        /// </summary>
        private int CountOptional(
            bool isPresent)
        {
            if (!isPresent)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Derives key material from the agreed secret using the specified KDF and parameters.
        /// </summary>
        private static byte[] DeriveKey(
            global::pririvia.ArraySlice<global::pririvia.ahvtg> parameterSet,
            global::pririvia.BCryptNative.SafeSecretHandle agreedSecret,
            string kdf,
            int flags = 0)
        {
            using (global::pririvia.rpiah buffers = parameterSet.IsEmpty ? null : new rpiah(parameterSet))
            {
                global::pririvia.BCryptNative.BCryptBufferDesc bufferDescriptor = buffers != null ? buffers.ljguy() : global::pririvia.rpiah.mxmsi;

                uint length;

                // get buffer size
                global::pririvia.ahvwt.CheckResult(global::pririvia.BCryptNative.BCryptDeriveKey(agreedSecret, kdf, ref bufferDescriptor, null, 0, out length, (uint)flags));

                // derive
                byte[] result = new byte[(int)length];
                global::pririvia.ahvwt.CheckResult(global::pririvia.BCryptNative.BCryptDeriveKey(agreedSecret, kdf, ref bufferDescriptor, result, length, out length, (uint)flags));

                return result;
            }
        }

        /// <summary>
        /// Derives a shared secret using a hash function.
        /// </summary>
        private byte[] DeriveHash(
            global::Rebex.Security.Cryptography.KeyDerivationParameters parameters)
        {
            using (global::pririvia.BCryptNative.SafeSecretHandle agreedSecret = this.AgreeSecret())
            {
                // compute parameter count
                int count = this.CountHashAlgorithm(parameters) + this.CountSecretPrepend(parameters) + this.CountSecretAppend(parameters);
                if (count == 0)
                {
                    // if no other parameters are specified, the hash algorithm is passed directly in pbInput
                    return DeriveKey(global::pririvia.ArraySlice<global::pririvia.ahvtg>.Empty, agreedSecret, "HASH");
                }

                // create parameter set
                global::pririvia.ArraySlice<global::pririvia.ahvtg> parameterSet = global::pririvia.ArrayUtil.AsReadOnlyMemory<global::pririvia.ahvtg>(new global::pririvia.ahvtg[count]);

                // iterator
                global::pririvia.frkks<global::pririvia.ahvtg, global::pririvia.xoiaq<global::pririvia.ahvtg>> iterator = global::pririvia.tjbqw.ppfsb(parameterSet.yrttp);

                // set properties
                AddHashAlgorithm(parameters, ref iterator);
                AddSecretPrepend(parameters, ref iterator);
                AddSecretAppend(parameters, ref iterator);

                return DeriveKey(parameterSet, agreedSecret, "HASH");
            }
        }

        /// <summary>
        /// Returns 1 if the BCRYPT_KDF_SECRET_APPEND parameter is needed, otherwise 0.
        /// </summary>
        private int CountSecretAppend(
            global::Rebex.Security.Cryptography.KeyDerivationParameters parameters)
        {
            if (parameters.SecretAppend == null || parameters.SecretAppend.Length == 0)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Returns 1 if the BCRYPT_KDF_SECRET_PREPEND parameter is needed, otherwise 0.
        /// </summary>
        private int CountSecretPrepend(
            global::Rebex.Security.Cryptography.KeyDerivationParameters parameters)
        {
            if (parameters.SecretPrepend == null || parameters.SecretPrepend.Length == 0)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Returns 1 if the BCRYPT_KDF_HASH_ALGORITHM parameter is needed, otherwise 0.
        /// </summary>
        private int CountHashAlgorithm(
            global::Rebex.Security.Cryptography.KeyDerivationParameters parameters)
        {
            if (parameters.HashAlgorithm == default(global::Rebex.Security.Cryptography.HashingAlgorithmId))
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Sets the BCRYPT_KDF_SECRET_APPEND parameter.
        /// </summary>
        private static void AddSecretAppend(
            global::Rebex.Security.Cryptography.KeyDerivationParameters parameters,
            ref global::pririvia.frkks<global::pririvia.ahvtg, global::pririvia.xoiaq<global::pririvia.ahvtg>> iterator)
        {
            // BCRYPT_KDF_SECRET_APPEND: the data is appended to the generated secret before returning it to the caller of the BCryptDeriveKey function
            if (parameters.SecretAppend != null && parameters.SecretAppend.Length != 0)
            {
                global::pririvia.ahvtg item = new global::pririvia.ahvtg(global::pririvia.BCryptNative.KdfBufferType.SecretAppend, parameters.SecretAppend);
                iterator.iqvzq(item);
            }
        }

        /// <summary>
        /// Sets the BCRYPT_KDF_SECRET_PREPEND parameter.
        /// </summary>
        private static void AddSecretPrepend(
            global::Rebex.Security.Cryptography.KeyDerivationParameters parameters,
            ref global::pririvia.frkks<global::pririvia.ahvtg, global::pririvia.xoiaq<global::pririvia.ahvtg>> iterator)
        {
            // BCRYPT_KDF_SECRET_PREPEND: the data is prepended to the generated secret before the secret is turned into the derived key
            if (parameters.SecretPrepend != null && parameters.SecretPrepend.Length != 0)
            {
                global::pririvia.ahvtg item = new global::pririvia.ahvtg(global::pririvia.BCryptNative.KdfBufferType.SecretPrepend, parameters.SecretPrepend);
                iterator.iqvzq(item);
            }
        }

        /// <summary>
        /// Sets the BCRYPT_KDF_HASH_ALGORITHM parameter.
        /// </summary>
        private static void AddHashAlgorithm(
            global::Rebex.Security.Cryptography.KeyDerivationParameters parameters,
            ref global::pririvia.frkks<global::pririvia.ahvtg, global::pririvia.xoiaq<global::pririvia.ahvtg>> iterator)
        {
            // BCRYPT_KDF_HASH_ALGORITHM: Name of the hash algorithm to use for this KDF
            if (parameters.HashAlgorithm != default(global::Rebex.Security.Cryptography.HashingAlgorithmId))
            {
                global::pririvia.ahvtg item = new global::pririvia.ahvtg(global::pririvia.BCryptNative.KdfBufferType.HashAlgorithm, parameters.HashAlgorithm.ToString());
                iterator.iqvzq(item);
            }
        }

        /// <summary>
        /// Checks secret agreement result code.
        /// </summary>
        private static void CheckResult(
            uint status)
        {
            global::pririvia.BCryptNative.CheckStatus(status);
        }

        /// <summary>
        /// Creates the secret agreement from the private and public keys.
        /// </summary>
        private global::pririvia.BCryptNative.SafeSecretHandle AgreeSecret()
        {
            global::pririvia.ahvwt.CheckResult(global::pririvia.BCryptNative.BCryptSecretAgreement(
                this.privateKey,
                this.publicKey,
                out this.secret,
                0));
            return this.secret;
        }
    }
}
