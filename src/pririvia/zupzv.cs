using System;
using Rebex.Net.Tls13;
using Rebex.Net.Tls13.Compatibility;

namespace pririvia
{
	/// <summary>
	/// Sorts the errors of TLS dataflow operations: closures, the peer's alerts, the end of the
	/// stream, downgrades, and the exception an operation fails with.
	/// </summary>
	internal static class zupzv
	{
		/// <summary>
		/// The exception an operation fails with.
		/// </summary>
		public static Exception qhnlz(DataflowFailure error, DataflowRequest operation)
		{
			if (error.nriii.HasValue)
			{
				return error.nriii.GetValue();
			}
			if (error.pmgrk.HasValue)
			{
				Tls13Alert alert = error.pmgrk.GetValue();
				string message = alert.zpnsq()
					? StringUtil.Format("The remote connection end sent a {0}.", alert)
					: StringUtil.Format("The connection failed with a {0}.", alert);
				return new Tls13Exception(message, null, (Optional<Tls13Alert>)alert);
			}
			return new Tls13Exception(string.IsNullOrEmpty(error.rszvx) ? "TLS 1.3 channel error." : error.rszvx);
		}

		/// <summary>
		/// Whether the error closes the connection in order (close_notify, or the end of the stream).
		/// </summary>
		public static bool pqufu(DataflowFailure error)
		{
			return error.pqufu();
		}

		/// <summary>
		/// Whether the peer asks to fall back to TLS 1.2 or older.
		/// </summary>
		public static bool eoeof(DataflowFailure error)
		{
			return error.nriii.HasValue && error.nriii.GetValue() is Tls13DowngradeRequiredException;
		}

		/// <summary>
		/// Whether the stream below ended without close_notify.
		/// </summary>
		public static bool iukvz(DataflowFailure error)
		{
			return error.nriii.HasValue && error.nriii.GetValue() is Tls13ReceiveChannelClosedException;
		}

		/// <summary>
		/// Whether the error is an alert the peer sent.
		/// </summary>
		public static bool nxgav(DataflowFailure error, DataflowRequest operation)
		{
			return error.pmgrk.HasValue && error.pmgrk.GetValue().zpnsq();
		}

		/// <summary>
		/// Whether the error is a close_notify alert.
		/// </summary>
		public static bool myabb(DataflowFailure error)
		{
			return error.pmgrk.HasValue && error.pmgrk.GetValue().dmuvu == Tls13AlertDescription.vphxy;
		}

		/// <summary>
		/// Whether a record could not be decrypted.
		/// </summary>
		public static bool wrcsn(DataflowFailure error)
		{
			return error.pmgrk.HasValue && error.pmgrk.GetValue().dmuvu == Tls13AlertDescription.BadRecordMac;
		}
	}
}
