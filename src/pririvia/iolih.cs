namespace pririvia
{
	/// <summary>
	/// Contexts for work that belongs to no operation.
	/// </summary>
	internal static class iolih
	{
		public static readonly prhbq hhhtf = new prhbq(null, null);

		public static readonly prhbq jxlxe = new prhbq(null, null);
	}
}
