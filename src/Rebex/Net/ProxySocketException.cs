using System;
using System.Runtime.Serialization;

namespace Rebex.Net
{
	/// <summary>
	/// The exception a <see cref="ProxySocket"/> throws when it cannot resolve, reach or talk to the remote host.
	/// </summary>
	[Serializable]
	public class ProxySocketException : Exception
	{
		private const string StatusKey = "ProxySocketStatus";

		/// <summary>
		/// Creates the exception with a message and a status.
		/// </summary>
		public ProxySocketException(string message, ProxySocketExceptionStatus status)
			: this(message, status, null)
		{
		}

		/// <summary>
		/// Creates the exception with a message, a status and the exception that caused it.
		/// </summary>
		public ProxySocketException(string message, ProxySocketExceptionStatus status, Exception innerException)
			: base(message, innerException)
		{
			this.Data[StatusKey] = status;
		}

		/// <summary>
		/// Restores a serialized exception.
		/// </summary>
		protected ProxySocketException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Gets the kind of failure.
		/// </summary>
		public ProxySocketExceptionStatus Status
		{
			get
			{
				object value = this.Data[StatusKey];
				return value is ProxySocketExceptionStatus ? (ProxySocketExceptionStatus)value : ProxySocketExceptionStatus.UnclassifiableError;
			}
		}
	}
}
