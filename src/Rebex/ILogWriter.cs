using System;

namespace Rebex
{
	/// <summary>
	/// Receives the log messages of the library's components.
	/// </summary>
	public interface ILogWriter
	{
		/// <summary>
		/// Gets or sets the lowest level of the messages that are logged.
		/// </summary>
		LogLevel Level { get; set; }

		/// <summary>
		/// Writes a message.
		/// </summary>
		/// <param name="level">The level of the message.</param>
		/// <param name="objectType">The type of the object that writes the message.</param>
		/// <param name="objectId">The number of the object that writes the message.</param>
		/// <param name="area">The area the message belongs to, such as "TLS" or "SSH".</param>
		/// <param name="message">The message.</param>
		void Write(LogLevel level, Type objectType, int objectId, string area, string message);

		/// <summary>
		/// Writes a message followed by a block of data.
		/// </summary>
		/// <param name="level">The level of the message.</param>
		/// <param name="objectType">The type of the object that writes the message.</param>
		/// <param name="objectId">The number of the object that writes the message.</param>
		/// <param name="area">The area the message belongs to, such as "TLS" or "SSH".</param>
		/// <param name="message">The message.</param>
		/// <param name="buffer">The buffer that holds the data.</param>
		/// <param name="offset">The offset of the data in the buffer.</param>
		/// <param name="length">The length of the data.</param>
		void Write(LogLevel level, Type objectType, int objectId, string area, string message, byte[] buffer, int offset, int length);
	}
}
