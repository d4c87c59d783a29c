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
		public static void wzhun<T>(tzply<T> slice)
		{
			if (slice.smspx)
			{
				foreach (tzply<T> part in slice.dmqmd)
				{
					wzhun(part);
				}
			}
			else if (!slice.ejzto)
			{
				Array.Clear(slice.cdgnk, slice.mszdr, slice.bclaz);
			}
		}

		public static void lmrmn(tzply<byte> slice)
		{
			wzhun(slice);
		}

		public static tzply<T> unemq<T>(tzply<T> first, tzply<T> second)
		{
			var result = new T[first.bclaz + second.bclaz];
			first.rmlud(result);
			second.rmlud(new tzply<T>(result, first.bclaz));
			return result;
		}
	}
}
