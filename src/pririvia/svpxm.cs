using System.IO;

namespace pririvia
{
	/// <summary>
	/// Stream reading helpers.
	/// </summary>
	internal static class svpxm
	{
		/// <summary>
		/// Reads exactly count bytes into the buffer, adding each read to position; a stream that
		/// ends first throws EndOfStreamException.
		/// </summary>
		public static void dzqbc(Stream stream, byte[] buffer, int offset, int count, ref long position)
		{
			while (count > 0)
			{
				int read = stream.Read(buffer, offset, count);
				if (read <= 0)
					throw new EndOfStreamException();
				offset += read;
				count -= read;
				position += read;
			}
		}
	}
}
