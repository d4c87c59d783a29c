using System;

namespace Rebex.Net.Tls13
{
	/// <summary>
	/// A buffer for secret or per-record bytes that is cleared when it is released.
	/// </summary>
	internal sealed class SecureBuffer
	{
		private readonly pririvia.ArraySlice<byte> bytes;

		public SecureBuffer(pririvia.ArraySlice<byte> bytes)
		{
			if (bytes.IsNull)
				throw new ArgumentNullException("bytes");
			this.bytes = bytes;
		}

		/// <summary>
		/// Gets the bytes of the buffer.
		/// </summary>
		public pririvia.ArraySlice<byte> Bytes
		{
			get { return bytes; }
		}

		/// <summary>
		/// Clears the bytes.
		/// </summary>
		public void Clear()
		{
			pririvia.jaqwi.lmrmn(bytes);
		}
	}
}
