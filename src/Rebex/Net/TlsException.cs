using System;
using System.Runtime.Serialization;
using pririvia;
using Rebex.Net.Tls13;

namespace Rebex.Net
{
	/// <summary>
	/// Represents errors that occur during TLS/SSL communication.
	/// </summary>
	[Serializable]
	public class TlsException : NetworkSessionException
	{
		[NonSerialized]
		private hekuv alert;

		private bool fatal;

		private byte[] receivedData;

		/// <summary>
		/// Initializes a new instance of the <see cref="TlsException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		public TlsException(string message) : this(message, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TlsException"/> class with a specified error message
		/// and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="innerException">The exception that is the cause of the current exception.</param>
		public TlsException(string message, Exception innerException) : base(message, innerException)
		{
		}

		internal TlsException(TlsAlertDescription description) : this(tcpcj.Fatal, description, "TLS negotiation failed.", null)
		{
		}

		internal TlsException(TlsAlertDescription description, string message) : this(tcpcj.Fatal, description, message, null)
		{
		}

		internal TlsException(TlsAlertDescription description, Exception innerException) : this(tcpcj.Fatal, description, innerException.Message, innerException)
		{
		}

		internal TlsException(tcpcj level, TlsAlertDescription description, string message) : this(level, description, message, null)
		{
		}

		internal TlsException(tcpcj level, TlsAlertDescription description, string message, Exception innerException) : base(message, innerException)
		{
			this.Alert = new hekuv(level, description);
			this.yhcyw = level == tcpcj.Fatal;
			this.Status = NetworkSessionExceptionStatus.ProtocolError;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TlsException"/> class with serialized data.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		protected TlsException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		internal hekuv Alert
		{
			get
			{
				return this.alert;
			}
			set
			{
				this.alert = value;
			}
		}

		internal bool yhcyw
		{
			get
			{
				return this.fatal;
			}
			set
			{
				this.fatal = value;
			}
		}

		internal void zkpvo(byte[] buffer, int offset, int count)
		{
			byte[] data = new byte[count];
			Array.Copy(buffer, offset, data, 0, count);
			this.receivedData = data;
		}

		internal static TlsException umfjs(Tls13Exception exception)
		{
			TlsException result = new TlsException(exception.Message, exception);
			TlsException source = exception;
			result.alert = source.alert;
			result.fatal = source.fatal;
			result.receivedData = source.receivedData;
			result.Status = exception.Status;
			return result;
		}
	}
}
