/*
 * Sends message 30 with a single preferred size as a uint32, the same type byte that inzvm and
 * henmd use.
 */
namespace pririvia {
    internal class aryku : mzhhu {
        private readonly int preferredSize;
        public override void bfpkr(hxgas writer) {
            mzhhu.ifmfx(writer, 30);
            mzhhu.nqpei(writer, (uint)preferredSize);
        }

        public aryku(int preferred) {
            preferredSize = preferred;
        }
    }
}
