/*
 * Builds outgoing SSH packets: the payload is compressed into the view buffer, padded so the body
 * is a multiple of 16 bytes, and encrypted by the cipher, which also writes a 16-byte tag after
 * the body. Before each packet, the current sequence number is stored in the key buffer at offset
 * 4. The 4-byte length header is copied aside and passed to the cipher, not encrypted in place.
 */
using System;
using Rebex;

namespace pririvia
{
    #region encoder

    /// <summary>
    /// Represents the SSH Packet Encoder (version 2).
    /// </summary>
    internal class spizu : CompressingEncoder
    {
        private readonly ppvms _cipher;
        private readonly int _blockSize;
        private readonly byte[] _keys;
        private readonly byte[] _lengthBytes;
        private long _sequenceNumber;
        [ommug]
        private ArraySlice<byte> _keySegment;
        [ommug]
        private ArraySlice<byte> _lengthSegment;

        /// <summary>
        /// Initializes a new instance of the Encoder class.
        /// </summary>
        public spizu(PacketEncoder conn, ppvms cipher, byte[] keys, int? option)
            : base(conn, null, option)
        {
            this._cipher = cipher;
            // This always evaluates to 16.
            this._blockSize = Math.Max(16, 8);
            this._keys = keys;
            this._keySegment = keys;
            _sequenceNumber = ByteUtil.prixo(keys, 4);
            this._lengthBytes = new byte[4];
            this._lengthSegment = _lengthBytes;
        }

        /// <summary>
        /// Gets length of data after encoding.
        /// </summary>
        public override int Encode(byte[] packet, int offset, byte[] view)
        {
            // WritePadding treats the returned value as the payload length, with the payload
            // starting at view offset 5.
            int mac_pos = CompressPayload(packet, offset, view, 0);

            // pad
            int packet_length = WritePadding(view, mac_pos);

            // sequence number
            ByteUtil.zmlxu(_keys, 4, _sequenceNumber);
            // The packet uses the value stored before this increment, so the next packet gets the
            // next number.
            _sequenceNumber++;

            // encrypt
            Array.Copy(view, 0, _lengthBytes, 0, 4);
            ArraySlice<byte> in_data = new ArraySlice<byte>(view, 4, packet_length);
            ArraySlice<byte> out_data = new ArraySlice<byte>(view, 4 + in_data.Count, 16);
            // The cipher's return value replaces the padded length in the total returned below.
            packet_length = this._cipher.affdt(in_data, in_data, _keySegment, out_data, _lengthSegment);

            IncrementSequenceNumber();
            return packet_length + 4 + 16; // packet_length + length + mac_length
        }

        private int WritePadding(byte[] view, int length)
        {
            // For a 10-byte payload, total is 16 and pad is 5. For 13 bytes, pad would be 2, so a
            // block is added: total 32, pad 18.
            int total_length = (length / _blockSize + 1) * _blockSize;
            int pad_length = total_length - length - 1;
            if (pad_length < 4)
            {
                total_length += _blockSize;
                pad_length += _blockSize;
            }

            int packet_length = length + pad_length + 1;
            // The limit keeps the length within three bytes, matching the decoder's check that the
            // first length byte is zero.
            if (packet_length > 16777215)
            {
                throw new Rebex.Net.SshException(SshProblem.PacketParseError, StringUtil.Format("Attempt to send a packet that is too long - {0} bytes.", packet_length));
            }

            ByteUtil.xcfps(view, 0, packet_length);
            view[4] = (byte)pad_length;

            FillPadding(view, 5 + length, pad_length);
            return total_length;
        }

        /// <summary>
        /// Releases the resources used by this Encoder.
        /// </summary>
        public override void Close()
        {
            _cipher.Dispose();
            base.Close();
        }
    }

    #endregion
}
