using System;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// The receiving half of a channel.
	/// </summary>
	internal interface afufr : IDisposable, dttlb, ytzxs
	{
		/// <summary>
		/// Receives data into the segment; the task gives the number of bytes received, 0 at the end of the data.
		/// </summary>
		Task<int> ReceiveAsync(ArraySegment<byte> data);
	}
}
