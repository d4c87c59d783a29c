using System;

namespace pririvia
{
	/// <summary>
	/// The header of a record to write and the fragment it carries.
	/// </summary>
	internal struct vbduc
	{
		[ommug]
		private readonly ContentType contentType;

		[ommug]
		private readonly ArraySlice<byte> fragment;

		[ommug]
		private readonly TlsProtocolVersion version;

		public vbduc(ContentType contentType, ArraySlice<byte> fragment, TlsProtocolVersion version)
		{
			if (fragment.Count > ushort.MaxValue)
			{
				throw new ArgumentOutOfRangeException("fragment");
			}
			this.contentType = contentType;
			this.fragment = fragment;
			this.version = version;
		}

		public ContentType ttibt
		{
			get { return this.contentType; }
		}

		public TlsProtocolVersion qglqr
		{
			get { return this.version; }
		}

		public ushort jzplc
		{
			get { return (ushort)this.fragment.Count; }
		}

		public ArraySlice<byte> pbefv
		{
			get { return this.fragment; }
		}
	}
}
