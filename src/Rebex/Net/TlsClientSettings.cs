/*
 * Holds client-side TLS options: the target server name, the client certificates, and an
 * internally exposed list of application protocols. The accessors store and return references
 * unchanged and do no validation or copying.
 */
using pririvia;
using pririvia;
using pririvia;
using pririvia;
using pririvia;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Permissions;
namespace Rebex.Net
{
	public class TlsClientSettings
	{
		private string targetName;
		private Rebex.Security.Certificates.CertificateCollection clientCertificates;
		private string[] applicationProtocols;
		public string TargetName
			{
				get
					{
						return this.targetName;
					}
				set
					{
						this.targetName = value;
					}
			}
		public Rebex.Security.Certificates.CertificateCollection ClientCertificates
			{
				get
					{
						return this.clientCertificates;
					}
				set
					{
						this.clientCertificates = value;
					}
			}
		/// <summary>
		/// Internal access to the application protocol list; the array reference is stored as
		/// given.
		/// </summary>
		internal string[] zpbrm
			{
				get
					{
						return this.applicationProtocols;
					}
				set
					{
						this.applicationProtocols = value;
					}
			}
	}
}
