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

		public const string zohjs = @"Invalid (uninitialized) extension.";
		public const string apzgi = @"Handshake messages MUST NOT span key changes.";
		
		public const int tnjmr = 32;
		public const int mugbf = 32;
		
		public const byte gdiyq = 0x00;
		
		public const byte lkzfo = 0x00;

		public const byte lcwij = 0x01;
		
		#endregion

		#region Helper labels used in key derivation procedures

		public const string pvjvi = @"HelloRetryRequest";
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

		public static mvtgn tfzkq => clientEarlyTrafficSecretLabel;
		public static mvtgn qmsye => clientHandshakeTrafficSecretLabel;
		public static mvtgn quqdk => serverHandshakeTrafficSecretLabel;
		public static mvtgn kplxo => clientApplicationTrafficSecretLabel;
		public static mvtgn xfqwd => serverApplicationTrafficSecretLabel;
		public static mvtgn outbm => applicationTrafficSecretUpdateLabel;
		public static mvtgn eyqyf => derivedSecretLabel;
		public static mvtgn lajrq => keyLabel;
		public static mvtgn nwuqn => ivLabel;
		public static mvtgn ibtwl => finishedLabel;
		public static mvtgn cgift => resumptionBinderKeyLabel;
		public static mvtgn mfguq => resumptionMasterSecretLabel;
		public static mvtgn vrlba => resumptionKeyLabel;

		#endregion

		#region Constants

		public static readonly byte[] fwbrn = { 68, 79, 87, 78, 71, 82, 68, 1 };

		public static readonly byte[] iqucx = { 68, 79, 87, 78, 71, 82, 68, 0 };
		
		// SHA-256("HelloRetryRequest")
		public static readonly byte[] ofxmg = HashingAlgorithm.ComputeHash(HashingAlgorithmId.SHA256, System.Text.Encoding.ASCII.GetBytes(pvjvi));
		#endregion

		#region Properties

		[ommug]
		private static mvtgn clientEarlyTrafficSecretLabel = new mvtgn(qhlmg + stpcg);
		[ommug]
		private static mvtgn clientHandshakeTrafficSecretLabel = new mvtgn(qhlmg + agqjo);
		[ommug]
		private static mvtgn serverHandshakeTrafficSecretLabel = new mvtgn(qhlmg + nkwlu);
		[ommug]
		private static mvtgn clientApplicationTrafficSecretLabel = new mvtgn($@"{qhlmg}{hmhsy}");
		[ommug]
		private static mvtgn serverApplicationTrafficSecretLabel = new mvtgn($@"{qhlmg}{zojhz}");
		[ommug]
		private static mvtgn applicationTrafficSecretUpdateLabel = new mvtgn($@"{qhlmg}{xfpwp}");
		[ommug]
		private static mvtgn derivedSecretLabel = new mvtgn($@"{qhlmg}{johzb}");
		[ommug]
		private static mvtgn keyLabel = new mvtgn($@"{qhlmg}{qyscd}");
		[ommug]
		private static mvtgn ivLabel = new mvtgn($@"{qhlmg}{kfgqs}");
		[ommug]
		private static mvtgn finishedLabel = new mvtgn($@"{qhlmg}{ajekv}");
		[ommug]
		private static mvtgn resumptionBinderKeyLabel = new mvtgn($@"{qhlmg}{lwysy}");
		[ommug]
		private static mvtgn resumptionMasterSecretLabel = new mvtgn($@"{qhlmg}{xuwie}");
		[ommug]
		private static mvtgn resumptionKeyLabel = new mvtgn($@"{qhlmg}{tybuw}");
		#endregion
	}
}
