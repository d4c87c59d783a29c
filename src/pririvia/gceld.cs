/*
 * One side of an ML-KEM key encapsulation (FIPS 203), over BouncyCastle. The side that made the
 * key pair hands out the encapsulation key and decapsulates the other side's ciphertext; the side
 * that got the encapsulation key encapsulates a new secret for it.
 */
using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Kems;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace pririvia
{
	internal sealed class gceld : IDisposable
	{
		private readonly MLKemParameters parameters;

		private MLKemPrivateKeyParameters privateKey;

		private MLKemPublicKeyParameters publicKey;

		internal gceld(MLKemParameters parameters, MLKemPrivateKeyParameters privateKey, MLKemPublicKeyParameters publicKey)
		{
			this.parameters = parameters;
			this.privateKey = privateKey;
			this.publicKey = publicKey;
		}

		/// <summary>
		/// Gets the encapsulation (public) key.
		/// </summary>
		public byte[] GeneratePublicKey()
		{
			EnsureNotDisposed();
			return publicKey.GetEncoded();
		}

		/// <summary>
		/// Encapsulates a new shared secret for the encapsulation key.
		/// </summary>
		public void ylgcd(out byte[] ciphertext, out byte[] secret)
		{
			EnsureNotDisposed();
			MLKemEncapsulator encapsulator = new MLKemEncapsulator(parameters);
			encapsulator.Init(new ParametersWithRandom(publicKey, new SecureRandom()));
			ciphertext = new byte[encapsulator.EncapsulationLength];
			secret = new byte[encapsulator.SecretLength];
			encapsulator.Encapsulate(ciphertext, 0, ciphertext.Length, secret, 0, secret.Length);
		}

		/// <summary>
		/// Recovers the shared secret from the other side's ciphertext.
		/// </summary>
		public byte[] qoizv(byte[] ciphertext)
		{
			EnsureNotDisposed();
			if (privateKey == null)
			{
				throw new CryptographicException("Private key is not available.");
			}
			MLKemDecapsulator decapsulator = new MLKemDecapsulator(parameters);
			decapsulator.Init(privateKey);
			if (ciphertext == null || ciphertext.Length != decapsulator.EncapsulationLength)
			{
				throw new CryptographicException("Invalid ML-KEM ciphertext.");
			}
			byte[] secret = new byte[decapsulator.SecretLength];
			decapsulator.Decapsulate(ciphertext, 0, ciphertext.Length, secret, 0, secret.Length);
			return secret;
		}

		public void Dispose()
		{
			privateKey = null;
			publicKey = null;
		}

		private void EnsureNotDisposed()
		{
			if (publicKey == null)
			{
				throw new ObjectDisposedException(GetType().Name);
			}
		}
	}
}
