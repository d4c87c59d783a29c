/*
 * Sends message 30 carrying one public value blob.
 */
namespace pririvia {
    internal class inzvm : SshPacket {
        private byte[] publicValue;
        public override void bfpkr(SshWriter writer) {
            SshPacket.ifmfx(writer, 30);
            SshPacket.xrtqq(writer, this.publicValue, false);
        }
        /// <summary>
        /// Lets subclasses such as wamtn reuse the stored value under a different type byte.
        /// </summary>
        protected byte[] uaeok() {
            return this.publicValue;
        }

        public inzvm(byte[] value) {
            this.publicValue = value;
        }
    }
}
