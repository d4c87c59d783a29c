/*
 * Carries what a TLS 1.3 endpoint needs to fall back to an older protocol version: which side
 * asked, the version it asked for, and the raw ClientHello and replayed received bytes. The
 * message is built from the role name and the version description, and both byte slices must be
 * non-empty.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using pririvia;

namespace Rebex.Net.Tls13.Compatibility
{
	
	
	[Obfuscation(Exclude = true)]
	internal class Tls13DowngradeRequiredException : Tls13Exception
	{
		
		
		/// <summary>
		/// Composite format string: {0} receives the name from GetRoleName and {1} the description
		/// of the requested version.
		/// </summary>
		public const string TLS13_DOWNGRADE_REQUIRED_ERROR = "{0} requested downgrade to {1}.";
		
		
		public Tls13DowngradeRequiredException(ConnectionEnd endPointRole, TlsProtocolVersion requestedTlsVersion, ArraySlice<byte> clientHelloRawData, ArraySlice<byte> replayReceivedData) : base(StringUtil.Format(TLS13_DOWNGRADE_REQUIRED_ERROR, GetRoleName(endPointRole), TlsUtils.ToDescriptionString(requestedTlsVersion)))
		{
			if (clientHelloRawData.IsEmpty)
			{
				throw new ArgumentException("clientHelloRawData");
			}
			if (replayReceivedData.IsEmpty)
			{
				throw new ArgumentException("replayReceivedData");
			}
			this.EndPointRole = endPointRole;
			this.RequestedTlsVersion = requestedTlsVersion;
			this.ReplayReceivedData = replayReceivedData;
			this.ClientHelloRawData = clientHelloRawData;
		}
		
		
		/// <summary>
		/// Only txvgr and botwi have names. Any other value, including an unset role, throws
		/// ArgumentException while the base constructor's arguments are still being evaluated.
		/// </summary>
		private static string GetRoleName(ConnectionEnd endPointRole)
		{
			if (endPointRole == ConnectionEnd.txvgr)
			{
				return "Server";
			}
			if (endPointRole == ConnectionEnd.botwi)
			{
				return "Client";
			}
			throw new ArgumentException("endPointRole");
		}
		
		
		protected Tls13DowngradeRequiredException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		
		
		public ArraySlice<byte> ClientHelloRawData { get; private set; }
		
		
		public override cwqph Type
		{
			get
			{
				return cwqph.rjrop;
			}
		}
		
		
		public ConnectionEnd EndPointRole { get; private set; }
		
		
		public TlsProtocolVersion RequestedTlsVersion { get; private set; }
		
		
		public ArraySlice<byte> ReplayReceivedData { get; private set; }
		
		
		/// <summary>
		/// Unlike the other properties, code in this assembly can assign it after construction.
		/// </summary>
		public Task Tls13Completion { get; internal set; }
	}
}
