/*
 * Parses message 31, whose two blobs are read in order into the prime and generator fields that
 * yurmn and tokwx return.
 */
namespace pririvia {
    using System.Text;

    internal class qavqy : SshPacket {
        private readonly byte[] prime;
        private readonly byte[] generator;
        public byte[] yurmn() {
            return this.prime;
        }

        public byte[] tokwx() {
            return this.generator;
        }

        public qavqy(byte[] data, int offset, int count, Encoding encoding) {
            SshReader reader = new SshReader(data, offset, count, encoding);
            byte packetType = reader.jwwfv();
            if (packetType != 31) {
                throw new Rebex.Net.SshException(SshProblem.PacketParseError,
                    StringUtil.Format("Unexpected packet {0}.", packetType));
            }
            prime = reader.kexvf();
            generator = reader.kexvf();
        }
    }
}
