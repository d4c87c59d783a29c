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
	internal interface jpvze
	{
		kzcfd oxkck { get; }

		KeyScheduleType krmps { get; }

		snefs<oekgw> zkklu { get; }

		snefs<bratk> gmmob { get; }

		snefs<oekgw> haoto { get; }

		snefs<bratk> fuwct { get; }

		rqadu gjwzy { get; }

		HashingAlgorithmId umuex { get; }

		StandardCipherSuite ijuub { get; }

		snefs<jpvze> ecfwz { get; }

		rbyea mnvef { get; }

		void yifvl();

		void cgogt();

		IDisposable hduza();
	}
}
