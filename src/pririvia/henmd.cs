/*
 * Sends message 30 carrying a public key blob; ksowf exposes it to subclasses.
 */
namespace pririvia {
    internal class henmd : SshPacket {
        private byte[] publicKey;
        public override void bfpkr(SshWriter writer) {
            SshPacket.ifmfx(writer, 30);
            SshPacket.xrtqq(writer, this.publicKey, false);
        }
        protected byte[] ksowf() {
            return this.publicKey;
        }
        public henmd(byte[] key) {
            this.publicKey = key;
        }
    }
}
