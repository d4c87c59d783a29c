/*
 * Builds and parses message 2 of the SSH transport protocol, whose single data field the receiver
 * discards.
 */
namespace pririvia {
    using System.Collections.Concurrent;
    using System.Text;
    using Rebex.Net;

    internal class ecpid : SshPacket {
        private byte[] payload;

        /// <summary>
        /// Shared instance with an empty payload.
        /// </summary>
        public static readonly ecpid cbjeo = new ecpid(new byte[0]);
        public override void bfpkr(SshWriter writer) {
            SshPacket.ifmfx(writer, 2);
            // With a null payload, a bare uint 0 is written in place of the data.
            if (payload != null) {
                SshPacket.xrtqq(writer, payload, false);
                return;
            }
            SshPacket.nqpei(writer, 0u);
        }

        public ecpid(byte[] data) {
            payload = data;
        }

        public ecpid(byte[] data, int offset, int count, Encoding encoding) {
            SshReader reader = new SshReader(data, offset, count, encoding);
            byte packetType = reader.jwwfv();
            if (packetType != 2) {
                throw new SshException(SshProblem.PacketParseError,
                    StringUtil.Format("Unexpected packet {0}.", packetType));
            }
            // Parsing always fills the payload from the message.
            payload = reader.kexvf();
        }
    }
}
