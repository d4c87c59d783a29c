/*
 * Converts SSH packets between payload and wire form. NoneEncoder both decodes and encodes
 * unencrypted packets; decoding needs the call order GetHeadSize, DecodeLength, DecodePayload,
 * with _payloadLength carrying state between the calls. The encrypting encoders derive from
 * CompressingEncoder and only encode: each puts the payload, compressed or copied, at index 5 of
 * the packet, writes the length, the padding-length byte and the padding, then encrypts and
 * appends a MAC or tag. Each sequenced encoder or decoder copies the sequence number, and the
 * compression flag, from the encoder passed to its constructor, so the counting goes on across the
 * replacement. When UsePooledBuffers is set, payload buffers come from a pool and callers own what
 * they receive.
 */
using System;

namespace pririvia
{
    /// <summary>
    /// A class that abstracts two-way conversion between payload and wire format of a binary SSH packet.
    /// </summary>
    internal abstract class PacketEncoder
    {
        private bool _usePooledBuffers;

        /// <summary>
        /// Gets the block size the padded packet is aligned to.
        /// </summary>
        public abstract int PaddingBlockSize
        {
            get;
        }

        /// <summary>
        /// Gets the sequence number of the last packet encoded/decoded.
        /// </summary>
        public abstract int SequenceNumber
        {
            get;
        }

        /// <summary>
        /// Gets the number of bytes of the packet's head needed to decode the packet length.
        /// </summary>
        /// <param name="buffer">Buffer holding the head of the packet.</param>
        /// <param name="offset">Index of the buffer where the packet begins.</param>
        /// <param name="count">The length of the buffer intended for decoding.</param>
        /// <returns>The size of the packet's head.</returns>
        public abstract int GetHeadSize(byte[] buffer, int offset, int count);

        /// <summary>
        /// Decodes packet length from packet's head.
        /// </summary>
        /// <param name="buffer">Buffer holding the packet.</param>
        /// <param name="offset">Index of the buffer where the packet begins.</param>
        /// <param name="count">The length of the packet being decoded.</param>
        /// <returns>The total length of the packet.</returns>
        public abstract int DecodeLength(byte[] buffer, int offset, int count);

        /// <summary>
        /// Decodes packet payload from packet body.
        /// </summary>
        public abstract int DecodePayload(ArraySegment<byte> packet, out byte[] payload);

        /// <summary>
        /// Encodes packet payload to packet body.
        /// </summary>
        public abstract int Encode(byte[] payload, int count, byte[] packet);

        /// <summary>
        /// Allocates a buffer.
        /// </summary>
        /// <param name="size">The size of the allocated buffer.</param>
        /// <returns>The allocated buffer.</returns>
        public byte[] AllocateBuffer(int size)
        {
            // Without pooling, buffers come from puewb.xjzgz, so ReleaseBuffer has nothing to
            // return for them.
            if (!this.UsePooledBuffers)
                return puewb.xjzgz.fagxr(size);

            return puewb.obwmu.fagxr(size);
        }

        /// <summary>
        /// Releases a buffer that is no longer used.
        /// </summary>
        /// <param name="buffer">The buffer to release.</param>
        public void ReleaseBuffer(byte[] buffer)
        {
            // Only pooled buffers are handed back; for non-pooled ones this call does nothing.
            if (this.UsePooledBuffers)
                puewb.obwmu.qxkfd(buffer);
        }

        /// <summary>
        /// Creates a new exception that signals an invalid packet.
        /// </summary>
        /// <returns>The created exception.</returns>
        protected Rebex.Net.SshException CreateInvalidPacketException()
        {
            // The first argument is true only when the failing encoder is the unencrypted
            // NoneEncoder.
            return new Rebex.Net.SshException(this is NoneEncoder, SshProblem.PacketParseError, "Received invalid packet.", (Exception)null).xywza();
        }

        /// <summary>
        /// These hooks do nothing here; subclasses override only the ones their mode supports, so
        /// callers can call all of them on any encoder.
        /// </summary>
        public virtual void Close()
        {
        }

        public virtual void EnableCompression()
        {
        }

        public virtual void ResetSequenceNumber()
        {
        }

