/*
 * Clears views in place, part by part, so pooled or secret bytes do not outlive their use, and
 * joins two views into one new contiguous array.
 */
using System;

namespace pririvia
{
	/// <summary>
	/// Array view helpers.
	/// </summary>
	internal static class jaqwi
	{
		public static void wzhun<T>(ArraySlice<T> slice)
		{
			if (slice.smspx)
			{
				foreach (ArraySlice<T> part in slice.dmqmd)
				{
					wzhun(part);
				}
			}
			else if (!slice.IsEmpty)
			{
				Array.Clear(slice.Array, slice.Offset, slice.Count);
			}
		}

		public static void lmrmn(ArraySlice<byte> slice)
		{
			wzhun(slice);
		}

		public static ArraySlice<T> unemq<T>(ArraySlice<T> first, ArraySlice<T> second)
		{
			var result = new T[first.Count + second.Count];
			first.CopyTo(result);
			second.CopyTo(new ArraySlice<T>(result, first.Count));
			return result;
		}
	}
}
