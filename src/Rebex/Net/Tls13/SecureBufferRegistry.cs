using System;
using System.Collections.Generic;

namespace Rebex.Net.Tls13
{
	/// <summary>
	/// Keeps the secure buffers in use and clears each one when it is released.
	/// </summary>
	internal sealed class SecureBufferRegistry
	{
		private static readonly SecureBufferRegistry instance = new SecureBufferRegistry();

		private readonly HashSet<SecureBuffer> buffers = new HashSet<SecureBuffer>();

		public static SecureBufferRegistry Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Registers the bytes as a secure buffer.
		/// </summary>
		public SecureBuffer Register(pririvia.ArraySlice<byte> bytes)
		{
			var buffer = new SecureBuffer(bytes);
			lock (buffers)
			{
				buffers.Add(buffer);
			}
			return buffer;
		}

		/// <summary>
		/// Clears the buffer and forgets it; a buffer released before is left alone.
		/// </summary>
		public void Release(SecureBuffer buffer)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			lock (buffers)
			{
				if (!buffers.Remove(buffer))
					return;
			}
			buffer.Clear();
		}
	}
}
