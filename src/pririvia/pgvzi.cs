using System;
using Rebex.Net;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// A host key of the server: its public key blob and the signatures of exchange hashes made
	/// with it under one signature algorithm (RFC 4253 6.6, RFC 5656 3.1, RFC 8332, RFC 8709).
	/// </summary>
	internal sealed class pgvzi
	{
		private readonly SshPrivateKey key;

		private readonly string algorithm;

		/// <summary>
		/// Initializes a host key that signs under the given algorithm name.
		/// </summary>
		public pgvzi(SshPrivateKey key, string algorithm)
		{
			if (key == null)
				throw new ArgumentNullException("key");
			if (SshPublicKey.nmrhr(algorithm) != key.KeyAlgorithm)
				throw new ArgumentException("The algorithm does not match the key.", "algorithm");

			this.key = key;
			this.algorithm = algorithm;
		}

		/// <summary>
		/// Returns the public key blob.
		/// </summary>
		public byte[] hkila()
		{
			return this.key.GetPublicKey();
		}

		/// <summary>
		/// Signs the data and returns the signature blob: the algorithm name and the signature.
		/// </summary>
		public byte[] agofq(byte[] data)
		{
			byte[] signature;
			using (AsymmetricKeyAlgorithm signer = new AsymmetricKeyAlgorithm())
			{
				signer.ImportKey(this.key.ggmcw);
				switch (this.key.KeyAlgorithm)
				{
					case SshHostKeyAlgorithm.ED25519:
						signature = signer.SignMessage(data, new SignatureParameters(SignatureHashAlgorithm.SHA512, SignatureHashAlgorithm.Unsupported, SignaturePadding.None, 0));
						break;
					case SshHostKeyAlgorithm.RSA:
						signature = signer.SignMessage(data, SignatureParameters.Create(GetRsaHash(this.algorithm), AsymmetricKeyAlgorithmId.RSA));
						break;
					case SshHostKeyAlgorithm.ECDsaNistP256:
					case SshHostKeyAlgorithm.ECDsaNistP384:
					case SshHostKeyAlgorithm.ECDsaNistP521:
						signature = EncodeEcdsa(signer.SignMessage(data, SignatureParameters.Create(GetEcdsaHash(this.key.KeyAlgorithm), AsymmetricKeyAlgorithmId.ECDsa)));
						break;
					default:
						throw new SshException(SshProblem.bfkcq, StringUtil.Format("Host key algorithm '{0}' is not supported.", this.algorithm));
				}
			}

			PacketStream writer = new PacketStream();
			writer.mxvof(this.algorithm);
			writer.aiftd(signature);
			return writer.dexif();
		}

		private static SignatureHashAlgorithm GetRsaHash(string algorithm)
		{
			switch (algorithm)
			{
				case "rsa-sha2-256":
					return SignatureHashAlgorithm.SHA256;
				case "rsa-sha2-512":
					return SignatureHashAlgorithm.SHA512;
				default:
					return SignatureHashAlgorithm.SHA1;
			}
		}

		private static SignatureHashAlgorithm GetEcdsaHash(SshHostKeyAlgorithm algorithm)
		{
			switch (algorithm)
			{
				case SshHostKeyAlgorithm.ECDsaNistP384:
					return SignatureHashAlgorithm.SHA384;
				case SshHostKeyAlgorithm.ECDsaNistP521:
					return SignatureHashAlgorithm.SHA512;
				default:
					return SignatureHashAlgorithm.SHA256;
			}
		}

		/// <summary>
		/// Turns an ECDSA signature, r and s side by side, into the SSH form: r and s as two mpints.
		/// </summary>
		private static byte[] EncodeEcdsa(byte[] signature)
		{
			int half = signature.Length / 2;
			byte[] r = new byte[half];
			byte[] s = new byte[half];
			Array.Copy(signature, 0, r, 0, half);
			Array.Copy(signature, half, s, 0, half);
			PacketStream writer = new PacketStream();
			writer.krxez(r);
			writer.krxez(s);
			return writer.dexif();
		}
	}
}
