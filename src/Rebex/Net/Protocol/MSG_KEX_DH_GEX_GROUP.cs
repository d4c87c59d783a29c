/*
 * Carries the prime and generator of a Diffie-Hellman group as two multiple-precision integers,
 * written and read in that order. The type code comes from the caller, so the same layout serves
 * more than one message.
 */
using pririvia;

namespace Rebex.Net.Protocol
{
	internal class MSG_KEX_DH_GEX_GROUP : Packet
	{
		private readonly byte[] mlPrime;

		private readonly byte[] mlGenerator;

		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.WriteMpInt(this.mlPrime);
			writer.WriteMpInt(this.mlGenerator);
		}

		/// <summary>
		/// Arrays are kept as passed; the Prime and Generator getters return these same instances.
		/// </summary>
		public MSG_KEX_DH_GEX_GROUP(byte[] mlPrime, byte[] mlGenerator, PacketType packetType) : base(packetType)
		{
			this.mlPrime = mlPrime;
			this.mlGenerator = mlGenerator;
		}

		public MSG_KEX_DH_GEX_GROUP(PacketBuffer reader, PacketType packetType) : base(packetType)
		{
			try
			{
				this.mlPrime = reader.ReadMpInt();
				this.mlGenerator = reader.ReadMpInt();
			}
			catch (ReaderException ex)
			{
				throw new SshException(false, SshProblem.PacketParseError, "Error while parsing packet.", ex);
			}
		}

		public byte[] Prime
		{
			get
			{
				return this.mlPrime;
			}
		}

		public byte[] Generator
		{
			get
			{
				return this.mlGenerator;
			}
		}
	}
}
