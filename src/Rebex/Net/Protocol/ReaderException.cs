using System;

namespace Rebex.Net.Protocol
{
	/// <summary>
	/// Raised by PacketBuffer when a read runs past the end of the data or meets a malformed field.
	/// </summary>
	internal class ReaderException : Exception
	{
		public ReaderException(string message) : base(message)
		{
		}
	}
}
