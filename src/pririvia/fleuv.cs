using System;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// Channel helpers: the calls of <see cref="SocketExtensions"/> that the session code uses.
	/// </summary>
	internal static class fleuv
	{
		/// <summary>
		/// Sends the whole buffer.
		/// </summary>
		public static Task xqkbr(ervld channel, ArraySlice<byte> data)
		{
			return SocketExtensions.SendAllAsync(channel, data);
		}

		/// <summary>
		/// Receives into the buffer within the given timeout in milliseconds.
		/// </summary>
		public static Task<int> ntsxe(afufr channel, ArraySegment<byte> buffer, int timeoutMs)
		{
			return SocketExtensions.ReceiveWithTimeoutAsync(channel, buffer, timeoutMs);
		}
	}
}
