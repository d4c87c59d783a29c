using System.IO;

namespace pririvia
{
	/// <summary>
	/// Stream wrapping.
	/// </summary>
	internal static class cyhhk
	{
		/// <summary>
		/// Wraps the stream in a <see cref="StreamAdapter"/> that owns it, so disposing the
		/// wrapper disposes the stream too.
		/// </summary>
		public static Stream eqjzg(Stream stream)
		{
			return new StreamAdapter(stream, true);
		}
	}
}
