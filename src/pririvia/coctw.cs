/*
 * Builds and parses message 5, which carries only a service name; the writer and the parse
 * constructor use the same layout.
 */
namespace pririvia {
    using System.Text;

    internal class coctw : SshPacket {
        private string serviceName;
        public override void bfpkr(SshWriter writer) {
            SshPacket.ifmfx(writer, 5);
            SshPacket.lzohi(writer, serviceName);
        }

        public coctw(string name) {
            serviceName = name;
        }

        public coctw(byte[] data, int offset, int count, Encoding encoding) {
            SshReader reader = new SshReader(data, offset, count, encoding);
            byte packetType = reader.jwwfv();
            // A mismatched first byte throws SshException before the name is read.
            if (packetType != 5) {
                throw new Rebex.Net.SshException(SshProblem.PacketParseError,
                    StringUtil.Format("Unexpected packet {0}.", packetType));
            }
            serviceName = reader.nrpal();
        }
    }
}
