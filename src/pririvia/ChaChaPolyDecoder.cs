using System;
using System.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// Decodes packets encrypted by <see cref="ChaChaPolyEncoder"/>: the length is encrypted with
	/// the header key, the rest with the main key, and a Poly1305 tag covers both.
	/// </summary>
	internal class ChaChaPolyDecoder : DecompressingDecoder
	{
		private readonly byte[] _nonce;
		private readonly byte[] _polyKey;
		private readonly byte[] _lengthBytes;
		private readonly byte[] _tag;
		private ebkaz _poly;
		private lgsss _headerCipher;
		private lgsss _mainCipher;
		private int _packetLength = -1;

		public ChaChaPolyDecoder(PacketEncoder previous, byte[] key, bool useCompression)
			: base(previous, null, useCompression)
		{
			byte[] headerKey = new byte[32];
			byte[] mainKey = new byte[32];
			Array.Copy(key, 32, headerKey, 0, 32);
			Array.Copy(key, 0, mainKey, 0, 32);
			this._nonce = new byte[12];
			this._polyKey = new byte[32];
			this._lengthBytes = new byte[4];
			this._tag = new byte[16];
			this._headerCipher = lgsss.sumny(headerKey, this._nonce, 0, aepyw.xxmpb);
			this._mainCipher = lgsss.sumny(mainKey, this._nonce, 0, aepyw.xxmpb);
			this._poly = ebkaz.vzyia();
		}

		/// <summary>
		/// The encrypted length field.
		/// </summary>
		public override int PaddingBlockSize
		{
			get { return 4; }
		}

		public override int GetHeadSize(byte[] buffer, int offset, int count)
		{
			if (this._packetLength >= 0)
				throw new InvalidOperationException("Invalid decoder state.");

			return 4;
		}

		/// <summary>
		/// Decrypts a copy of the length, as the tag covers the encrypted one.
		/// </summary>
		public override int DecodeLength(byte[] buffer, int offset, int count)
		{
			if (this._packetLength >= 0)
				throw new InvalidOperationException("Invalid decoder state.");

			ByteUtil.zmlxu(this._nonce, 4, this.SequenceNumber + 1);
			this._headerCipher.mxwnj(this._nonce, 0);
			this._headerCipher.fsefi(buffer, offset, 4, this._lengthBytes, 0);
			if (this._lengthBytes[0] != 0)
				throw this.CreateInvalidPacketException();

			int packetLength = (int)ByteUtil.gbwcb(this._lengthBytes, 0);
			if (packetLength % 8 != 0 || packetLength < 8)
				throw this.CreateInvalidPacketException();

			this._packetLength = packetLength;
			return packetLength + 4 + 16;
		}

		public override int DecodePayload(ArraySegment<byte> packet, out byte[] payload)
		{
			if (this._packetLength < 0)
				throw new InvalidOperationException("Invalid decoder state.");

			int length = this._packetLength + 4;
			this._packetLength = -1;
			this._mainCipher.mxwnj(this._nonce, 0);
			Array.Clear(this._polyKey, 0, this._polyKey.Length);
			this._mainCipher.fsefi(this._polyKey, 0, 32, this._polyKey, 0);
			this._poly.hlyvg(this._polyKey);
			this._poly.Process(packet.Array, packet.Offset, length);
			this._poly.mdxgj(this._tag);
			if (!CryptographicOperations.FixedTimeEquals(this._tag, new ReadOnlySpan<byte>(packet.Array, packet.Offset + length, 16)))
				throw new Rebex.Net.SshException(SshProblem.dndft, "Error while decrypting data.", new CryptographicException("Message authentication code mismatch."));

			this.IncrementSequenceNumber();
			this._mainCipher.fsefi(packet.Array, packet.Offset + 4, length - 4, packet.Array, packet.Offset + 4);
			int paddingLength = packet.Array[packet.Offset + 4];
			int payloadLength = length - 5 - paddingLength;
			if (paddingLength < 4 || payloadLength < 1)
				throw this.CreateInvalidPacketException();

			return this.DecompressPayload(packet, out payload, payloadLength);
		}

		public override void Close()
		{
			if (this._headerCipher != null)
				this._headerCipher.Dispose();
			if (this._mainCipher != null)
				this._mainCipher.Dispose();
			if (this._poly != null)
				((IDisposable)this._poly).Dispose();

			base.Close();
		}
	}
}
