using System.Threading;

namespace pririvia
{
	/// <summary>
	/// An operation that only carries a context for work done on the channel.
	/// </summary>
	internal class somve : bsaeg
	{
		public somve(ArraySlice<byte> buffer, int channelId, long id, CancellationTokenSource cancellationSource)
			: base(bfdop.spumr, buffer, channelId, id, null, cancellationSource, CancellationToken.None, Timeout.InfiniteTimeSpan)
		{
		}
	}
}
