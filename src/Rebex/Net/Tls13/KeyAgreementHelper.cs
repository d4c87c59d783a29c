/*
 * Keeps a per-instance list of supported TLS named groups, which the constructor fills. It turns a
 * named group plus key material into a server key object after checking the group against that
 * list. The explicit interface members forward unchanged to the two CreateServerKey overloads and
 * to IsNamedGroupSupported. Dispose clears the list once, and every later call then fails in
 * EnsureNotDisposed instead of reporting a group as unsupported.
 */
using NamedGroup = pririvia.NamedGroup;
using TransportRole = pririvia.ConnectionEnd;
using IKeyAgreementHelper = pririvia.axgcx;
using ServerKey = pririvia.xvrmk;
using AsymmetricKey = pririvia.ltttx;
using KeyExchange = pririvia.gxcgy;
using PrivatePublicKeyForNamedGroup = pririvia.PrivatePublicServerKeyPair;
using System;
using System.Collections.Generic;
using Rebex.Security.Cryptography;

namespace Rebex.Net.Tls13
{
    /// <summary>
    /// Provides a default implementation of <see cref="IKeyAgreementHelper"/> which declares the supported named groups for TLS key agreement and creates server keys for them.
    /// </summary>
    internal class KeyAgreementHelper : IKeyAgreementHelper, IDisposable
    {
        private const string UnsupportedNamedGroup = "Unsupported named group ('{0}').";
        /// <summary>
        /// Membership in this list decides IsNamedGroupSupported. ResetSupportedAlgorithms fills
        /// it, and DisposeImpl empties it.
        /// </summary>
        private List<NamedGroup> supportedAlgorithms;
        private bool disposed;

        public KeyAgreementHelper()
        {
            this.ResetSupportedAlgorithms();

            this.disposed = false;
        }

        public ServerKey CreateServerKey(TransportRole role, NamedGroup namedGroup,
            pririvia.Optional<AsymmetricKeyAlgorithm> privateKey)
        {
            this.EnsureNotDisposed();

            // Checks run in this order: disposal, then group support, then key presence. So an
            // unsupported group passed with an empty key reports the group, not the key.
            if (!this.IsNamedGroupSupported(namedGroup))
            {
                throw new ArgumentException(pririvia.StringUtil.Format(UnsupportedNamedGroup, EnumUtil.ToLogString((NamedGroup?)namedGroup)));
            }

            if (privateKey.IsEmpty)
            {
                throw new ArgumentException("privateKey");
            }

            // The private key value and the named group are handed to the AsymmetricKey
            // constructor as they are; the role is not passed on.
            return new AsymmetricKey(privateKey.GetValue(), namedGroup);
        }

        public ServerKey CreateServerKey(TransportRole role, PrivatePublicKeyForNamedGroup privatePublicKeyForNamedGroup)
        {
            this.EnsureNotDisposed();

            if (privatePublicKeyForNamedGroup == null)
            {
                throw new ArgumentNullException("privatePublicKeyForNamedGroup");
            }

            // A pair that is not post-quantum and carries an Algorithm goes through the first
            // overload and becomes an AsymmetricKey. Any other pair, whether post-quantum or
            // lacking an Algorithm, is checked for support here and wrapped together with the role
            // in a KeyExchange.
            if (!privatePublicKeyForNamedGroup.IsPostQuantum && privatePublicKeyForNamedGroup.Algorithm.HasValue)
            {
                return this.CreateServerKey(role, privatePublicKeyForNamedGroup.NamedGroup,
                    privatePublicKeyForNamedGroup.Algorithm);
            }

            if (!this.IsNamedGroupSupported(privatePublicKeyForNamedGroup.NamedGroup))
            {
                throw new ArgumentException(pririvia.StringUtil.Format(UnsupportedNamedGroup,
                    EnumUtil.ToLogString((NamedGroup?)privatePublicKeyForNamedGroup.NamedGroup)));
            }

            return new KeyExchange(role, privatePublicKeyForNamedGroup);
        }

        /// <summary>
        /// Determines whether specified named group is supported
        /// </summary>
        public bool IsNamedGroupSupported(NamedGroup namedGroup)
        {
            this.EnsureNotDisposed();

            return this.supportedAlgorithms.Contains(namedGroup);
        }

        /// <summary>
        /// Because these members forward to the public methods, the disposal and support checks
        /// also apply to calls made through the interface.
        /// </summary>
        ServerKey IKeyAgreementHelper.pripb(TransportRole role, NamedGroup namedGroup, pririvia.Optional<AsymmetricKeyAlgorithm> privateKey)
        {
            return this.CreateServerKey(role, namedGroup, privateKey);
        }

        ServerKey IKeyAgreementHelper.drtiy(TransportRole role, PrivatePublicKeyForNamedGroup privatePublicKeyForNamedGroup)
        {
            return this.CreateServerKey(role, privatePublicKeyForNamedGroup);
        }

        bool IKeyAgreementHelper.hqnnw(NamedGroup namedGroup)
        {
            return this.IsNamedGroupSupported(namedGroup);
        }

        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }

            // The flag is set only after cleanup, and repeated calls return early, so the list is
            // cleared only once.
            DisposeImpl(true);

            this.disposed = true;
        }

        protected void DisposeImpl(bool disposing)
        {
            if (disposing)
            {
                // Clearing the list would make later support checks false, but EnsureNotDisposed
                // throws before any of them is reached.
                this.supportedAlgorithms.Clear();
            }
        }

        protected virtual void EnsureNotDisposed()
        {
            if (this.disposed)
            {
                pririvia.ThrowHelper.ThrowObjectDisposed(this.GetType());
            }
        }

        private void ResetSupportedAlgorithms()
        {
            // A new list is created on each call, so this instance owns it, and the Clear in
            // DisposeImpl affects no other helper.
            this.supportedAlgorithms = new List<NamedGroup>
            {
                NamedGroup.secp256r1,
                NamedGroup.secp384r1,
                NamedGroup.secp521r1,
                NamedGroup.brainpoolP256r1tls13,
                NamedGroup.brainpoolP384r1tls13,
                NamedGroup.brainpoolP512r1tls13,
                NamedGroup.ffdhe2048,
                NamedGroup.ffdhe3072,
                NamedGroup.ffdhe4096,
                NamedGroup.ffdhe6144,
                NamedGroup.ffdhe8192,
                NamedGroup.x25519,
                NamedGroup.X25519MLKEM768,
                NamedGroup.SecP256r1MLKEM768,
                NamedGroup.SecP384r1MLKEM1024,
            };
        }
    }
}
