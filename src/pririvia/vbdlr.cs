/*
 * Parses a key-exchange reply carrying a host key, a server public value and a signature, in that
 * order, checked by default against PacketType.KexDhGexGroup.
 */
namespace pririvia {
    using System.Text;
    using Rebex.Net.Protocol;

    internal class vbdlr : SshPacket {
        private byte[] hostKey;
        private byte[] serverPublicValue;
        private byte[] signature;
        public byte[] qaord() {
            return this.serverPublicValue;
        }

        /// <summary>
        /// A bare 40-byte signature from an "ssh-dss" host key is rewrapped as the algorithm name
        /// followed by the signature blob. Every other signature, including a 40-byte one from
        /// another algorithm, is returned unchanged. The host key is decoded only when the length
        /// is 40.
        /// </summary>
        public byte[] jdzny() {
            if (this.signature.Length == 40) {
                SshReader reader = new SshReader(hostKey, 0, hostKey.Length, Rebex.EncodingTools.ASCII);
                string algorithm = reader.nrpal();
                if (algorithm == "ssh-dss") {
                    SshWriter writer = new SshWriter(Rebex.EncodingTools.ASCII);
                    lzohi(writer, algorithm);
                    xrtqq(writer, signature, false);
                    return writer.ToArray();
                }
            }
            return signature;
        }

        public byte[] qzicf() {
            return this.hostKey;
        }

        /// <summary>
        /// Protected so that subclasses such as qilsp can pass a different expected type.
        /// </summary>
        protected vbdlr(byte[] data, int offset, int count, PacketType expectedType, Encoding encoding) {
            SshReader reader = new SshReader(data, offset, count, encoding);
            byte packetType = reader.jwwfv();
            if (packetType != (byte)expectedType) {
                throw new Rebex.Net.SshException(SshProblem.PacketParseError,
                    StringUtil.Format("Unexpected packet {0}.", packetType));
            }
            this.hostKey = reader.kexvf();
            this.serverPublicValue = reader.kexvf();
            this.signature = reader.kexvf();
        }

        public vbdlr(byte[] data, int offset, int count, Encoding encoding) : this(data, offset, count, PacketType.KexDhGexGroup, encoding) {
        }
    }
}
