/*
 * Computes a Poly1305 tag as defined in RFC 8439. SetKey splits a 32-byte key into a masked
 * multiplier r (m_r0, m_r1) and an addend s (m_s0, m_s1), and clears the accumulator h held in
 * m_h0, m_h1 and m_h2. HashBytes holds input in m_buffer until 16 bytes are available and sends
 * whole blocks through ProcessBlocks to ProcessBlock, which sets h to (h + block + 2^128) · r mod
 * 2^130 − 5 using 64-bit words. FinalizeTag pads any held bytes, fully reduces h, adds s mod 2^128
 * and caches the tag, so later calls only rewrite it. A key must be set before hashing, because
 * m_buffer is obtained only in SetKey.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// Computes <b>Poly1305</b> message authentication code for input data using a managed implementation.
	/// </summary>
	/// <seealso href="https://www.rfc-editor.org/info/rfc8439">RFC 8439: ChaCha20 and Poly1305 for IETF Protocols</seealso>
	internal class Poly1305Managed : ebkaz
	{
		#region Public members

		/// <summary>
		/// Initializes a new instance of the <see cref="Poly1305Managed"/> class.
		/// </summary>
		public Poly1305Managed()
		{
			CryptoHelper.RecordUnsafeAlgorithmUse("Poly1305Managed");
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Poly1305Managed"/> class with the specified authentication <paramref name="key"/>.
		/// </summary>
		/// <param name="key">
		/// A 256 bit authentication key.
		/// </param>
		/// <exception cref="System.ArgumentException">
		/// The <paramref name="key"/> is not 32 bytes long.
		/// </exception>
		public Poly1305Managed(ArraySlice<byte> key) : this()
		{
			this.SetKey(key);
		}

		/// <summary>
		/// Has no effect; the state is initialized when the authentication key is set.
		/// </summary>
		public override void Initialize()
		{
			// no-op
		}

		/// <summary>
		/// Gets a value indicating whether the authentication tag has already been computed.
		/// </summary>
		public override bool idyyp
		{
			// m_isFinal is set only by FinalizeTag and cleared only by SetKey, so a tag stays
			// fixed until the instance is rekeyed.
			get { return this.m_isFinal; }
		}

		/// <summary>
		/// Gets the value of the computed hash.
		/// </summary>
		/// <returns>
		/// An array that is the computed hash.
		/// </returns>
		public override byte[] GetHash()
		{
			var result = new byte[16];
			this.mdxgj((ArraySlice<byte>) result);
			return result;
		}

		/// <summary>
		/// Has no effect.
		/// </summary>
		public override void Reset()
		{
			// no-op
		}
		#endregion

		#region Implementation (overrides)

		/// <inheritdoc/>
		protected override void ziwhr(ArraySlice<byte> key)
		{
			this.SetKey(key);
		}

		/// <inheritdoc/>
		protected override void snfom(ulong low, ulong high)
		{
			this.ProcessBlock(low, high, true);
		}

		/// <inheritdoc/>
		protected override void abqix(byte[] array, int ibStart, int cbSize, bool final)
		{
			this.HashBytes(array, ibStart, cbSize, final);
		}

		/// <summary>
		/// m_nextKeyIndex counts the bytes already held in m_buffer. With 10 bytes held and 20 new
		/// bytes, 6 bytes fill the held block, which is processed, and the remaining 14 are held
		/// with m_nextKeyIndex = 14.
		/// </summary>
		private void HashBytes(byte[] array, int ibStart, int cbSize, bool final)
		{
			var hashData = ArrayUtil.AsReadOnlyMemory<byte>(array, ibStart, cbSize);

			if (hashData.Count + this.m_nextKeyIndex >= 16 || final)
			{
				if (hashData.Count + this.m_nextKeyIndex >= 16 && this.m_nextKeyIndex > 0)
				{
					// The held block is topped up to exactly 16 bytes before any new whole blocks
					// are processed, which keeps byte order intact.
					var padSize = 16 - this.m_nextKeyIndex;
					hashData.Slice(0, padSize).CopyTo(ArrayUtil.AsReadOnlyMemory<byte>(this.m_buffer, this.m_nextKeyIndex, padSize));
					hashData = hashData.Skip(padSize);

					this.ProcessBlocks(ArrayUtil.AsReadOnlyMemory<byte>(this.m_buffer, 0, 16), true);
					this.ZeroMemory(this.m_buffer);
					this.m_nextKeyIndex = 0;
				}

				// Whole 16-byte blocks are processed straight from the caller's array. Only the
				// tail of hashData.Count % 16 bytes is copied into m_buffer.
				var cbLast = hashData.Count % 16;

				if (hashData.Count >= 16)
				{
					this.ProcessBlocks(hashData.Slice(0, hashData.Count - cbLast), true);
				}

				if (cbLast > 0)
				{
					hashData.Slice(hashData.Count - cbLast, cbLast).CopyTo(ArrayUtil.AsReadOnlyMemory<byte>(this.m_buffer, this.m_nextKeyIndex));

					// On a final call, the zero-filled partial block is processed as a full
					// 16-byte block with the high bit added, rather than waiting for FinalizeTag.
					if (final)
					{
						this.ProcessBlocks(ArrayUtil.AsReadOnlyMemory<byte>(this.m_buffer, 0, 16), true);
						this.ZeroMemory(this.m_buffer);
						this.m_nextKeyIndex = 0;
					}
					else
					{
						this.m_nextKeyIndex += cbLast;
					}
				}
			}
			else
			{
				// The input does not complete a block, so it is only appended to m_buffer.
				hashData.CopyTo(ArrayUtil.AsReadOnlyMemory<byte>(this.m_buffer, this.m_nextKeyIndex));
				this.m_nextKeyIndex += hashData.Count;
			}
		}

		/// <inheritdoc/>
		protected override void HashCore(byte[] array, int ibStart, int cbSize)
		{
			ArgumentChecks.pklrb(array, "array", ibStart, "ibStart", cbSize, "cbSize");
			this.abqix(array, ibStart, cbSize, false);
		}

		/// <inheritdoc/>
		protected override byte[] HashFinal()
		{
			return this.GetHash();
		}

		/// <inheritdoc/>
		protected override void mugoi(ArraySlice<byte> output)
		{
			this.FinalizeTag(output);
		}

		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				var buffer = this.m_buffer;

				if (buffer != null)
				{
					// The buffer is cleared only if this call is the one that swapped m_buffer to
					// null. Concurrent or repeated Dispose calls therefore hand the buffer to
					// awylk at most once.
					if ((buffer = Interlocked.CompareExchange(ref this.m_buffer, null, buffer)) != null)
					{
						this.ZeroMemory(buffer);
						SharedArrayPool<byte>.Shared.awylk(buffer, false);
					}
				}
			}

			base.Dispose(disposing);
		}
		#endregion

		#region Utilities

		private void ZeroMemory(byte[] array)
		{
			Array.Clear(array, 0, array.Length);
		}

		private void SetKey(ArraySlice<byte> key)
		{
			// Bytes 0–15 of the key become r and bytes 16–31 become s, as the four 8-byte words
			// read below.
			if (key.Count != 32)
				throw new ArgumentException(ssscf, "key");

			this.m_isFinal = false;

			var keySource = new PackedLittleEndianKeySource(key);
			this.m_r0 = keySource[0] & klmqt;
			this.m_r1 = keySource[1] & lngxk;
			this.m_s0 = keySource[2];
			this.m_s1 = keySource[3];

			this.m_h0 = 0;
			this.m_h1 = 0;
			this.m_h2 = 0;
			this.m_nextKeyIndex = 0;

			// The buffer is obtained once and reused when the instance is rekeyed. Clearing it
			// afterwards ensures that padding bytes read later are zero.
			if (this.m_buffer == null)
			{
				this.m_buffer = SharedArrayPool<byte>.Shared.ammrv(InputBlockSize);
			}

			this.ZeroMemory(this.m_buffer);
		}

		private void ProcessBlocks(ArraySlice<byte> data, bool addHighBit)
		{
			dcgui words = wowib.wjyqd(data.Array, data.Offset, data.Count, true);

			try
			{
				ulong[] values = words.qlacv;
				// count is the number of 64-bit words. Two words are consumed per 16-byte block,
				// so callers pass lengths that are multiples of 16.
				int count = data.Count >> 3;
				int index = 0;

				// When zpduu is false, reading starts at the word that matches the byte offset,
				// data.Offset / 8.
				if (!words.zpduu)
				{
					index = data.Offset >> 3;
				}

				while (count > 0)
				{
					ulong low = values[index++];
					ulong high = values[index++];
					this.ProcessBlock(low, high, addHighBit);
					count -= 2;
				}
			}
			finally
			{
				// amuzl runs even if ProcessBlock throws.
				words.amuzl();
			}
		}

		/// <summary>
		/// h is at most about 2^130, stored as h0 (bits 0–63), h1 (bits 64–127) and a small h2.
		/// Setting addHighBit adds 2^128 to the block, through h2.
		/// </summary>
		private void ProcessBlock(ulong low, ulong high, bool addHighBit)
		{
			ulong h0 = this.m_h0;
			ulong h1 = this.m_h1;
			ulong h2 = this.m_h2;

			UIntCarry sum0;
			AddWithCarry(h0, low, 0, out sum0);
			h0 = sum0.unit;

			UIntCarry sum1;
			AddWithCarry(h1, high, sum0.carry, out sum1);
			h1 = sum1.unit;

			if (addHighBit)
			{
				h2 += sum1.carry + 1;
			}
			else
			{
				h2 += sum1.carry;
			}

			// The 64-bit words of h and r are multiplied schoolbook style. The word weights are
			// 2^0, 2^64 and 2^128 for the products of h0, h1 and h2 with r0, and for h2r1.
			// Products of the same weight are summed in middle1 and middle2.
			UInt128 h0r0;
			Multiply64(h0, this.m_r0, out h0r0);
			UInt128 h1r0;
			Multiply64(h1, this.m_r0, out h1r0);
			UInt128 h2r0;
			Multiply64(h2, this.m_r0, out h2r0);
			UInt128 h0r1;
			Multiply64(h0, this.m_r1, out h0r1);
			UInt128 h1r1;
			Multiply64(h1, this.m_r1, out h1r1);
			UInt128 h2r1;
			Multiply64(h2, this.m_r1, out h2r1);

			UInt128 middle1;
			Add128(ref h1r0, ref h0r1, out middle1);
			UInt128 middle2;
			Add128(ref h2r0, ref h1r1, out middle2);

			ulong t0 = h0r0.lo;
			UIntCarry t1;
			AddWithCarry(middle1.lo, h0r0.hi, 0, out t1);
			UIntCarry t2;
			AddWithCarry(middle2.lo, middle1.hi, t1.carry, out t2);
			UIntCarry t3;
			AddWithCarry(h2r1.lo, middle2.hi, t2.carry, out t3);

			// top keeps bits 128–129 of the product. Everything above bit 130 is c = overflow / 4.
			ulong top = t2.unit & MASK2;

			// overflow equals 4c, because the low two bits are cleared. Since 2^130 ≡ 5, adding 4c
			// now and c after the shift adds 5c. For example, c = 1 adds 4 and then 1.
			UInt128 overflow;
			overflow.lo = t2.unit & MASK62;
			overflow.hi = t3.unit;

			UIntCarry r0;
			AddWithCarry(t0, overflow.lo, 0, out r0);
			UIntCarry r1;
			AddWithCarry(t1.unit, overflow.hi, r0.carry, out r1);
			top += r1.carry;

			this.ShiftRight2(ref overflow);

			AddWithCarry(r0.unit, overflow.lo, 0, out r0);
			AddWithCarry(r1.unit, overflow.hi, r0.carry, out r1);
			top += r1.carry;

			this.m_h0 = r0.unit;
			this.m_h1 = r1.unit;
			this.m_h2 = top;
		}

		private void FinalizeTag(ArraySlice<byte> output)
		{
			if (this.m_isFinal)
			{
				this.m_tag.WriteTo(output);
				return;
			}

			if (this.m_nextKeyIndex > 0)
			{
				// The held bytes get a trailing 1 byte, and the following bytes are already zero,
				// so the block is processed without the extra 2^128.
				this.m_buffer[this.m_nextKeyIndex] = 1;
				this.ProcessBlocks(ArrayUtil.AsReadOnlyMemory<byte>(this.m_buffer, 0, 16), false);
			}

			// h is compared with p = 2^130 − 5, whose top word is PrimeHighWord. The borrow out of
			// d2 shows whether h < p.
			UIntBorrow d0 = SubtractWithBorrow(this.m_h0, dwpuu, 0);
			UIntBorrow d1 = SubtractWithBorrow(this.m_h1, biscr, d0.borrow);
			UIntBorrow d2 = SubtractWithBorrow(this.m_h2, PrimeHighWord, d1.borrow);

			// If h < p, the borrow is 1, mask is 0 and h is kept. Otherwise mask is all ones and h
			// − p is selected. The choice uses bit masks instead of a branch.
			ulong mask = d2.borrow - 1;
			this.m_h0 = ~mask & this.m_h0 | mask & d0.unit;
			this.m_h1 = ~mask & this.m_h1 | mask & d1.unit;

			UIntCarry tag0;
			// Only the low 128 bits of h + s are kept, because the carry out of tag1 is dropped.
			AddWithCarry(this.m_h0, this.m_s0, 0, out tag0);
			UIntCarry tag1;
			AddWithCarry(this.m_h1, this.m_s1, tag0.carry, out tag1);

			this.m_tag = new UnionHash(tag0.unit, tag1.unit);
			this.m_isFinal = true;
			this.m_tag.WriteTo(output);
		}

		private static void AddWithCarry(ulong x, ulong y, ulong carryIn, out UIntCarry result)
		{
			result.unit = x + y + carryIn;
			// The carry is bit 63 of (x AND y) OR ((x OR y) AND NOT sum). For example, with x = y
			// = 2^63 the sum is 0 and the carry is 1.
			result.carry = (x & y | (x | y) & ~result.unit) >> 63;
		}

		private static UIntBorrow SubtractWithBorrow(ulong x, ulong y, ulong borrowIn)
		{
			var result = default(UIntBorrow);
			result.unit = x - y - borrowIn;
			// For example, with x = 0 and y = 1 the result is all ones. NOT (x XOR y) has bit 63
			// set, as does the result, so the borrow is 1.
			result.borrow = (~x & y | ~(x ^ y) & result.unit) >> 63;
			return result;
		}

		private static void Add128(ref UInt128 x, ref UInt128 y, out UInt128 sum)
		{
			UIntCarry low;
			AddWithCarry(x.lo, y.lo, 0, out low);
			UIntCarry high;
			AddWithCarry(x.hi, y.hi, low.carry, out high);
			sum.lo = low.unit;
			sum.hi = high.unit;
		}

		private static void Multiply64(ulong x, ulong y, out UInt128 product)
		{
			ulong xLow = x & MASK32;
			ulong xHigh = x >> UINT32_BIT_LENGTH;
			ulong yLow = y & MASK32;
			ulong yHigh = y >> UINT32_BIT_LENGTH;

			ulong lowLow = xLow * yLow;
			ulong lowHigh = xLow * yHigh;
			ulong highLow = xHigh * yLow;
			ulong highHigh = xHigh * yHigh;

			// carry is bit 32 onward of the sum of the middle terms' low halves plus the high half
			// of lowLow. It restores what product.lo loses when it wraps mod 2^64.
			ulong carry = (((lowLow >> 32) + (lowHigh & MASK32) + (highLow & MASK32)) >> 32) & MASK32;

			product.lo = lowLow + (lowHigh << 32) + (highLow << 32);
			product.hi = highHigh + (lowHigh >> 32) + (highLow >> 32) + carry;
		}

		private void ShiftRight2(ref UInt128 value)
		{
			// Shifts the 128-bit value right by 2, moving the low two bits of hi into the top of
			// lo.
			ulong low = value.lo >> 2 | (value.hi & MASK2) << 62;
			ulong high = value.hi >> 2;
			value.hi = high;
			value.lo = low;
		}

		/// <summary>
		/// The two ulongs overlay 16 bytes, so b0..b15 expose their in-memory byte order.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Pack = 1, Size = 16)]
		private struct UnionHash
		{
			[FieldOffset(0)]
			public readonly ulong u0;

			[FieldOffset(8)]
			public readonly ulong u1;

			[FieldOffset(0)]
			public byte b0;

			[FieldOffset(1)]
			public byte b1;

			[FieldOffset(2)]
			public byte b2;

			[FieldOffset(3)]
			public byte b3;

			[FieldOffset(4)]
			public byte b4;

			[FieldOffset(5)]
			public byte b5;

			[FieldOffset(6)]
			public byte b6;

			[FieldOffset(7)]
			public byte b7;

			[FieldOffset(8)]
			public byte b8;

			[FieldOffset(9)]
			public byte b9;

			[FieldOffset(10)]
			public byte b10;

			[FieldOffset(11)]
			public byte b11;

			[FieldOffset(12)]
			public byte b12;

			[FieldOffset(13)]
			public byte b13;

			[FieldOffset(14)]
			public byte b14;

			[FieldOffset(15)]
			public byte b15;

			public UnionHash(ulong u0, ulong u1)
			{
				this = default(UnionHash);
				this.u0 = u0;
				this.u1 = u1;
			}

			[SecuritySafeCritical]
			public void WriteTo(ArraySlice<byte> output)
			{
				// On little-endian hosts, the struct's memory already is the little-endian tag and
				// is copied directly. The handle is released in finally.
				if (BitConverter.IsLittleEndian)
				{
					var handle = (ppdke) output;

					try
					{
						Marshal.StructureToPtr(this, handle.wcevq(), fDeleteOld: false);
					}
					finally
					{
						handle.tnctw();
					}
				}
				else
				{
					// On big-endian hosts b0 is the most significant byte of u0, so each word's
					// bytes are reversed to write it least significant byte first.
					output[0] = b7;
					output[1] = b6;
					output[2] = b5;
					output[3] = b4;

					output[4] = b3;
					output[5] = b2;
					output[6] = b1;
					output[7] = b0;

					output[8] = b15;
					output[9] = b14;
					output[10] = b13;
					output[11] = b12;

					output[12] = b11;
					output[13] = b10;
					output[14] = b9;
					output[15] = b8;
				}
			}
		}
		#endregion

		#region Definitions

		private const uint MASK32 = 0xffffffff;

		private const int UINT32_BIT_LENGTH = 32;

		/// <summary>
		/// MASK2 selects bits 128–129 of the product's third word, and MASK62 selects the bits
		/// above them.
		/// </summary>
		private const ulong MASK2 = 3UL; // 3 (00000011)
		private const ulong MASK62 = ~MASK2;

		/// <summary>
		/// 2^130 − 5 = 3·2^128 + (2^128 − 5), so its top word is 3.
		/// </summary>
		public const int PrimeHighWord = 3;

		private ulong m_r0;
		private ulong m_r1;
		private ulong m_s0;
		private ulong m_s1;
		private ulong m_h0;
		private ulong m_h1;
		private ulong m_h2;
		/// <summary>
		/// Holds a partial block of fewer than 16 bytes. m_nextKeyIndex is its fill level.
		/// </summary>
		private byte[] m_buffer;
		private int m_nextKeyIndex;
		private bool m_isFinal;
		private UnionHash m_tag;

		#endregion

		/// <summary>
		/// Reads the key as little-endian 64-bit values.
		/// </summary>
		private struct PackedLittleEndianKeySource
		{
			private readonly ArraySlice<byte> keyData;
			private readonly int valueCount;
			private readonly int byteOffset;

			public PackedLittleEndianKeySource(ArraySlice<byte> keyData)
			{
				this = default(PackedLittleEndianKeySource);
				this.keyData = keyData;
				this.valueCount = keyData.Count >> 3; // valueCount = keyData.Size / 8
				this.byteOffset = keyData.Offset;
			}

			public ulong this[int index]
			{
				get
				{
					var buffer = this.keyData.Array;
					// Value i is read from the 8 bytes at offset + 8i, least significant byte
					// first. A 32-byte key gives values 0–3.
					var bufferOffset = this.byteOffset + index * 8;

					var l0 = (uint) (buffer[bufferOffset++] // 0
							| buffer[bufferOffset++] << 8
							| buffer[bufferOffset++] << 16
							| buffer[bufferOffset++] << 24);

					var l1 = (ulong) (uint) (buffer[bufferOffset++] // 4
							| buffer[bufferOffset++] << 8
							| buffer[bufferOffset++] << 16
							| buffer[bufferOffset++] << 24) << UINT32_BIT_LENGTH;

					return l1 | l0;
				}
			}

			public int Size
			{
				get { return this.valueCount; }
			}
		}

		private struct UInt128
		{
			public ulong lo;
			public ulong hi;
		}

		private struct UIntCarry
		{
			public ulong unit;
			public ulong carry;
		}

		private struct UIntBorrow
		{
			public ulong unit;
			public ulong borrow;
		}
	}
}
