/*
 * Parses message 53: a banner string, followed by a language tag that is read and dropped.
 */
namespace pririvia {
    using System.Text;

    internal class mnbwr : SshPacket {
        private string banner;
        public string wspzi {
            get {
                return banner;
            }
        }

        public mnbwr(byte[] data, int offset, int count, Encoding encoding) {
            SshReader reader = new SshReader(data, offset, count, encoding);
            byte packetType = reader.jwwfv();
            if (packetType != 53) {
                throw new Rebex.Net.SshException(SshProblem.PacketParseError,
                    StringUtil.Format("Unexpected packet {0}.", packetType));
            }
            string text = reader.nrpal();
            StringBuilder stringBuilder = new StringBuilder();
            // Control characters and DEL become spaces while newline is kept, so "Hi\tthere\r\n"
            // becomes "Hi there \n"; the length of the text never changes.
            for (int i = 0; i < text.Length; i++) {
                char c = text[i];
                if ((c >= ' ' && c != '\u007f') || c == '\n') {
                    stringBuilder.Append(c);
                }
                else {
                    stringBuilder.Append(' ');
                }
            }
            banner = stringBuilder.ToString();
            reader.nrpal();
        }
    }
}
