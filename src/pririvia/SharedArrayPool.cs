/*
 * The process-wide array pool: Shared hands out the one instance, ammrv rents an array of at least
 * the requested length from ArrayPool<T>.Shared, and awylk gives it back, cleared first when asked.
 */
using System.Buffers;

namespace pririvia
{
	/// <summary>
	/// Shared pool of arrays.
	/// </summary>
	/// <typeparam name="T">Element type.</typeparam>
	internal sealed class SharedArrayPool<T>
	{
		public static readonly SharedArrayPool<T> Shared = new SharedArrayPool<T>();

		private SharedArrayPool()
		{
		}

		public T[] ammrv(int minimumLength)
		{
			return ArrayPool<T>.Shared.Rent(minimumLength);
		}

		public void awylk(T[] array, bool clearArray)
		{
			ArrayPool<T>.Shared.Return(array, clearArray);
		}
	}
}
