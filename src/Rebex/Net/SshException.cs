/*
 * Error raised by the SSH layers. Besides the message it carries the disconnect reason to send to
 * the peer, whether a DISCONNECT should be sent at all, and whether the error has already been
 * written to the log, so that outer handlers do not log it twice.
 */
using System;
using pririvia;

namespace Rebex.Net
{
	/// <summary>
	/// Represents errors that occur in SSH sessions.
	/// </summary>
	[Serializable]
	public class SshException : Exception
	{
		private readonly bool sendDisconnect;

		private readonly laxeo reason;

		[NonSerialized]
		private bool logged;

		public SshException(string message) : base(message)
		{
		}

		public SshException(string message, Exception innerException) : base(message, innerException)
		{
		}

		internal SshException(Exception innerException) : base(innerException.Message, innerException)
		{
		}

		internal SshException(laxeo reason, string message) : this(false, reason, message, null)
		{
		}

		internal SshException(laxeo reason, string message, Exception innerException) : this(false, reason, message, innerException)
		{
		}

		internal SshException(bool sendDisconnect, laxeo reason, string message) : this(sendDisconnect, reason, message, null)
		{
		}

		internal SshException(bool sendDisconnect, laxeo reason, string message, Exception innerException) : base(message, innerException)
		{
			this.sendDisconnect = sendDisconnect;
			this.reason = reason;
		}

		internal bool nstkt
		{
			get
			{
				return this.sendDisconnect;
			}
		}

		internal laxeo rxnfv
		{
			get
			{
				return this.reason;
			}
		}

		internal bool xrixz
		{
			get
			{
				return this.logged;
			}
		}

		/// <summary>
		/// True when the error stands on its own, so its message alone says enough for the log.
		/// </summary>
		internal bool vubmj
		{
			get
			{
				return base.InnerException == null;
			}
		}

		internal SshException cjdgr()
		{
			this.logged = true;
			return this;
		}
	}
}
