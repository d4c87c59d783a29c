namespace pririvia
{
	/// <summary>
	/// Contexts for work that belongs to no operation.
	/// </summary>
	internal static class iolih
	{
		public static readonly DataflowContext hhhtf = new DataflowContext(null, null);

		public static readonly DataflowContext jxlxe = new DataflowContext(null, null);
	}
}
