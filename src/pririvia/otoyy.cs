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

		private readonly Optional<IWriteIVSetter> encryptor;

		private readonly Optional<IReadIVSetter> decryptor;

		private readonly Optional<IWriteIVSetter> pendingEncryptor;

		private readonly Optional<IReadIVSetter> pendingDecryptor;

		private readonly rqadu secrets;

		private readonly HashingAlgorithmId hashAlgorithm;

		private readonly StandardCipherSuite cipherSuite;

		private readonly Optional<KeyScheduleResult> applicationSecrets;

		private readonly rbyea counters;

		private readonly ArraySlice<byte>? sharedSecret;

		private bool ownsEncryptor;

		private bool ownsDecryptor;

		public otoyy(ConnectionEnd role, KeyScheduleType type, Optional<IWriteIVSetter> encryptor, Optional<IReadIVSetter> decryptor, rqadu secrets, HashingAlgorithmId hashAlgorithm, StandardCipherSuite cipherSuite, rbyea counters)
			: this(role, type, encryptor, decryptor, Optional<IWriteIVSetter>.None, Optional<IReadIVSetter>.None, secrets, hashAlgorithm, cipherSuite, Optional<KeyScheduleResult>.None, counters, null)
		{
		}

		public otoyy(ConnectionEnd role, KeyScheduleType type, Optional<IWriteIVSetter> encryptor, Optional<IReadIVSetter> decryptor, Optional<IWriteIVSetter> pendingEncryptor, Optional<IReadIVSetter> pendingDecryptor, rqadu secrets, HashingAlgorithmId hashAlgorithm, StandardCipherSuite cipherSuite, Optional<KeyScheduleResult> applicationSecrets, rbyea counters, ArraySlice<byte>? sharedSecret)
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

		public override Optional<IWriteIVSetter> zkklu
		{
			get { return this.encryptor; }
		}

		public override Optional<IReadIVSetter> gmmob
		{
			get { return this.decryptor; }
		}

		public override Optional<IWriteIVSetter> haoto
		{
			get { return this.pendingEncryptor; }
		}

		public override Optional<IReadIVSetter> fuwct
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

		public override Optional<KeyScheduleResult> ecfwz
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
			if (this.type == KeyScheduleType.Application && (this.encryptor.IsEmpty || this.decryptor.IsEmpty))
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
			return new OwnedProtections(this.ownsEncryptor ? this.encryptor : Optional<IWriteIVSetter>.None, this.ownsDecryptor ? this.decryptor : Optional<IReadIVSetter>.None);
		}

		private sealed class OwnedProtections : IDisposable
		{
			private readonly Optional<IWriteIVSetter> encryptor;

			private readonly Optional<IReadIVSetter> decryptor;

			public OwnedProtections(Optional<IWriteIVSetter> encryptor, Optional<IReadIVSetter> decryptor)
			{
				this.encryptor = encryptor;
				this.decryptor = decryptor;
			}

			public void Dispose()
			{
				if (this.encryptor.HasValue)
				{
					this.encryptor.GetValue().Dispose();
				}
				if (this.decryptor.HasValue)
				{
					this.decryptor.GetValue().Dispose();
				}
			}
		}
	}
}
