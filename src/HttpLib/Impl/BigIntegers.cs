using System;
using pririvia;

namespace HttpLib.Impl
{
    /// <summary>
    /// Helpers for encoding and decoding numbers and for handling 
    /// big integers stored as arrays of bytes.
    /// </summary>
    internal static class BigIntegers
    {
        /// <summary>
        /// Decodes the specified data into the <see cref="UInt16"/> value
        /// (little-endian encoding).
        /// </summary>
        public static ushort ReadUInt16LittleEndian(byte[] data, int offset)
        {
            return (ushort)ReadInt16LittleEndian(data, offset);
        }

        /// <summary>
        /// Decodes the specified data into the <see cref="Int16"/> value
        /// (little-endian encoding).
        /// </summary>
        public static short ReadInt16LittleEndian(byte[] data, int offset)
        {
            return (short)(data[offset]
                | (data[++offset] << 8));
        }

        /// <summary>
        /// Decodes the specified data into the <see cref="UInt32"/> value
        /// (little-endian encoding).
        /// </summary>
        public static uint ReadUInt32LittleEndian(byte[] data, int offset)
        {
            return (uint)ReadInt32LittleEndian(data, offset);
        }

        /// <summary>
        /// Decodes the specified data into the <see cref="Int32"/> value
        /// (little-endian encoding).
        /// </summary>
        public static int ReadInt32LittleEndian(byte[] data, int offset)
        {
            int i = data[offset]
                | (data[++offset] << 8);

            i |= data[++offset] << 16;
            i |= data[++offset] << 24;

            return i;
        }

        /// <summary>
        /// Decodes the specified data into the <see cref="UInt64"/> value
        /// (little-endian encoding).
        /// </summary>
        public static ulong ReadUInt64LittleEndian(byte[] data, int offset)
        {
            return (ulong)ReadInt64LittleEndian(data, offset);
        }

        /// <summary>
        /// Decodes the specified data into the <see cref="Int64"/> value
        /// (little-endian encoding).
        /// </summary>
        public static long ReadInt64LittleEndian(byte[] data, int offset)
        {
            return ReadUInt32LittleEndian(data, offset) | ((long)ReadUInt32LittleEndian(data, offset + 4) << 32);
        }

        /// <summary>
        /// Decodes the specified data into the <see cref="UInt16"/> value
        /// (big-endian encoding).
        /// </summary>
        public static ushort ReadUInt16BigEndian(byte[] data, int offset)
        {
            return (ushort)ReadInt16BigEndian(data, offset);
        }

        /// <summary>
        /// Decodes the specified data into the <see cref="Int16"/> value
        /// (big-endian encoding).
        /// </summary>
        public static short ReadInt16BigEndian(byte[] data, int offset)
        {
            return (short)((data[offset] << 8) | data[++offset]);
        }

        /// <summary>
        /// Decodes the specified data into the <see cref="UInt32"/> value
        /// (big-endian encoding).
        /// </summary>
        public static uint ReadUInt32BigEndian(byte[] data, int offset)
        {
            return (uint)ReadInt32BigEndian(data, offset);
        }

        /// <summary>
        /// Decodes the specified data into the <see cref="Int32"/> value
        /// (big-endian encoding).
        /// </summary>
        public static int ReadInt32BigEndian(byte[] data, int offset)
        {
            int i = (data[offset] << 24) | (data[++offset] << 16);
            i |= data[++offset] << 8;
            i |= data[++offset];

            return i;
        }

        /// <summary>
        /// Decodes the specified data into the <see cref="UInt64"/> value
        /// (big-endian encoding).
        /// </summary>
        public static ulong ReadUInt64BigEndian(byte[] data, int offset)
        {
            return (ulong)ReadInt64BigEndian(data, offset);
        }

        /// <summary>
        /// Decodes the specified data into the <see cref="Int64"/> value
        /// (big-endian encoding).
        /// </summary>
        public static long ReadInt64BigEndian(byte[] data, int offset)
        {
            return ((long)ReadUInt32BigEndian(data, offset) << 32) | ReadUInt32BigEndian(data, offset + 4);
        }

