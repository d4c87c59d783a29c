/*
 * Sends message 32 with the public value held by its inzvm base.
 */
namespace pririvia {
    internal class wamtn : inzvm {
        public override void bfpkr(SshWriter writer) {
            SshPacket.ifmfx(writer, 32);
            byte[] value = this.uaeok();
            xrtqq(writer, value, false);
        }

        public wamtn(byte[] value) : base(value) {
        }
    }
}
