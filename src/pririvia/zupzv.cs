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
		public static Exception qhnlz(tydyl error, pzuks operation)
		{
			if (error.nriii.nfdht)
			{
				return error.nriii.bxzeb();
			}
			if (error.pmgrk.nfdht)
			{
				xxazr alert = error.pmgrk.bxzeb();
				string message = alert.zpnsq()
					? StringUtil.qkhgj("The remote connection end sent a {0}.", alert)
					: StringUtil.qkhgj("The connection failed with a {0}.", alert);
				return new Tls13Exception(message, null, (snefs<xxazr>)alert);
			}
			return new Tls13Exception(string.IsNullOrEmpty(error.rszvx) ? "TLS 1.3 channel error." : error.rszvx);
		}

		/// <summary>
		/// Whether the error closes the connection in order (close_notify, or the end of the stream).
		/// </summary>
		public static bool pqufu(tydyl error)
		{
			return error.pqufu();
		}

		/// <summary>
		/// Whether the peer asks to fall back to TLS 1.2 or older.
		/// </summary>
		public static bool eoeof(tydyl error)
		{
			return error.nriii.nfdht && error.nriii.bxzeb() is Tls13DowngradeRequiredException;
		}

		/// <summary>
		/// Whether the stream below ended without close_notify.
		/// </summary>
		public static bool iukvz(tydyl error)
		{
			return error.nriii.nfdht && error.nriii.bxzeb() is Tls13ReceiveChannelClosedException;
		}

		/// <summary>
		/// Whether the error is an alert the peer sent.
		/// </summary>
		public static bool nxgav(tydyl error, pzuks operation)
		{
			return error.pmgrk.nfdht && error.pmgrk.bxzeb().zpnsq();
		}

		/// <summary>
		/// Whether the error is a close_notify alert.
		/// </summary>
		public static bool myabb(tydyl error)
		{
			return error.pmgrk.nfdht && error.pmgrk.bxzeb().dmuvu == lavsw.vphxy;
		}

		/// <summary>
		/// Whether a record could not be decrypted.
		/// </summary>
		public static bool wrcsn(tydyl error)
		{
			return error.pmgrk.nfdht && error.pmgrk.bxzeb().dmuvu == lavsw.BadRecordMac;
		}
	}
}