        /// <summary>
        /// Decodes up to four bytes into the <see cref="UInt32"/> value
        /// (little-endian encoding).
        /// </summary>
        public static uint ReadPartialUInt32LittleEndian(byte[] buffer, int offset, int count)
        {
            switch (count)
            {
                case 0:
                    return 0;

                case 1:
                    return buffer[offset];

                case 2:
                    return buffer[offset]
                        + ((uint)buffer[offset + 1] << 8);

                case 3:
                    return buffer[offset]
                        + ((uint)buffer[offset + 1] << 8)
                        + ((uint)buffer[offset + 2] << 16);

                case 4:
                    return ReadUInt32LittleEndian(buffer, offset);
            }

            throw new ArgumentException();
        }

        /// <summary>
        /// Converts an amount from bytes into the <see cref="Single"/> value.
        /// </summary>
        public static float ReadSingle(byte[] data, int offset)
        {
            return BitConverter.ToSingle(data, offset);
        }

        /// <summary>
        /// Converts an amount from the bytes into the <see cref="Double"/> value.
        /// </summary>
        public static double ReadDouble(byte[] data, int offset)
        {
            return BitConverter.ToDouble(data, offset);
        }

        /// <summary>
        /// Encodes specified number (little-endian encoding).
        /// </summary>
        public static void WriteUInt16LittleEndian(byte[] data, int offset, ushort value)
        {
            WriteInt16LittleEndian(data, offset, (short)value);
        }

        /// <summary>
        /// Encodes specified number (little-endian encoding).
        /// </summary>
        public static void WriteInt16LittleEndian(byte[] data, int offset, short value)
        {
            data[offset] = (byte)(value);
            data[++offset] = (byte)(value >> 8);
        }

        /// <summary>
        /// Encodes specified number (little-endian encoding).
        /// </summary>
        public static void WriteUInt32LittleEndian(byte[] data, int offset, uint value)
        {
            WriteInt32LittleEndian(data, offset, (int)value);
        }

        /// <summary>
        /// Encodes specified number (little-endian encoding).
        /// </summary>
        public static void WriteInt32LittleEndian(byte[] data, int offset, int value)
        {
            data[offset] = (byte)(value);
            data[++offset] = (byte)(value >> 8);
            data[++offset] = (byte)(value >> 16);
            data[++offset] = (byte)(value >> 24);
        }

        /// <summary>
        /// Encodes specified number (little-endian encoding).
        /// </summary>
        public static void WriteUInt64LittleEndian(byte[] data, int offset, ulong value)
        {
            WriteInt64LittleEndian(data, offset, (long)value);
        }

        /// <summary>
        /// Encodes specified number (little-endian encoding).
        /// </summary>
        public static void WriteInt64LittleEndian(byte[] data, int offset, long value)
        {
            data[offset] = (byte)(value);
            data[++offset] = (byte)(value >> 8);
            data[++offset] = (byte)(value >> 16);
            data[++offset] = (byte)(value >> 24);
            data[++offset] = (byte)(value >> 32);
            data[++offset] = (byte)(value >> 40);
            data[++offset] = (byte)(value >> 48);
            data[++offset] = (byte)(value >> 56);
        }

        /// <summary>
        /// Encodes specified number (big-endian encoding).
        /// </summary>
        public static void WriteUInt16BigEndian(byte[] data, int offset, ushort value)
        {
            WriteInt16BigEndian(data, offset, (short)value);
        }

        /// <summary>
        /// Encodes specified number (big-endian encoding).
        /// </summary>
        public static void WriteInt16BigEndian(byte[] data, int offset, short value)
        {
            data[offset++] = (byte)(value >> 8);
            data[offset] = (byte)(value);
        }

        /// <summary>
        /// Encodes specified number (big-endian encoding).
        /// </summary>
        public static void WriteUInt32BigEndian(byte[] data, int offset, uint value)
        {
            WriteInt32BigEndian(data, offset, (int)value);
        }

        /// <summary>
        /// Encodes specified number (big-endian encoding).
        /// </summary>
        public static void WriteInt32BigEndian(byte[] data, int offset, int value)
        {
            data[offset++] = (byte)(value >> 24);
            data[offset++] = (byte)(value >> 16);
            data[offset++] = (byte)(value >> 8);
            data[offset] = (byte)(value);
        }

        /// <summary>
        /// Encodes specified number (big-endian encoding).
        /// </summary>
        public static void WriteUInt64BigEndian(byte[] data, int offset, ulong value)
        {
            WriteInt64BigEndian(data, offset, (long)value);
        }