        public virtual void EnableIgnorePackets()
        {
        }

        public bool UsePooledBuffers
        {
            get
            {
                return _usePooledBuffers;
            }
            set
            {
                _usePooledBuffers = value;
            }
        }
    }

    /// <summary>
    /// Decodes and encodes packets in the "none" mode.
    /// </summary>
    internal class NoneEncoder : PacketEncoder
    {
        /// <summary>
        /// Starts at -1 because both DecodePayload and Encode increment before the packet counts,
        /// so the first packet is number 0; decoding and encoding share this one counter.
        /// </summary>
        private int _sequenceNumber = -1;
        /// <summary>
        /// Reused payload buffer when pooling is off; it only grows, and each decode overwrites it.
        /// </summary>
        private byte[] _buffer = sytor.hntcq;
        /// <summary>
        /// -1 means no length has been decoded yet; a value of 0 or more means DecodeLength ran and
        /// DecodePayload must come next.
        /// </summary>
        private int _payloadLength = -1;
        private aippg _random = aippg.uzsej();

        public override int PaddingBlockSize
        {
            get
            {
                return 8;
            }
        }

        public override int SequenceNumber
        {
            get
            {
                return this._sequenceNumber;
            }
        }

        /// <summary>
        /// Refuses to run between DecodeLength and DecodePayload, so one packet's head can't be
        /// read twice.
        /// </summary>
        public override int GetHeadSize(byte[] buffer, int offset, int count)
        {
            if (this._payloadLength >= 0)
                throw new InvalidOperationException("Invalid decoder state.");

            return 5;
        }

        public override int DecodeLength(byte[] buffer, int offset, int count)
        {
            if (this._payloadLength >= 0)
                throw new InvalidOperationException("Invalid decoder state.");

            // A nonzero first byte is rejected, which limits the packet length to 24 bits, at most
            // 16777215.
            if (buffer[offset] != 0)
                throw this.CreateInvalidPacketException();

            // Example: head bytes 00 00 00 0C 04 give packetLength 12 and paddingLength 4, so the
            // payload is 12 - 4 - 1 = 7 bytes and the method returns 16.
            int packetLength = buffer[offset + 1] * 65536 + buffer[offset + 2] * 256 + buffer[offset + 3];
            int paddingLength = buffer[offset + 4];

            if (paddingLength < 4)
                throw this.CreateInvalidPacketException();

            // The one byte subtracted is the padding-length byte itself, which packetLength
            // counts.
            this._payloadLength = packetLength - paddingLength - 1;

            if (this._payloadLength < 1)
                throw this.CreateInvalidPacketException();

            // Growth rounds up to a multiple of 4096 with spare room: a payload of 7 gives (7 +
            // 8191) & -4096 = 8192.
            if (this._buffer.Length < this._payloadLength)
                this._buffer = new byte[this._payloadLength + 8191 & -4096];

            return packetLength + 4;
        }

        public override int DecodePayload(ArraySegment<byte> packet, out byte[] payload)
        {
            if (this._payloadLength < 0)
                throw new InvalidOperationException("Invalid decoder state.");

            int length = this._payloadLength + 8191 & -4096;
            // With pooling, every call hands the caller a new buffer to release later; without it,
            // the caller gets the shared _buffer, which the next packet overwrites.
            payload = this.UsePooledBuffers ? this.AllocateBuffer(length) : this._buffer;

            // The payload starts after the 4 length bytes and the padding-length byte.
            Array.Copy(packet.Array, packet.Offset + 5, payload, 0, this._payloadLength);

            int payloadLength = this._payloadLength;
            // Resetting to -1 lets the next GetHeadSize and DecodeLength run.
            this._payloadLength = -1;
            ++this._sequenceNumber;

            return payloadLength;
        }

