using System;
using Rebex.Net.Tls13;

namespace pririvia
{
	/// <summary>
	/// A TLS 1.3 session ticket kept for resumption (RFC 8446, 4.6.1): the ticket, the
	/// pre-shared key it stands for, the suite whose hash goes with that key, and what the
	/// ticket age is computed from.
	/// </summary>
	internal class PskSessionTicket
	{
		private readonly string identity;

		public PskSessionTicket(string identity)
		{
			this.identity = identity;
		}

		public PskSessionTicket(ArraySlice<byte> ticket, byte[] psk, StandardCipherSuite suite, uint ageAdd, uint lifetime, DateTime received) : this(Convert.ToHexString(ticket.ToArray()))
		{
			this.Ticket = ticket;
			this.Psk = psk;
			this.Suite = suite;
			this.AgeAdd = ageAdd;
			this.Lifetime = lifetime;
			this.Received = received;
		}

		public string sjezz
		{
			get
			{
				return this.identity;
			}
		}

		/// <summary>
		/// The ticket as the server sent it, the identity offered in pre_shared_key.
		/// </summary>
		public ArraySlice<byte> Ticket { get; private set; }

		/// <summary>
		/// The pre-shared key: HKDF-Expand-Label(resumption_master_secret, "resumption", nonce).
		/// </summary>
		public byte[] Psk { get; private set; }

		public StandardCipherSuite Suite { get; private set; }

		public uint AgeAdd { get; private set; }

		/// <summary>
		/// ticket_lifetime in seconds.
		/// </summary>
		public uint Lifetime { get; private set; }

		public DateTime Received { get; private set; }

		/// <summary>
		/// obfuscated_ticket_age: the ticket's age in milliseconds plus ticket_age_add.
		/// </summary>
		public uint ObfuscatedAge(DateTime now)
		{
			return unchecked((uint)(now - this.Received).TotalMilliseconds + this.AgeAdd);
		}
	}
}