        /// <summary>
        /// Encodes specified number (big-endian encoding).
        /// </summary>
        public static void WriteInt64BigEndian(byte[] data, int offset, long value)
        {
            data[offset++] = (byte)(value >> 56);
            data[offset++] = (byte)(value >> 48);
            data[offset++] = (byte)(value >> 40);
            data[offset++] = (byte)(value >> 32);
            data[offset++] = (byte)(value >> 24);
            data[offset++] = (byte)(value >> 16);
            data[offset++] = (byte)(value >> 8);
            data[offset] = (byte)(value);
        }

        /// <summary>
        /// Deleting leading zeros from big integer value.
        /// </summary>
        public static byte[] TrimLeadingZeros(byte[] source)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (source.Length == 0)
                return (new byte[] { 0 });
            if (source[0] != 0)
                return source;

            var length = GetSignificantLength(source);
            var buffer = new byte[length];
            Array.Copy(source, source.Length - length, buffer, 0, length);
            return buffer;
        }


        /// <summary>
        /// Pads an integer container with specified number of bytes.
        /// </summary>
        public static byte[] PadToLength(byte[] source, int count, int maxShrink, Func<string, Exception> exceptionHandler)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (source.Length == count)
                return source;
            for (int i = 0; i < source.Length; i++)
            {
                if (source[i] != 0)
                {
                    int shrink = Math.Max(1, source.Length - i);
                    if (shrink > count)
                    {
                        if (shrink > maxShrink)
                        {
                            exceptionHandler = exceptionHandler ?? (_ => new InvalidOperationException(_));
                            throw exceptionHandler(StringUtil.Format("The integer does not fit into the specified number of bytes ({0}, {1}).", shrink, maxShrink));
                        }
                        count = shrink;
                    }

                    var buffer = new byte[count];
                    Array.Copy(source, i, buffer, count - shrink, shrink);
                    return buffer;
                }
            }

