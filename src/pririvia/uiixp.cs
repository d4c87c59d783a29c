using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// A TLS 1.3 dataflow channel as its nodes see it: records to send under given keys, key
	/// changes, contexts for new operations, and the results that come back to it.
	/// </summary>
	internal interface uiixp
	{
		Task<int> bzoqp(zdajc sendDataInfo, Optional<KeyScheduleResult> currentOptions, Optional<KeyScheduleResult> nextOptions);

		Task<int> xmofr(zdajc sendDataInfo, Optional<KeyScheduleResult> currentOptions, Optional<KeyScheduleResult> nextOptions, bool flag);

		Task ylyvt(Optional<KeyScheduleResult> newOptions);

		Task<DataflowContext> norpz();

		Task<int> cvade(ftjoc flowMode);

		Task qdzah(qoeut receivedMessage);

		Task duyyk(rmnlk sendMessage);

		Task gbieg(wdwwu message);
	}
}
