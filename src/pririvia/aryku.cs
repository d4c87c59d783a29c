/*
 * Sends message 30 with a single preferred size as a uint32, the same type byte that inzvm and
 * henmd use.
 */
namespace pririvia {
    internal class aryku : SshPacket {
        private readonly int preferredSize;
        public override void bfpkr(SshWriter writer) {
            SshPacket.ifmfx(writer, 30);
            SshPacket.nqpei(writer, (uint)preferredSize);
        }

        public aryku(int preferred) {
            preferredSize = preferred;
        }
    }
}
