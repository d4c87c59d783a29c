using System;
using Rebex.Net.Tls13;

namespace pririvia
{
	internal sealed class DataflowFailure
	{
		[ommug]
		private Optional<Tls13Alert> alert;

		[ommug]
		private Optional<Exception> exception;

		private readonly bool closure;

		private readonly string message;

		/// <summary>
		/// The bytes that followed the record this error came from, not yet read.
		/// </summary>
		private ArraySlice<byte> unread;

		public DataflowFailure(Optional<Tls13Alert> alert, Optional<Exception> exception, bool closure) : this(alert, exception, closure, null)
		{
		}

		public DataflowFailure(Tls13Alert alert) : this((Optional<Tls13Alert>)alert, Optional<Exception>.None, alert.dmuvu == Tls13AlertDescription.vphxy, null)
		{
		}

		private DataflowFailure(Optional<Tls13Alert> alert, Optional<Exception> exception, bool closure, string message)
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

		public Optional<Exception> nriii
		{
			get
			{
				return this.exception;
			}
		}

		public Optional<Tls13Alert> pmgrk
		{
			get
			{
				return this.alert;
			}
		}

		public Tls13Alert qlcza()
		{
			if (this.alert.HasValue)
			{
				return this.alert.GetValue();
			}
			Tls13AlertDescription description = this.exception.HasValue ? this.exception.GetValue().hnelf() : Tls13AlertDescription.okiri;
			return new Tls13Alert(Tls13AlertLevel._ipcg, description);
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
			return this.alert.HasValue || this.exception.HasValue;
		}

		/// <summary>
		/// Whether the error is this end's, so an alert goes to the peer (not one the peer sent, and
		/// not a hand-over to an older protocol version).
		/// </summary>
		public bool zvtks()
		{
			if (this.exception.HasValue && this.exception.GetValue() is Rebex.Net.Tls13.Compatibility.Tls13DowngradeRequiredException)
			{
				return false;
			}
			return !this.alert.HasValue || !this.alert.GetValue().zpnsq();
		}

		/// <summary>
		/// Whether the channel below is gone, so no alert can be written.
		/// </summary>
		public bool cujmu()
		{
			return this.exception.HasValue && (this.exception.GetValue() is Rebex.Net.Tls13.Tls13ReceiveChannelClosedException || this.exception.GetValue() is System.Net.Sockets.SocketException || this.exception.GetValue() is ObjectDisposedException);
		}

		/// <summary>
		/// Whether the exception is an expected one (a cancellation or the end of the stream).
		/// </summary>
		public bool afjyd()
		{
			return this.exception.HasValue && (this.exception.GetValue() is OperationCanceledException || this.exception.GetValue() is Rebex.Net.Tls13.Tls13ReceiveChannelClosedException);
		}

		/// <summary>
		/// Returns this error with the bytes that follow the failed record, so that a reader that
		/// skips the record can go on with them.
		/// </summary>
		public DataflowFailure ssyxq(ArraySlice<byte> unreadBytes)
		{
			DataflowFailure result = new DataflowFailure(this.alert, this.exception, this.closure, this.message);
			result.unread = unreadBytes;
			return result;
		}

		public static DataflowFailure oeipm(Optional<Exception> exception)
		{
			return new DataflowFailure(Optional<Tls13Alert>.None, exception, false);
		}

		public static DataflowFailure yunbb(Exception exception)
		{
			return new DataflowFailure((Optional<Tls13Alert>)new Tls13Alert(Tls13AlertLevel._ipcg, Tls13AlertDescription.BadRecordMac), (Optional<Exception>)exception, false, exception.Message);
		}

		public static DataflowFailure dnghv(string message, Tls13AlertDescription description, Exception innerException)
		{
			Tls13Alert alert = new Tls13Alert(Tls13AlertLevel._ipcg, description);
			Exception error = new Tls13Exception(message, innerException, (Optional<Tls13Alert>)alert);
			return new DataflowFailure((Optional<Tls13Alert>)alert, (Optional<Exception>)error, false, message);
		}

		public static DataflowFailure iwfdv(string message)
		{
			return dnghv(message, Tls13AlertDescription.IllegalParameter, null);
		}

		public static DataflowFailure wnpzp(string message)
		{
			return dnghv(message, Tls13AlertDescription.BadCertificate, null);
		}

		public static DataflowFailure avcil(string message)
		{
			return dnghv(message, Tls13AlertDescription.UnsupportedExtension, null);
		}

		public static DataflowFailure zaiij(string message)
		{
			return dnghv(message, Tls13AlertDescription.BadCertificateStatusResponse, null);
		}

		public static DataflowFailure qsxhk(string message)
		{
			return dnghv(message, Tls13AlertDescription._his, null);
		}

		public static DataflowFailure pilbc(string message)
		{
			return dnghv(message, Tls13AlertDescription.RecordOverflow, null);
		}

		public static DataflowFailure dmlcd(string message)
		{
			return dnghv(message, Tls13AlertDescription.UnexpectedMessage, null);
		}

		public static explicit operator DataflowFailure(Exception exception)
		{
			return oeipm((Optional<Exception>)exception);
		}
	}
}
