namespace pririvia
{
	/// <summary>
	/// The logger of channels created without one: it has no writer.
	/// </summary>
	internal static class widbd
	{
		public static readonly Logger yjovd = new Logger(typeof(djwae));
	}
}
