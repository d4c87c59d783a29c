/*
 * Builds and parses message 6, which carries only a service name; the writer and the parse
 * constructor use the same layout.
 */
namespace pririvia {
    using System.Text;

    internal class ngbth : SshPacket {
        private string serviceName;
        public override void bfpkr(SshWriter writer) {
            SshPacket.ifmfx(writer, 6);
            SshPacket.lzohi(writer, serviceName);
        }

        public ngbth(string name) {
            serviceName = name;
        }

        public ngbth(byte[] data, int offset, int count, Encoding encoding) {
            SshReader reader = new SshReader(data, offset, count, encoding);
            byte packetType = reader.jwwfv();
            // A mismatched first byte throws SshException before any field is read.
            if (packetType != 6) {
                throw new Rebex.Net.SshException(SshProblem.PacketParseError,
                    StringUtil.Format("Unexpected packet {0}.", packetType));
            }
            serviceName = reader.nrpal();
        }
    }
}
