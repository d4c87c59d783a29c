using System;
using System.Runtime.InteropServices;

namespace pririvia
{
	/// <summary>
	/// Pins the array of a byte slice so native code can use its address; release it with
	/// <see cref="tnctw"/>.
	/// </summary>
	internal struct ppdke
	{
		private GCHandle handle;

		private readonly int offset;

		private readonly int count;

		private ppdke(ArraySlice<byte> slice)
		{
			this.handle = GCHandle.Alloc(slice.Array, GCHandleType.Pinned);
			this.offset = slice.Offset;
			this.count = slice.Count;
		}

		public static explicit operator ppdke(ArraySlice<byte> slice)
		{
			return new ppdke(slice);
		}

		/// <summary>
		/// Gets the number of bytes of the slice.
		/// </summary>
		public int rdvxw
		{
			get { return this.count; }
		}

		/// <summary>
		/// Returns the address of the first byte of the slice.
		/// </summary>
		public IntPtr wcevq()
		{
			return this.handle.AddrOfPinnedObject() + this.offset;
		}

		/// <summary>
		/// Releases the pin.
		/// </summary>
		public void tnctw()
		{
			if (this.handle.IsAllocated)
				this.handle.Free();
		}
	}
}
