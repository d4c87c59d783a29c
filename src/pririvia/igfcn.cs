using System;
using System.Security.Cryptography;

namespace pririvia
{
	internal sealed class igfcn : HashAlgorithm, Rebex.Security.Cryptography.IHashTransform, IDisposable
	{
		private const int BASE = 65521;

		private const int NMAX = 5552;

		private uint checksum;


		public uint tfvou
		{
			get { return this.checksum; }
			set { this.checksum = value; }
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="igfcn"/> class.
		/// </summary>
		public igfcn()
		{
			this.Reset();
		}

		/// <summary>
		/// Implements Adler32 checksum.
		/// </summary>
		/// <param name="uint32Initial">The initial value or (1) for new calculation.</param>
		/// <param name="buffer">The <see cref="Byte[]"/>.</param>
		/// <param name="offset">The offset.</param>
		/// <param name="count">The count.</param>
		/// <returns>
		/// The checksum.
		/// </returns>
		public static uint urbpm(uint uint32Initial, byte[] buffer, int offset, int count)
		{
			if (count == 0)
			{
				return uint32Initial;
			}
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer","Buffer cannot be null.");
			}
			if (offset < 0) 
			{
				throw ExceptionHelper.InternalAddArgumentOutOfRangeExceptionWithMessageAndParamName("offset",offset,"Offset is negative.");
			}
			if (count < 0) 
			{
				throw ExceptionHelper.InternalAddArgumentOutOfRangeExceptionWithMessageAndParamName("count",count,"Count is negative.");
			}
			if ((offset + count) > (buffer.Length))
            {
                throw new ArgumentException("The sum of offset and count is larger than the buffer length.");
            }
			
			uint s1 = uint32Initial & 0xffff;
			uint s2 = uint32Initial >> 16;
			while (count > 0)
			{
				int length = (count < NMAX) ? count : NMAX;
				count -= length;
				while (--length >= 0)
				{
					s1 = s1 + buffer[offset++];
					s2 = s2 + s1;
				}
				s1 = s1 % BASE;
				s2 = s2 % BASE;
			}
			return ((s2 << 16) | s1);
		}

		/// <summary>
		/// Calculates ADLER32S from an Adler32 checksum using a one common byte of information at the beginning (offset 0) and
		/// one specified byte at the end. For converting local file and in-archive file checksums, which need only that.
		/// </summary>
		/// <param name="readAdlerChecksum">The adler checksum.</param>
		/// <param name="rowLength">Length of the row.</param>
		/// <param name="newByte">The new byte - the one that will be added to the 32-bit rolling window, which is row length wide.</param>
		/// <param name="oldByte">The old byte - the one that will be discarded from the 32-bit rolling window, which is row length wide.</param>
		/// <returns></returns>
		public static uint mzixz(uint readAdlerChecksum, uint rowLength, byte newByte, byte oldByte)
		{
			var baseA = (long)(readAdlerChecksum & 0xffff);
			var baseB = (long)(readAdlerChecksum >> 16);

			baseA = (baseA + newByte - oldByte + BASE) % BASE;
			baseB = (baseB + (baseA - 1) - (rowLength * oldByte)) % BASE;
			if (baseB < 0)
			{
				baseB += BASE;
			}

			return (uint)((baseB << 16) | baseA);
		}

		/// <summary>
		/// Resets the checksum to its initial value.
		/// </summary>
		public override void Initialize()
		{
			this.Reset();
		}

		/// <summary>
		/// When overridden in a derived class, routes data written to the object into the hash algorithm for computing the hash.
		/// </summary>
		/// <param name="buffer">The input to compute the hash code for.</param>
		/// <param name="offset">The offset into the byte array from which to begin using data.</param>
		/// <param name="count">The number of bytes in the byte array to use as data.</param>
		protected override void HashCore(byte[] buffer, int offset, int count)
		{
			this.Process(buffer, offset, count);
		}

		/// <summary>
		/// When overridden in a derived class, finalizes the hash computation after the last data is processed by the cryptographic stream object.
		/// </summary>
		/// <returns>
		/// The computed hash code.
		/// </returns>
		protected override byte[] HashFinal()
		{
			return this.GetHash();
		}

		/// <summary>
		/// Gets the hash.
		/// </summary>
		/// <returns>Hash bytes.</returns>
		public byte[] GetHash()
		{
			var hash = new byte[4];
			ByteUtil.xxhgi(hash, 0, this.checksum);
			return hash;
		}

		/// <summary>
		/// Resets this instance.
		/// </summary>
		public void Reset()
		{
			this.checksum = 1;
		}

		/// <summary>
		/// Process the given buffer.
		/// </summary>
		/// <param name="buffer">The buffer.</param>
		/// <param name="offset">The offset.</param>
		/// <param name="count">The count.</param>
		public void Process(byte[] buffer, int offset, int count)
		{
			this.checksum = urbpm(this.checksum, buffer, offset, count);
		}

		/// <summary>
		/// Process the given byte.
		/// </summary>
		/// <param name="data">The data byte.</param>
		/// <returns>Hash value.</returns>
		public uint izlwf(byte data)
		{
			var s1 = this.checksum & 0xffff;
			var s2 = this.checksum >> 16;

			s1 += data;
			s2 += s1;
			s1 %= BASE;
			s2 %= BASE;
			this.checksum = ((s2 << 16) | s1);
			return this.checksum;
		}
	}
}
