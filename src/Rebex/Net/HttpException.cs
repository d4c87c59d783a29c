/*
 * Wraps an HTTP failure kind in an exception that also belongs to the general network-session
 * error family. The constructor keeps the HTTP kind in the exception's Data dictionary and gives
 * the base class a broader category from ToSessionStatus, so callers can handle either level.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;

namespace Rebex.Net
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	internal class HttpException : NetworkSessionException
	{
		internal const string HttpStatus = "HttpStatus";

		public HttpInternal.HttpExceptionStatus Status
		{
			get
			{
				// A missing key gives null, which fails the type test, as does any value of
				// another type under this key; both read back as UnknownError.
				object value = base.Data[HttpStatus];
				if (value is HttpInternal.HttpExceptionStatus)
				{
					return (HttpInternal.HttpExceptionStatus)value;
				}
				return HttpInternal.HttpExceptionStatus.UnknownError;
			}
			private set
			{
				base.Data[HttpStatus] = value;
			}
		}

		internal HttpException(string message, HttpInternal.HttpExceptionStatus status)
			: this(message, status, null)
		{
		}

		internal HttpException(string message, HttpInternal.HttpExceptionStatus status, Exception innerException)
			: base(message, innerException)
		{
			Status = status;
			base.Status = ToSessionStatus(status);
		}

		private static NetworkSessionExceptionStatus ToSessionStatus(HttpInternal.HttpExceptionStatus status)
		{
			switch (status)
			{
			// Both connection-level failures fall into one SocketError category; any kind not
			// listed, including UnknownError, becomes UnclassifiableError.
			case HttpInternal.HttpExceptionStatus.ConnectFailure:
			case HttpInternal.HttpExceptionStatus.SocketFailure:
				return NetworkSessionExceptionStatus.SocketError;
			case HttpInternal.HttpExceptionStatus.RequestCanceled:
				return NetworkSessionExceptionStatus.OperationAborted;
			case HttpInternal.HttpExceptionStatus.ProtocolError:
				return NetworkSessionExceptionStatus.ProtocolError;
			case HttpInternal.HttpExceptionStatus.ConnectionClosed:
				return NetworkSessionExceptionStatus.ConnectionClosed;
			case HttpInternal.HttpExceptionStatus.ServerProtocolViolation:
				return NetworkSessionExceptionStatus.ServerProtocolViolation;
			case HttpInternal.HttpExceptionStatus.Timeout:
				return NetworkSessionExceptionStatus.Timeout;
			default:
				return NetworkSessionExceptionStatus.UnclassifiableError;
			}
		}

		/// <summary>
		/// Gives the <see cref="System.Net.WebException"/> that reports this error together with
		/// the response it came with.
		/// </summary>
		internal System.Net.WebException WithResponse(System.Net.WebResponse response)
		{
			return pririvia.urxwu.fsufx(this, response);
		}

		/// <summary>
		/// Deserialization constructor; the HTTP status is kept in Data rather than in a field of
		/// this class.
		/// </summary>
		public HttpException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
namespace HttpInternal
{
	/// <summary>
	/// Ordered name/value pairs; unlike a dictionary, it keeps duplicate names and insertion order.
	/// </summary>
	internal class KeyValueList : List<KeyValuePair<string, string>>
	{
	}
}
