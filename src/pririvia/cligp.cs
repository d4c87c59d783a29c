/*
 * Runs the server side of an elliptic-curve Diffie-Hellman key exchange, optionally combined with
 * the composite scheme named by compositeCurveName. ahvnf parses the client's init packet, ykoet
 * derives the shared secret and the server's public value, ofaye hashes the transcript into the
 * exchange hash, and the provider signs that hash for the reply. gpqzp must run first, since ofaye
 * reads the transcript fields and hashing algorithm it stores.
 */
using System;
using System.Threading.Tasks;
using Rebex.Net;
using Rebex.Security.Cryptography;
using Rebex.Net.Protocol;

namespace pririvia {
    internal class cligp : dpwzn {
        private readonly dtxsw groupStore;

        protected readonly dqubd jlwdv;

        protected readonly pgvzi mdmpu;

        private readonly string curveName;

        private readonly string compositeCurveName;

        private readonly HashingAlgorithmId compositeBinderHashId;

        private byte[] sharedSecret;

        private byte[] exchangeHash;

        public override byte[] rfgyb {
            get {
                return sharedSecret;
            }
        }

        public override byte[] tdosf {
            get {
                return exchangeHash;
            }
        }

        public cligp(dqubd transport, dtxsw buffer, pgvzi provider, string curveName, string compositeCurveName = null, HashingAlgorithmId compositeBinderHashId = default(HashingAlgorithmId)) {
            jlwdv = transport;
            groupStore = buffer;
            mdmpu = provider;
            this.curveName = curveName;
            this.compositeCurveName = compositeCurveName;
            this.compositeBinderHashId = compositeBinderHashId;
        }

        /// <summary>
        /// The whole exchange happens in this one call, which returns false once the reply is sent.
        /// ofaye must run before agofq, because agofq signs the exchange hash that ofaye computes.
        /// </summary>
        public override async Task<bool> ahvnf(PacketType packetType, PacketStream buffer) {
            ykoet(new MSG_KEXECDH_INIT((PacketBuffer)buffer), out var clientPublicKey, out var serverPublicKey);
            byte[] hostKey = mdmpu.hkila();
            ofaye(hostKey, clientPublicKey, serverPublicKey);
            byte[] byBuffer = mdmpu.agofq(tdosf);
            await jlwdv.fcsrj(new MSG_KEXECDH_REPLY(hostKey, serverPublicKey, byBuffer)).ConfigureAwait(false);
            return false;
        }

        /// <summary>
        /// bufQc receives the client's public value as sent; evHostKey, despite its name, receives
        /// the server's public value that goes into the reply.
        /// </summary>
        protected void ykoet(MSG_KEXECDH_INIT param, out byte[] bufQc, out byte[] evHostKey) {
            using (AsymmetricKeyAlgorithm asymmetricKeyAlgorithm = new AsymmetricKeyAlgorithm()) {
                asymmetricKeyAlgorithm.GenerateKey(AsymmetricKeyAlgorithmId.ECDH, curveName);
                if (compositeCurveName != null) {
                    byte[] ownPublicKey = asymmetricKeyAlgorithm.ExportSubjectPublicKey();
                    bufQc = param.GetPublicKey();
                    int compositeLength = ydzqe.qqqlc(compositeCurveName);
                    // The client value holds the composite part first and the ECDH key after it.
                    // For example, with a composite length of 100 and a 132-byte value, bytes 0 to
                    // 99 form the composite part and the 32 bytes from offset 100 form the ECDH
                    // key.
                    int ecdhLength = bufQc.Length - compositeLength;
                    // A value no longer than the composite part leaves no ECDH key, so it is
                    // rejected as a parse error.
                    if (ecdhLength < 1) {
                        throw new SshException(false, SshProblem.PacketParseError, "Wrong composite key exchange INIT packet.");
                    }
                    byte[] ecdhPart = new byte[ecdhLength];
                    byte[] compositePart = new byte[compositeLength];
                    Array.Copy(bufQc, 0, compositePart, 0, compositeLength);
                    Array.Copy(bufQc, compositeLength, ecdhPart, 0, ecdhLength);
                    using (gceld encapsulation = ydzqe.bnscl(compositeCurveName, compositePart)) {
                        encapsulation.ylgcd(out var bufQp, out var bufKp);
                        // The server's reply value is built by ByteUtil.dhset, with bufQp passed
                        // first and the server's own ECDH public key second.
                        evHostKey = ByteUtil.dhset(bufQp, ownPublicKey);
                        byte[] ecdhSecret = asymmetricKeyAlgorithm.dilvg(ecdhPart);
                        // The shared secret is the composite secret bufKp combined with the ECDH
                        // secret, then hashed with compositeBinderHashId.
                        sharedSecret = HashingAlgorithm.ComputeHash(compositeBinderHashId, ByteUtil.dhset(bufKp, ecdhSecret));
                    }
                }
                else {
                    bufQc = param.GetPublicKey();
                    evHostKey = asymmetricKeyAlgorithm.ExportSubjectPublicKey();
                    byte[] bufZ = asymmetricKeyAlgorithm.dilvg(bufQc);
                    sharedSecret = ByteUtil.jevlu(bufZ);
                }
            }
        }

        /// <summary>
        /// The field order must match the order the client uses, or the signature over the exchange
        /// hash will not verify. The composite secret is written with aiftd and the plain one with
        /// krxez.
        /// </summary>
        protected void ofaye(byte[] hostKeyAndCert, byte[] bufQc, byte[] evHostKey) {
            PacketStream writer = new PacketStream();
            writer.aiftd(augie);
            writer.aiftd(tflwb);
            writer.aiftd(bphwr);
            writer.aiftd(bfobg);
            writer.aiftd(hostKeyAndCert);
            writer.aiftd(bufQc);
            writer.aiftd(evHostKey);
            if (compositeCurveName != null) {
                writer.aiftd(sharedSecret);
            }
            else {
                writer.krxez(sharedSecret);
            }
            exchangeHash = qscbw.ComputeHash(writer.xswxd(), 0, writer.kmzrg);
        }
    }
}
