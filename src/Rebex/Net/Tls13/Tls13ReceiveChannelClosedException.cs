namespace Rebex.Net.Tls13
{
	using System;
	using System.Runtime.Serialization;
	using pririvia;
	using Reflection = System.Reflection;

	/// <summary>
	/// An exception of this type is thrown when an operation cannot be successfully completed
	/// because receive channel was closed by the other side.
	/// </summary>
	[Reflection.Obfuscation(Exclude = true)]
	internal class Tls13ReceiveChannelClosedException : Tls13Exception
	{
		/// <summary>
		/// Constructs a default instance of <see cref="Tls13ReceiveChannelClosedException" />.
		/// </summary>
		public Tls13ReceiveChannelClosedException() : base("Receive channel closed (read 0 bytes).", Optional<Tls13Alert>.None)
		{
		}

		/// <summary>
		/// Constructs an instance of <see cref="Tls13ReceiveChannelClosedException" /> with the specified error message.
		/// </summary>
		public Tls13ReceiveChannelClosedException(string message) : base(message, Optional<Tls13Alert>.None)
		{
		}

		/// <summary>
		/// Constructs an instance of <see cref="Tls13ReceiveChannelClosedException" /> with the specified error message and inner exception.
		/// </summary>
		public Tls13ReceiveChannelClosedException(string message, Exception innerException) : base(message, innerException, Optional<Tls13Alert>.None)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13ReceiveChannelClosedException"/> class.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		protected Tls13ReceiveChannelClosedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Gets the type of protocol exception.
		/// </summary>
		/// <value>The type of protocol exception.</value>
		public override cwqph Type =>
			cwqph.kuixy;
	}
}
