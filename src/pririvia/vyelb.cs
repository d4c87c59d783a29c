namespace pririvia
{
	/// <summary>
	/// The result of an operation that gives no value: it has one value only.
	/// </summary>
	internal struct vyelb
	{
		/// <summary>
		/// The one value.
		/// </summary>
		public static readonly vyelb tayck = default(vyelb);
	}
}
