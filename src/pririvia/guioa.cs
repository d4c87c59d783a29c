/*
 * Parses a host key, a server public key and a signature, in that order, checking the first byte
 * against PacketType.KexDhGexGroup unless a subclass passes another type. Unlike vbdlr.jdzny, symhs
 * returns the signature exactly as received, with no rewrapping for any algorithm.
 */
namespace pririvia {
    using System.Text;
    using Rebex.Net.Protocol;

    internal class guioa : SshPacket {
        private byte[] hostKey;
        private byte[] serverPublicKey;
        private byte[] signature;
        public byte[] ctfio() {
            return this.serverPublicKey;
        }

        public byte[] symhs() {
            return this.signature;
        }

        public byte[] laljb() {
            return this.hostKey;
        }

        /// <summary>
        /// Protected so that a subclass can pick the expected message type.
        /// </summary>
        protected guioa(byte[] data, int offset, int count, PacketType expectedType, Encoding encoding) {
            SshReader reader = new SshReader(data, offset, count, encoding);
            byte packetType = reader.jwwfv();
            if (packetType != (byte)expectedType) {
                throw new Rebex.Net.SshException(SshProblem.PacketParseError,
                    StringUtil.Format("Unexpected packet {0}.", packetType));
            }
            hostKey = reader.kexvf();
            serverPublicKey = reader.kexvf();
            signature = reader.kexvf();
        }

        public guioa(byte[] data, int offset, int count, Encoding encoding) : this(data, offset, count, PacketType.KexDhGexGroup, encoding) {
        }
    }
}
