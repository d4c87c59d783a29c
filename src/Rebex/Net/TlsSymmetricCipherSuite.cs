using System;
using pririvia;
using Rebex.Net.Tls13;

namespace Rebex.Net
{
	/// <summary>
	/// Specifies a TLS 1.3 symmetric cipher suite.
	/// </summary>
	public sealed class TlsSymmetricCipherSuite : IEquatable<TlsSymmetricCipherSuite>
	{
		private static readonly TlsSymmetricCipherSuite aes128Gcm = new TlsSymmetricCipherSuite("TLS_AES_128_GCM_SHA256");
		private static readonly TlsSymmetricCipherSuite aes256Gcm = new TlsSymmetricCipherSuite("TLS_AES_256_GCM_SHA384");
		private static readonly TlsSymmetricCipherSuite chacha20Poly1305 = new TlsSymmetricCipherSuite("TLS_CHACHA20_POLY1305_SHA256");

		private readonly string name;

		/// <summary>
		/// Initializes a new instance of the <see cref="TlsSymmetricCipherSuite"/> class with the specified cipher suite name.
		/// </summary>
		/// <param name="name">Cipher suite name.</param>
		public TlsSymmetricCipherSuite(string name)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			this.name = name;
		}

		/// <summary>
		/// Gets the TLS_AES_128_GCM_SHA256 cipher suite.
		/// </summary>
		public static TlsSymmetricCipherSuite TLS_AES_128_GCM_SHA256
		{
			get
			{
				return aes128Gcm;
			}
		}

		/// <summary>
		/// Gets the TLS_AES_256_GCM_SHA384 cipher suite.
		/// </summary>
		public static TlsSymmetricCipherSuite TLS_AES_256_GCM_SHA384
		{
			get
			{
				return aes256Gcm;
			}
		}

		/// <summary>
		/// Gets the TLS_CHACHA20_POLY1305_SHA256 cipher suite.
		/// </summary>
		public static TlsSymmetricCipherSuite TLS_CHACHA20_POLY1305_SHA256
		{
			get
			{
				return chacha20Poly1305;
			}
		}

		/// <summary>
		/// Gets the cipher suite name.
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}
		}

		internal Optional<StandardCipherSuite> vhdke()
		{
			foreach (StandardCipherSuite suite in Enum.GetValues<StandardCipherSuite>())
			{
				if (suite != StandardCipherSuite.None && string.Equals(this.name, suite.ToString(), StringComparison.OrdinalIgnoreCase))
				{
					return (Optional<StandardCipherSuite>)suite;
				}
			}
			return Optional<StandardCipherSuite>.None;
		}

		/// <summary>
		/// Compares this object to a <see cref="TlsSymmetricCipherSuite"/> object.
		/// </summary>
		public bool Equals(TlsSymmetricCipherSuite other)
		{
			if (other == null)
			{
				return false;
			}
			return string.Equals(this.name, other.name, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Compares the specified object to this <see cref="TlsSymmetricCipherSuite"/> object.
		/// </summary>
		public override bool Equals(object obj)
		{
			return this.Equals(obj as TlsSymmetricCipherSuite);
		}

		/// <summary>
		/// Gets a hash code to use with collections.
		/// </summary>
		public override int GetHashCode()
		{
			return StringComparer.OrdinalIgnoreCase.GetHashCode(this.name);
		}

		/// <summary>
		/// Gets the cipher suite name.
		/// </summary>
		public override string ToString()
		{
			return this.name;
		}
	}
}
