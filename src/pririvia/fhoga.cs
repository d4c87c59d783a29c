/*
 * Parses message 51: the authentication methods that may continue, exposed by rhwsu, and the
 * partial-success flag, exposed by oxida.
 */
namespace pririvia {
    using System.Text;

    internal class fhoga : SshPacket {
        private string[] authenticationMethods;
        private bool partialSuccess;
        public string[] rhwsu {
            get {
                return authenticationMethods;
            }
        }

        public bool oxida {
            get {
                return partialSuccess;
            }
        }

        public fhoga(byte[] data, int offset, int count, Encoding encoding) {
            SshReader reader = new SshReader(data, offset, count, encoding);
            byte packetType = reader.jwwfv();
            if (packetType != 51) {
                throw new Rebex.Net.SshException(SshProblem.PacketParseError,
                    StringUtil.Format("Unexpected packet {0}.", packetType));
            }
            // The name list comes before the boolean on the wire, so the read order matters.
            authenticationMethods = reader.fllyf();
            partialSuccess = reader.ogzjs();
        }
    }
}
