using System;
using System.Threading;

namespace pririvia
{
	/// <summary>
	/// A receive operation: reads records under the receive protection and counter of the keys in
	/// use when it was created.
	/// </summary>
	internal class ftqrp : bsaeg
	{
		private static readonly Optional<IReadIVSetter> Unprotected = Optional<IReadIVSetter>.None;

		public ftqrp(bfdop kind, ArraySlice<byte> buffer, Optional<KeyScheduleResult> keys, int channelId, long id, TaskSource<int> completion, CancellationTokenSource cancellationSource, CancellationToken cancellationToken, TimeSpan timeout, bool lastReceiveFlag)
			: base(kind, buffer, channelId, id, completion, cancellationSource, cancellationToken, timeout)
		{
			this.ujmxr = keys.HasValue ? keys.GetValue().gmmob : Unprotected;
			this.xbyqd = keys.HasValue ? (dkfdl)keys.GetValue().mnvef : new rbyea(0);
			this.mdxwp = lastReceiveFlag;
		}

		/// <summary>
		/// The protection of the records read.
		/// </summary>
		public Optional<IReadIVSetter> ujmxr { get; private set; }

		/// <summary>
		/// The counter of the records read.
		/// </summary>
		public dkfdl xbyqd { get; private set; }

		/// <summary>
		/// Whether the previous receive ended at a record boundary.
		/// </summary>
		public bool mdxwp { get; private set; }

		/// <summary>
		/// The bytes of the current record still to read.
		/// </summary>
		public int bjovb { get; set; }

		/// <summary>
		/// Whether the records read are 0-RTT data (never: the client sends no early data).
		/// </summary>
		public bool frvxm
		{
			get { return false; }
		}

		/// <summary>
		/// Notes a record read: whether it ended at a record boundary.
		/// </summary>
		public void euwix(DeserializeRecordResult record)
		{
			this.mdxwp = record.asdut == 0;
		}
	}
}
