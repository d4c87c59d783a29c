using System;
using System.Net;
using System.Net.Security;
using System.Security.Principal;
using pririvia;

namespace Rebex.Security.Authentication
{
	/// <summary>
	/// Client side of a Windows SSPI authentication exchange (Negotiate, Kerberos or NTLM): turns
	/// each token the server sends into the token to answer with.
	/// </summary>
	/// <remarks>
	/// SSPI is a Windows service; on other systems <see cref="IsSupported"/> is false and the
	/// constructor throws <see cref="PlatformNotSupportedException"/>.
	/// </remarks>
	public class SspiAuthentication : IDisposable
	{
		private readonly NegotiateAuthentication context;

		/// <summary>
		/// Gets or sets the channel binding of the secure channel the authentication runs over, which
		/// binds NTLM and Negotiate to that channel.
		/// </summary>
		public ChannelBinding SecureChannelBinding { get; set; }

		/// <summary>
		/// Gets whether SSPI authentication is available on this system.
		/// </summary>
		public static bool IsSupported
		{
			get { return ArgumentChecks.tvafg; }
		}

		/// <summary>
		/// Starts an exchange with the security package for the target.
		/// </summary>
		/// <param name="package">The package: "Negotiate", "Kerberos" or "NTLM".</param>
		/// <param name="credential">The credentials to authenticate with; null uses those of the current user.</param>
		/// <param name="targetName">The service principal name of the server, such as "HTTP/www.example.org".</param>
		public SspiAuthentication(string package, NetworkCredential credential, string targetName)
		{
			if (!IsSupported)
			{
				throw new PlatformNotSupportedException("SSPI authentication is only available on Windows.");
			}
			this.context = new NegotiateAuthentication(new NegotiateAuthenticationClientOptions
			{
				Package = package,
				Credential = credential ?? CredentialCache.DefaultNetworkCredentials,
				TargetName = targetName,
			});
		}

		/// <summary>
		/// Returns the token to send in answer to the server's token (null for the first one).
		/// </summary>
		/// <param name="input">The server's token, or null to start.</param>
		/// <param name="complete">Set to true when the exchange has finished on this side.</param>
		public byte[] GetNextMessage(byte[] input, out bool complete)
		{
			NegotiateAuthenticationStatusCode status;
			byte[] output = this.context.GetOutgoingBlob(input, out status);
			if (status != NegotiateAuthenticationStatusCode.Completed && status != NegotiateAuthenticationStatusCode.ContinueNeeded)
			{
				throw new InvalidOperationException("SSPI authentication failed: " + status + ".");
			}
			complete = status == NegotiateAuthenticationStatusCode.Completed;
			return output;
		}

		/// <summary>
		/// Checks the peer's signature (message integrity code) of the data with the established context.
		/// </summary>
		public bool VerifySignature(byte[] signature, byte[] data)
		{
			return this.context.VerifyIntegrityCheck(data, signature);
		}

		/// <summary>
		/// Returns the access token of the authenticated peer, or zero when the context has none.
		/// </summary>
		public IntPtr ccjon()
		{
			WindowsIdentity identity = this.context.RemoteIdentity as WindowsIdentity;
			return identity == null ? IntPtr.Zero : identity.Token;
		}

		/// <summary>
		/// Releases the security context.
		/// </summary>
		public void Dispose()
		{
			this.context.Dispose();
		}
	}
}
