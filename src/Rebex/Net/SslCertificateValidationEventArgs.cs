using System;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// Provides data for the certificate validation event.
	/// </summary>
	public class SslCertificateValidationEventArgs : EventArgs
	{
		private readonly TlsSocket socket;

		private readonly string serverName;

		private readonly CertificateChain certificateChain;

		private ValidationOptions options;

		private TlsCertificateAcceptance? result;

		internal SslCertificateValidationEventArgs(TlsSocket socket, string serverName, CertificateChain certificateChain)
		{
			this.socket = socket;
			this.serverName = serverName;
			this.certificateChain = certificateChain;
		}

		/// <summary>
		/// Gets the socket whose peer certificate is being validated.
		/// </summary>
		public TlsSocket Socket
		{
			get
			{
				return this.socket;
			}
		}

		/// <summary>
		/// Gets the expected server name (common name) of the certificate.
		/// </summary>
		public string ServerName
		{
			get
			{
				return this.serverName;
			}
		}

		/// <summary>
		/// Gets the certificate chain to validate.
		/// </summary>
		public CertificateChain CertificateChain
		{
			get
			{
				return this.certificateChain;
			}
		}

		/// <summary>
		/// Gets the validation options.
		/// </summary>
		public ValidationOptions Options
		{
			get
			{
				return this.options;
			}
			protected set
			{
				this.options = value;
			}
		}

		internal TlsCertificateAcceptance? Result
		{
			get
			{
				return this.result;
			}
		}

		/// <summary>
		/// Accepts the certificate.
		/// </summary>
		public void Accept()
		{
			this.result = TlsCertificateAcceptance.Accept;
		}

		/// <summary>
		/// Rejects the certificate for the specified reason.
		/// </summary>
		/// <param name="reason">The reason of the rejection.</param>
		public void Reject(TlsCertificateAcceptance reason)
		{
			if (reason == TlsCertificateAcceptance.Accept)
			{
				throw new ArgumentException("Invalid rejection reason.", "reason");
			}
			this.result = reason;
		}
	}
}
