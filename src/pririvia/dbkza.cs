/*
 * Sends message 34 with the minimum, preferred and maximum sizes as three uint32 values.
 */
namespace pririvia {
    internal class dbkza : SshPacket {
        private readonly int minimumSize;
        private readonly int preferredSize;
        private readonly int maximumSize;
        public override void bfpkr(SshWriter writer) {
            SshPacket.ifmfx(writer, 34);
            // Each int is cast to uint, so a value of -1 would be written as 4294967295.
            SshPacket.nqpei(writer, (uint)minimumSize);
            SshPacket.nqpei(writer, (uint)preferredSize);
            SshPacket.nqpei(writer, (uint)maximumSize);
        }

        public dbkza(int minimum, int preferred, int maximum) {
            minimumSize = minimum;
            preferredSize = preferred;
            maximumSize = maximum;
        }
    }
}
