namespace Rebex.Net.Tls13
{
	using System;
	using System.Runtime.Serialization;
	using pririvia;
	using DateTime = System.DateTime;
	using DateTimeKind = System.DateTimeKind;
	using Reflection = System.Reflection;
	using Runtime = System.Runtime;
	using TimeSpan = System.TimeSpan;

	/// <summary>
	/// The exception that is thrown when a TLS 1.3 protocol error occurs during the operation with TLS 1.3 protocol.
	/// </summary>
	[Reflection.Obfuscation(Exclude = true)]
	internal class Tls13Exception : TlsException
	{
		private Optional<Tls13Alert> tls13Alert;
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13Exception"/> class with a default error message and no alert.
		/// </summary>
		public Tls13Exception() : this(Optional<Tls13Alert>.None)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13Exception"/> class with a default error message and with given alert.
		/// </summary>
		/// <param name="alert">The alert to use.</param>
		public Tls13Exception(Optional<Tls13Alert> alert) : this(string.Empty, null, alert)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13Exception"/> class with a specified error message and without alert.
		/// </summary>
		/// <param name="message">A message that describes the error.</param>
		public Tls13Exception(string message) : this(message, Optional<Tls13Alert>.None)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13Exception"/> class with a specified error message and with given alert.
		/// </summary>
		/// <param name="message">A message that describes the error.</param>
		/// <param name="alert">The alert to use.</param>
		public Tls13Exception(string message, Optional<Tls13Alert> alert) : this(message, null, alert)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13Exception"/> class with a specified error message,
		/// a reference to the inner exception that is the cause of this exception and without alert.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="innerException">The exception that is the cause of the current exception.</param>
		public Tls13Exception(string message, Exception innerException) : this(message, innerException, Optional<Tls13Alert>.None)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13Exception"/> class with a specified error message,
		/// a reference to the inner exception that is the cause of this exception and with given alert.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="innerException">The exception that is the cause of the current exception.</param>
		/// <param name="alert">The alert</param>
		public Tls13Exception(string message, Exception innerException, Optional<Tls13Alert> alert) : base(message, innerException)
		{
			Tls13Alert = alert;
			if (alert.HasValue)
			{
				var alertDescription = alert.GetValue();
				Alert = new hekuv((byte)alertDescription.aiazr, (byte)alertDescription.dmuvu);
				var severityFatal = alertDescription.lpcpu();
				yhcyw = severityFatal;
				Status = severityFatal ? NetworkSessionExceptionStatus.ProtocolError : NetworkSessionExceptionStatus.Aborted;
			}
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13Exception"/> class with serialized data.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		protected Tls13Exception(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		/// <summary>
		/// Gets the type of protocol exception.
		/// </summary>
		/// <value>The type of protocol exception.</value>
		public virtual cwqph Type =>
			cwqph.vsiww;
		/// <summary>
		/// Gets the TLS 1.3 alert.
		/// </summary>
		/// <value>The TLS 1.3 alert.</value>
		public Optional<Tls13Alert> Tls13Alert
		{
			get {return tls13Alert;}
			private set {tls13Alert = value;}
		}
		/// <summary>
		/// Creates the time out TLS 1.3 exception.
		/// </summary>
		/// <param name="currentException">The current exception.</param>
		/// <returns>Instance of <see cref="Tls13Exception"/>.</returns>
		public static Tls13Exception CreateTimeoutTls13Exception(Exception currentException)
		{
			return new Tls13Exception("The operation was not completed within the specified time limit.", currentException) {Status = NetworkSessionExceptionStatus.Timeout};
		}
		/// <summary>
		/// Creates the general TLS 1.3 exception.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="currentException">The current exception.</param>
		/// <returns>Instance of <see cref="Tls13Exception"/>.</returns>
		public static Tls13Exception CreateGeneralTls13Exception(string message, Exception currentException)
		{
			return CreateGeneralTls13Exception(message, currentException, Optional<Tls13Alert>.None);
		}
		/// <summary>
		/// Creates the general TLS 1.3 exception.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="currentException">The current exception.</param>
		/// <param name="alert">The alert to use.</param>
		/// <returns>Instance of <see cref="Tls13Exception"/>.</returns>
		public static Tls13Exception CreateGeneralTls13Exception(string message, Exception currentException, Optional<Tls13Alert> alert)
		{
			return new Tls13Exception(string.IsNullOrEmpty(message) ? GetDefaultMessage(currentException) : message, currentException, alert);
		}
		/// <summary>
		/// Creates the general TLS 1.3 exception.
		/// </summary>
		/// <param name="innerException">The current exception.</param>
		/// <returns>Instance of <see cref="Tls13Exception"/>.</returns>
		public static Tls13Exception CreateGeneralTls13Exception(Exception innerException)
		{
			return CreateGeneralTls13Exception(GetDefaultMessage(innerException), innerException);
		}
		private static string GetDefaultMessage(Exception currentException)
		{
			if (currentException == null) return "TLS 1.3 - Unexpected error.";
			return StringUtil.Format("{0} {1}", "TLS 1.3 - Unexpected error.", currentException.Message);
		}
		/// <summary>
		/// Wraps any exception as TLS 1.3 SSL exception instance.
		/// </summary>
		/// <param name="innerException">The exception we would like to wrap.</param>
		/// <returns></returns>
		public static Tls13Exception WrapAsTls13Exception(Exception innerException)
		{
			return innerException as Tls13Exception ?? CreateGeneralTls13Exception(innerException);
		}
	}
}
