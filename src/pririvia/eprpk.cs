/*
 * Hands out a new PacketStream on each call, over the given byte slice or empty, and ignores
 * streams passed back.
 */
namespace pririvia
{
	using System.Net.Sockets;

	internal class eprpk : lcclm
	{
		public override PacketStream ehtzr(ArraySlice<byte> p0)
		{
			return new PacketStream(p0);
		}

		public override PacketStream jdilj()
		{
			return new PacketStream();
		}

		/// <summary>
		/// Takes no action, because this class keeps no reference to the streams it creates.
		/// </summary>
		public override void falnc(PacketStream p0)
		{
		}
	}
}
