using System;

namespace pririvia
{
	/// <summary>
	/// The header of a TLS record: content type, legacy version and length of the fragment.
	/// </summary>
	internal struct njqrw : IEquatable<njqrw>
	{
		/// <summary>
		/// The largest fragment of an encrypted record: 2^14 + 256 bytes.
		/// </summary>
		private const int MaxCipherTextLength = 16384 + 256;

		[ommug]
		private readonly ContentType contentType;

		[ommug]
		private readonly TlsProtocolVersion version;

		[ommug]
		private readonly ushort length;

		public njqrw(ContentType contentType, TlsProtocolVersion version, ushort length)
		{
			this.contentType = contentType;
			this.version = version;
			this.length = length;
		}

		public ContentType nnfrk
		{
			get { return this.contentType; }
		}

		public int mjcgp
		{
			get { return this.length; }
		}

		/// <summary>
		/// Tells whether a fragment of the length fits in a record.
		/// </summary>
		public static bool uenuk(int length)
		{
			return length >= 0 && length <= MaxCipherTextLength;
		}

		public bool Equals(njqrw other)
		{
			return this.contentType == other.contentType && this.version == other.version && this.length == other.length;
		}

		public override bool Equals(object obj)
		{
			return obj is njqrw && this.Equals((njqrw)obj);
		}

		public override int GetHashCode()
		{
			return ((int)this.contentType << 24) ^ ((int)this.version << 8) ^ this.length;
		}
	}
}
