/*
 * Ignore message that carries arbitrary bytes as one binary string. Randomize refills the existing
 * payload with random bytes, which keeps its length.
 */
using System;
using System.Text;
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;
using pririvia;

namespace Rebex.Net.Protocol
{
	internal class MSG_IGNORE : Packet
	{
		public const int LengthFieldSize = 4;

		private readonly byte[] data;

		/// <summary>
		/// A null payload is written as a zero length, the same bytes as an empty binary string;
		/// LengthFieldSize matches that 4-byte prefix.
		/// </summary>
		protected override void InnerSerialize(PacketBuffer writer)
		{
			if (this.data != null)
			{
				writer.WriteSsh2BinaryString(this.data);
				return;
			}
			writer.WriteInt32(0);
		}

		public MSG_IGNORE(PacketBuffer reader) : base(PacketType.Ignore)
		{
			try
			{
				this.data = reader.ReadSsh2BinaryString();
			}
			catch (ReaderException ex)
			{
				throw new SshException(false, SshProblem.PacketParseError, "Error while parsing packet.", ex);
			}
		}

		/// <summary>
		/// Rejects null explicitly; the string overload relies on Encoding.UTF8.GetBytes, which
		/// also throws ArgumentNullException for null.
		/// </summary>
		public MSG_IGNORE(byte[] data) : base(PacketType.Ignore)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			this.data = data;
		}

		public MSG_IGNORE(string data) : base(PacketType.Ignore)
		{
			this.data = Encoding.UTF8.GetBytes(data);
		}

		/// <summary>
		/// Passes the existing array to CryptoHelper.GetRandomBytes, so the array's length stays
		/// the one set at construction.
		/// </summary>
		public void Randomize()
		{
			CryptoHelper.GetRandomBytes(this.data);
		}
	}
}
