/*
 * Gathers the fixed messages, sizes, byte markers and key-schedule labels that the TLS 1.3 code
 * shares. Each short label constant is joined to the common prefix and wrapped once in a
 * KeyScheduleLabel when the class initializes. Public properties then return those prebuilt
 * labels, so callers never rebuild the prefixed strings. The retry-request hash is likewise
 * computed once, at type initialization, from the ASCII bytes of its label.
 */
using Rebex.Net.Tls13;
using Rebex.Security.Cryptography;
using Rebex;

namespace pririvia
{
	/// <summary>
	/// Contains constants defined in TLS 1.3 specification.
	/// </summary>
	internal static class mhqsw
	{
		#region Public constants

		/// <summary>
		/// Error text for an extension that was never initialized, kept here so that throwers share
		/// one wording.
		/// </summary>
		public const string zohjs = @"Invalid (uninitialized) extension.";
		public const string apzgi = @"Handshake messages MUST NOT span key changes.";
		
		public const int tnjmr = 32;
		public const int mugbf = 32;
		
		public const byte gdiyq = 0x00;
		
		public const byte lkzfo = 0x00;

		public const byte lcwij = 0x01;
		
		#endregion

		#region Helper labels used in key derivation procedures

		/// <summary>
		/// Used both as a label and as the hash input for ofxmg, so changing its text changes that
		/// hash.
		/// </summary>
		public const string pvjvi = @"HelloRetryRequest";
		/// <summary>
		/// The trailing space is part of the prefix, so "tls13 " + "key" yields "tls13 key";
		/// dropping it would change every derived label below.
		/// </summary>
		public const string qhlmg = @"tls13 ";
		public const string stpcg = @"c e traffic";
		public const string agqjo = @"c hs traffic";
		public const string nkwlu = @"s hs traffic";
		public const string hmhsy = @"c ap traffic";
		public const string zojhz = @"s ap traffic";
		public const string xfpwp = @"traffic upd";
		public const string johzb = @"derived";
		public const string qyscd = @"key";
		public const string kfgqs = @"iv";
		public const string ajekv = @"finished";
		public const string lwysy = @"res binder";
		public const string xuwie = @"res master";
		public const string tybuw = @"resumption";
		
		#endregion
		
		#region LabelsForHkdfs

		/// <summary>
		/// Each property returns the label field built during type initialization instead of
		/// constructing a new KeyScheduleLabel per call.
		/// </summary>
		public static KeyScheduleLabel tfzkq => clientEarlyTrafficSecretLabel;
		public static KeyScheduleLabel qmsye => clientHandshakeTrafficSecretLabel;
		public static KeyScheduleLabel quqdk => serverHandshakeTrafficSecretLabel;
		public static KeyScheduleLabel kplxo => clientApplicationTrafficSecretLabel;
		public static KeyScheduleLabel xfqwd => serverApplicationTrafficSecretLabel;
		public static KeyScheduleLabel outbm => applicationTrafficSecretUpdateLabel;
		public static KeyScheduleLabel eyqyf => derivedSecretLabel;
		public static KeyScheduleLabel lajrq => keyLabel;
		public static KeyScheduleLabel nwuqn => ivLabel;
		public static KeyScheduleLabel ibtwl => finishedLabel;
		public static KeyScheduleLabel cgift => resumptionBinderKeyLabel;
		public static KeyScheduleLabel mfguq => resumptionMasterSecretLabel;
		public static KeyScheduleLabel vrlba => resumptionKeyLabel;

		#endregion

		#region Constants

		/// <summary>
		/// These two arrays are identical except for the final byte, which is 1 here and 0 in
		/// iqucx.
		/// </summary>
		public static readonly byte[] fwbrn = { 68, 79, 87, 78, 71, 82, 68, 1 };

		public static readonly byte[] iqucx = { 68, 79, 87, 78, 71, 82, 68, 0 };
		
		// SHA-256("HelloRetryRequest")
		public static readonly byte[] ofxmg = HashingAlgorithm.ComputeHash(HashingAlgorithmId.SHA256, System.Text.Encoding.ASCII.GetBytes(pvjvi));
		#endregion

		#region Properties

		/// <summary>
		/// Initialized in declaration order from const strings only, so the order of these fields
		/// does not affect their values.
		/// </summary>
		[ommug]
		private static KeyScheduleLabel clientEarlyTrafficSecretLabel = new KeyScheduleLabel(qhlmg + stpcg);
		[ommug]
		private static KeyScheduleLabel clientHandshakeTrafficSecretLabel = new KeyScheduleLabel(qhlmg + agqjo);
		[ommug]
		private static KeyScheduleLabel serverHandshakeTrafficSecretLabel = new KeyScheduleLabel(qhlmg + nkwlu);
		/// <summary>
		/// Interpolation gives the same string as the concatenation above, for example "tls13 " +
		/// "c ap traffic" = "tls13 c ap traffic".
		/// </summary>
		[ommug]
		private static KeyScheduleLabel clientApplicationTrafficSecretLabel = new KeyScheduleLabel($@"{qhlmg}{hmhsy}");
		[ommug]
		private static KeyScheduleLabel serverApplicationTrafficSecretLabel = new KeyScheduleLabel($@"{qhlmg}{zojhz}");
		[ommug]
		private static KeyScheduleLabel applicationTrafficSecretUpdateLabel = new KeyScheduleLabel($@"{qhlmg}{xfpwp}");
		[ommug]
		private static KeyScheduleLabel derivedSecretLabel = new KeyScheduleLabel($@"{qhlmg}{johzb}");
		[ommug]
		private static KeyScheduleLabel keyLabel = new KeyScheduleLabel($@"{qhlmg}{qyscd}");
		[ommug]
		private static KeyScheduleLabel ivLabel = new KeyScheduleLabel($@"{qhlmg}{kfgqs}");
		[ommug]
		private static KeyScheduleLabel finishedLabel = new KeyScheduleLabel($@"{qhlmg}{ajekv}");
		[ommug]
		private static KeyScheduleLabel resumptionBinderKeyLabel = new KeyScheduleLabel($@"{qhlmg}{lwysy}");
		[ommug]
		private static KeyScheduleLabel resumptionMasterSecretLabel = new KeyScheduleLabel($@"{qhlmg}{xuwie}");
		[ommug]
		private static KeyScheduleLabel resumptionKeyLabel = new KeyScheduleLabel($@"{qhlmg}{tybuw}");
		#endregion
	}
}
