using System;
using System.Threading;

namespace pririvia
{
	/// <summary>
	/// The record counters of one set of traffic keys: the sequence numbers of the next record read
	/// and written, and the early data the client may still send.
	/// </summary>
	internal sealed class rbyea : dkfdl, pcoaz
	{
		private long readSequenceNumber;

		private long writeSequenceNumber;

		private readonly ulong earlyData;

		// records written before a KeyUpdate is due (AES-GCM allows 2^24.5, RFC 8446 5.5)
		private const long RecordLimit = 1L << 24;

		private readonly System.Threading.Tasks.TaskCompletionSource<bfdop> recordLimit = new System.Threading.Tasks.TaskCompletionSource<bfdop>(System.Threading.Tasks.TaskCreationOptions.RunContinuationsAsynchronously);

		public rbyea(ulong earlyData) : this(0, 0, earlyData)
		{
		}

		private rbyea(ulong readSequenceNumber, ulong writeSequenceNumber, ulong earlyData)
		{
			this.readSequenceNumber = (long)readSequenceNumber;
			this.writeSequenceNumber = (long)writeSequenceNumber;
			this.earlyData = earlyData;
		}

		/// <summary>
		/// The sequence number of the next record read.
		/// </summary>
		public ulong eccag
		{
			get { return (ulong)Interlocked.Read(ref this.readSequenceNumber); }
		}

		/// <summary>
		/// The sequence number of the next record written.
		/// </summary>
		public ulong pmcuv
		{
			get { return (ulong)Interlocked.Read(ref this.writeSequenceNumber); }
		}

		/// <summary>
		/// Counts a record read; returns the sequence number of the next one.
		/// </summary>
		public ulong pfsvp()
		{
			return (ulong)Interlocked.Increment(ref this.readSequenceNumber);
		}

		/// <summary>
		/// Counts a record written.
		/// </summary>
		public void intqi()
		{
			if (Interlocked.Increment(ref this.writeSequenceNumber) >= RecordLimit)
			{
				this.recordLimit.TrySetResult(bfdop.spumr);
			}
		}

		/// <summary>
		/// Completes when so many records were written under these keys that they should be updated.
		/// </summary>
		public System.Threading.Tasks.Task<bfdop> ndqbe
		{
			get { return this.recordLimit.Task; }
		}

		/// <summary>
		/// Returns new counters: the given values, and these ones for the values not given.
		/// </summary>
		public rbyea edwdb(ulong? readSequenceNumber, ulong? writeSequenceNumber, ulong? earlyData)
		{
			return new rbyea(readSequenceNumber ?? this.eccag, writeSequenceNumber ?? this.pmcuv, earlyData ?? this.earlyData);
		}

		/// <summary>
		/// Returns new counters for new write keys.
		/// </summary>
		public rbyea mlkea()
		{
			return this.edwdb(null, 0, null);
		}

		/// <summary>
		/// Returns new counters for new read keys.
		/// </summary>
		public rbyea wzner()
		{
			return this.edwdb(0, null, null);
		}

		/// <summary>
		/// Returns new counters for the end of the early data.
		/// </summary>
		public rbyea xdnae()
		{
			return this.edwdb(null, null, 0);
		}
	}
}
