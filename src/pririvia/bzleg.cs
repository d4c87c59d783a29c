/*
 * A block of unmanaged memory for CNG structures, written field by field and freed on Dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace pririvia
{
	internal sealed class bzleg : IDisposable
	{
		private IntPtr pointer;

		private readonly int size;

		public bzleg(int size)
		{
			this.size = size;
			pointer = Marshal.AllocHGlobal(size);
			Marshal.Copy(new byte[size], 0, pointer, size);
		}

		/// <summary>
		/// Gets the address of the block.
		/// </summary>
		public IntPtr txhyh()
		{
			if (pointer == IntPtr.Zero)
			{
				throw new ObjectDisposedException(GetType().Name);
			}
			return pointer;
		}

		/// <summary>
		/// Writes a pointer at the offset.
		/// </summary>
		public void rhber(int offset, IntPtr value)
		{
			Check(offset, IntPtr.Size);
			Marshal.WriteIntPtr(pointer, offset, value);
		}

		/// <summary>
		/// Writes a 32-bit integer at the offset.
		/// </summary>
		public void vibta(int offset, int value)
		{
			Check(offset, 4);
			Marshal.WriteInt32(pointer, offset, value);
		}

		/// <summary>
		/// Copies bytes to the offset.
		/// </summary>
		public void ssaru(byte[] data, int dataOffset, int count, int offset)
		{
			Check(offset, count);
			Marshal.Copy(data, dataOffset, new IntPtr(pointer.ToInt64() + offset), count);
		}

		public void Dispose()
		{
			if (pointer != IntPtr.Zero)
			{
				Marshal.Copy(new byte[size], 0, pointer, size);
				Marshal.FreeHGlobal(pointer);
				pointer = IntPtr.Zero;
			}
		}

		private void Check(int offset, int count)
		{
			txhyh();
			if (offset < 0 || count < 0 || offset + count > size)
			{
				throw new ArgumentOutOfRangeException("offset");
			}
		}
	}
}
