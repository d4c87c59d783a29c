using System;

namespace pririvia
{
	/// <summary>
	/// Leases of pooled arrays.
	/// </summary>
	internal static class nxavl
	{
		/// <summary>
		/// Rents an array from the pool; disposing the lease gives it back.
		/// </summary>
		/// <param name="pool">The pool.</param>
		/// <param name="length">The length of the segment wanted.</param>
		public static bzcau<ArraySegment<T>> qkfum<T>(SharedArrayPool<T> pool, int length)
		{
			T[] array = pool.ammrv(length);
			return new bzcau<ArraySegment<T>>(new ArraySegment<T>(array, 0, length), segment => pool.awylk(segment.Array, false));
		}
	}
}
