using pririvia;

namespace Rebex.Net
{
	/// <summary>
	/// Base of the client sessions that run over one network connection: it owns the session's
	/// logger, through which the session and the sockets it creates write their messages.
	/// </summary>
	internal abstract class NetworkSession
	{
		private readonly Logger logger;

		protected NetworkSession()
		{
			this.logger = new Logger(this.GetType());
		}

		/// <summary>
		/// Gets or sets the log writer of the session.
		/// </summary>
		public ILogWriter ypmji
		{
			get { return this.logger.Writer; }
			set { this.logger.Writer = value; }
		}

		/// <summary>
		/// Writes a formatted message when the writer's level lets it through.
		/// </summary>
		internal void llhqg(LogLevel level, string area, string format, object[] args)
		{
			this.logger.Log(level, area, format, args);
		}
	}
}
