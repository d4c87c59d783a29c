/*
 * Builds and parses message 1 of the SSH transport protocol, a disconnect carrying a reason code,
 * a description and a language tag, in that wire order.
 */
namespace pririvia {
    using System;
    using System.Collections.Concurrent;
    using System.Text;
    using Rebex.Net;
    using Rebex.Security.Cryptography;

    internal class vztkn : SshPacket {
        private uint reasonCode;
        private string description;

        private string language;
        /// <summary>
        /// Casts the raw uint to SshProblem without checking that the value is a defined member.
        /// </summary>
        public SshProblem npekl {
            get {
                return (SshProblem)reasonCode;
            }
        }

        public string qowbw {
            get {
                return description;
            }
        }

        /// <summary>
        /// Writes type byte 1, the code as a uint32, then the description and language as strings,
        /// in the same order the parse constructor reads them.
        /// </summary>
        public override void bfpkr(SshWriter writer) {
            SshPacket.ifmfx(writer, 1);
            SshPacket.nqpei(writer, reasonCode);
            SshPacket.lzohi(writer, description);
            SshPacket.lzohi(writer, language);
        }

        public vztkn(uint code, string text) {
            reasonCode = code;
            // Trailing periods are removed, so "Connection closed." is sent as "Connection
            // closed"; a null text throws here. Outgoing messages never set a language.
            description = text.TrimEnd(new char[] { '.' });
            language = "";
        }

        public vztkn(byte[] data, int offset, int count, Encoding encoding) {
            SshReader reader = new SshReader(data, offset, count, encoding);
            byte packetType = reader.jwwfv();
            // Any other first byte raises SshException with SshProblem.PacketParseError and names the byte.
            if (packetType != 1) {
                throw new SshException(SshProblem.PacketParseError,
                    StringUtil.Format("Unexpected packet {0}.", packetType));
            }
            reasonCode = reader.znlyi();
            description = reader.nrpal();
            language = reader.nrpal();
        }
    }
}
