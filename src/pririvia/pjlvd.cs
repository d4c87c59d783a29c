namespace pririvia
{
	/// <summary>
	/// Settings of a SOCKS5 server.
	/// </summary>
	internal class pjlvd
	{
		private evxdi authenticator;

		private bool bindAllowed;

		private nveia binder;

		private kdgqu connector;

		private Logger logger = new Logger(typeof(bpmpu));

		/// <summary>
		/// Gets or sets the check of a username and password; null lets clients in without authentication.
		/// </summary>
		public evxdi jvwfq
		{
			get { return this.authenticator; }
			set { this.authenticator = value; }
		}

		/// <summary>
		/// Gets or sets whether the BIND command is served.
		/// </summary>
		public bool uabrd
		{
			get { return this.bindAllowed; }
			set { this.bindAllowed = value; }
		}

		/// <summary>
		/// Gets or sets the method that opens a listening socket for BIND; null refuses BIND.
		/// </summary>
		public nveia rnefo
		{
			get { return this.binder; }
			set { this.binder = value; }
		}

		/// <summary>
		/// Gets or sets the method that connects to the target of CONNECT; null refuses CONNECT.
		/// </summary>
		public kdgqu ykxqo
		{
			get { return this.connector; }
			set { this.connector = value; }
		}

		/// <summary>
		/// Gets the server's logger; the sessions log to its writer.
		/// </summary>
		public Logger mflhn
		{
			get { return this.logger; }
		}
	}
}
