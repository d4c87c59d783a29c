/*
 * Computes a TLS 1.3 shared secret from a single, non-hybrid key exchange algorithm and its named
 * group. cymic sends Diffie-Hellman keys down the FFDHE path, which passes the raw secret through
 * nhizn.ezdhc. Every other algorithm goes to the key material deriver.
 */
using System;
using Rebex.Net.Tls13;
using Rebex.Security.Cryptography;

namespace pririvia
{
    internal class ltttx : xvrmk, IDisposable
    {
        private readonly AsymmetricKeyAlgorithm keyAlgorithm;
        private readonly NamedGroup namedGroup;
        private bool disposed;

        public AsymmetricKeyAlgorithm smaqd {
            get {
                ThrowIfDisposed();
                return keyAlgorithm;
            }
        }

        public ltttx(AsymmetricKeyAlgorithm asymmetricKeyAlgorithm, NamedGroup group) {
            if (asymmetricKeyAlgorithm == null) {
                throw new ArgumentNullException("asymmetricKeyAlgorithm");
            }

            keyAlgorithm = asymmetricKeyAlgorithm;
            namedGroup = group;
            disposed = false;
        }

        public ivwhy cymic(ArraySlice<byte> peerPublicKey, KeyDerivationParameters parameters, out System.Nullable<ArraySlice<byte>> extraSecret) {
            ThrowIfDisposed();
            extraSecret = null;
            if (smaqd.Algorithm != AsymmetricKeyAlgorithmId.DiffieHellman) {
                return DeriveAgreedSecret(peerPublicKey, parameters);
            }

            return DeriveFfdheSecret(peerPublicKey, parameters);
        }

        /// <summary>
        /// smaqd checks the disposed flag, so the flag is set only after the algorithm has been
        /// disposed; otherwise the getter would throw.
        /// </summary>
        public void Dispose() {
            if (disposed) {
                return;
            }

            smaqd?.Dispose();
            disposed = true;
        }

        private ivwhy DeriveAgreedSecret(ArraySlice<byte> peerPublicKey, KeyDerivationParameters parameters) {
            using KeyMaterialDeriver keyMaterialDeriver = smaqd.GetKeyMaterialDeriver(peerPublicKey.ToArray());
            // The key material is derived before the ruyck check. For that group, when
            // ByteUtil.fxoyp matches the result of dilvg against lmhsz.scxgm, a fatal
            // IllegalParameter alert is raised and the derived bytes are never returned.
            byte[] array = keyMaterialDeriver.DeriveKeyMaterial(parameters);
            if (namedGroup == NamedGroup.ruyck && ByteUtil.fxoyp((ArraySlice<byte>)smaqd.dilvg(peerPublicKey.ToArray()), (ArraySlice<byte>)lmhsz.scxgm)) {
                throw new Tls13HandshakeException("Invalid shared secret derived from X25519 key exchange.", (Optional<Tls13Alert>)new Tls13Alert(Tls13AlertLevel.Fatal, Tls13AlertDescription.IllegalParameter));
            }

            return new ivwhy((ArraySlice<byte>)array);
        }

        private ivwhy DeriveFfdheSecret(ArraySlice<byte> peerPublicKey, KeyDerivationParameters parameters) {
            // The group parameters come from the FFDHE table, and a named group without an entry
            // there fails the handshake.
            if (!DiffieHellmanHelper.TryGetGroup(namedGroup.ToFfdheGroup(), out DiffieHellmanParameters groupParameters))
                throw new Tls13HandshakeException("Unsupported FFDHE group.");

            byte[] p = smaqd.dilvg(peerPublicKey.ToArray());
            // The raw secret goes through pcdvb with the byte length of the group prime P before
            // it is handed to nhizn.ezdhc.
            p = ByteUtil.pcdvb(p, groupParameters.P.Length);
            return new ivwhy((ArraySlice<byte>)nhizn.ezdhc((ArraySlice<byte>)parameters.HmacKey, new fpvae((ArraySlice<byte>)p), (int)rnazv.yknkl(parameters.HashAlgorithm), parameters.HashAlgorithm));
        }

        private void ThrowIfDisposed() {
            if (disposed) {
                ThrowHelper.ThrowObjectDisposed(GetType());
            }
        }
    }
}
