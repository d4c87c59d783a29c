namespace Rebex.Net.Tls13
{
	using System;
	using System.Runtime.Serialization;
	using pririvia;
	using Reflection = System.Reflection;

	/// <summary>
	/// The exception that is thrown when a TLS 1.3 protocol error occurs during the operation with key, hash, digest, encrypt or decrypt.
	/// </summary>
	[Reflection.Obfuscation(Exclude = true)]
	internal class Tls13SemanticException : Tls13Exception
	{
		[ommug]private static Optional<Tls13Alert> semanticAlert = new Tls13Alert(Tls13AlertLevel._ipcg, Tls13AlertDescription._his);
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13SemanticException"/> class with a default error message.
		/// </summary>
		public Tls13SemanticException() : base(GetSemanticAlert())
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13SemanticException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">A message that describes the error.</param>
		public Tls13SemanticException(string message) : base(message, GetSemanticAlert())
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13SemanticException"/> class with a specified error message
		/// and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">A message that describes the error.</param>
		/// <param name="innerException">The inner exception.</param>
		public Tls13SemanticException(string message, Exception innerException) : base(message, innerException, GetSemanticAlert())
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13SemanticException"/> class with serialized data.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		protected Tls13SemanticException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		/// <summary>
		/// Gets the type of protocol exception.
		/// </summary>
		/// <value>The type of protocol exception.</value>
		public override cwqph Type =>
			cwqph.gmivi;
		private static Optional<Tls13Alert> GetSemanticAlert()
		{
			return semanticAlert;
		}
	}
}
