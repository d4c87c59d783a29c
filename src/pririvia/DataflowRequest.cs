using System;
using System.Threading;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// One operation of a TLS dataflow channel (a receive, a send, or a unit of work): its kind,
	/// buffer, completion, cancellation and timeout.
	/// </summary>
	internal interface DataflowRequest
	{
		/// <summary>
		/// The kind of the operation.
		/// </summary>
		bfdop onvyv { get; }

		/// <summary>
		/// The operation's id, in the order the channel created them.
		/// </summary>
		long knopm { get; }

		/// <summary>
		/// The buffer that receives data, or the data to send.
		/// </summary>
		ArraySlice<byte> vopyh { get; }

		/// <summary>
		/// The completion of the operation: the number of bytes, or a negative state.
		/// </summary>
		TaskSource<int> inotm { get; }

		/// <summary>
		/// The task of the completion.
		/// </summary>
		Task<int> zjdfm { get; }

		/// <summary>
		/// Whether the operation only polls (it has no buffer): data it meets are queued for the next
		/// receive, and it ends after one record.
		/// </summary>
		bool rfbjs { get; }

		/// <summary>
		/// Whether the operation was cancelled.
		/// </summary>
		bool pctzv { get; }

		CancellationToken zdrcs { get; }

		CancellationTokenSource gwmkt { get; }

		TimeSpan zxvhm { get; }

		/// <summary>
		/// The number of handshake messages of the record batch the operation is processing.
		/// </summary>
		int fbfel { get; }

		/// <summary>
		/// Counts more handshake messages in the batch being processed.
		/// </summary>
		void bqmlc(int amount);

		/// <summary>
		/// The handshake results of the batch so far.
		/// </summary>
		qoeut ixdpr { get; set; }

		/// <summary>
		/// Completes the operation with a result.
		/// </summary>
		void zpafd(int result);

		/// <summary>
		/// Fails the operation.
		/// </summary>
		void Fail(Exception error);

		/// <summary>
		/// Marks the operation's data as delivered.
		/// </summary>
		void ujwwn();

		/// <summary>
		/// Releases what the operation holds.
		/// </summary>
		void ydost();
	}
}
