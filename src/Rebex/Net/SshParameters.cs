using System;
using System.Collections.Generic;
using pririvia;

namespace Rebex.Net
{
	/// <summary>
	/// Settings of an SSH session: the algorithms it offers and the protocol options.
	/// </summary>
	public class SshParameters
	{
		private static readonly string[] keyExchangeAlgorithms = new string[]
		{
			"curve25519-sha256",
			"curve25519-sha256@libssh.org",
			"mlkem768x25519-sha256",
			"ecdh-sha2-nistp256",
			"ecdh-sha2-nistp384",
			"ecdh-sha2-nistp521",
			"mlkem768nistp256-sha256",
			"mlkem1024nistp384-sha384",
			"diffie-hellman-group-exchange-sha256",
			"diffie-hellman-group16-sha512",
			"diffie-hellman-group18-sha512",
			"diffie-hellman-group14-sha256",
			"diffie-hellman-group15-sha512",
			"diffie-hellman-group17-sha512",
			"ecdh-sha2-1.3.132.0.10",
			"diffie-hellman-group14-sha1",
			"diffie-hellman-group-exchange-sha1",
			"diffie-hellman-group1-sha1",
		};

		private static readonly string[] encryptionAlgorithms = new string[]
		{
			"chacha20-poly1305@openssh.com",
			"aes256-gcm@openssh.com",
			"aes128-gcm@openssh.com",
			"aes256-ctr",
			"aes192-ctr",
			"aes128-ctr",
		};

		private static readonly string[] macAlgorithms = new string[]
		{
			"hmac-sha2-256-etm@openssh.com",
			"hmac-sha2-512-etm@openssh.com",
			"hmac-sha2-256",
			"hmac-sha2-512",
		};

		private static readonly string[] signatureAlgorithms = new string[]
		{
			"ssh-ed25519",
			"ecdsa-sha2-nistp256",
			"ecdsa-sha2-nistp384",
			"ecdsa-sha2-nistp521",
			"rsa-sha2-512",
			"rsa-sha2-256",
			"ssh-rsa",
		};

		private bool useStrictKeyExchange = true;

		private bool compression;

		private int compressionLevel = 6;

		/// <summary>
		/// Gets or sets whether to use the strict key exchange (kex-strict-*-v00@openssh.com)
		/// when the other side supports it.
		/// </summary>
		public bool UseStrictKeyExchange
		{
			get { return this.useStrictKeyExchange; }
			set { this.useStrictKeyExchange = value; }
		}

		/// <summary>
		/// Gets or sets whether to offer zlib compression.
		/// </summary>
		public bool Compression
		{
			get { return this.compression; }
			set { this.compression = value; }
		}

		/// <summary>
		/// Gets or sets the zlib compression level, 0 to 9.
		/// </summary>
		public int CompressionLevel
		{
			get { return this.compressionLevel; }
			set
			{
				if (value < 0 || value > 9)
					throw new ArgumentOutOfRangeException("value");
				this.compressionLevel = value;
			}
		}

		/// <summary>
		/// Gets the names of the supported host key algorithms.
		/// </summary>
		public static string[] GetSupportedHostKeyAlgorithms()
		{
			return (string[])signatureAlgorithms.Clone();
		}

		/// <summary>
		/// Gets the names of the supported key exchange algorithms.
		/// </summary>
		public static string[] GetSupportedKeyExchangeAlgorithms()
		{
			return (string[])keyExchangeAlgorithms.Clone();
		}

		/// <summary>
		/// Gets the names of the supported encryption algorithms.
		/// </summary>
		public static string[] GetSupportedEncryptionAlgorithms()
		{
			return (string[])encryptionAlgorithms.Clone();
		}

		/// <summary>
		/// Gets the names of the supported MAC algorithms.
		/// </summary>
		public static string[] GetSupportedMacAlgorithms()
		{
			return (string[])macAlgorithms.Clone();
		}

		/// <summary>
		/// Gets the names of the supported compression algorithms.
		/// </summary>
		internal static string[] ykrjj()
		{
			return new string[] { "none", "zlib" };
		}

		/// <summary>
		/// Gets the host key algorithm names of the kinds in both <paramref name="preferred"/> and
		/// <paramref name="allowed"/>; rsa-sha2-512 needs an RSA key of at least 1024 bits.
		/// </summary>
		internal string[] tsecu(SshHostKeyAlgorithm preferred, SshHostKeyAlgorithm allowed, int rsaKeySize)
		{
			SshHostKeyAlgorithm kinds = preferred & allowed;
			List<string> names = new List<string>();
			foreach (string name in signatureAlgorithms)
			{
				if ((SshPublicKey.nmrhr(name) & kinds) == 0)
					continue;
				if (name == "rsa-sha2-512" && rsaKeySize < 1024)
					continue;
				names.Add(name);
			}
			return names.ToArray();
		}

		/// <summary>
		/// Gets the key exchange algorithm names to offer.
		/// </summary>
		internal string[] bpsex()
		{
			if (!this.useStrictKeyExchange)
				return GetSupportedKeyExchangeAlgorithms();
			List<string> names = new List<string>(keyExchangeAlgorithms);
			names.Add("kex-strict-c-v00@openssh.com");
			return names.ToArray();
		}

		/// <summary>
		/// Gets the encryption algorithm names to offer to the given host.
		/// </summary>
		internal string[] hzbrt(string host)
		{
			return GetSupportedEncryptionAlgorithms();
		}

		/// <summary>
		/// Gets the MAC algorithm names to offer to the given host.
		/// </summary>
		internal string[] cwjqc(string host)
		{
			return GetSupportedMacAlgorithms();
		}

		/// <summary>
		/// Gets the compression algorithm names to offer.
		/// </summary>
		internal string[] xyltx()
		{
			return this.compression ? new string[] { "zlib", "none" } : new string[] { "none" };
		}

		/// <summary>
		/// Gets the signature algorithms to announce in SSH_MSG_EXT_INFO (RFC 8308) as
		/// server-sig-algs.
		/// </summary>
		internal string[] afvgk()
		{
			return GetSupportedHostKeyAlgorithms();
		}

		/// <summary>
		/// Gets the identification string this side sends.
		/// </summary>
		internal string kxrsm()
		{
			return "SSH-2.0-Security_" + typeof(SshParameters).Assembly.GetName().Version.ToString(2);
		}

		/// <summary>
		/// Gets the smallest Diffie-Hellman group size in bits to ask for in a group exchange.
		/// </summary>
		internal int laisz()
		{
			return DiffieHellmanHelper.Modulus2048;
		}
	}
}
