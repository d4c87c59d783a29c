/*
 * Sends message 30 carrying a public key blob; ksowf exposes it to subclasses.
 */
namespace pririvia {
    internal class henmd : mzhhu {
        private byte[] publicKey;
        public override void bfpkr(hxgas writer) {
            mzhhu.ifmfx(writer, 30);
            mzhhu.xrtqq(writer, this.publicKey, false);
        }
        protected byte[] ksowf() {
            return this.publicKey;
        }
        public henmd(byte[] key) {
            this.publicKey = key;
        }
    }
}
