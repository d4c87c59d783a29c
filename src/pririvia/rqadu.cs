namespace pririvia
{
	/// <summary>
	/// The secrets of one step of the TLS 1.3 key schedule: the early, handshake or master secret,
	/// the client's and the server's traffic secrets, the binder key and the resumption master secret.
	/// </summary>
	internal sealed class rqadu
	{
		private readonly vhdvp secret;

		private readonly slzdx clientSecret;

		private readonly dchbc serverSecret;

		private readonly ktknm binderSecret;

		private readonly eosff resumptionSecret;

		public rqadu(vhdvp secret, slzdx clientSecret, dchbc serverSecret, ktknm binderSecret, eosff resumptionSecret)
		{
			this.secret = secret;
			this.clientSecret = clientSecret;
			this.serverSecret = serverSecret;
			this.binderSecret = binderSecret;
			this.resumptionSecret = resumptionSecret;
		}

		public vhdvp fpvfw
		{
			get { return this.secret; }
		}

		public slzdx suijr
		{
			get { return this.clientSecret; }
		}

		public dchbc opuvg
		{
			get { return this.serverSecret; }
		}

		public ktknm ypqon
		{
			get { return this.binderSecret; }
		}

		public eosff bqvvp
		{
			get { return this.resumptionSecret; }
		}
	}
}
