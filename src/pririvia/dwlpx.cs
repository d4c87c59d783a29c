namespace pririvia
{
	internal static class dwlpx
	{
		public static readonly object qhbru = new object();
	}
}
