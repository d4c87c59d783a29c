using System.Text;

namespace Rebex
{
	/// <summary>
	/// Text encodings used by the protocols.
	/// </summary>
	internal static class EncodingTools
	{
		public static Encoding ASCII
		{
			get { return Encoding.ASCII; }
		}

		public static Encoding UTF8
		{
			get { return Encoding.UTF8; }
		}

		/// <summary>
		/// Decodes <paramref name="count"/> bytes from <paramref name="offset"/> with the given encoding.
		/// </summary>
		public static string fjlab(Encoding encoding, byte[] buffer, int offset, int count)
		{
			return encoding.GetString(buffer, offset, count);
		}
	}
}
