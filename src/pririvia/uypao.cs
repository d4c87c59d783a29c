namespace pririvia
{
	/// <summary>
	/// Hands out arrays, bare or wrapped in a lease, and takes them back.
	/// </summary>
	/// <typeparam name="T">Element type.</typeparam>
	interface uypao<T>
	{
		pxdkp<T> qejmx(int size);
		void kzcab(pxdkp<T> segment);
		T[] hfjrv(int size);
		void dfexi(T[] array);
	}
}
