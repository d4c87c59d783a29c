using System;
using System.IO;

namespace Rebex.IO.FileSystem
{
	/// <summary>
	/// The content of a file node: a stream, and whether the content owns it.
	/// </summary>
	internal class NodeContent
	{
		private readonly Stream stream;

		private readonly bool ownsStream;

		private NodeContent(Stream stream, bool ownsStream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			this.stream = stream;
			this.ownsStream = ownsStream;
		}

		/// <summary>
		/// Creates content for reading from the stream; the content owns the stream.
		/// </summary>
		public static NodeContent CreateReadOnlyContent(Stream stream)
		{
			return new NodeContent(stream, true);
		}

		/// <summary>
		/// Gets whether the stream is closed with the content.
		/// </summary>
		public bool ofsqi
		{
			get { return this.ownsStream; }
		}
	}
}
