using System;
using System.Security.Cryptography;
using Rebex.Net.Tls13;
using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// Makes the record protections of the TLS 1.3 cipher suites from traffic keys: AES-GCM,
	/// AES-CCM and ChaCha20-Poly1305 of the platform.
	/// </summary>
	internal sealed class vgxlw : bdihi, jdxon, kffaj, tsgbu
	{
		private const int IvLength = 12;

		private static readonly StandardCipherSuite[] cipherSuites = new StandardCipherSuite[]
		{
			StandardCipherSuite.TLS_AES_128_GCM_SHA256,
			StandardCipherSuite.TLS_AES_256_GCM_SHA384,
			StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256,
			StandardCipherSuite.TLS_AES_128_CCM_SHA256,
			StandardCipherSuite.TLS_AES_128_CCM_8_SHA256
		};

		private bool disposed;

		public tzwar hmqdg(StandardCipherSuite cipherSuite)
		{
			switch (cipherSuite)
			{
				case StandardCipherSuite.TLS_AES_128_GCM_SHA256:
				case StandardCipherSuite.TLS_AES_128_CCM_SHA256:
				case StandardCipherSuite.TLS_AES_128_CCM_8_SHA256:
					return new tzwar(16);
				case StandardCipherSuite.TLS_AES_256_GCM_SHA384:
				case StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256:
					return new tzwar(32);
				default:
					throw Unsupported(cipherSuite);
			}
		}

		/// <summary>
		/// Tells whether the platform has the AEAD algorithm of the suite.
		/// </summary>
		public bool wblye(StandardCipherSuite cipherSuite)
		{
			switch (cipherSuite)
			{
				case StandardCipherSuite.TLS_AES_128_GCM_SHA256:
				case StandardCipherSuite.TLS_AES_256_GCM_SHA384:
					return AesGcm.IsSupported;
				case StandardCipherSuite.TLS_AES_128_CCM_SHA256:
				case StandardCipherSuite.TLS_AES_128_CCM_8_SHA256:
					return AesCcm.IsSupported;
				case StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256:
					return ChaCha20Poly1305.IsSupported;
				default:
					return false;
			}
		}

		public cjfch yfnut(StandardCipherSuite cipherSuite)
		{
			this.hmqdg(cipherSuite);
			return new cjfch(IvLength);
		}

		/// <summary>
		/// The length of the authentication tag of the suite.
		/// </summary>
		public MessageLength zvard(StandardCipherSuite cipherSuite)
		{
			this.hmqdg(cipherSuite);
			return new MessageLength(cipherSuite == StandardCipherSuite.TLS_AES_128_CCM_8_SHA256 ? 8 : 16);
		}

		/// <summary>
		/// The hash of the suite.
		/// </summary>
		public HashingAlgorithmId vagyn(StandardCipherSuite cipherSuite)
		{
			this.hmqdg(cipherSuite);
			return cipherSuite == StandardCipherSuite.TLS_AES_256_GCM_SHA384 ? HashingAlgorithmId.SHA384 : HashingAlgorithmId.SHA256;
		}

		/// <summary>
		/// The suites the platform has.
		/// </summary>
		public ArraySlice<StandardCipherSuite> epfgj()
		{
			return Array.FindAll(cipherSuites, this.wblye);
		}

		public isycf mkfon(StandardCipherSuite cipherSuite, nuyfi key, RecordProtectorState state)
		{
			return this.ecgfz(cipherSuite, key, state);
		}

		public isycf kdheu(StandardCipherSuite cipherSuite, nuyfi key)
		{
			return this.udkbx(cipherSuite, key);
		}

		public IWriteIVSetter ecgfz(StandardCipherSuite cipherSuite, nuyfi key, RecordProtectorState state)
		{
			this.CheckState(cipherSuite, state);
			return this.udkbx(cipherSuite, key);
		}

		public IWriteIVSetter udkbx(StandardCipherSuite cipherSuite, nuyfi key)
		{
			return this.CreateEncryptor(cipherSuite, key, this.hmqdg(cipherSuite));
		}

		public jvepg isfch(StandardCipherSuite cipherSuite, nuyfi key, RecordProtectorState state)
		{
			return this.capjx(cipherSuite, key, state);
		}

		public jvepg fnrjj(StandardCipherSuite cipherSuite, nuyfi key)
		{
			return this.emrck(cipherSuite, key);
		}

		public IReadIVSetter capjx(StandardCipherSuite cipherSuite, nuyfi key, RecordProtectorState state)
		{
			this.CheckState(cipherSuite, state);
			return this.emrck(cipherSuite, key);
		}

		public IReadIVSetter emrck(StandardCipherSuite cipherSuite, nuyfi key)
		{
			return this.CreateDecryptor(cipherSuite, key, this.hmqdg(cipherSuite));
		}

		public bchqb vcxcd(StandardCipherSuite cipherSuite, tkpic key, RecordProtectorState state)
		{
			return this.pgfdf(cipherSuite, key, state);
		}

		public bchqb fxxmg(StandardCipherSuite cipherSuite, tkpic key)
		{
			return this.vpzwn(cipherSuite, key);
		}

		public IWriteIVSetter pgfdf(StandardCipherSuite cipherSuite, tkpic key, RecordProtectorState state)
		{
			this.CheckState(cipherSuite, state);
			return this.vpzwn(cipherSuite, key);
		}

		public IWriteIVSetter vpzwn(StandardCipherSuite cipherSuite, tkpic key)
		{
			return this.CreateEncryptor(cipherSuite, key, this.hmqdg(cipherSuite));
		}

		public IReadIVSetter dwxqq(StandardCipherSuite cipherSuite, tkpic key)
		{
			return this.CreateDecryptor(cipherSuite, key, this.hmqdg(cipherSuite));
		}

		public void Dispose()
		{
			this.disposed = true;
		}

		private RecordEncryptor CreateEncryptor(StandardCipherSuite cipherSuite, ArraySlice<byte> key, tzwar keyLength)
		{
			this.CheckKey(cipherSuite, key, keyLength);
			return new RecordEncryptor(new AeadEncryptor(cipherSuite, key));
		}

		private RecordDecryptor CreateDecryptor(StandardCipherSuite cipherSuite, ArraySlice<byte> key, tzwar keyLength)
		{
			this.CheckKey(cipherSuite, key, keyLength);
			return new RecordDecryptor(new AeadDecryptor(cipherSuite, key));
		}

		private void CheckKey(StandardCipherSuite cipherSuite, ArraySlice<byte> key, tzwar keyLength)
		{
			if (this.disposed)
			{
				ThrowHelper.ThrowObjectDisposed(this.GetType());
			}
			if (key.Count != keyLength.lshqa)
			{
				throw new ArgumentException("The key does not fit the cipher suite.", "key");
			}
		}

		private void CheckState(StandardCipherSuite cipherSuite, RecordProtectorState state)
		{
			if (state.TagLength != (int)this.zvard(cipherSuite))
			{
				throw new ArgumentException("The tag length does not fit the cipher suite.", "state");
			}
		}

		private static Exception Unsupported(StandardCipherSuite cipherSuite)
		{
			return new NotSupportedException(StringUtil.Format("Unsupported cipher suite {0}.", cipherSuite));
		}
	}
}
