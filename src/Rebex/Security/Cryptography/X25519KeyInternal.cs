/*
 * An X25519 key (RFC 7748) for ECDH, over BouncyCastle's curve arithmetic, as the platform has
 * none here. A key starts from a 32-byte private scalar, a 32-byte public u-coordinate, or a fresh
 * random scalar. The agreed secret is the raw u-coordinate; an all-zero result is returned as it
 * is, so callers can refuse it themselves.
 */
using System;
using System.Formats.Asn1;
using System.Security.Cryptography;
using Org.BouncyCastle.Math.EC.Rfc7748;
using Rebex.Security.Cryptography.Pkcs;
using pririvia;

namespace Rebex.Security.Cryptography
{
	internal sealed class X25519KeyInternal : IAsymmetricKeyInternal, IKeyInfoProviderInternal, hcnuw
	{
		private const string Oid = "1.3.101.110";

		private const int KeyLength = 32;

		private readonly byte[] privateKey;

		private readonly byte[] publicKey;

		private X25519KeyInternal(byte[] privateKey, byte[] publicKey)
		{
			if (privateKey != null && privateKey.Length != KeyLength)
			{
				throw new CryptographicException("Invalid private key.");
			}
			if (publicKey == null)
			{
				publicKey = new byte[KeyLength];
				X25519.ScalarMultBase(privateKey, 0, publicKey, 0);
			}
			else if (publicKey.Length != KeyLength)
			{
				throw new CryptographicException("Invalid public key.");
			}
			this.privateKey = privateKey;
			this.publicKey = publicKey;
		}

		public string AlgorithmName
		{
			get { return SshAlgorithmNames.nyobj; }
		}

		public AsymmetricKeyAlgorithmId AlgorithmId
		{
			get { return AsymmetricKeyAlgorithmId.ECDH; }
		}

		public int KeySize
		{
			get { return KeyLength * 8; }
		}

		/// <summary>
		/// Returns a deriver of key material agreed with the other party's 32-byte public key.
		/// </summary>
		public KeyMaterialDeriver ergmi(byte[] otherRawPublicKey)
		{
			if (privateKey == null)
			{
				throw new CryptographicException("Private key is not available.");
			}
			if (otherRawPublicKey == null || otherRawPublicKey.Length != KeyLength)
			{
				throw new CryptographicException("Invalid public key.");
			}
			byte[] secret = new byte[KeyLength];
			X25519.ScalarMult(privateKey, 0, otherRawPublicKey, 0, secret, 0);
			return new RawSecretKeyMaterialDeriver(secret);
		}

		CspParameters IKeyInfoProviderInternal.GetCapiParameters()
		{
			return null;
		}

		PublicKeyInfo IKeyInfoProviderInternal.GetPublicKeyInfo()
		{
			return new PublicKeyInfo(new AlgorithmIdentifier(new ObjectIdentifier(Oid)), (byte[])publicKey.Clone());
		}

		PrivateKeyInfo IKeyInfoProviderInternal.GetPrivateKeyInfo(bool includePublic)
		{
			if (privateKey == null)
			{
				throw new CryptographicException("Private key is not available.");
			}
			AsnWriter writer = new AsnWriter(AsnEncodingRules.DER);
			writer.WriteOctetString(privateKey);
			return new PrivateKeyInfo(new AlgorithmIdentifier(new ObjectIdentifier(Oid)), writer.Encode(), includePublic ? (byte[])publicKey.Clone() : null, AsymmetricKeyAlgorithmId.ECDH);
		}

		internal static IAsymmetricKeyAlgorithmAdapterInternal CreateOrNull(string algorithm)
		{
			if (CryptoHelper.UseFipsAlgorithmsOnly || algorithm != SshAlgorithmNames.nyobj)
			{
				return null;
			}
			return new AlgorithmAdapter();
		}

		private class AlgorithmAdapter : IAsymmetricKeyAlgorithmAdapterInternal
		{
			public IAsymmetricKeyInternal FromPrivateKeyInfo(PrivateKeyInfo privateKeyInfo)
			{
				// The private key is a CurvePrivateKey, an OCTET STRING inside the PKCS#8 one.
				byte[] key = privateKeyInfo.GetRawPrivateKey();
				if (key.Length != KeyLength)
				{
					key = privateKeyInfo.ejred();
				}
				PublicKeyInfo publicKeyInfo = privateKeyInfo.GetPublicKey();
				return new X25519KeyInternal(key, (publicKeyInfo != null) ? publicKeyInfo.ToBytes() : null);
			}

			public IAsymmetricKeyInternal FromPublicKeyInfo(PublicKeyInfo publicKeyInfo)
			{
				return new X25519KeyInternal(null, publicKeyInfo.ToBytes());
			}

			public IAsymmetricKeyInternal CreateKey()
			{
				byte[] key = CryptoHelper.GetRandomBytes(KeyLength);
				return new X25519KeyInternal(key, null);
			}
		}
	}
}
