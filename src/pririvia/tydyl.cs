using System;
using Rebex.Net.Tls13;

namespace pririvia
{
	internal sealed class tydyl
	{
		[ommug]
		private snefs<xxazr> alert;

		[ommug]
		private snefs<Exception> exception;

		private readonly bool closure;

		private readonly string message;

		/// <summary>
		/// The bytes that followed the record this error came from, not yet read.
		/// </summary>
		private tzply<byte> unread;

		public tydyl(snefs<xxazr> alert, snefs<Exception> exception, bool closure) : this(alert, exception, closure, null)
		{
		}

		public tydyl(xxazr alert) : this((snefs<xxazr>)alert, snefs<Exception>.mxgcc, alert.dmuvu == lavsw.vphxy, null)
		{
		}

		private tydyl(snefs<xxazr> alert, snefs<Exception> exception, bool closure, string message)
		{
			this.alert = alert;
			this.exception = exception;
			this.closure = closure;
			this.message = message;
		}

		public string rszvx
		{
			get
			{
				return this.message;
			}
		}

		public snefs<Exception> nriii
		{
			get
			{
				return this.exception;
			}
		}

		public snefs<xxazr> pmgrk
		{
			get
			{
				return this.alert;
			}
		}

		public xxazr qlcza()
		{
			if (this.alert.nfdht)
			{
				return this.alert.bxzeb();
			}
			lavsw description = this.exception.nfdht ? this.exception.bxzeb().hnelf() : lavsw.okiri;
			return new xxazr(siagx._ipcg, description);
		}

		public bool pqufu()
		{
			return this.closure;
		}

		/// <summary>
		/// Whether the error has an alert or an exception to report.
		/// </summary>
		public bool wzjae()
		{
			return this.alert.nfdht || this.exception.nfdht;
		}

		/// <summary>
		/// Whether the error is this end's, so an alert goes to the peer (not one the peer sent, and
		/// not a hand-over to an older protocol version).
		/// </summary>
		public bool zvtks()
		{
			if (this.exception.nfdht && this.exception.bxzeb() is Rebex.Net.Tls13.Compatibility.Tls13DowngradeRequiredException)
			{
				return false;
			}
			return !this.alert.nfdht || !this.alert.bxzeb().zpnsq();
		}

		/// <summary>
		/// Whether the channel below is gone, so no alert can be written.
		/// </summary>
		public bool cujmu()
		{
			return this.exception.nfdht && (this.exception.bxzeb() is Rebex.Net.Tls13.Tls13ReceiveChannelClosedException || this.exception.bxzeb() is System.Net.Sockets.SocketException || this.exception.bxzeb() is ObjectDisposedException);
		}

		/// <summary>
		/// Whether the exception is an expected one (a cancellation or the end of the stream).
		/// </summary>
		public bool afjyd()
		{
			return this.exception.nfdht && (this.exception.bxzeb() is OperationCanceledException || this.exception.bxzeb() is Rebex.Net.Tls13.Tls13ReceiveChannelClosedException);
		}

		/// <summary>
		/// Returns this error with the bytes that follow the failed record, so that a reader that
		/// skips the record can go on with them.
		/// </summary>
		public tydyl ssyxq(tzply<byte> unreadBytes)
		{
			tydyl result = new tydyl(this.alert, this.exception, this.closure, this.message);
			result.unread = unreadBytes;
			return result;
		}

		public static tydyl oeipm(snefs<Exception> exception)
		{
			return new tydyl(snefs<xxazr>.mxgcc, exception, false);
		}

		public static tydyl yunbb(Exception exception)
		{
			return new tydyl((snefs<xxazr>)new xxazr(siagx._ipcg, lavsw.BadRecordMac), (snefs<Exception>)exception, false, exception.Message);
		}

		public static tydyl dnghv(string message, lavsw description, Exception innerException)
		{
			xxazr alert = new xxazr(siagx._ipcg, description);
			Exception error = new Tls13Exception(message, innerException, (snefs<xxazr>)alert);
			return new tydyl((snefs<xxazr>)alert, (snefs<Exception>)error, false, message);
		}

		public static tydyl iwfdv(string message)
		{
			return dnghv(message, lavsw.IllegalParameter, null);
		}

		public static tydyl wnpzp(string message)
		{
			return dnghv(message, lavsw.BadCertificate, null);
		}

		public static tydyl avcil(string message)
		{
			return dnghv(message, lavsw.UnsupportedExtension, null);
		}

		public static tydyl zaiij(string message)
		{
			return dnghv(message, lavsw.BadCertificateStatusResponse, null);
		}

		public static tydyl qsxhk(string message)
		{
			return dnghv(message, lavsw._his, null);
		}

		public static tydyl pilbc(string message)
		{
			return dnghv(message, lavsw.RecordOverflow, null);
		}

		public static tydyl dmlcd(string message)
		{
			return dnghv(message, lavsw.UnexpectedMessage, null);
		}

		public static explicit operator tydyl(Exception exception)
		{
			return oeipm((snefs<Exception>)exception);
		}
	}
}
