/*
 * Encodes an EdDSA private key for PKCS#8 as RFC 8410's CurvePrivateKey, an OCTET STRING holding
 * the private key bytes.
 */
using System.Formats.Asn1;

namespace Rebex.Security.Cryptography
{
	internal static class EdDsaKeyEncoder
	{
		/// <summary>
		/// The public key is carried by the PKCS#8 structure itself, not by this encoding.
		/// </summary>
		public static byte[] EncodePrivateKey(byte[] privateKey, byte[] publicKey)
		{
			AsnWriter writer = new AsnWriter(AsnEncodingRules.DER);
			writer.WriteOctetString(privateKey);
			return writer.Encode();
		}
	}
}
