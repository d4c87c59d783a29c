using System;
using Rebex.Net.Tls13;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// The outcome of one step of the TLS 1.3 key schedule. It owns the record protections it holds
	/// unless told that another outcome owns them.
	/// </summary>
	internal sealed class otoyy : jpvze
	{
		private readonly kzcfd role;

		private readonly KeyScheduleType type;

		private readonly snefs<oekgw> encryptor;

		private readonly snefs<bratk> decryptor;

		private readonly snefs<oekgw> pendingEncryptor;

		private readonly snefs<bratk> pendingDecryptor;

		private readonly rqadu secrets;

		private readonly HashingAlgorithmId hashAlgorithm;

		private readonly StandardCipherSuite cipherSuite;

		private readonly snefs<jpvze> applicationSecrets;

		private readonly rbyea counters;

		private readonly tzply<byte>? sharedSecret;

		private bool ownsEncryptor;

		private bool ownsDecryptor;

		public otoyy(kzcfd role, KeyScheduleType type, snefs<oekgw> encryptor, snefs<bratk> decryptor, rqadu secrets, HashingAlgorithmId hashAlgorithm, StandardCipherSuite cipherSuite, rbyea counters)
			: this(role, type, encryptor, decryptor, snefs<oekgw>.mxgcc, snefs<bratk>.mxgcc, secrets, hashAlgorithm, cipherSuite, snefs<jpvze>.mxgcc, counters, null)
		{
		}

		public otoyy(kzcfd role, KeyScheduleType type, snefs<oekgw> encryptor, snefs<bratk> decryptor, snefs<oekgw> pendingEncryptor, snefs<bratk> pendingDecryptor, rqadu secrets, HashingAlgorithmId hashAlgorithm, StandardCipherSuite cipherSuite, snefs<jpvze> applicationSecrets, rbyea counters, tzply<byte>? sharedSecret)
		{
			if (secrets == null)
			{
				throw new ArgumentNullException("secrets");
			}
			this.role = role;
			this.type = type;
			this.encryptor = encryptor;
			this.decryptor = decryptor;
			this.pendingEncryptor = pendingEncryptor;
			this.pendingDecryptor = pendingDecryptor;
			this.secrets = secrets;
			this.hashAlgorithm = hashAlgorithm;
			this.cipherSuite = cipherSuite;
			this.applicationSecrets = applicationSecrets;
			this.counters = counters ?? new rbyea(0);
			this.sharedSecret = sharedSecret;
			this.ownsEncryptor = true;
			this.ownsDecryptor = true;
		}

		public override kzcfd oxkck
		{
			get { return this.role; }
		}

		public override KeyScheduleType krmps
		{
			get { return this.type; }
		}

		public override snefs<oekgw> zkklu
		{
			get { return this.encryptor; }
		}

		public override snefs<bratk> gmmob
		{
			get { return this.decryptor; }
		}

		public override snefs<oekgw> haoto
		{
			get { return this.pendingEncryptor; }
		}

		public override snefs<bratk> fuwct
		{
			get { return this.pendingDecryptor; }
		}

		public override rqadu gjwzy
		{
			get { return this.secrets; }
		}

		public override HashingAlgorithmId umuex
		{
			get { return this.hashAlgorithm; }
		}

		public override StandardCipherSuite ijuub
		{
			get { return this.cipherSuite; }
		}

		public override snefs<jpvze> ecfwz
		{
			get { return this.applicationSecrets; }
		}

		public override rbyea mnvef
		{
			get { return this.counters; }
		}

		/// <summary>
		/// Checks the outcome and returns it.
		/// </summary>
		public jpvze lzver()
		{
			if (this.role == default(kzcfd))
			{
				throw new InvalidOperationException("The key schedule has no role.");
			}
			if (this.type == KeyScheduleType.None)
			{
				throw new InvalidOperationException("The key schedule has no type.");
			}
			if (this.type == KeyScheduleType.Application && (this.encryptor.wihny || this.decryptor.wihny))
			{
				throw new InvalidOperationException("The application keys protect both directions.");
			}
			return this;
		}

		/// <summary>
		/// The protection of the records sent belongs to another outcome.
		/// </summary>
		public override void yifvl()
		{
			this.ownsEncryptor = false;
		}

		/// <summary>
		/// The protection of the records received belongs to another outcome.
		/// </summary>
		public override void cgogt()
		{
			this.ownsDecryptor = false;
		}

		/// <summary>
		/// Returns what disposes the record protections this outcome owns.
		/// </summary>
		public override IDisposable hduza()
		{
			return new OwnedProtections(this.ownsEncryptor ? this.encryptor : snefs<oekgw>.mxgcc, this.ownsDecryptor ? this.decryptor : snefs<bratk>.mxgcc);
		}

		private sealed class OwnedProtections : IDisposable
		{
			private readonly snefs<oekgw> encryptor;

			private readonly snefs<bratk> decryptor;

			public OwnedProtections(snefs<oekgw> encryptor, snefs<bratk> decryptor)
			{
				this.encryptor = encryptor;
				this.decryptor = decryptor;
			}

			public void Dispose()
			{
				if (this.encryptor.nfdht)
				{
					this.encryptor.bxzeb().Dispose();
				}
				if (this.decryptor.nfdht)
				{
					this.decryptor.bxzeb().Dispose();
				}
			}
		}
	}
}
