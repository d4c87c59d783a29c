using System.IO;
using System.Text;

namespace pririvia
{
	internal class hxgas : MemoryStream
	{
		private readonly Encoding encoding;

		public hxgas(Encoding encoding)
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
