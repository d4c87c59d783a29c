namespace Rebex.Net.Tls13
{
	using System;
	using System.Runtime.Serialization;
	using pririvia;
	using Reflection = System.Reflection;

	/// <summary>
	/// The exception that is thrown when a TLS 1.3 protocol error occurs during the handshake.
	/// </summary>
	[Reflection.Obfuscation(Exclude = true)]
	internal class Tls13HandshakeException : Tls13Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13HandshakeException"/> class with a default error message and no alert.
		/// </summary>
		public Tls13HandshakeException()
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13HandshakeException"/> class with a default error message and with given alert.
		/// </summary>
		/// <param name="alert">The alert to use.</param>
		public Tls13HandshakeException(Optional<Tls13Alert> alert) : base(alert)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13HandshakeException"/> class with a specified error message and without alert.
		/// </summary>
		/// <param name="message">A message that describes the error.</param>
		public Tls13HandshakeException(string message) : base(message)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13HandshakeException"/> class with a specified error message and with given alert.
		/// </summary>
		/// <param name="message">A message that describes the error.</param>
		/// <param name="alert">The alert to use.</param>
		public Tls13HandshakeException(string message, Optional<Tls13Alert> alert) : base(message, alert)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13HandshakeException"/> class with a specified error message,
		/// a reference to the inner exception that is the cause of this exception and with given alert.
		/// </summary>
		/// <param name="message">A message that describes the error.</param>
		/// <param name="innerException">The inner exception.</param>
		/// <param name="alert">The alert to use.</param>
		public Tls13HandshakeException(string message, Exception innerException, Optional<Tls13Alert> alert) : base(message, innerException, alert)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13HandshakeException"/> class with a specified error message
		/// and a reference to the inner exception that is the cause of this exception and without alert.
		/// </summary>
		/// <param name="message">A message that describes the error.</param>
		/// <param name="innerException">The inner exception.</param>
		public Tls13HandshakeException(string message, Exception innerException) : base(message, innerException)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13HandshakeException"/> class.
		/// </summary>
		/// <param name="message">A message that describes the error.</param>
		/// <param name="innerException">The inner exception.</param>
		/// <param name="status">The status of exception.</param>
		public Tls13HandshakeException(string message, Exception innerException, NetworkSessionExceptionStatus status) : base(message, innerException)
		{
			Status = status;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13HandshakeException"/> class with serialized data.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		protected Tls13HandshakeException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
