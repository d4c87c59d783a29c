/*
 * Computes the shared secret for a hybrid TLS 1.3 key share held in an sgkzn pair, which joins a
 * classical key with an ML-KEM part. cymic obtains the classical secret and the KEM secret and
 * joins them in the order the group requires. It then passes the result to nhizn.ezdhc with the
 * handshake's HMAC key and hash algorithm.
 */
using System;
using Rebex;
using Rebex.Net.Tls13;
using Rebex.Security.Cryptography;

namespace pririvia
{
    internal class gxcgy : xvrmk, IDisposable {
        public const int mkohp = 32;
        public const int pfjas = 64;
        public const int lvnuy = 64;
        public const int qbacc = 80;

        private readonly ConnectionEnd endpointRole;
        private readonly PrivatePublicServerKeyPair hybridKeyPair;
        private bool disposed;

        /// <summary>
        /// The instance owns the key pair and disposes it in Dispose.
        /// </summary>
        public gxcgy(ConnectionEnd role, PrivatePublicServerKeyPair hybridPrivatePublicKeyPair) {
            if (hybridPrivatePublicKeyPair == null) {
                throw new ArgumentNullException("hybridPrivatePublicKeyPair");
            }

            endpointRole = role;
            hybridKeyPair = hybridPrivatePublicKeyPair;
        }

        /// <summary>
        /// Only the vcnod, rjlln and bqlpa groups are handled, and any other group throws
        /// ArgumentOutOfRangeException. extraSecret is always left null.
        /// </summary>
        public ivwhy cymic(ArraySlice<byte> peerKeyShare, KeyDerivationParameters parameters, out ArraySlice<byte>? extraSecret) {
            ThrowIfDisposed();
            extraSecret = null;
            NamedGroup type = hybridKeyPair.NamedGroup;
            if (type == NamedGroup.vcnod || type == NamedGroup.rjlln || type == NamedGroup.bqlpa) {
                sgkzn keyPair = (sgkzn)(object)hybridKeyPair.KeyPair;
                byte[] classicalSecret = keyPair.Algorithm.GetValue().dilvg(keyPair.ghwyu.PublicKey.ToArray());
                // For vcnod only, the handshake is aborted with a fatal IllegalParameter alert
                // when ByteUtil.fxoyp matches the classical secret against lmhsz.scxgm.
                if (hybridKeyPair.NamedGroup == NamedGroup.vcnod && ByteUtil.fxoyp((ArraySlice<byte>)classicalSecret, (ArraySlice<byte>)lmhsz.scxgm)) {
                    throw new Tls13HandshakeException("Invalid shared secret derived from X25519 key exchange.", (Optional<Tls13Alert>)new Tls13Alert(Tls13AlertLevel.Fatal, Tls13AlertDescription.IllegalParameter));
                }
                byte[] kemSecret;
                // In the txvgr role the KEM object processes the stored ciphertext jothe. In the
                // other role the secret is bfufb, which olqcg.Validate fills when sgkzn builds a
                // botwi share.
                if (endpointRole == ConnectionEnd.txvgr) {
                    kemSecret = keyPair.axdvu.Kem.GetValue().qoizv(keyPair.axdvu.jothe.ToArray());
                } else {
                    kemSecret = keyPair.axdvu.bfufb.ToArray();
                }
                ArraySlice<byte> combinedSecret;
                // The order matches the key share layout in sgkzn: vcnod puts the KEM part first,
                // while rjlln and bqlpa put the classical part first.
                switch (hybridKeyPair.NamedGroup)
                {
                    case NamedGroup.vcnod: combinedSecret = ArrayUtil.AsMemory(kemSecret).ConcatWith((ArraySlice<byte>)classicalSecret); break;
                    case NamedGroup.rjlln:
                    case NamedGroup.bqlpa: combinedSecret = ArrayUtil.AsMemory(classicalSecret).ConcatWith(ArrayUtil.AsMemory(kemSecret)); break;
                    default: throw new ArgumentOutOfRangeException();
                }

                return new ivwhy((ArraySlice<byte>)nhizn.ezdhc((ArraySlice<byte>)parameters.HmacKey, new fpvae(combinedSecret), (int)rnazv.yknkl(parameters.HashAlgorithm), parameters.HashAlgorithm));
            }

            throw new ArgumentOutOfRangeException();
        }

        public void Dispose() {
            if (disposed) {
                return;
            }

            hybridKeyPair?.Dispose();
            disposed = true;
        }

        private void ThrowIfDisposed() {
            if (disposed) {
                ThrowHelper.ThrowObjectDisposed(GetType());
            }
        }
    }
}
