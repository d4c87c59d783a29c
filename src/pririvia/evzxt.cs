/*
 * Parses message 4 of the SSH transport protocol: a display flag, the message text and a language
 * tag. Only the text is exposed, and there is no writer.
 */
namespace pririvia {
    using System.Collections.Concurrent;
    using System.Text;
    using Rebex.Net;

    internal class evzxt : SshPacket {
        private bool alwaysDisplay;
        private string message;
        private string language;
        public string jwqyl {
            get {
                return message;
            }
        }

        public evzxt(byte[] data, int offset, int count, Encoding encoding) {
            SshReader reader = new SshReader(data, offset, count, encoding);
            byte packetType = reader.jwwfv();
            if (packetType != 4) {
                throw new SshException(SshProblem.PacketParseError,
                    StringUtil.Format("Unexpected packet {0}.", packetType));
            }
            // Fields are read in wire order; the flag and the language are stored but never read
            // in this class.
            alwaysDisplay = reader.ogzjs();
            message = reader.nrpal();
            language = reader.nrpal();
        }
    }
}
