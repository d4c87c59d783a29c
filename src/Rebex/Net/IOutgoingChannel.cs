using System;
using System.Threading;
using System.Threading.Tasks;
using pririvia;

namespace Rebex.Net
{
	/// <summary>
	/// An SSH channel opened to the peer that a tunnel sends its socket data through.
	/// </summary>
	internal interface IOutgoingChannel
	{
		/// <summary>
		/// Gets the channel number.
		/// </summary>
		int Id { get; }

		/// <summary>
		/// Sends data; the task gives the number of bytes the peer's window took.
		/// </summary>
		Task<int> SendAsync(ArraySlice<byte> data, CancellationToken cancellationToken);

		/// <summary>
		/// Opens the receive window again by what the tunnel has passed on.
		/// </summary>
		Task AdjustWindowAsync();

		/// <summary>
		/// Sends the end of file.
		/// </summary>
		Task SendEndOfFileAsync();

		/// <summary>
		/// Closes the channel; the error, if any, tells why.
		/// </summary>
		Task CloseAsync(Exception error);
	}
}
