namespace pririvia
{
	/// <summary>
	/// Lease of an allocation: the view handed out together with the whole array behind it, which
	/// is what goes back to the allocator.
	/// </summary>
	/// <typeparam name="T">Element type.</typeparam>
	internal struct pxdkp<T>
	{
		private readonly ArraySlice<T> slice;

		private readonly T[] array;

		public pxdkp(ArraySlice<T> slice, T[] array)
		{
			this.slice = slice;
			this.array = array;
		}

		public T[] cwwcc
		{
			get { return array; }
		}
	}
}
