using System;

namespace pririvia
{
	/// <summary>
	/// Creates <see cref="frkks{T, TAllocator}"/> lists.
	/// </summary>
	internal static class tjbqw
	{
		/// <summary>
		/// A list that takes its storage from the shared pool, first sized for <paramref name="capacity"/> items.
		/// </summary>
		public static frkks<T, SharedArrayPoolAllocator<T>> hcxcx<T>(int capacity)
		{
			return new frkks<T, SharedArrayPoolAllocator<T>>(default(SharedArrayPoolAllocator<T>).hfjrv(capacity), true);
		}

		/// <summary>
		/// The same as <see cref="hcxcx{T}"/>.
		/// </summary>
		public static frkks<T, SharedArrayPoolAllocator<T>> eoibk<T>(int capacity)
		{
			return hcxcx<T>(capacity);
		}

		/// <summary>
		/// A list that fills the given array and cannot grow past it.
		/// </summary>
		public static frkks<T, xoiaq<T>> bborn<T>(T[] storage)
		{
			return new frkks<T, xoiaq<T>>(storage, false);
		}

		/// <summary>
		/// A list that fills the given segment's array and cannot grow past it.
		/// </summary>
		public static frkks<T, xoiaq<T>> ppfsb<T>(ArraySegment<T> storage)
		{
			if (storage.Offset != 0)
				throw new ArgumentException("The storage must start at the array's beginning.", "storage");
			return new frkks<T, xoiaq<T>>(storage.Array, false);
		}
	}
}
