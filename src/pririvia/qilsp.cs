/*
 * Reuses vbdlr's reply parsing with PacketType.KexDhGexReply as the expected type.
 */
namespace pririvia {
    using System.Text;
    using Rebex.Net.Protocol;

    internal class qilsp : vbdlr {
        public qilsp(byte[] data, int offset, int count, Encoding encoding) : base(data, offset, count, PacketType.KexDhGexReply, encoding) {
        }
    }
}
