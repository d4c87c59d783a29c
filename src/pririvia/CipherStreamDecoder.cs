using System;
using System.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// Decodes packets encrypted by <see cref="CipherStreamEncoder"/>: the whole packet is
	/// encrypted and the MAC over the sequence number and the plaintext packet follows it.
	/// </summary>
	internal class CipherStreamDecoder : DecompressingDecoder
	{
		private readonly ICryptoTransform _cipher;
		private readonly int _blockSize;
		private readonly int _macSize;
		private int _packetLength = -1;

		public CipherStreamDecoder(PacketEncoder previous, Rebex.Security.Cryptography.IHashTransform mac, ICryptoTransform cipher, bool useCompression)
			: base(previous, mac, useCompression)
		{
			this._cipher = cipher;
			this._macSize = mac.HashSize / 8;
			this._blockSize = Math.Max(cipher.InputBlockSize, 8);
		}

		/// <summary>
		/// The first cipher block holds the packet length.
		/// </summary>
		public override int PaddingBlockSize
		{
			get { return this._blockSize; }
		}

		public override int GetHeadSize(byte[] buffer, int offset, int count)
		{
			if (this._packetLength >= 0)
				throw new InvalidOperationException("Invalid decoder state.");

			return this._blockSize;
		}

		/// <summary>
		/// Decrypts the first block in place and returns the length of the packet with its MAC.
		/// </summary>
		public override int DecodeLength(byte[] buffer, int offset, int count)
		{
			if (this._packetLength >= 0)
				throw new InvalidOperationException("Invalid decoder state.");

			this._cipher.TransformBlock(buffer, offset, this._blockSize, buffer, offset);
			if (buffer[offset] != 0)
				throw this.CreateInvalidPacketException();

			int packetLength = (int)ByteUtil.gbwcb(buffer, offset);
			if ((packetLength + 4) % this._blockSize != 0 || packetLength + 4 < this._blockSize)
				throw this.CreateInvalidPacketException();

			this._packetLength = packetLength;
			return packetLength + 4 + this._macSize;
		}

		public override int DecodePayload(ArraySegment<byte> packet, out byte[] payload)
		{
			if (this._packetLength < 0)
				throw new InvalidOperationException("Invalid decoder state.");

			int length = this._packetLength + 4;
			this._packetLength = -1;
			this._cipher.TransformBlock(packet.Array, packet.Offset + this._blockSize, length - this._blockSize, packet.Array, packet.Offset + this._blockSize);

			byte[] mac = this.ComputeMac(packet.Array, packet.Offset, length);
			if (!CryptographicOperations.FixedTimeEquals(mac, new ReadOnlySpan<byte>(packet.Array, packet.Offset + length, this._macSize)))
				throw new Rebex.Net.SshException(SshProblem.dndft, "Error while decrypting data.", new CryptographicException("Message authentication code mismatch."));

			int paddingLength = packet.Array[packet.Offset + 4];
			int payloadLength = length - 5 - paddingLength;
			if (paddingLength < 4 || payloadLength < 1)
				throw this.CreateInvalidPacketException();

			return this.DecompressPayload(packet, out payload, payloadLength);
		}

		public override void Close()
		{
			this._cipher.Dispose();
			base.Close();
		}
	}
}
