/*
 * Keeps only the length of a received session-ticket message, which ihbac reports, and writing it
 * always throws.
 */
using System;

using Rebex.IO;

namespace pririvia {
	internal class SessionTicketMessage : yjfte {
		private readonly int length;

		public override int ihbac {
			get {
				return length;
			}
		}

		public override void soemo(byte[] buffer, int offset) {
			throw new NotSupportedException();
		}

		public SessionTicketMessage(byte[] rawData, int offset, int length) 
			: base(Rebex.Net.HandshakeType.SessionTicket) {
			this.length = length;
		}
	}
}
