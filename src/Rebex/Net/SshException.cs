/*
 * Error raised by the SSH layers. Besides the message it carries the disconnect reason, whether the
 * error arose on this side (and so is to be reported to the peer with a DISCONNECT), whether it has
 * already been written to the log, so that outer handlers do not log it twice, and whether its
 * message alone is enough for the log.
 */
using System;
using pririvia;

namespace Rebex.Net
{
	/// <summary>
	/// Represents errors that occur in SSH sessions.
	/// </summary>
	[Serializable]
	public class SshException : NetworkSessionException
	{
		private readonly bool isLocal;

		private readonly SshProblem reason;

		[NonSerialized]
		private bool logged;

		[NonSerialized]
		private bool brief;

		private string detail;

		public SshException(string message) : base(message)
		{
		}

		public SshException(string message, Exception innerException) : base(message, innerException)
		{
		}

		internal SshException(Exception innerException) : base(innerException.Message, innerException)
		{
		}

		internal SshException(SshProblem reason, string message) : this(false, reason, message, null)
		{
		}

		internal SshException(SshProblem reason, string message, Exception innerException) : this(false, reason, message, innerException)
		{
		}

		internal SshException(bool isLocal, SshProblem reason, string message) : this(isLocal, reason, message, null)
		{
		}

		internal SshException(bool isLocal, SshProblem reason, string message, Exception innerException) : base(message, innerException)
		{
			this.isLocal = isLocal;
			this.reason = reason;
		}

		internal bool nstkt
		{
			get
			{
				return this.isLocal;
			}
		}

		internal SshProblem rxnfv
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
		/// True when the message alone says enough for the log, without the exception details.
		/// </summary>
		internal bool vubmj
		{
			get
			{
				return this.brief;
			}
		}

		/// <summary>
		/// Extra detail for the log, as a format whose {0} stands for the message.
		/// </summary>
		internal string vdeyh
		{
			get
			{
				return this.detail;
			}
			set
			{
				this.detail = value;
			}
		}

		internal SshException cjdgr()
		{
			this.logged = true;
			return this;
		}

		internal SshException xywza()
		{
			this.brief = true;
			return this;
		}
	}
}
