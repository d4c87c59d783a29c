/*
 * Base class for session errors that keeps its extra details (a status, a protocol code and a
 * protocol message) as entries in the exception's Data dictionary rather than in fields. Derived
 * exceptions fill these entries through the protected setters. Data is part of the base
 * exception's serialized state, so the serialization constructor restores them with no extra work.
 */
using System;
using System.Runtime.Serialization;

namespace Rebex.Net
{
	/// <summary>
	/// Represents errors that occur in the Rebex .NET network sessions.
	/// </summary>
	[Serializable]
	public abstract class NetworkSessionException : Exception
	{
		public NetworkSessionException(string message) : this(message, null)
		{
		}

		public NetworkSessionException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected NetworkSessionException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Gets <see cref="T:Rebex.Net.NetworkSessionExceptionStatus" /> for this exception.
		/// </summary>
		/// <value> <see cref="T:Rebex.Net.NetworkSessionExceptionStatus" /> indetifying the exception type or general error status. </value>
		public NetworkSessionExceptionStatus Status
		{
			get
			{
				// A missing entry, or one holding another type, reads as UnclassifiableError.
				object obj = base.Data["Status"];
				if (obj is NetworkSessionExceptionStatus)
				{
					return (NetworkSessionExceptionStatus)obj;
				}
				return NetworkSessionExceptionStatus.UnclassifiableError;
			}
			protected set
			{
				base.Data["Status"] = value;
			}
		}

		/// <summary>
		/// Gets the error response to the protocol command returned by the server.
		/// </summary>
		/// <value> String containing protocol code received from server in response to last executed protocol command. </value>
		public string ProtocolCode
		{
			get
			{
				// Returns null when the entry was never set or holds something other than a
				// string.
				return base.Data["ProtocolCode"] as string;
			}
			protected set
			{
				base.Data["ProtocolCode"] = value;
			}
		}

		/// <summary>
		/// Gets the error message response to the protocol command returned by the server.
		/// </summary>
		/// <value> String containing protocol message received from server in response to last executed protocol command. </value>
		public string ProtocolMessage
		{
			get
			{
				return base.Data["ProtocolMessage"] as string;
			}
			protected set
			{
				base.Data["ProtocolMessage"] = value;
			}
		}
	}
}
