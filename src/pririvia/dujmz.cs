using System.Formats.Asn1;
using Rebex.Net.Protocol;
using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// SSH_MSG_USERAUTH_GSSAPI_RESPONSE (RFC 4462 3.3): the mechanism the server chose.
	/// </summary>
	internal sealed class dujmz : Packet
	{
		private readonly ObjectIdentifier mechanism;

		public dujmz(ObjectIdentifier mechanism) : base(PacketType.UserAuthGssapiResponse)
		{
			this.mechanism = mechanism;
		}

		protected override void InnerSerialize(PacketBuffer writer)
		{
			AsnWriter der = new AsnWriter(AsnEncodingRules.DER);
			der.WriteObjectIdentifier(this.mechanism.Value);
			writer.WriteSsh2BinaryString(der.Encode());
		}
	}
}