            return new byte[count];
        }

        /// <summary>
        /// Returns the number of significant bytes of big integer.
        /// </summary>
        public static int GetSignificantLength(byte[] source)
        {
            if (source == null)
                return 0;
            if (source[0] != 0)
                return source.Length;

            for (int i = 0; i < source.Length; i++)
            {
                if (source[i] != 0)
                    return Math.Max(1, source.Length - i);
            }

            return 1;
        }

        /// <summary>
        /// Prepares the bit field that denotes a signed integer with the specified value.
        /// </summary>
        public static byte[] ToSignedInteger(byte[] value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (value.Length == 0)
                return (new byte[1]);

            if (value[0] >= 0x80)
            {
                value = PadLeft(value, value.Length + 1);
            }
            return value;
        }

        /// <summary>
        /// Pads an array of bytes with zeros.
        /// </summary>
        public static byte[] PadLeft(byte[] value, int count)
        {
            if (value.Length >= count)
                return value;

            var data = new byte[count];
            value.CopyTo(data, count - value.Length);
            return data;
        }

        /// <summary>
        /// Removes redundant leading zero bytes, keeping or adding one zero byte 
        /// so that the value reads as a positive signed integer.
        /// </summary>
        public static byte[] NormalizeSigned(byte[] value)
        {
            if (value.Length == 0)
                return (new byte[1]);

            byte firstByte = value[0];

            if (firstByte >= 0x80)
            {
                byte[] data = new byte[value.Length + 1];
                value.CopyTo(data, 1);
                return data;
            }

            if (firstByte > 0)
                return value;

            for (int i = 1; i < value.Length; i++)
            {
                firstByte = value[i];
                if (firstByte != 0)
                {
                    if (firstByte >= 0x80)
                    {
                        if (i == 1)
                            return value;

                        i--;
                    }

                    byte[] data = new byte[value.Length - i];
                    System.Array.Copy(value, i, data, 0, data.Length);
                    return data;
                }
            }

            return (new byte[1]);
        }

        /// <summary>
        /// Brings an array of bytes to the required length by removing 
        /// or adding leading zero bytes.
        /// </summary>
        public static byte[] FitToLength(byte[] value, int requiredLength)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (requiredLength < 0)
                throw new ArgumentOutOfRangeException("requiredLength");

            int diff = value.Length - requiredLength;
            if (diff > 0)
            {
                for (int i = 0; i < diff; i++)
                {
                    if (value[i] != 0)
                    {
                        throw new ArgumentException(
                            StringUtil.Format("Value is too long. Expected {0}, got {1}.", requiredLength, value.Length));
                    }
                }

                var result = new byte[requiredLength];
                System.Array.Copy(value, diff, result, 0, result.Length);
                return result;
            }
            else if (diff < 0)
            {
                var result = new byte[requiredLength];
                System.Array.Copy(value, 0, result, -diff, value.Length);
                return result;
            }

            return value;
        }

        /// <summary>
        /// Concatenates bit fields.
        /// </summary>
        public static byte[] Concat(params byte[][] data)
        {
            int length = 0;
            foreach (var item in data)
            {
                length += item.Length;
            }

            var ba = new byte[length];
            length = 0;
            foreach (var item in data)
            {
                if (item.Length != 0)
                {
                    Array.Copy(item, 0, ba, length, item.Length);
                    length += item.Length;
                }
            }
            return ba;
        }

        /// <summary>
        /// Concatenates bit fields.
        /// </summary>
        public static byte[] Combine(byte[] value1, byte[] value2)
        {
            int length1 = value1.Length;
            int length2 = value2.Length;

            byte[] data = new byte[length1 + length2];
            value1.CopyTo(data, 0);
            value2.CopyTo(data, length1);

            return data;
        }

        /// <summary>
        /// Determines whether two byte sequences are equal.
        /// </summary>
        public static bool AreEqual(
            byte[] x, 
            byte[] y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x == null || y == null)
                return false;
            if (x.Length != y.Length)
                return false;

            for (int i = 0; i < x.Length; i++)
            {
                if (x[i] != y[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether two byte sequences are equal.
        /// </summary>
        public static bool AreEqual(
            byte[] x, int ox, 
            byte[] y, int oy, 
            int length)
        {
            if (x == null && y == null)
                return true;
            if (x == null || y == null)
                return false;

            ArgumentChecks.CheckRange(x, ox, length);
            ArgumentChecks.CheckRange(y, oy, length);

            int x0 = ox;
            int y0 = oy;

            for (; length > 0; length--)
            {
                if (x[x0++] != y[y0++])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether two byte sequences are equal (time independence of comparison).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining |
            System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        public static bool ConstantTimeEquals(
            byte[] x, int ox, 
            byte[] y, int oy, 
            int length)
        {
            if (x == null && y == null)
                return true;
            if (x == null || y == null)
                return false;

            ArgumentChecks.CheckRange(x, ox, length);
            ArgumentChecks.CheckRange(y, oy, length);

            var b = false;
            for (int i = 0; i < length; i++)
            {
                b |= (x[ox++] != y[oy++]);
            }
            return !b;
        }

        /// <summary>
        /// Determines whether two byte sequences are equal (time independence of comparison).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining |
            System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        internal static bool ConstantTimeEquals(
            ArraySlice<byte> x,
            ArraySlice<byte> y)
        {
            if (x.IsEmpty && y.IsEmpty)
                return true;
            if (x.Length != y.Length)
                return false;

            if (x.IsFlatArray && y.IsFlatArray)
                return ConstantTimeEquals(x.Array, x.Offset, y.Array, y.Offset, y.Length);

            var b = false;
            int i = 0;

            while ((i + 0xF) < x.Length)
            {
                b |= (x[i] != y[i++]);
                b |= (x[i] != y[i++]);
                b |= (x[i] != y[i++]);
                b |= (x[i] != y[i++]);
                b |= (x[i] != y[i++]);
                b |= (x[i] != y[i++]);
                b |= (x[i] != y[i++]);
                b |= (x[i] != y[i++]);
                b |= (x[i] != y[i++]);
                b |= (x[i] != y[i++]);
                b |= (x[i] != y[i++]);
                b |= (x[i] != y[i++]);
                b |= (x[i] != y[i++]);
                b |= (x[i] != y[i++]);
                b |= (x[i] != y[i++]);
                b |= (x[i] != y[i++]);
            }

            for (; i < x.Length; i++)
            {
                b |= x[i] != y[i];
            }
            return !b;
        }

        /// <summary>
        /// Clones array of bytes.
        /// </summary>
        public static byte[] CloneBuffer(this byte[] buffer)
        {
            if (buffer == null)
                throw new ArgumentNullException("buffer");

            return (byte[])buffer.Clone();
        }

        /// <summary>
        /// Extracts a continuous block from the specified array.
        /// </summary>
        public static byte[] Extract(this byte[] buffer, int offset, int count)
        {
            if (buffer == null)
                throw new ArgumentNullException("buffer");

            ArgumentChecks.CheckRange(buffer, offset, count);

            var ret = new byte[count];
            Array.Copy(buffer, offset, ret, 0, count);
            return ret;
        }

        /// <summary>
        /// Extracts a continuous block from the specified array.
        /// </summary>
        public static byte[] ExtractOrSame(byte[] source, int offset, int count)
        {
            if (offset == 0)
            {
                if (source == null)
                    throw new ArgumentNullException("buffer");

                if (source.Length == count)
                    return source;
            }
            return Extract(source, offset, count);
        }

        /// <summary>
        /// Determines whether the specified sequences overlay each other.
        /// </summary>
        public static bool Overlaps(byte[] x, int ox, byte[] y, int oy, int length)
        {
            return (x == y) && (ox < oy) && (ox + length > oy);
        }

        /// <summary>
        /// Performs the XOR operation on two blocks of data.
        /// </summary>
        public static void Xor(byte[] x, int ox, byte[] y, int oy, byte[] z, int oz, int length)
        {
            if (Overlaps(x, ox, z, oz, length) || Overlaps(y, oy, z, oz, length))
            {
                XorBackward(x, ox, y, oy, z, oz, length);
                return;
            }
            XorForward(x, ox, y, oy, z, oz, length);
        }

        static void XorForward(byte[] x, int ox, byte[] y, int oy, byte[] z, int oz, int length)
        {
            int i = length;
            while(i >= 4)
            {
                int ia = x[ox++] | (x[ox++] << 8) | (x[ox++] << 16) | (x[ox++] << 24);
                int ib = y[oy++] | (y[oy++] << 8) | (y[oy++] << 16) | (y[oy++] << 24);
                int ic = ia ^ ib;
                z[oz++] = (byte)ic;
                z[oz++] = (byte)(ic >> 8);
                z[oz++] = (byte)(ic >> 16);
                z[oz++] = (byte)(ic >> 24);
                i -= 4;
            }
            
            for (; i > 0; i--)
            {
                z[oz++] = (byte)(x[ox++] ^ y[oy++]);
            }
        }

        static void XorBackward(byte[] x, int ox, byte[] y, int oy, byte[] z, int oz, int length)
        {
            int l = length - 1;

            int x1 = ox + l;
            int y1 = oy + l;
            int z1 = oz + l;
            int i = length;

            XorBackwardCore(x, x1, y, y1, z, z1, i);
        }

        static void XorBackwardCore(byte[] x, int x1, byte[] y, int y1, byte[] z, int z1, int length)
        {
            while (length >= 4)
            {
                int wix =
                    (int)x[x1--] | (int)x[x1--] << 8 | (int)x[x1--] << 16 | (int)x[x1--] << 24;
                int iba =
                    (int)y[y1--] | (int)y[y1--] << 8 | (int)y[y1--] << 16 | (int)y[y1--] << 24;
                int wez = wix ^ iba;
                z[z1--] = (byte)wez;
                z[z1--] = (byte)((uint)wez >> 8);
                z[z1--] = (byte)((uint)wez >> 16);
                z[z1--] = (byte)((uint)wez >> 24);
                length -= 4;
            }

            for (; length > 0; --length)
            {
                z[z1--] = (byte)(x[x1--] ^ y[y1--]);
            }
        }

        public static bool IsNullOrEmpty(byte[] buffer)
        {
            return (buffer == null) || (buffer.Length == 0);
        }

        /// <summary>
        /// Returns the zero-based index of the first occurrence of the specified sequence 
        /// of bytes within the current array of bytes.
        /// </summary>
        public static int IndexOf(
            byte[] src,
            byte[] value,
            int srcIndex,
            int srcLength)
        {
            int i = Array.IndexOf(src, value[0], srcIndex, srcLength);
            if (i < 0)
                return (-1);

            int end = srcIndex + srcLength;
            while (i >= 0)
            {
                int i1 = i;
                int i2 = 0;
                for (; ++i2 < value.Length && ++i1 < end; )
                {
                    if (value[i2] != src[i1])
                        break;
                }
                if (i2 == value.Length)
                    return i;

                if (i1 == end)
                    return (-1);

                i++;

                i = Array.IndexOf(src, value[0], i, end - i);
            }
            return (-1);
        }
    }
}
