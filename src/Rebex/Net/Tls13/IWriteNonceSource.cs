using WriteRecordStatistics = pririvia.pcoaz;

namespace Rebex.Net.Tls13
{
	/// <summary>
	/// Makes the nonce of the next record written.
	/// </summary>
	internal interface IWriteNonceSource
	{
		void UpdateNonce(WriteRecordStatistics writeRecordStatistics);
	}
}
