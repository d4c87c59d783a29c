using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Rebex.Net;

namespace pririvia
{
	/// <summary>
	/// An ephemeral key pair of a named curve for the ECDHE key exchange of TLS 1.0-1.2 (RFC 8422): the
	/// public key as the uncompressed point (or the 32 bytes of X25519), and the shared secret with a peer's.
	/// </summary>
	internal sealed class EcdheKeyShare : IDisposable
	{
		private readonly ECDiffieHellman key;
		private readonly X25519PrivateKeyParameters x25519;
		private readonly int size;

		public EcdheKeyShare(NamedCurve curve)
		{
			if (curve == NamedCurve.X25519)
			{
				this.x25519 = new X25519PrivateKeyParameters(new SecureRandom());
				return;
			}
			Rebex.Net.TlsEllipticCurve unused;
			string oid;
			string description;
			if (!HelloExtensions.GetCurveInfo(curve, out unused, out oid, out description, out this.size))
				throw new TlsException(TlsAlertDescription.IllegalParameter, "Unsupported elliptic curve.");
			this.key = ECDiffieHellman.Create(ECCurve.CreateFromValue(oid));
		}

		public static bool IsSupported(NamedCurve curve)
		{
			return curve == NamedCurve.X25519 || curve == NamedCurve.Secp256r1 || curve == NamedCurve.Secp384r1 || curve == NamedCurve.Secp521r1
				|| curve == NamedCurve.BrainpoolP256r1 || curve == NamedCurve.BrainpoolP384r1 || curve == NamedCurve.BrainpoolP512r1;
		}

		public byte[] PublicKey
		{
			get
			{
				if (this.x25519 != null)
					return this.x25519.GeneratePublicKey().GetEncoded();
				ECParameters p = this.key.ExportParameters(false);
				return ByteUtil.dhset(new byte[] { 4 }, ByteUtil.dhset(p.Q.X, p.Q.Y));
			}
		}

		/// <summary>
		/// The shared secret with the peer's public key; a malformed key is refused as an illegal parameter.
		/// </summary>
		public byte[] Agree(byte[] peer)
		{
			try
			{
				if (this.x25519 != null)
				{
					byte[] secret = new byte[32];
					this.x25519.GenerateSecret(new X25519PublicKeyParameters(peer), secret, 0);
					return secret;
				}
				if (peer.Length != 1 + 2 * this.size || peer[0] != 4)
					throw new TlsException(TlsAlertDescription.IllegalParameter, "Invalid ECDH public key.");
				ECParameters p = new ECParameters();
				p.Curve = this.key.ExportParameters(false).Curve;
				p.Q.X = new byte[this.size];
				p.Q.Y = new byte[this.size];
				Array.Copy(peer, 1, p.Q.X, 0, this.size);
				Array.Copy(peer, 1 + this.size, p.Q.Y, 0, this.size);
				using (ECDiffieHellman other = ECDiffieHellman.Create(p))
				{
					return this.key.DeriveRawSecretAgreement(other.PublicKey);
				}
			}
			catch (Exception ex) when (!(ex is TlsException))
			{
				throw new TlsException(TlsAlertDescription.IllegalParameter, ex);
			}
		}

		public void Dispose()
		{
			if (this.key != null)
				this.key.Dispose();
		}
	}
}
