/*
 * Builds and parses message 3, which carries a single sequence number.
 */
namespace pririvia {
    using System.Text;

    internal class dgxvm : SshPacket {
        private int sequenceNumber;
        public override void bfpkr(SshWriter writer) {
            SshPacket.ifmfx(writer, 3);
            // The number is written through ybygg and read back through hbckj, so the same int
            // makes the round trip.
            SshPacket.ybygg(writer, sequenceNumber);
        }

        public dgxvm(int number) {
            sequenceNumber = number;
        }

        public dgxvm(byte[] data, int offset, int count, Encoding encoding) {
            SshReader reader = new SshReader(data, offset, count, encoding);
            byte packetType = reader.jwwfv();
            if (packetType != 3) {
                throw new Rebex.Net.SshException(SshProblem.PacketParseError,
                    StringUtil.Format("Unexpected packet {0}.", packetType));
            }
            sequenceNumber = reader.hbckj();
        }
    }
}
