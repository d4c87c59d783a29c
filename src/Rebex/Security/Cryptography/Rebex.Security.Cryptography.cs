/*
 * Identifiers and formats for asymmetric keys, symmetric ciphers, hashes, padding and signatures,
 * plus a raw Diffie-Hellman parameter holder and a streaming hash contract.
 */
using System;

namespace Rebex.Security.Cryptography
{
	public enum AsymmetricKeyAlgorithmId
	{
		RSA = 0,
		Rsa = RSA,
		DSA = 1,
		DiffieHellman = 3,
		ECDsa = 5,
		ECDH = 6,
		EdDsa = 7,
		MLDsa = 8
	}

	public enum AsymmetricKeyFormat
	{
		ECPrivateKey = 1,
		RawPublicKey = 2,
		RawPrivateKey = 3
	}

	/// <summary>
	/// P and G are the group modulus and generator, X the private value and Y the public one. The
	/// struct holds array references, so copying it shares the arrays.
	/// </summary>
	[Serializable]
	public struct DiffieHellmanParameters
	{
		public byte[] P;

		public byte[] G;

		public byte[] X;

		public byte[] Y;
	}

	public enum EncryptionPaddingScheme
	{
		Default = 0,
		Pkcs1 = 1,
		Oaep = 2
	}

	public enum HashingAlgorithmId
	{
		SHA1 = 1,
		SHA224 = 2,
		SHA256 = 3,
		SHA384 = 4,
		SHA512 = 5,
		MD4 = 6,
		MD5 = 7
	}

	public enum HashingAlgorithmKeyMode
	{
		None = 0,
		HMAC = 1
	}

	public interface IHashTransform : IDisposable
	{
		int HashSize { get; }

		void Process(byte[] buffer, int offset, int count);

		byte[] GetHash();

		void Reset();
	}

	public enum SignatureFormat
	{
		Raw = 1,
		Pkcs = 2
	}

	public enum SignaturePaddingScheme
	{
		Default = 0,
		Pkcs1 = 1,
		Pss = 2
	}

	public enum SymmetricKeyAlgorithmId
	{
		AES = 0,
		TripleDES = 1,
		Twofish = 2,
		DES = 3,
		ArcTwo = 4,
		ArcFour = 5,
		Blowfish = 6
	}
}
