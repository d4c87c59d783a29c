using System;
using Rebex.Net.Tls13;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// The outcome of one step of the TLS 1.3 key schedule: its secrets, the record protections of
	/// the records sent and received from now on, the protections that take over later, and the
	/// record counters.
	/// </summary>
	internal abstract class KeyScheduleResult
	{
		public abstract ConnectionEnd oxkck { get; }

		public abstract KeyScheduleType krmps { get; }

		public abstract Optional<IWriteIVSetter> zkklu { get; }

		public abstract Optional<IReadIVSetter> gmmob { get; }

		public abstract Optional<IWriteIVSetter> haoto { get; }

		public abstract Optional<IReadIVSetter> fuwct { get; }

		public abstract rqadu gjwzy { get; }

		public abstract HashingAlgorithmId umuex { get; }

		public abstract StandardCipherSuite ijuub { get; }

		public abstract Optional<KeyScheduleResult> ecfwz { get; }

		public abstract rbyea mnvef { get; }

		public abstract void yifvl();

		public abstract void cgogt();

		public abstract IDisposable hduza();
	}
}
