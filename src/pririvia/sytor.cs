namespace pririvia
{
	/// <summary>
	/// Shared empty arrays.
	/// </summary>
	internal static class sytor
	{
		/// <summary>
		/// The empty byte array.
		/// </summary>
		public static readonly byte[] hntcq = new byte[0];
	}
}
