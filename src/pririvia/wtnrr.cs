using System.Net;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// A listening socket opened for a SOCKS5 BIND request.
	/// </summary>
	internal class wtnrr
	{
		private readonly Task<EndPoint> listening;

		private readonly Task<hvbio> accepted;

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="listening">Gives the end point the server listens on.</param>
		/// <param name="accepted">Gives the incoming connection.</param>
		public wtnrr(Task<EndPoint> listening, Task<hvbio> accepted)
		{
			this.listening = listening;
			this.accepted = accepted;
		}

		/// <summary>
		/// Gets the task that gives the end point the server listens on.
		/// </summary>
		public Task<EndPoint> bkaad
		{
			get { return this.listening; }
		}

		/// <summary>
		/// Gets the task that gives the incoming connection.
		/// </summary>
		public Task<hvbio> hfzkt
		{
			get { return this.accepted; }
		}
	}
}
