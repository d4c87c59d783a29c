/*
 * Gets arrays from SharedArrayPool<T>.Shared.ammrv and hands them back through awylk with true, either bare
 * or wrapped in a pxdkp<T> that holds a ArraySlice<T> over the same array.
 */
namespace pririvia
{
	/// <summary>
	/// Allocates buffers from the shared array pool and returns them to it.
	/// </summary>
	internal struct SharedArrayPoolAllocator<T>
		: uypao<T>
	{
		public pxdkp<T> qejmx(int minimumLength)
		{
			var array = SharedArrayPool<T>.Shared.ammrv(minimumLength);

			return new pxdkp<T>(new ArraySlice<T>(array), array);
		}

		public void kzcab(pxdkp<T> owner)
		{
			SharedArrayPool<T>.Shared.awylk(owner.cwwcc, true);
		}

		public T[] hfjrv(int minimumLength)
		{
			return SharedArrayPool<T>.Shared.ammrv(minimumLength);
		}

		public void dfexi(T[] array)
		{
			SharedArrayPool<T>.Shared.awylk(array, true);
		}
	}
}