        public override int Encode(byte[] payload, int count, byte[] packet)
        {
            // Example: count 3 gives ((3 + 4) / 8 + 1) * 8 = 8 and padding 0; that is under the
            // minimum of 4, so packetSize becomes 16 and padding 8.
            int packetSize = ((count + 5 - 1) / 8 + 1) * 8;
            int paddingLength = packetSize - count - 5;
            if (paddingLength < 4)
            {
                packetSize += 8;
                paddingLength += 8;
            }

            // The value written to the length field leaves out its own 4 bytes: for count 3 it is
            // 3 + 8 + 1 = 12, while the method returns 16.
            int length = count + paddingLength + 1;

            if (length > 16777215)
                throw new Rebex.Net.SshException(SshProblem.PacketParseError, StringUtil.Format("Attempt to send a packet that is too long - {0} bytes.", length));

            // ByteUtil.xcfps gets the length before the padding-length byte at index 4 is set and the
            // payload is copied in at index 5.
            ByteUtil.xcfps(packet, 0, length);
            packet[4] = (byte)paddingLength;
            Array.Copy(payload, 0, packet, 5, count);
            // The padding bytes after the payload are filled by _random, which Close disposes.
            this._random.fvfqc(packet, count + 5, paddingLength);
            ++this._sequenceNumber;

            return packetSize;
        }

        public override void Close()
        {
            this._random.Dispose();
            base.Close();
        }
    }

    /// <summary>
    /// An abstract decoder/encoder that can handle packet sequence numbers.
    /// </summary>
    internal abstract class SequencedEncoder : PacketEncoder
    {
        /// <summary>
        /// Holds the number of the last packet handled; ComputeMac increments it before use.
        /// </summary>
        private int _sequenceNumber;
        private readonly Rebex.Security.Cryptography.IHashTransform _mac;
        /// <summary>
        /// Scratch buffer for the 4 sequence bytes that go into each MAC ahead of the packet data.
        /// </summary>
        private readonly byte[] _sequenceBytes = new byte[4];

        public override int SequenceNumber
        {
            get
            {
                return this._sequenceNumber;
            }
        }

        /// <summary>
        /// Takes over the previous encoder's count, so replacing an encoder does not restart
        /// numbering; ResetSequenceNumber is the only way to restart it.
        /// </summary>
        public SequencedEncoder(PacketEncoder previous, Rebex.Security.Cryptography.IHashTransform mac)
        {
            this._sequenceNumber = previous.SequenceNumber;
            this._mac = mac;
        }

        protected void IncrementSequenceNumber()
        {
            ++this._sequenceNumber;
        }

        protected byte[] ComputeMac(byte[] buffer, int offset, int count)
        {
            // Incrementing first means a single call both advances the counter and uses the new
            // number, so callers must not also call IncrementSequenceNumber for the same packet.
            ++this._sequenceNumber;
            ByteUtil.xcfps(this._sequenceBytes, 0, this._sequenceNumber);
            // The MAC is reset so each packet's hash covers only its own sequence bytes and data.
            this._mac.Reset();
            this._mac.Process(this._sequenceBytes, 0, 4);
            this._mac.Process(buffer, offset, count);
            return this._mac.GetHash();
        }

        public override void Close()
        {
            // ChaChaPolyEncoder passes a null MAC, hence the check.
            if (this._mac != null)
                this._mac.Dispose();

            base.Close();
        }

        public override void ResetSequenceNumber()
        {
            // Set to -1 so the next packet gets number 0.
            this._sequenceNumber = -1;
        }
    }

    /// <summary>
    /// An abstract base class for encoders handling compression.
    /// </summary>
    internal abstract class CompressingEncoder : SequencedEncoder
    {
        private readonly bqqbd _compressor;
        private bool _compressionEnabled;
        private bool _headerWritten;
        private aippg _random;

        public CompressingEncoder(PacketEncoder previous, Rebex.Security.Cryptography.IHashTransform mac, int? compressionLevel)
          : base(previous, mac)
        {
            // Without a compression level there is no compressor, and EnableCompression later has
            // no effect.
            if (compressionLevel.HasValue)
            {
                this._compressor = new bqqbd(compressionLevel.Value);
                CompressingEncoder previousEncoder = previous as CompressingEncoder;
                // The enabled flag is inherited only when this encoder also has a compressor, so
                // an encoder created after compression was switched on keeps compressing.
                if (previousEncoder != null)
                    this._compressionEnabled = previousEncoder._compressionEnabled;
            }

            this._random = aippg.uzsej();
        }

