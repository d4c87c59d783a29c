using System;
using Rebex;

namespace pririvia
{
    #region decoder

    /// <summary>
    /// Represents the SSH Packet Decoder (version 2).
    /// </summary>
    internal class dqqlg : DecompressingDecoder
    {
        private readonly djsmz _cipher;
        private readonly byte[] _keys;
        private readonly byte[] _lengthBytes;
        private int _packetLength;
        private long _sequenceNumber;
        [ommug]
        private ArraySlice<byte> _keySegment;
        [ommug]
        private ArraySlice<byte> _lengthSegment;

        /// <summary>
        /// Initializes a new instance of the Decoder class.
        /// </summary>
        public dqqlg(PacketEncoder conn, djsmz cipher, byte[] keys, bool option)
            : base(conn, null, option)
        {
            this._cipher = cipher;
            this._keys = keys;
            this._sequenceNumber = ByteUtil.prixo(keys, 4);
            _lengthBytes = new byte[4];
            _packetLength = -1;

            this._keySegment = keys;
            this._lengthSegment = _lengthBytes;
        }

        /// <summary>
        /// Gets the length of the block that can be and must be preliminarily decoded.
        /// </summary>
        public override int PaddingBlockSize
        {
            get { return 4; }
        }

        /// <summary>
        /// Preliminarily decodes the specified data sequence and determines the length of the packet.
        /// </summary>
        public override int GetHeadSize(byte[] first_block, int length, int mac_length)
        {
            if (_packetLength >= 0)
            {
                throw new System.InvalidOperationException("Invalid decoder state.");
            }

            return 4;
        }

        /// <summary>
        /// Preliminarily decodes the specified data sequence and determines the length of the packet.
        /// </summary>
        public override int DecodeLength(byte[] first_block, int length, int mac_length)
        {
            // first byte of the block must be 0.
            if (first_block[length] != 0)
                throw CreateInvalidPacketException();

            // enough bytes received - get the packet length.
            int packet_length = first_block[length + 1] * 0x10000 + first_block[length + 2] * 0x100 + first_block[length + 3];
            this._packetLength = packet_length;
            return packet_length + 4 + 16; // length + packet_length + mac_length
        }

        /// <summary>
        /// Decodes the packet (the full length has been received).
        /// </summary>
        public override int DecodePayload(ArraySegment<byte> packet, out byte[] rg_payload)
        {
            if (this._packetLength < 0)
            {
                throw new System.InvalidOperationException("Invalid decoder state.");
            }

            int payload_offset;
            try
            {
                // sequence number
                ByteUtil.zmlxu(_keys, 4, _sequenceNumber);
                _sequenceNumber++;

                // decrypt
                Array.Copy(packet.Array, packet.Offset, _lengthBytes, 0, 4);
                ArraySlice<byte> in_data = new ArraySlice<byte>(packet.Array, packet.Offset + 4, this._packetLength);
                ArraySlice<byte> out_data = new ArraySlice<byte>(packet.Array, packet.Offset + 4 + this._packetLength, 16);
                _cipher.ixwkp(in_data, in_data, _keySegment, out_data, _lengthSegment);

                int pad_length = packet.Array[packet.Offset + 4];

                // pad must be at least 4 bytes
                if (pad_length < 4)
                    throw CreateInvalidPacketException();

                payload_offset = this._packetLength - pad_length - 1;
                if (payload_offset < 1)
                    throw CreateInvalidPacketException();

                _packetLength = -1;
            }
            catch (Exception ex)
            {
                throw new Rebex.Net.SshException(SshProblem.dndft, "Error while decrypting data.", ex);
            }

            IncrementSequenceNumber();
            return DecompressPayload(packet, out rg_payload, payload_offset);
        }

        /// <summary>
        /// Releases the resources used by this Decoder.
        /// </summary>
        public override void Close()
        {
            _cipher.Dispose();
            base.Close();
        }
    }

    #endregion
}
