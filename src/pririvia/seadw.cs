/*
 * Holds the name and value pairs of message 7, the extension list, and reads the server-sig-algs
 * entry as a list of algorithm names.
 */
namespace pririvia {
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Text;
    using Rebex.Net;

    internal class seadw : SshPacket {
        /// <summary>
        /// Returns null when the entry is absent. Otherwise the value is decoded as ASCII and split
        /// on commas, so "rsa-sha2-256,ssh-ed25519" gives two names.
        /// </summary>
        public string[] buozk() {
            byte[] value;
            if (!this.extensions.TryGetValue("server-sig-algs", out value)) {
                return null;
            }
            return Rebex.EncodingTools.ASCII.GetString(value).Split(new char[] { ',' });
        }

        /// <summary>
        /// Keys compare without regard to case, and a key repeated while parsing keeps the last
        /// value.
        /// </summary>
        private Dictionary<string, byte[]> extensions = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        public override void bfpkr(SshWriter writer) {
            SshPacket.ifmfx(writer, 7);
            // The count is written first, then each name and value in dictionary order.
            SshPacket.ybygg(writer, this.extensions.Count);
            foreach (KeyValuePair<string, byte[]> keyValuePair in this.extensions) {
                SshPacket.lzohi(writer, keyValuePair.Key);
                SshPacket.xrtqq(writer, keyValuePair.Value, false);
            }
        }

        public seadw() {
        }

        public seadw(byte[] data, int offset, int count, Encoding encoding) {
            SshReader reader = new SshReader(data, offset, count, encoding);
            byte packetType = reader.jwwfv();
            if (packetType != 7) {
                throw new SshException(SshProblem.PacketParseError,
                    StringUtil.Format("Unexpected packet {0}.", packetType));
            }
            // The loop runs exactly the count read from the message, and zero or a negative count
            // reads no pairs.
            int num = reader.hbckj();
            while (num-- > 0) {
                string key = reader.nrpal();
                byte[] value = reader.kexvf();
                this.extensions[key] = value;
            }
        }
    }
}