        public override int PaddingBlockSize
        {
            get
            {
                // 0 signals that these encoders do their own padding inside Encode.
                return 0;
            }
        }

        public override void EnableCompression()
        {
            if (this._compressor == null)
                return;

            this._compressionEnabled = true;
        }

        /// <summary>
        /// Compressing encoders only encode; all decode entry points throw.
        /// </summary>
        public override int GetHeadSize(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override int DecodeLength(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override int DecodePayload(ArraySegment<byte> packet, out byte[] payload)
        {
            throw new NotSupportedException();
        }

        protected void FillPadding(byte[] buffer, int offset, int count)
        {
            this._random.fvfqc(buffer, offset, count);
        }

        /// <summary>
        /// Writes the payload at offset + 5 and returns how many payload bytes it wrote; the caller
        /// then pads and frames that many bytes.
        /// </summary>
        protected int CompressPayload(byte[] payload, int count, byte[] packet, int offset)
        {
            if (this._compressionEnabled)
            {
                try
                {
                    this._compressor.bswaw(payload, 0, count, zfahu.rzjsm);

                    // The two fixed bytes go out only once, before this encoder's first compressed
                    // payload, and add 2 to the returned count; DecompressPayload skips two bytes
                    // on its first packet to match.
                    if (!this._headerWritten)
                    {
                        packet[offset + 5] = (byte)120;
                        packet[offset + 6] = (byte)156;
                        // The output limit is whatever room is left in the packet after the header
                        // and the two fixed bytes.
                        count = this._compressor.millb(packet, offset + 7, packet.Length - 7 - offset);
                        count += 2;
                        this._headerWritten = true;
                    }
                    else
                    {
                        count = this._compressor.millb(packet, offset + 5, packet.Length - 5 - offset);
                    }

                    // Any compressor state other than oaxjt.zzusm after writing is treated as
                    // output that did not fit into the packet.
                    if (this._compressor.jxmao != oaxjt.zzusm)
                        throw new Rebex.Net.SshException(SshProblem.bfkcq, "Error while compressing data.", new InvalidOperationException("Compressed block size too long."));
                }
                catch (Exception ex)
                {
                    // Every failure, including the one just thrown, is wrapped in one SshException
                    // with the same message.
                    throw new Rebex.Net.SshException(SshProblem.bfkcq, "Error while compressing data.", ex);
                }
            }
            else
            {
                Array.Copy(payload, 0, packet, offset + 5, count);
            }

            return count;
        }

        public override void Close()
        {
            this._random.Dispose();
            base.Close();
        }
    }

    /// <summary>
    /// Decodes and encodes packets using a stream-based algorithm.
    /// </summary>
    internal class CipherStreamEncoder : CompressingEncoder
    {
        private readonly System.Security.Cryptography.ICryptoTransform _cipher;
        private readonly int _blockSize;
        private readonly int _macSize;
        /// <summary>
        /// A 5-byte payload whose first byte is 2, created only in CBC mode; Encode sends it ahead
        /// of each real packet once EnableIgnorePackets has been called.
        /// </summary>
        private readonly byte[] _ignorePacket;
        private bool _ignorePacketsEnabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="CipherStreamEncoder"/> class.
        /// </summary>
        public CipherStreamEncoder(PacketEncoder previous, Rebex.Security.Cryptography.IHashTransform mac, System.Security.Cryptography.ICryptoTransform cipher, System.Security.Cryptography.CipherMode mode, int? compressionLevel)
          : base(previous, mac, compressionLevel)
        {
            if (mode == System.Security.Cryptography.CipherMode.CBC)
            {
                this._ignorePacket = new byte[5];
                this._ignorePacket[0] = (byte)Rebex.Net.Protocol.PacketType.Ignore;
            }

            this._cipher = cipher;
            this._macSize = mac.HashSize / 8;
            // The block size is at least 8, so a cipher reporting a smaller input block still pads
            // to 8.
            this._blockSize = Math.Max(this._cipher.InputBlockSize, 8);
        }

        public override void EnableIgnorePackets()
        {
            this._ignorePacketsEnabled = true;
        }

        public override int Encode(byte[] payload, int count, byte[] packet)
        {
            int offset = 0;

            // The ignore packet goes through EncodePacket like any packet, so it uses up a
            // sequence number and the real packet follows it at the returned offset.
            if (this._ignorePacket != null && this._ignorePacketsEnabled)
                offset = this.EncodePacket(this._ignorePacket, 5, packet, offset);

            return this.EncodePacket(payload, count, packet, offset);
        }

        // compresses, pads, calculates the MAC and encrypts
        private int EncodePacket(byte[] payload, int count, byte[] packet, int offset)
        {
            // Order matters: the MAC is computed over the plaintext header, payload and padding,
            // and only then is that region encrypted in place; the MAC stays unencrypted after it.
            count = this.CompressPayload(payload, count, packet, offset);
            int length = this.WriteHeaderAndPadding(packet, offset, count);
            this.ComputeMac(packet, offset, length).CopyTo(packet, offset + length);
            this._cipher.TransformBlock(packet, offset, length, packet, offset);

            // The return value is the end position in packet, so with an ignore packet it covers
            // both encoded packets.
            return offset + length + this._macSize;
        }

        private int WriteHeaderAndPadding(byte[] packet, int offset, int count)
        {
            // Example with block size 8 and count 10: ((10 + 4) / 8 + 1) * 8 = 16 and padding 1,
            // which is under 4, so packetSize becomes 24 and padding 9; the length field gets 10 +
            // 9 + 1 = 20.
            int packetSize = ((count + 5 - 1) / this._blockSize + 1) * this._blockSize;
            int paddingLength = packetSize - count - 5;
            if (paddingLength < 4)
            {
                packetSize += this._blockSize;
                paddingLength += this._blockSize;
            }

            int length = count + paddingLength + 1;

            if (length > 16777215)
                throw new Rebex.Net.SshException(SshProblem.PacketParseError, StringUtil.Format("Attempt to send a packet that is too long - {0} bytes.", length));

            ByteUtil.xcfps(packet, offset, length);
            packet[offset + 4] = (byte)paddingLength;
            this.FillPadding(packet, offset + count + 5, paddingLength);

            // The returned size includes the 4 length bytes and is a multiple of the block size,
            // which TransformBlock needs.
            return packetSize;
        }

        public override void Close()
        {
            this._cipher.Dispose();
            base.Close();
        }
    }

    /// <summary>
    /// An abstract base class for decoders handling decompression.
    /// </summary>
    internal abstract class DecompressingDecoder : SequencedEncoder
    {
        private readonly gtjov _decompressor;
        private bool _decompressionEnabled;
        /// <summary>
        /// Grows as needed; with pooling it is detached after each packet so the returned payload
        /// belongs to the caller.
        /// </summary>
        private byte[] _buffer;
        private bool _headerSkipped;

        public DecompressingDecoder(PacketEncoder previous, Rebex.Security.Cryptography.IHashTransform mac, bool useCompression)
          : base(previous, mac)
        {
            this._buffer = sytor.hntcq;
            // Without compression no decompressor exists, so EnableCompression has no effect.
            if (!useCompression)
                return;

            this._decompressor = new gtjov();
            DecompressingDecoder previousDecoder = previous as DecompressingDecoder;
            if (previousDecoder == null)
                return;

            // Like CompressingEncoder, the enabled flag carries over from the previous decoder so
            // decompression continues across the replacement.
            this._decompressionEnabled = previousDecoder._decompressionEnabled;
        }

        public override void EnableCompression()
        {
            if (this._decompressor == null)
                return;

            this._decompressionEnabled = true;
        }

        /// <summary>
        /// count is the payload length within packet, which starts 5 bytes into the segment; the
        /// returned value is the length of the payload handed back.
        /// </summary>
        protected int DecompressPayload(ArraySegment<byte> packet, out byte[] payload, int count)
        {
            if (!this._decompressionEnabled)
            {
                // Uncompressed payloads are copied into _buffer, grown first if count does not
                // fit.
                this.EnsureCapacity(count, true);
                Array.Copy(packet.Array, packet.Offset + 5, this._buffer, 0, count);
                payload = this._buffer;
                if (this.UsePooledBuffers)
                    this._buffer = sytor.hntcq;

                return count;
            }

            try
            {
                if (!this._headerSkipped)
                {
                    // The first compressed payload starts with the two fixed bytes CompressPayload
                    // writes once, so they are skipped.
                    this._decompressor.bswaw(packet.Array, packet.Offset + 7, count - 2, zfahu.lytdx);
                    this._headerSkipped = true;
                }
                else
                {
                    this._decompressor.bswaw(packet.Array, packet.Offset + 5, count, zfahu.lytdx);
                }
                int length = 0;
                // Decompresses into _buffer until the decompressor reports oaxjt.zzusm; any other
                // state grows the buffer, keeping what is written so far, and continues at the
                // current length.
                while (true)
                {
                    length += this._decompressor.millb(this._buffer, length, this._buffer.Length - length);
                    if (this._decompressor.jxmao == oaxjt.zzusm)
                    {
                        int result = length;
                        payload = this._buffer;
                        if (this.UsePooledBuffers)
                            this._buffer = sytor.hntcq;

                        return result;
                    }
                    this.EnsureCapacity(length, true);
                }
            }
            catch (Exception ex)
            {
                throw new Rebex.Net.SshException(SshProblem.qgwpf, "Error while decompressing data.", ex);
            }
        }

        /// <summary>
        /// Returns at once only when _buffer is strictly larger than size.
        /// </summary>
        private void EnsureCapacity(int size, bool preserve = true)
        {
            if (this._buffer.Length > size)
                return;

            // Same rounding as NoneEncoder: the new size is a multiple of 4096 at least 4096 above
            // size.
            int newSize = size + 8191 & -4096;
            byte[] from = this._buffer;
            this._buffer = this.AllocateBuffer(newSize);

            // An empty old buffer is neither copied nor released.
            bool flag = from.Length != 0;
            if (preserve & flag)
                Array.Copy(from, 0, this._buffer, 0, from.Length);
            if (!flag || !this.UsePooledBuffers)
                return;
            this.ReleaseBuffer(from);
        }

        /// <summary>
        /// Decoders never encode.
        /// </summary>
        public override int Encode(byte[] payload, int count, byte[] packet)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Decodes and encodes packets using a chacha/poly method.
    /// </summary>
    internal class ChaChaPolyEncoder : CompressingEncoder
    {
        private readonly byte[] _headerKey;
        private readonly byte[] _mainKey;
        private readonly byte[] _nonce;
        private readonly byte[] _polyKey;
        private ebkaz _poly;
        private lgsss _headerCipher;
        private lgsss _mainCipher;

        public ChaChaPolyEncoder(PacketEncoder previous, byte[] key, int? compressionLevel)
          : base(previous, (Rebex.Security.Cryptography.IHashTransform)null, compressionLevel)
        {
            this._headerKey = new byte[32];
            this._mainKey = new byte[32];
            // The 64-byte key is split: bytes 0 to 31 key the main cipher, bytes 32 to 63 key the
            // header cipher.
            Array.Copy(key, 32, this._headerKey, 0, 32);
            Array.Copy(key, 0, this._mainKey, 0, 32);
            this._nonce = new byte[12];
            this._polyKey = new byte[32];
            this._headerCipher = lgsss.sumny(this._headerKey, this._nonce, 0, aepyw.xxmpb);
            this._mainCipher = lgsss.sumny(this._mainKey, this._nonce, 0, aepyw.xxmpb);
            this._poly = ebkaz.vzyia();
        }

        public override int Encode(byte[] payload, int count, byte[] packet)
        {
            count = this.CompressPayload(payload, count, packet, 0);
            // count | 7 is the last index before the next multiple of 8, so header byte plus
            // payload plus padding is a multiple of 8: count 10 gives padding 5 and 16 bytes;
            // count 13 gives padding 2, raised to 10, and 24 bytes.
            int paddingLength = (count | 7) - count;
            if (paddingLength < 4)
                paddingLength += 8;

            // The sequence number written into the nonce at index 4 is the new one, so each packet
            // uses a different nonce in both ciphers.
            this.IncrementSequenceNumber();
            ByteUtil.zmlxu(this._nonce, 4, this.SequenceNumber);
            ByteUtil.xcfps(packet, 0, count + paddingLength + 1);

            // The header cipher encrypts only the 4 length bytes.
            this._headerCipher.mxwnj(this._nonce, 0);
            this._headerCipher.fsefi(packet, 0, 4, packet, 0);

            // The main cipher is reset to the same nonce, and its first 32 output bytes, produced
            // by encrypting zeros, become the Poly key for this packet.
            this._mainCipher.mxwnj(this._nonce, 0);
            Array.Clear(this._polyKey, 0, this._polyKey.Length);
            this._mainCipher.fsefi(this._polyKey, 0, 32, this._polyKey, 0);

            packet[4] = (byte)paddingLength;
            this.FillPadding(packet, count + 5, paddingLength);
            // count now spans the padding-length byte, payload and padding, which are encrypted
            // from index 4.
            count += paddingLength + 1;
            this._mainCipher.fsefi(packet, 4, count, packet, 4);

            // The tag covers the encrypted length and body and is written in the 16 bytes after
            // them.
            this._poly.hlyvg(this._polyKey);
            this._poly.Process(packet, 0, count + 4);
            this._poly.mdxgj(ArrayUtil.AsReadOnlyMemory(packet, count + 4, 16));

            // Example: count 10 becomes 16, so 16 + 4 + 16 = 36 bytes are returned.
            return count + 4 + 16;
        }

        public override void Close()
        {
            // Null checks let Close run whatever the constructor managed to create.
            if (this._headerCipher != null)
                this._headerCipher.Dispose();
            if (this._mainCipher != null)
                this._mainCipher.Dispose();
            if (this._poly != null)
                ((IDisposable)this._poly).Dispose();

            base.Close();
        }
    }

    /// <summary>
    /// Decodes and encodes packets using an encrypt-then-MAC method.
    /// </summary>
    internal class CipherEtmEncoder : CompressingEncoder
    {
        private readonly System.Security.Cryptography.ICryptoTransform _cipher;
        private readonly int _blockSize;
        private readonly int _macSize;

        /// <summary>
        /// Initializes a new instance of the <see cref="CipherEtmEncoder"/> class.
        /// </summary>
        public CipherEtmEncoder(PacketEncoder previous, Rebex.Security.Cryptography.IHashTransform mac, System.Security.Cryptography.ICryptoTransform cipher, int? compressionLevel)
          : base(previous, mac, compressionLevel)
        {
            this._cipher = cipher;
            this._macSize = mac.HashSize / 8;
            // As in CipherStreamEncoder, the block size is at least 8.
            this._blockSize = Math.Max(this._cipher.InputBlockSize, 8);
        }

        public override int Encode(byte[] payload, int count, byte[] packet)
        {
            count = this.CompressPayload(payload, count, packet, 0);
            int length = this.WriteHeaderAndPadding(packet, count);
            // Encrypt-then-MAC: the 4 length bytes stay plaintext, only the bytes after them are
            // encrypted, and the MAC is computed over the length plus that ciphertext.
            this._cipher.TransformBlock(packet, 4, length, packet, 4);
            this.ComputeMac(packet, 0, 4 + length).CopyTo(packet, 4 + length);

            return 4 + length + this._macSize;
        }

        private int WriteHeaderAndPadding(byte[] packet, int count)
        {
            // The length field is excluded from the block alignment here: block size 16 and count
            // 10 give packetSize 16 and padding 5, so 16 bytes are encrypted and 4 + 16 + MAC size
            // bytes are returned.
            int packetSize = (count / this._blockSize + 1) * this._blockSize;
            int paddingLength = packetSize - count - 1;
            if (paddingLength < 4)
            {
                packetSize += this._blockSize;
                paddingLength += this._blockSize;
            }

            int length = count + paddingLength + 1;

            if (length > 16777215)
                throw new Rebex.Net.SshException(SshProblem.PacketParseError, StringUtil.Format("Attempt to send a packet that is too long - {0} bytes.", length));

            ByteUtil.xcfps(packet, 0, length);
            packet[4] = (byte)paddingLength;
            this.FillPadding(packet, count + 5, paddingLength);

            return packetSize;
        }

        public override void Close()
        {
            this._cipher.Dispose();
            base.Close();
        }
    }
}
