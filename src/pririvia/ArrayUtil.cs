/*
 * Checks that an array is not null, then wraps it in a ArraySlice<T>, either whole or from a start
 * index with an optional length; the AsMemory and AsReadOnlyMemory forms return that same view.
 * Resize passes straight through to Array.Resize. The IndexOfAny methods search an array, or a
 * range of it, for any of several values.
 */
using System;

namespace pririvia
{
	/// <summary>
	/// Array helpers.
	/// </summary>
	internal static class ArrayUtil
	{
		public static void Resize<T>(ref T[] array, int newSize)
		{
			Array.Resize<T>(ref array, newSize);
		}

		public static ArraySlice<T> AsSpan<T>(this T[] array, int start)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}

			return new ArraySlice<T>(array, start);
		}

		public static ArraySlice<T> ckvin<T>(this T[] array)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}

			return new ArraySlice<T>(array);
		}

		public static ArraySlice<T> AsSpan<T>(this T[] array, int start, int length)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}

			return new ArraySlice<T>(array, start, length);
		}

		/// <summary>
		/// All AsMemory and AsReadOnlyMemory overloads return the AsSpan result, so they share its
		/// null check.
		/// </summary>
		public static ArraySlice<T> AsMemory<T>(this T[] array)
		{
			return ckvin<T>(array);
		}

		public static ArraySlice<T> AsMemory<T>(this T[] array, int start)
		{
			return AsSpan<T>(array, start);
		}

		public static ArraySlice<T> AsMemory<T>(this T[] array, int start, int length)
		{
			return AsSpan<T>(array, start, length);
		}

		public static ArraySlice<T> AsReadOnlyMemory<T>(this T[] array)
		{
			return ckvin<T>(array);
		}

		public static ArraySlice<T> AsReadOnlyMemory<T>(this T[] array, int start)
		{
			return AsSpan<T>(array, start);
		}

		public static ArraySlice<T> AsReadOnlyMemory<T>(this T[] array, int start, int length)
		{
			return AsSpan<T>(array, start, length);
		}

		public static int IndexOfAny<T>(this T[] array, params T[] values)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}

			return IndexOfAnyInRange<T>(array, 0, array.Length, values);
		}

		public static int IndexOfAnyInRange<T>(this T[] array, int start, int count, params T[] values)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}

			if (values == null)
			{
				throw new ArgumentNullException("values");
			}

			if (values.Length == 0)
			{
				throw new ArgumentException("At least one argument is required.", "values");
			}

			// Every value is searched and the lowest index found wins, so for { 5, 7 } and values
			// (7, 5) the result is 0; Array.IndexOf throws when start and count run past
			// the array.
			int result = -1;

			foreach (T value in values)
			{
				int index = Array.IndexOf<T>(array, value, start, count);

				if (index >= 0 && (result < 0 || index < result))
				{
					result = index;
				}
			}

			return result;
		}
	}
}
