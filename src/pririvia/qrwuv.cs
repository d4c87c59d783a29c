using System;
using System.Threading;

namespace pririvia
{
	/// <summary>
	/// A send operation: one piece of data (application data, a handshake message or an alert)
	/// and the record protection and counter it is written under.
	/// </summary>
	internal class qrwuv : bsaeg
	{
		private readonly zdajc sendDataInfo;

		private IDisposable retiredKeys;

		public qrwuv(zdajc sendDataInfo, Optional<KeyScheduleResult> keys, int channelId, long id, TaskSource<int> completion, CancellationTokenSource cancellationSource, CancellationToken cancellationToken)
			: base(bfdop.spumr, sendDataInfo.emdfw, channelId, id, completion, cancellationSource, cancellationToken, Timeout.InfiniteTimeSpan)
		{
			this.sendDataInfo = sendDataInfo;
			this.wpmtl = keys.HasValue ? keys.GetValue().zkklu : Optional<IWriteIVSetter>.None;
			this.zyfcq = keys.HasValue ? (pcoaz)keys.GetValue().mnvef : new rbyea(0);
			this.lmdie = keys;
		}

		/// <summary>
		/// What to send.
		/// </summary>
		public zdajc zmyas
		{
			get { return this.sendDataInfo; }
		}

		/// <summary>
		/// The record content type.
		/// </summary>
		public ContentType symfh
		{
			get { return this.sendDataInfo.wbjoj; }
		}

		/// <summary>
		/// The message sent, if any (a handshake message or an alert).
		/// </summary>
		public Optional<object> obdou
		{
			get { return this.sendDataInfo.ffgqx == null ? Optional<object>.None : this.sendDataInfo.ffgqx; }
		}

		/// <summary>
		/// The keys the data are sent under.
		/// </summary>
		public Optional<KeyScheduleResult> lmdie { get; private set; }

		public Optional<IWriteIVSetter> wpmtl { get; private set; }

		public pcoaz zyfcq { get; private set; }

		/// <summary>
		/// The records to write.
		/// </summary>
		public ArraySlice<byte> ekuda { get; private set; }

		/// <summary>
		/// Takes the records the data became.
		/// </summary>
		public qrwuv fksba(ArraySlice<byte> records)
		{
			this.ekuda = records;
			return this;
		}

		/// <summary>
		/// Ends the record making.
		/// </summary>
		public void lcpul()
		{
		}

		/// <summary>
		/// Releases the keys this operation is sent under once it is done: they were replaced meanwhile.
		/// </summary>
		public void xutbh()
		{
			if (this.lmdie.HasValue)
			{
				this.retiredKeys = this.lmdie.GetValue().hduza();
			}
		}

		public override void ydost()
		{
			IDisposable keys = this.retiredKeys;
			this.retiredKeys = null;
			if (keys != null)
			{
				keys.Dispose();
			}
		}
	}
}
