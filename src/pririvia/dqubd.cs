/*
 * Client-side SSH transport that hands most of its work to a provider object given at
 * construction. ligrf, xonbh and toyln read the provider's settings through tjtbk, while calpe
 * asks the provider itself for the handshake task. toyln chooses a key-exchange object from the
 * negotiated algorithm names and the matching host key. New sessions from lshct receive the
 * current ssptr value, and olcie accepts only the "ssh-connection" service.
 */
using System;

namespace pririvia
{
	/// <summary>
	/// Client-side SSH transport.
	/// </summary>
	internal class dqubd : gnbbi
	{
		/// <summary>
		/// Passes piwub.skjwq to the base constructor; the null checks for channel and provider run
		/// only after that base constructor has finished.
		/// </summary>
		public dqubd(ISocketChannel channel, System.Net.EndPoint localEndPoint, System.Net.EndPoint remoteEndPoint, System.Type transportType, int settingA, int settingB, donll provider, Rebex.Net.SshParameters parameters) : base(channel, localEndPoint, remoteEndPoint, transportType, settingA, settingB, piwub.skjwq, parameters)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			if (provider == null)
			{
				throw new ArgumentNullException("provider");
			}
			this.gpqkv = provider;
		}

		internal override bool ligrf
		{
			get
			{
				return this.gpqkv.tjtbk().bqjsm;
			}
		}

		protected override System.Threading.Tasks.Task<ccqfx> calpe(bool flag)
		{
			return this.gpqkv.wpkmn(this, flag);
		}

		internal override qxzhu xonbh(string name, bool enabled)
		{
			return new qxzhu(this.gpqkv.tjtbk(), this, piwub.skjwq, name, enabled);
		}

		/// <summary>
		/// The host key is looked up before the algorithm name is examined, so a missing key throws
		/// SshException even for a supported exchange name; an unrecognized exchange name returns
		/// null instead of throwing.
		/// </summary>
		internal override dpwzn toyln(string keyExchangeAlgorithm, string hostKeyAlgorithm)
		{
			dtxsw settings = this.gpqkv.tjtbk();
			pgvzi serverKey = settings.qgoeh(hostKeyAlgorithm);
			if (serverKey == null)
			{
				throw new Rebex.Net.SshException(false, SshProblem.bfkcq, "Server key not found.");
			}
			switch (keyExchangeAlgorithm)
			{
				// Curve-based names build cligp with one identifier string, no second identifier
				// and the default hashing id; both curve25519 names share identical arguments.
				case "ecdh-sha2-nistp256":
					return new cligp(this, settings, serverKey, "1.2.840.10045.3.1.7", null, default(Rebex.Security.Cryptography.HashingAlgorithmId));
				case "ecdh-sha2-nistp384":
					return new cligp(this, settings, serverKey, "1.3.132.0.34", null, default(Rebex.Security.Cryptography.HashingAlgorithmId));
				case "ecdh-sha2-nistp521":
					return new cligp(this, settings, serverKey, "1.3.132.0.35", null, default(Rebex.Security.Cryptography.HashingAlgorithmId));
				case "ecdh-sha2-1.3.132.0.10":
					return new cligp(this, settings, serverKey, "1.3.132.0.10", null, default(Rebex.Security.Cryptography.HashingAlgorithmId));
				case "curve25519-sha256":
				case "curve25519-sha256@libssh.org":
					return new cligp(this, settings, serverKey, "1.3.101.110", null, default(Rebex.Security.Cryptography.HashingAlgorithmId));
				// The mlkem hybrid names add a second identifier and an explicit hash id, SHA-256
				// for the 768 variants and SHA-384 for the 1024 variant.
				case "mlkem768x25519-sha256":
					return new cligp(this, settings, serverKey, "1.3.101.110", "2.16.840.1.101.3.4.4.2", Rebex.Security.Cryptography.HashingAlgorithmId.SHA256);
				case "mlkem768nistp256-sha256":
					return new cligp(this, settings, serverKey, "1.2.840.10045.3.1.7", "2.16.840.1.101.3.4.4.2", Rebex.Security.Cryptography.HashingAlgorithmId.SHA256);
				case "mlkem1024nistp384-sha384":
					return new cligp(this, settings, serverKey, "1.3.132.0.34", "2.16.840.1.101.3.4.4.3", Rebex.Security.Cryptography.HashingAlgorithmId.SHA384);
				// Both group-exchange names use the jffnd constructor without a number, while each
				// fixed group name passes its own number, e.g. both group14 names pass 2048.
				case "diffie-hellman-group-exchange-sha256":
				case "diffie-hellman-group-exchange-sha1":
					return new jffnd(this, settings, serverKey);
				case "diffie-hellman-group1-sha1":
					return new jffnd(this, settings, serverKey, 2);
				case "diffie-hellman-group14-sha256":
				case "diffie-hellman-group14-sha1":
					return new jffnd(this, settings, serverKey, 2048);
				case "diffie-hellman-group15-sha512":
					return new jffnd(this, settings, serverKey, 3072);
				case "diffie-hellman-group16-sha512":
					return new jffnd(this, settings, serverKey, 4096);
				case "diffie-hellman-group17-sha512":
					return new jffnd(this, settings, serverKey, 6144);
				case "diffie-hellman-group18-sha512":
					return new jffnd(this, settings, serverKey, 8192);
				default:
					return null;
			}
		}

		/// <summary>
		/// The session receives the ssptr value current at creation, so a later assignment to ssptr
		/// does not replace the string already passed.
		/// </summary>
		internal override hpphe lshct()
		{
			urkxc session = new urkxc(this, this.gpqkv);
			session.wondc(this.lltzk);
			return session;
		}

		/// <summary>
		/// Stored as given with no range check; nothing in this class reads it.
		/// </summary>
		public int qytkq
		{
			get
			{
				return this.gzdhi;
			}
			set
			{
				this.gzdhi = value;
			}
		}

		public string ssptr
		{
			get
			{
				return this.lltzk;
			}
			set
			{
				this.lltzk = value;
			}
		}

		/// <summary>
		/// The comparison is exact and case-sensitive, so any other name, including a differently
		/// cased one, throws SshException; otherwise a new odsyq bound to owner and this transport
		/// is returned.
		/// </summary>
		internal PooledService olcie(string serviceName, qqkjw owner)
		{
			if (serviceName != "ssh-connection")
			{
				throw new Rebex.Net.SshException(true, SshProblem.wopwx, "Service not supported by the server.");
			}
			return new odsyq(owner, this);
		}

		/// <summary>
		/// Set once in the constructor and never null once construction succeeds.
		/// </summary>
		private readonly donll gpqkv;

		private int gzdhi;

		private string lltzk;
	}
}
