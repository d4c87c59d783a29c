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

		private readonly Dictionary<string, PskSessionTicket> tickets = new Dictionary<string, PskSessionTicket>();

		public void Add(PskSessionTicket ticket)
		{
			lock (this.tickets)
			{
				this.tickets[ticket.sjezz] = ticket;
			}
		}

		public Optional<PskSessionTicket> Find(ArraySlice<byte> identity)
		{
			string key = Convert.ToHexString(identity.ToArray());
			lock (this.tickets)
			{
				PskSessionTicket ticket;
				if (!this.tickets.TryGetValue(key, out ticket))
				{
					return Optional<PskSessionTicket>.None;
				}
				if (DateTime.UtcNow >= ticket.Received.AddSeconds(ticket.Lifetime))
				{
					this.tickets.Remove(key);
					return Optional<PskSessionTicket>.None;
				}
				return ticket;
			}
		}
	}
}
