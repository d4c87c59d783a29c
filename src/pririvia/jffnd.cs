/*
 * Runs the server side of a finite-field Diffie-Hellman key exchange, either over a fixed Oakley
 * group chosen by key length or as a group exchange sized by the client's request. In
 * group-exchange mode, the first ahvnf call selects a group from groupStore, sends it and raises
 * stage. The next call takes the client's public value, and then atewo derives the secret, ceuyz
 * hashes the transcript and the provider signs it.
 */
using System;
using System.Threading.Tasks;
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;
using Rebex.Net.Protocol;

namespace pririvia {
    internal class jffnd : dpwzn {
        private readonly bool isGroupExchange;

        private readonly dtxsw groupStore;

        protected readonly dqubd lmvla;

        protected readonly pgvzi ponid;

        private int stage;

        private DiffieHellmanParameters parameters;

        private byte[] sharedSecret;

        private byte[] exchangeHash;

        private MSG_KEX_DH_GEX_REQUEST groupRequest;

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

        /// <summary>
        /// This chains to the group-exchange constructor, which sets isGroupExchange to true, and
        /// then resets it to false.
        /// </summary>
        public jffnd(dqubd transport, dtxsw buffer, pgvzi provider, int keyLength)
            : this(transport, buffer, provider) {
            isGroupExchange = false;
            parameters = DiffieHellmanHelper.GetOakleyGroup(keyLength);
        }

        public jffnd(dqubd transport, dtxsw buffer, pgvzi provider) {
            isGroupExchange = true;
            lmvla = transport;
            groupStore = buffer;
            ponid = provider;
        }

        public override async Task<bool> ahvnf(PacketType packetType, PacketStream buffer) {
            // The group-request stage applies only to group exchange and only while stage is 0.
            // After that, every packet goes to the init handling below.
            if (stage == 0 && isGroupExchange) {
                PacketType replyType;
                switch (packetType) {
                    case PacketType.KexDhInit:
                    case PacketType.KexDhGexRequest:
                        replyType = PacketType.KexDhGexGroup;
                        break;
                    case PacketType.KexGssGroupRequest:
                        replyType = PacketType.KexGssGroup;
                        break;
                    default:
                        throw new SshException(true, SshProblem.PacketParseError, "Unexpected packet received.");
                }
                groupRequest = new MSG_KEX_DH_GEX_REQUEST((PacketBuffer)buffer, packetType);
                int[] supportedSizes = groupStore.iguve();
                int preferredSize = groupRequest.PrefGroupSize;
                int selectedSize = 0;
                int[] sizes = supportedSizes;
                int i;
                // Each supported size inside the range from MinGroupSize to MaxGroupSize replaces
                // the selection, and the loop stops at the first one not below the preferred size.
                // With sizes {1024, 2048, 4096} and a request of min 1024, pref 3072, max 8192,
                // the loop takes 1024, then 2048, and stops at 4096. With pref 8192, it runs to
                // the end and keeps 4096, the last size in range.
                for (i = 0; i < sizes.Length; i++) {
                    int size = sizes[i];
                    if (groupRequest.MinGroupSize <= size && size <= groupRequest.MaxGroupSize) {
                        selectedSize = size;
                        if (selectedSize >= preferredSize) {
                            break;
                        }
                    }
                }
                // If no size is in range, selectedSize stays 0. A size for which groupStore
                // supplies no parameters also fails, and both cases end the exchange.
                if (selectedSize == 0 || !groupStore.aqjoa(selectedSize, out parameters)) {
                    throw new SshException(true, SshProblem.PacketParseError, StringUtil.Format("Requested key size [{0},{1},{2}] is not supported.", groupRequest.MinGroupSize, groupRequest.PrefGroupSize, groupRequest.MaxGroupSize));
                }
                lmvla.sglbh(LogLevel.Debug, "Using {0}-bit ephemeral Diffie-Hellman key.", selectedSize);
                MSG_KEX_DH_GEX_GROUP groupPacket = new MSG_KEX_DH_GEX_GROUP(parameters.P, parameters.G, replyType);
                await lmvla.fcsrj(groupPacket).ConfigureAwait(false);
                // Raising stage sends the next call to the init handling. This path returns true,
                // while the final reply returns false.
                stage++;
                return true;
            }
            MSG_MpInt exchangeParams;
            byte[] bufK;
            byte[] bufQ;
            byte[] hostKey;
            byte[] signature;
            MSG_KEXDH_REPLY reply;
            if (isGroupExchange) {
                // Group exchange accepts only the GEX init here, and the fixed group accepts only
                // the plain DH init.
                if (packetType != PacketType.KexDhGexInit) {
                    throw new SshException(true, SshProblem.PacketParseError, "Unexpected packet received.");
                }
                exchangeParams = new MSG_KEX_DH_GEX_INIT((PacketBuffer)buffer);
            }
            else {
                if (packetType != PacketType.KexDhInit) {
                    throw new SshException(true, SshProblem.PacketParseError, "Unexpected packet received.");
                }
                exchangeParams = new tugxs((PacketBuffer)buffer);
            }
            atewo(exchangeParams, out bufK, out bufQ);
            hostKey = ponid.hkila();
            ceuyz(hostKey, bufK, bufQ);
            signature = ponid.agofq(tdosf);
            if (isGroupExchange) {
                reply = new MSG_KEX_DH_GEX_REPLY(hostKey, bufQ, signature);
            }
            else {
                reply = new vhyql(hostKey, bufQ, signature);
            }
            await lmvla.fcsrj(reply).ConfigureAwait(false);
            return false;
        }

        /// <summary>
        /// This uses the parameters chosen at construction or in the request stage. bufK receives
        /// the client's public value and bufQ the server's new one.
        /// </summary>
        protected void atewo(MSG_MpInt params1, out byte[] bufK, out byte[] bufQ) {
            using (AsymmetricKeyAlgorithm asymmetricKeyAlgorithm = new AsymmetricKeyAlgorithm()) {
                asymmetricKeyAlgorithm.ImportKey(parameters);
                bufK = params1.GetPublicKey();
                byte[] bufY = asymmetricKeyAlgorithm.dilvg(bufK);
                sharedSecret = ByteUtil.jevlu(bufY);
                bufQ = asymmetricKeyAlgorithm.ExportSubjectPublicKey();
            }
        }

        protected void ceuyz(byte[] hostKeyAndCert, byte[] bufK, byte[] bufQ) {
            PacketStream writer = new PacketStream();
            writer.aiftd(augie);
            writer.aiftd(tflwb);
            writer.aiftd(bphwr);
            writer.aiftd(bfobg);
            writer.aiftd(hostKeyAndCert);
            // An old-style request carries only the preferred size, so the minimum and maximum are
            // left out of the hash for it. P and G follow for any group exchange.
            if (isGroupExchange) {
                if (!groupRequest.IsOld) {
                    writer.hihor(groupRequest.MinGroupSize);
                }
                writer.hihor(groupRequest.PrefGroupSize);
                if (!groupRequest.IsOld) {
                    writer.hihor(groupRequest.MaxGroupSize);
                }
                writer.krxez(parameters.P);
                writer.krxez(parameters.G);
            }
            writer.krxez(bufK);
            writer.krxez(bufQ);
            writer.aiftd(sharedSecret);
            exchangeHash = qscbw.ComputeHash(writer.xswxd(), 0, writer.kmzrg);
        }
    }
}
