/*
 * Message 21 has no body: the writer emits only its type byte, and the parse constructor only
 * checks that byte.
 */
namespace pririvia {
    using System.Text;

    internal class hmzqb : SshPacket {
        public override void bfpkr(SshWriter writer) {
            SshPacket.ifmfx(writer, 21);
        }

        public hmzqb() {
        }

        public hmzqb(byte[] data, int offset, int count, Encoding encoding) {
            SshReader reader = new SshReader(data, offset, count, encoding);
            byte packetType = reader.jwwfv();
            if (packetType != 21) {
                throw new Rebex.Net.SshException(SshProblem.PacketParseError,
                    StringUtil.Format("Unexpected packet {0}.", packetType));
            }
        }
    }
}
