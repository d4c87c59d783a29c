namespace Rebex.Net.Tls13
{
	using System;
	using System.Runtime.Serialization;
	using pririvia;
	using Reflection = System.Reflection;

	/// <summary>
	/// The exception that is thrown when a TLS 1.3 protocol error occurs during the operation with TLS 1.3 protocol syntax.
	/// </summary>
	[Reflection.Obfuscation(Exclude = true)]
	internal class Tls13SyntaxException : Tls13Exception
	{
		[ommug]private static Optional<Tls13Alert> syntaxAlert = new Tls13Alert(Tls13AlertLevel._ipcg, Tls13AlertDescription._wvd);
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13SyntaxException"/> class with a default error message.
		/// </summary>
		public Tls13SyntaxException() : base(GetSyntaxAlert())
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13SyntaxException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">A message that describes the error.</param>
		public Tls13SyntaxException(string message) : base(message, GetSyntaxAlert())
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13SyntaxException"/> class with a specified error message
		/// and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">A message that describes the error.</param>
		/// <param name="innerException">The inner exception.</param>
		public Tls13SyntaxException(string message, Exception innerException) : base(message, innerException, GetSyntaxAlert())
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13SyntaxException"/> class with serialized data.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		protected Tls13SyntaxException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		/// <summary>
		/// Gets the type of protocol exception.
		/// </summary>
		/// <value>The type of protocol exception.</value>
		public override cwqph Type =>
			cwqph.idhpa;
		private static Optional<Tls13Alert> GetSyntaxAlert()
		{
			return syntaxAlert;
		}
	}
}
