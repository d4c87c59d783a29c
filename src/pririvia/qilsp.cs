/*
 * Reuses vbdlr's reply parsing with huerf.DhGexReply as the expected type.
 */
namespace pririvia {
    using System.Text;

    internal class qilsp : vbdlr {
        public qilsp(byte[] data, int offset, int count, Encoding encoding) : base(data, offset, count, huerf.DhGexReply, encoding) {
        }
    }
}
