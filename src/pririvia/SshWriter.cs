using System.IO;
using System.Text;

namespace pririvia
{
	internal class SshWriter : MemoryStream
	{
		private readonly Encoding encoding;

		public SshWriter(Encoding encoding)
		{
			this.encoding = encoding;
		}

		public Encoding Encoding
		{
			get
			{
				return this.encoding;
			}
		}
	}
}
