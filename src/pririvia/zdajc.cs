using System;

namespace pririvia
{
	/// <summary>
	/// Data to send: the bytes, their record content type, the message they encode, and whether it
	/// is the first handshake message of the connection.
	/// </summary>
	internal class zdajc
	{
		public zdajc(ArraySegment<byte> data, ContentType contentType) : this((ArraySlice<byte>)data, contentType, null, false)
		{
		}

		public zdajc(ArraySlice<byte> data, ContentType contentType) : this(data, contentType, null, false)
		{
		}

		public zdajc(ArraySlice<byte> data, ContentType contentType, object message) : this(data, contentType, message, false)
		{
		}

		public zdajc(ArraySlice<byte> data, ContentType contentType, object message, bool first)
		{
			this.emdfw = data;
			this.wbjoj = contentType;
			this.ffgqx = message;
			this.uhutk = first;
		}

		public ArraySlice<byte> emdfw { get; private set; }

		public ContentType wbjoj { get; private set; }

		public object ffgqx { get; private set; }

		public bool uhutk { get; private set; }
	}
}
