using ReadRecordStatistics = pririvia.dkfdl;

namespace Rebex.Net.Tls13
{
	/// <summary>
	/// Makes the nonce of the next record read.
	/// </summary>
	internal interface IReadNonceSource
	{
		void UpdateNonce(ReadRecordStatistics readRecordStatistics);
	}
}
