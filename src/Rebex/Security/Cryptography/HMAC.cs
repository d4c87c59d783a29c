using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Computes a keyed-hash message authentication code (RFC 2104) over any <see cref="IHashTransform"/>.
	/// </summary>
	internal class HMAC : KeyedHashAlgorithm
	{
		private readonly IHashTransform hash;

		private readonly int blockSize;

		private byte[] innerPad;

		private byte[] outerPad;

		private bool started;

		/// <summary>
		/// Initializes a new instance of the <see cref="HMAC"/> class.
		/// </summary>
		/// <param name="hash">The hash transform; the HMAC owns it from now on.</param>
		/// <param name="key">The secret key.</param>
		public HMAC(IHashTransform hash, byte[] key)
		{
			if (hash == null)
				throw new ArgumentNullException("hash");

			this.hash = hash;
			this.HashSizeValue = hash.HashSize;
			// MD5, SHA-1 and SHA-256 work on 64-byte blocks, SHA-384 and SHA-512 on 128-byte blocks.
			this.blockSize = hash.HashSize > 256 ? 128 : 64;
			this.Key = key;
		}

		/// <summary>
		/// Gets or sets the secret key; a key longer than the hash block is hashed first.
		/// </summary>
		public override byte[] Key
		{
			get { return (byte[])this.KeyValue.Clone(); }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				this.KeyValue = (byte[])value.Clone();

				byte[] key = value;
				if (key.Length > this.blockSize)
				{
					this.hash.Reset();
					this.hash.Process(key, 0, key.Length);
					key = this.hash.GetHash();
				}

				this.innerPad = new byte[this.blockSize];
				this.outerPad = new byte[this.blockSize];
				for (int i = 0; i < this.blockSize; i++)
				{
					byte k = i < key.Length ? key[i] : (byte)0;
					this.innerPad[i] = (byte)(k ^ 0x36);
					this.outerPad[i] = (byte)(k ^ 0x5C);
				}

				Initialize();
			}
		}

		public override void Initialize()
		{
			this.hash.Reset();
			this.started = false;
		}

		protected override void HashCore(byte[] array, int ibStart, int cbSize)
		{
			Start();
			this.hash.Process(array, ibStart, cbSize);
		}

		protected override byte[] HashFinal()
		{
			Start();
			byte[] inner = this.hash.GetHash();

			this.hash.Reset();
			this.hash.Process(this.outerPad, 0, this.outerPad.Length);
			this.hash.Process(inner, 0, inner.Length);
			byte[] result = this.hash.GetHash();

			Initialize();
			return result;
		}

		private void Start()
		{
			if (this.started)
				return;

			this.hash.Process(this.innerPad, 0, this.innerPad.Length);
			this.started = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				this.hash.Dispose();

			base.Dispose(disposing);
		}
	}
}
