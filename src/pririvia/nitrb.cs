using System;

namespace pririvia
{
	/// <summary>
	/// A record to write with its padding: the inner plaintext of TLS 1.3 is the fragment, the
	/// content type and the zero padding.
	/// </summary>
	internal struct nitrb
	{
		[ommug]
		private readonly vbduc header;

		[ommug]
		private readonly int paddingLength;

		public nitrb(vbduc header, int paddingLength)
		{
			if (paddingLength < 0)
			{
				throw new ArgumentOutOfRangeException("paddingLength");
			}
			this.header = header;
			this.paddingLength = paddingLength;
		}

		public vbduc ecqte
		{
			get { return this.header; }
		}

		public ArraySlice<byte> vysqm
		{
			get { return this.header.pbefv; }
		}

		public ContentType hfxyb
		{
			get { return this.header.ttibt; }
		}

		public int wlxdz
		{
			get { return this.paddingLength; }
		}

		/// <summary>
		/// The length of the fragment and the padding.
		/// </summary>
		public int cbldz
		{
			get { return this.header.jzplc + this.paddingLength; }
		}
	}
}
