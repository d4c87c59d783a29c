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
	internal sealed class otoyy : KeyScheduleResult
	{
		private readonly ConnectionEnd role;

		private readonly KeyScheduleType type;

		private readonly snefs<IWriteIVSetter> encryptor;

		private readonly snefs<IReadIVSetter> decryptor;

		private readonly snefs<IWriteIVSetter> pendingEncryptor;

		private readonly snefs<IReadIVSetter> pendingDecryptor;

		private readonly rqadu secrets;

		private readonly HashingAlgorithmId hashAlgorithm;

		private readonly StandardCipherSuite cipherSuite;

		private readonly snefs<KeyScheduleResult> applicationSecrets;

		private readonly rbyea counters;

		private readonly tzply<byte>? sharedSecret;

		private bool ownsEncryptor;

		private bool ownsDecryptor;

		public otoyy(ConnectionEnd role, KeyScheduleType type, snefs<IWriteIVSetter> encryptor, snefs<IReadIVSetter> decryptor, rqadu secrets, HashingAlgorithmId hashAlgorithm, StandardCipherSuite cipherSuite, rbyea counters)
			: this(role, type, encryptor, decryptor, snefs<IWriteIVSetter>.mxgcc, snefs<IReadIVSetter>.mxgcc, secrets, hashAlgorithm, cipherSuite, snefs<KeyScheduleResult>.mxgcc, counters, null)
		{
		}

		public otoyy(ConnectionEnd role, KeyScheduleType type, snefs<IWriteIVSetter> encryptor, snefs<IReadIVSetter> decryptor, snefs<IWriteIVSetter> pendingEncryptor, snefs<IReadIVSetter> pendingDecryptor, rqadu secrets, HashingAlgorithmId hashAlgorithm, StandardCipherSuite cipherSuite, snefs<KeyScheduleResult> applicationSecrets, rbyea counters, tzply<byte>? sharedSecret)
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

		public override ConnectionEnd oxkck
		{
			get { return this.role; }
		}

		public override KeyScheduleType krmps
		{
			get { return this.type; }
		}

		public override snefs<IWriteIVSetter> zkklu
		{
			get { return this.encryptor; }
		}

		public override snefs<IReadIVSetter> gmmob
		{
			get { return this.decryptor; }
		}

		public override snefs<IWriteIVSetter> haoto
		{
			get { return this.pendingEncryptor; }
		}

		public override snefs<IReadIVSetter> fuwct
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

		public override snefs<KeyScheduleResult> ecfwz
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
		public KeyScheduleResult lzver()
		{
			if (this.role == default(ConnectionEnd))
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
			return new OwnedProtections(this.ownsEncryptor ? this.encryptor : snefs<IWriteIVSetter>.mxgcc, this.ownsDecryptor ? this.decryptor : snefs<IReadIVSetter>.mxgcc);
		}

		private sealed class OwnedProtections : IDisposable
		{
			private readonly snefs<IWriteIVSetter> encryptor;

			private readonly snefs<IReadIVSetter> decryptor;

			public OwnedProtections(snefs<IWriteIVSetter> encryptor, snefs<IReadIVSetter> decryptor)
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
