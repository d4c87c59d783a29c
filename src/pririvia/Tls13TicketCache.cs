using System;
using System.Collections.Generic;

namespace pririvia
{
	/// <summary>
	/// The session tickets a TLS 1.3 server issued, by ticket, until their lifetime ends.
	/// </summary>
	internal class Tls13TicketCache : zcjtj
	{
		/// <summary>
		/// The cache of the servers whose services name none.
		/// </summary>
		public static readonly Tls13TicketCache Shared = new Tls13TicketCache();

		private readonly Dictionary<string, pnjfi> tickets = new Dictionary<string, pnjfi>();

		public void Add(pnjfi ticket)
		{
			lock (this.tickets)
			{
				this.tickets[ticket.sjezz] = ticket;
			}
		}

		public snefs<pnjfi> Find(tzply<byte> identity)
		{
			string key = Convert.ToHexString(identity.dtjxj());
			lock (this.tickets)
			{
				pnjfi ticket;
				if (!this.tickets.TryGetValue(key, out ticket))
				{
					return snefs<pnjfi>.mxgcc;
				}
				if (DateTime.UtcNow >= ticket.Received.AddSeconds(ticket.Lifetime))
				{
					this.tickets.Remove(key);
					return snefs<pnjfi>.mxgcc;
				}
				return ticket;
			}
		}
	}
}
