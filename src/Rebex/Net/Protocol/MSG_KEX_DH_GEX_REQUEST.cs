/*
 * Describes a group-size request for Diffie-Hellman group exchange in two wire layouts, chosen by
 * the message type. The full form carries minimum, preferred and maximum sizes. The older form,
 * tagged with the KexDhInit code, carries only the preferred size. For the older form the missing
 * bounds are filled in locally, so MinGroupSize and MaxGroupSize always hold values.
 */
using System;
using pririvia;

namespace Rebex.Net.Protocol
{
	internal class MSG_KEX_DH_GEX_REQUEST : Packet
	{
		private readonly int mlMinGroupSize;

		private readonly int mlPrefGroupSize;

		private readonly int mlMaxGroupSize;

		/// <summary>
		/// The older form skips min and max, so its body is a single 32-bit integer.
		/// </summary>
		protected override void InnerSerialize(PacketBuffer writer)
		{
			if (this.MessageType != PacketType.KexDhInit)
			{
				writer.WriteInt32(this.mlMinGroupSize);
			}
			writer.WriteInt32(this.mlPrefGroupSize);
			if (this.MessageType != PacketType.KexDhInit)
			{
				writer.WriteInt32(this.mlMaxGroupSize);
			}
		}

		public MSG_KEX_DH_GEX_REQUEST(int mlMinGroupSize, int mlPrefGroupSize, int mlMaxGroupSize) : base(PacketType.KexDhGexRequest)
		{
			this.mlMinGroupSize = mlMinGroupSize;
			this.mlPrefGroupSize = mlPrefGroupSize;
			this.mlMaxGroupSize = mlMaxGroupSize;
		}

		/// <summary>
		/// Builds the older form and derives the bounds: preferred 1024 gives min 512 and max 2048,
		/// preferred 4096 gives min 512 and max 4096, and preferred 256 gives min 256 and max 2048.
		/// </summary>
		public MSG_KEX_DH_GEX_REQUEST(int mlPrefGroupSize) : base(PacketType.KexDhInit)
		{
			this.mlMinGroupSize = Math.Min(512, mlPrefGroupSize);
			this.mlPrefGroupSize = mlPrefGroupSize;
			this.mlMaxGroupSize = Math.Max(2048, this.mlPrefGroupSize);
		}

		/// <summary>
		/// Any type other than KexDhInit is parsed as the full three-field layout, so the caller's
		/// packetType decides how many bytes are read.
		/// </summary>
		public MSG_KEX_DH_GEX_REQUEST(PacketBuffer reader, PacketType packetType) : base(packetType)
		{
			try
			{
				if (this.MessageType != PacketType.KexDhInit)
				{
					this.mlMinGroupSize = reader.ReadInt32();
					this.mlPrefGroupSize = reader.ReadInt32();
					this.mlMaxGroupSize = reader.ReadInt32();
				}
				else
				{
					// The bounds are derived exactly as in the single-value constructor, so both
					// paths give the same min and max for the same preferred size.
					this.mlPrefGroupSize = reader.ReadInt32();
					this.mlMinGroupSize = Math.Min(512, this.mlPrefGroupSize);
					this.mlMaxGroupSize = Math.Max(2048, this.mlPrefGroupSize);
				}
			}
			catch (ReaderException ex)
			{
				throw new SshException(false, SshProblem.PacketParseError, "Error while parsing packet.", ex);
			}
		}

		/// <summary>
		/// True for the older single-value layout.
		/// </summary>
		public bool IsOld
		{
			get
			{
				return this.MessageType == PacketType.KexDhInit;
			}
		}

		public int MinGroupSize
		{
			get
			{
				return this.mlMinGroupSize;
			}
		}

		public int MaxGroupSize
		{
			get
			{
				return this.mlMaxGroupSize;
			}
		}

		public int PrefGroupSize
		{
			get
			{
				return this.mlPrefGroupSize;
			}
		}
	}
}
