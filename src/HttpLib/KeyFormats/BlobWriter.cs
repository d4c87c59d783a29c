using System;

namespace HttpLib.KeyFormats
{
    /// <summary>
    /// Fills a fixed-size blob front to back with little-endian values, as CryptoAPI blobs store
    /// them.
    /// </summary>
    internal class BlobWriter
    {
        private readonly byte[] buffer;

        private int position;

        public BlobWriter(byte[] buffer)
        {
            this.buffer = buffer;
        }

        public void SetByte(byte value)
        {
            buffer[position++] = value;
        }

        public void SetUInt16(ushort value)
        {
            buffer[position++] = (byte)value;
            buffer[position++] = (byte)(value >> 8);
        }

        public void SetUInt32(int value)
        {
            buffer[position++] = (byte)value;
            buffer[position++] = (byte)(value >> 8);
            buffer[position++] = (byte)(value >> 16);
            buffer[position++] = (byte)(value >> 24);
        }

        public void SetBytes(byte[] value)
        {
            Buffer.BlockCopy(value, 0, buffer, position, value.Length);
            position += value.Length;
        }

        public byte[] GetBytes()
        {
            return buffer;
        }
    }
}
