using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// An SSH MAC algorithm (RFC 6668 and the OpenSSH encrypt-then-MAC forms) and its key.
	/// </summary>
	internal sealed class hqnmd
	{
		private readonly string name;

		private readonly HashAlgorithmName hashName;

		private readonly int keySize;

		private readonly bool encryptThenMac;

		private byte[] key;

		private hqnmd(string name, HashAlgorithmName hashName, int keySize, bool encryptThenMac)
		{
			this.name = name;
			this.hashName = hashName;
			this.keySize = keySize;
			this.encryptThenMac = encryptThenMac;
		}

		/// <summary>
		/// Creates the MAC of the given name, or returns null for a name not supported.
		/// </summary>
		public static hqnmd hmqsj(string name)
		{
			switch (name)
			{
				case "hmac-sha2-256":
					return new hqnmd(name, HashAlgorithmName.SHA256, 32, false);
				case "hmac-sha2-512":
					return new hqnmd(name, HashAlgorithmName.SHA512, 64, false);
				case "hmac-sha2-256-etm@openssh.com":
					return new hqnmd(name, HashAlgorithmName.SHA256, 32, true);
				case "hmac-sha2-512-etm@openssh.com":
					return new hqnmd(name, HashAlgorithmName.SHA512, 64, true);
				default:
					return null;
			}
		}

		/// <summary>
		/// Gets the name of the algorithm.
		/// </summary>
		public string Name
		{
			get { return this.name; }
		}

		/// <summary>
		/// Gets whether the MAC covers the encrypted packet rather than the plaintext.
		/// </summary>
		public bool IsEncryptThenMac
		{
			get { return this.encryptThenMac; }
		}

		/// <summary>
		/// Gets the key size in bytes.
		/// </summary>
		public int djezv
		{
			get { return this.keySize; }
		}

		/// <summary>
		/// Gets or sets the key.
		/// </summary>
		public byte[] hxvod
		{
			get { return this.key; }
			set { this.key = value; }
		}

		/// <summary>
		/// Creates a transform that computes the MAC with the current key.
		/// </summary>
		public IHashTransform CreateTransform()
		{
			if (this.key == null)
				throw new InvalidOperationException("MAC key not set.");

			return new HmacTransform(this.hashName, this.key);
		}

		public override string ToString()
		{
			return this.name;
		}

		private sealed class HmacTransform : IHashTransform
		{
			private readonly IncrementalHash hmac;

			private readonly int hashSize;

			public HmacTransform(HashAlgorithmName hashName, byte[] key)
			{
				this.hmac = IncrementalHash.CreateHMAC(hashName, key);
				this.hashSize = this.hmac.HashLengthInBytes * 8;
			}

			public int HashSize
			{
				get { return this.hashSize; }
			}

			public void Process(byte[] buffer, int offset, int count)
			{
				this.hmac.AppendData(buffer, offset, count);
			}

			public byte[] GetHash()
			{
				return this.hmac.GetHashAndReset();
			}

			public void Reset()
			{
				this.hmac.GetHashAndReset();
			}

			public void Dispose()
			{
				this.hmac.Dispose();
			}
		}
	}
}
