using System;
using System.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// An SSH encryption algorithm of one direction: AES-CTR (RFC 4344), AES-GCM (RFC 5647, as
	/// OpenSSH names it) or OpenSSH's ChaCha20-Poly1305. Once its IV and key are set, it creates
	/// the packet encoder or decoder of that direction.
	/// </summary>
	internal sealed class zvfnd
	{
		private readonly string name;

		private readonly int keySize;

		private readonly int ivSize;

		private readonly bool aead;

		private byte[] iv;

		private byte[] key;

		/// <summary>
		/// Initializes the algorithm of the given name; <see cref="ymyci"/> is null for a name
		/// not supported.
		/// </summary>
		/// <param name="name">The algorithm name.</param>
		/// <param name="encrypt">True for the direction this side sends.</param>
		/// <param name="parameters">The session parameters.</param>
		public zvfnd(string name, bool encrypt, Rebex.Net.SshParameters parameters)
		{
			switch (name)
			{
				case "aes128-ctr":
					this.keySize = 16;
					this.ivSize = 16;
					break;
				case "aes192-ctr":
					this.keySize = 24;
					this.ivSize = 16;
					break;
				case "aes256-ctr":
					this.keySize = 32;
					this.ivSize = 16;
					break;
				case "aes128-gcm@openssh.com":
					this.keySize = 16;
					this.ivSize = 12;
					this.aead = true;
					break;
				case "aes256-gcm@openssh.com":
					this.keySize = 32;
					this.ivSize = 12;
					this.aead = true;
					break;
				case "chacha20-poly1305@openssh.com":
					this.keySize = 64;
					this.ivSize = 0;
					this.aead = true;
					break;
				default:
					return;
			}
			this.name = name;
		}

		/// <summary>
		/// Gets the algorithm name, or null if it is not supported.
		/// </summary>
		public string ymyci
		{
			get { return this.name; }
		}

		/// <summary>
		/// Gets whether the algorithm protects the packets itself, with no separate MAC.
		/// </summary>
		public bool ylxfy
		{
			get { return this.aead; }
		}

		/// <summary>
		/// Gets the IV size in bytes.
		/// </summary>
		public int gvblp
		{
			get { return this.ivSize; }
		}

		/// <summary>
		/// Gets the key size in bytes.
		/// </summary>
		public int wmlfh
		{
			get { return this.keySize; }
		}

		/// <summary>
		/// Sets the IV.
		/// </summary>
		public void vrypt(byte[] value)
		{
			this.iv = value;
		}

		/// <summary>
		/// Sets the key.
		/// </summary>
		public void ytrgs(byte[] value)
		{
			this.key = value;
		}

		private void EnsureKeys()
		{
			if (this.name == null || this.key == null || this.iv == null)
				throw new InvalidOperationException("Cipher not initialized.");
		}

		public override string ToString()
		{
			return this.name;
		}
	}
}
