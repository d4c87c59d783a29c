using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// Reads the fields of a SOCKS5 message from a channel through a buffer: the asynchronous calls
	/// receive until enough bytes are held, the others read bytes already received.
	/// </summary>
	internal class dlljg
	{
		private readonly tusez<byte> data;

		private readonly afufr channel;

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="data">The buffer for the received bytes.</param>
		/// <param name="channel">The channel to receive from.</param>
		public dlljg(tusez<byte> data, afufr channel)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			this.data = data;
			this.channel = channel;
		}

		/// <summary>
		/// Gets the buffer of the received bytes not read yet.
		/// </summary>
		public tusez<byte> qommk
		{
			get { return this.data; }
		}

		/// <summary>
		/// Receives until at least <paramref name="length"/> bytes are held.
		/// </summary>
		/// <exception cref="EndOfStreamException">The channel ended first.</exception>
		public async Task oyqhd(int length)
		{
			while (this.data.Count < length)
			{
				int received = await TaskExtensions.ConfigureAwait<int>(this.channel.ReceiveAsync(this.data.GetFreeSpace(length - this.data.Count)), false);
				if (received == 0)
				{
					throw new EndOfStreamException("The connection was closed in the middle of a SOCKS5 message.");
				}
				this.data.Commit(received);
			}
		}

		/// <summary>
		/// Reads one byte.
		/// </summary>
		public byte mbrbd()
		{
			byte value = this.data.Peek(1)[0];
			this.data.pjnde(1);
			return value;
		}

		/// <summary>
		/// Receives and reads one byte.
		/// </summary>
		public async Task<byte> wdkqa()
		{
			await TaskExtensions.ConfigureAwait(this.oyqhd(1), false);
			return this.mbrbd();
		}

		/// <summary>
		/// Reads one byte and checks that it has the expected value.
		/// </summary>
		/// <exception cref="ProtocolViolationException">The byte has another value.</exception>
		public void qiyvs(byte expected, string message)
		{
			byte value = this.mbrbd();
			if (value != expected)
			{
				throw new ProtocolViolationException(message ?? StringUtil.Format("Unexpected value {0} where {1} is expected.", value, expected));
			}
		}

		/// <summary>
		/// Reads one byte and checks it with the predicate.
		/// </summary>
		/// <exception cref="ProtocolViolationException">The predicate refuses the byte.</exception>
		public byte wbqwh(Func<byte, bool> predicate, string message)
		{
			byte value = this.mbrbd();
			if (!predicate(value))
			{
				throw new ProtocolViolationException(message ?? StringUtil.Format("Unexpected value {0}.", value));
			}
			return value;
		}

		/// <summary>
		/// Reads one byte as a value of the enumeration <typeparamref name="T"/>.
		/// </summary>
		public T siham<T>() where T : struct, Enum
		{
			return (T)Enum.ToObject(typeof(T), this.mbrbd());
		}

		/// <summary>
		/// Reads a big-endian 16-bit number.
		/// </summary>
		public ushort svtwf()
		{
			ArraySlice<byte> bytes = this.data.Peek(2);
			ushort value = (ushort)((bytes[0] << 8) | bytes[1]);
			this.data.pjnde(2);
			return value;
		}

		/// <summary>
		/// Reads <paramref name="length"/> bytes.
		/// </summary>
		public byte[] xqitk(int length)
		{
			byte[] value = this.data.Peek(length).ToArray();
			this.data.pjnde(length);
			return value;
		}

		/// <summary>
		/// Reads <paramref name="length"/> bytes and decodes them.
		/// </summary>
		public T lewxf<T>(int length, Func<ArraySlice<byte>, T> decode)
		{
			T value = decode(this.data.Peek(length));
			this.data.pjnde(length);
			return value;
		}

		/// <summary>
		/// Receives and reads <paramref name="length"/> bytes and decodes them.
		/// </summary>
		public async Task<T> mqbqg<T>(int length, Func<ArraySlice<byte>, T> decode)
		{
			await TaskExtensions.ConfigureAwait(this.oyqhd(length), false);
			return this.lewxf<T>(length, decode);
		}
	}
}
