using System;
using System.Collections.Generic;
using Rebex.Net.Tls13.CryptoProtocol;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// Describes the cipher negotiated for a TLS/SSL connection.
	/// </summary>
	public sealed class TlsCipher
	{
		private static readonly TlsCipher none = new TlsCipher(TlsBulkCipherAlgorithm.None, TlsMacAlgorithm.None, TlsBulkCipherMode.None, 0, 0, 0, 0, 0, 0, 0, TlsProtocol.None, TlsKeyExchangeAlgorithm.None, TlsCipherSuiteId.NULL, SignatureHashAlgorithm.MD5, null, false);

		private readonly TlsBulkCipherAlgorithm cipherAlgorithm;
		private readonly TlsMacAlgorithm macAlgorithm;
		private readonly TlsBulkCipherMode cipherMode;
		private readonly int blockSize;
		private readonly int keyMaterialLength;
		private readonly int expandedKeyLength;
		private readonly int fixedIvLength;
		private readonly int recordIvLength;
		private readonly int macLength;
		private readonly int macKeyLength;
		private readonly TlsProtocol protocol;
		private readonly TlsKeyExchangeAlgorithm keyExchangeAlgorithm;
		private readonly TlsCipherSuiteId cipherSuiteId;
		private readonly SignatureHashAlgorithm hashAlgorithm;
		private readonly KeyAlgorithm? certificateKeyAlgorithm;
		private readonly bool exportable;

		internal TlsCipher(TlsBulkCipherAlgorithm cipherAlgorithm, TlsMacAlgorithm macAlgorithm, TlsBulkCipherMode cipherMode, int blockSize, int keyMaterialLength, int expandedKeyLength, int fixedIvLength, int recordIvLength, int macLength, int macKeyLength, TlsProtocol protocol, TlsKeyExchangeAlgorithm keyExchangeAlgorithm, TlsCipherSuiteId cipherSuiteId, SignatureHashAlgorithm hashAlgorithm, KeyAlgorithm? certificateKeyAlgorithm, bool exportable)
		{
			this.cipherAlgorithm = cipherAlgorithm;
			this.macAlgorithm = macAlgorithm;
			this.cipherMode = cipherMode;
			this.blockSize = blockSize;
			this.keyMaterialLength = keyMaterialLength;
			this.expandedKeyLength = expandedKeyLength;
			this.fixedIvLength = fixedIvLength;
			this.recordIvLength = recordIvLength;
			this.macLength = macLength;
			this.macKeyLength = macKeyLength;
			this.protocol = protocol;
			this.keyExchangeAlgorithm = keyExchangeAlgorithm;
			this.cipherSuiteId = cipherSuiteId;
			this.hashAlgorithm = hashAlgorithm;
			this.certificateKeyAlgorithm = certificateKeyAlgorithm;
			this.exportable = exportable;
		}

		/// <summary>
		/// Gets an empty cipher, used when no cipher has been negotiated.
		/// </summary>
		public static TlsCipher None
		{
			get
			{
				return none;
			}
		}

		/// <summary>
		/// Gets the protocol version.
		/// </summary>
		public TlsProtocol Protocol
		{
			get
			{
				return this.protocol;
			}
		}

		/// <summary>
		/// Gets the symmetric cipher of the records.
		/// </summary>
		internal TlsBulkCipherAlgorithm Cipher
		{
			get
			{
				return this.cipherAlgorithm;
			}
		}

		/// <summary>
		/// Gets the mode of the symmetric cipher.
		/// </summary>
		internal TlsBulkCipherMode CipherMode
		{
			get
			{
				return this.cipherMode;
			}
		}

		/// <summary>
		/// Gets the length of the symmetric cipher's key in bits.
		/// </summary>
		public int KeyLength
		{
			get
			{
				return this.keyMaterialLength * 8;
			}
		}

		/// <summary>
		/// Gets the key exchange algorithm.
		/// </summary>
		public TlsKeyExchangeAlgorithm KeyExchange
		{
			get
			{
				return this.keyExchangeAlgorithm;
			}
		}

		/// <summary>
		/// Returns the protocol, key exchange and symmetric cipher, as in "TLS13 ECDHE AES-256 GCM".
		/// </summary>
		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} {2}-{3} {4}", this.protocol, this.keyExchangeAlgorithm, this.cipherAlgorithm, this.KeyLength, this.cipherMode);
		}

		/// <summary>
		/// Gets a value indicating whether the cipher is an export cipher with a weakened key.
		/// </summary>
		public bool Exportable
		{
			get
			{
				return this.exportable;
			}
		}

		internal int BlockSize { get { return this.blockSize; } }

		internal int KeyMaterialLength { get { return this.keyMaterialLength; } }

		internal int FixedIvLength { get { return this.fixedIvLength; } }

		internal int RecordIvLength { get { return this.recordIvLength; } }

		internal TlsMacAlgorithm MacAlgorithm { get { return this.macAlgorithm; } }

		internal int MacLength { get { return this.macLength; } }

		internal TlsCipherSuiteId SuiteId { get { return this.cipherSuiteId; } }

		/// <summary>
		/// The hash of the PRF and of the handshake transcript (MD5 and SHA-1 together before TLS 1.2).
		/// </summary>
		internal SignatureHashAlgorithm HashAlgorithm { get { return this.hashAlgorithm; } }

		internal TlsCipher pweuj(KeyAlgorithm keyAlgorithm)
		{
			return new TlsCipher(this.cipherAlgorithm, this.macAlgorithm, this.cipherMode, this.blockSize, this.keyMaterialLength, this.expandedKeyLength, this.fixedIvLength, this.recordIvLength, this.macLength, this.macKeyLength, this.protocol, this.keyExchangeAlgorithm, this.cipherSuiteId, this.hashAlgorithm, keyAlgorithm, this.exportable);
		}

		internal static string ilabt(TlsProtocol protocol)
		{
			switch (protocol)
			{
				case TlsProtocol.SSL30:
					return "SSL 3.0";
				case TlsProtocol.TLS10:
					return "TLS 1.0";
				case TlsProtocol.TLS11:
					return "TLS 1.1";
				case TlsProtocol.TLS12:
					return "TLS 1.2";
				case TlsProtocol.TLS13:
					return "TLS 1.3";
				default:
					return "unknown";
			}
		}

		internal static TlsCipherSuiteId pfjqh(TlsCipherSuite suite)
		{
			TlsCipherSuiteId id;
			if (!Enum.TryParse(suite.ToString(), false, out id) || !Enum.IsDefined(typeof(TlsCipherSuiteId), id))
			{
				return TlsCipherSuiteId.NULL;
			}
			return id;
		}

		internal static TlsCipherSuite GetCipherSuiteInternal(TlsCipherSuiteId id)
		{
			TlsCipherSuite suite;
			if (id == TlsCipherSuiteId.NULL || !Enum.IsDefined(typeof(TlsCipherSuiteId), id) || !Enum.TryParse(id.ToString(), false, out suite))
			{
				return TlsCipherSuite.None;
			}
			return suite;
		}

		internal static ICollection<TlsCipherSuite> fxgtx(TlsCipherSuite allowed, ICollection<TlsCipherSuite> preferred)
		{
			List<TlsCipherSuite> result = new List<TlsCipherSuite>();
			if (preferred != null)
			{
				foreach (TlsCipherSuite suite in preferred)
				{
					if (IsSingleSuite(suite) && (allowed & suite) == suite && !result.Contains(suite))
					{
						result.Add(suite);
					}
				}
			}
			List<TlsCipherSuite> rest = new List<TlsCipherSuite>();
			for (int bit = 0; bit < 64; bit++)
			{
				TlsCipherSuite suite = (TlsCipherSuite)(1L << bit);
				if ((allowed & suite) != 0 && IsSingleSuite(suite) && !result.Contains(suite))
				{
					rest.Add(suite);
				}
			}
			// the strongest first: forward secrecy, then AEAD before CBC with SHA-2 before SHA-1 and the rest
			result.AddRange(System.Linq.Enumerable.OrderBy(rest, GetStrengthRank));
			return result;
		}

		private static int GetStrengthRank(TlsCipherSuite suite)
		{
			TlsCipher cipher = rfkaq(pfjqh(suite), (int)TlsProtocol.TLS12);
			int exchange = cipher.keyExchangeAlgorithm == TlsKeyExchangeAlgorithm.ECDHE_RSA || cipher.keyExchangeAlgorithm == TlsKeyExchangeAlgorithm.ECDHE_ECDSA ? 0 : cipher.keyExchangeAlgorithm == TlsKeyExchangeAlgorithm.RSA ? 100 : 1;
			int bulk = cipher.cipherMode == TlsBulkCipherMode.GCM ? 0 : cipher.cipherAlgorithm != TlsBulkCipherAlgorithm.AES ? 30 : cipher.macAlgorithm == TlsMacAlgorithm.SHA1 ? 20 : 10;
			return exchange + bulk;
		}

		private static bool IsSingleSuite(TlsCipherSuite suite)
		{
			long value = (long)suite;
			return value != 0 && (value & (value - 1)) == 0 && pfjqh(suite) != TlsCipherSuiteId.NULL;
		}

		internal static TlsCipher rfkaq(TlsCipherSuiteId id, int protocol)
		{
			if (id == TlsCipherSuiteId.NULL || id == TlsCipherSuiteId.EMPTY_RENEGOTIATION_INFO_SCSV || !Enum.IsDefined(typeof(TlsCipherSuiteId), id))
			{
				return null;
			}
			string name = id.ToString();
			int with = name.IndexOf("_WITH_", StringComparison.Ordinal);
			string exchange = name.Substring(0, with);
			string rest = name.Substring(with + 6);
			bool exportable = exchange.IndexOf("EXPORT", StringComparison.Ordinal) >= 0;

			TlsKeyExchangeAlgorithm keyExchange;
			if (exchange.StartsWith("ECDHE_ECDSA", StringComparison.Ordinal))
				keyExchange = TlsKeyExchangeAlgorithm.ECDHE_ECDSA;
			else if (exchange.StartsWith("ECDHE_RSA", StringComparison.Ordinal))
				keyExchange = TlsKeyExchangeAlgorithm.ECDHE_RSA;
			else if (exchange.StartsWith("DHE_RSA", StringComparison.Ordinal))
				keyExchange = TlsKeyExchangeAlgorithm.DHE_RSA;
			else if (exchange.StartsWith("DHE_DSS", StringComparison.Ordinal))
				keyExchange = TlsKeyExchangeAlgorithm.DHE_DSS;
			else if (exchange.StartsWith("DH_anon", StringComparison.Ordinal))
				keyExchange = TlsKeyExchangeAlgorithm.DH_anon;
			else
				keyExchange = TlsKeyExchangeAlgorithm.RSA;

			TlsBulkCipherAlgorithm cipher;
			TlsBulkCipherMode mode = TlsBulkCipherMode.CBC;
			int blockSize = 0;
			int keyLength;
			int fixedIvLength = 0;
			int recordIvLength = 0;
			if (rest.StartsWith("AES_128_GCM", StringComparison.Ordinal) || rest.StartsWith("AES_256_GCM", StringComparison.Ordinal))
			{
				cipher = TlsBulkCipherAlgorithm.AES;
				mode = TlsBulkCipherMode.GCM;
				keyLength = rest[4] == '1' ? 16 : 32;
				fixedIvLength = 4;
				recordIvLength = 8;
			}
			else if (rest.StartsWith("CHACHA20_POLY1305", StringComparison.Ordinal))
			{
				cipher = TlsBulkCipherAlgorithm.Chacha20Poly1305;
				mode = TlsBulkCipherMode.GCM;
				keyLength = 32;
				fixedIvLength = 12;
			}
			else if (rest.StartsWith("AES_", StringComparison.Ordinal))
			{
				cipher = TlsBulkCipherAlgorithm.AES;
				keyLength = rest[4] == '1' ? 16 : 32;
				blockSize = 16;
			}
			else if (rest.StartsWith("3DES_EDE_CBC", StringComparison.Ordinal))
			{
				cipher = TlsBulkCipherAlgorithm.TripleDES;
				keyLength = 24;
				blockSize = 8;
			}
			else if (rest.StartsWith("DES40_CBC", StringComparison.Ordinal))
			{
				cipher = TlsBulkCipherAlgorithm.DES;
				keyLength = 5;
				blockSize = 8;
			}
			else if (rest.StartsWith("DES_CBC", StringComparison.Ordinal))
			{
				cipher = TlsBulkCipherAlgorithm.DES;
				keyLength = 8;
				blockSize = 8;
			}
			else if (rest.StartsWith("RC2_CBC_40", StringComparison.Ordinal))
			{
				cipher = TlsBulkCipherAlgorithm.RC2;
				keyLength = 5;
				blockSize = 8;
			}
			else
			{
				cipher = TlsBulkCipherAlgorithm.RC4;
				mode = TlsBulkCipherMode.None;
				keyLength = rest.StartsWith("RC4_40", StringComparison.Ordinal) ? 5 : rest.StartsWith("RC4_56", StringComparison.Ordinal) ? 7 : 16;
			}
			if (blockSize != 0 && protocol >= (int)TlsProtocol.TLS11)
			{
				recordIvLength = blockSize;
			}

			TlsMacAlgorithm mac;
			int macLength;
			if (rest.EndsWith("_MD5", StringComparison.Ordinal))
			{
				mac = TlsMacAlgorithm.MD5;
				macLength = 16;
			}
			else if (rest.EndsWith("_SHA", StringComparison.Ordinal))
			{
				mac = TlsMacAlgorithm.SHA1;
				macLength = 20;
			}
			else if (rest.EndsWith("_SHA384", StringComparison.Ordinal))
			{
				mac = TlsMacAlgorithm.SHA384;
				macLength = 48;
			}
			else
			{
				mac = TlsMacAlgorithm.SHA256;
				macLength = 32;
			}

			SignatureHashAlgorithm hash;
			if (protocol < (int)TlsProtocol.TLS12)
				hash = SignatureHashAlgorithm.MD5SHA1;
			else if (mac == TlsMacAlgorithm.SHA384)
				hash = SignatureHashAlgorithm.SHA384;
			else
				hash = SignatureHashAlgorithm.SHA256;

			if (mode == TlsBulkCipherMode.GCM)
			{
				mac = TlsMacAlgorithm.None;
				macLength = 0;
			}
			int expandedKeyLength = exportable ? (cipher == TlsBulkCipherAlgorithm.DES ? 8 : 16) : keyLength;

			return new TlsCipher(cipher, mac, mode, blockSize, keyLength, expandedKeyLength, fixedIvLength, recordIvLength, macLength, macLength, (TlsProtocol)protocol, keyExchange, id, hash, null, exportable);
		}
	}
}
