/*
 * Holds the verification bytes of a handshake-completion message. One constructor cuts them from
 * received data after a 4-byte header, the other takes bytes ready to send, and soemo writes them
 * after that header.
 */
using System;

using Rebex.IO;

namespace pririvia {
	internal class FinishedMessage : yjfte {
		private byte[] verifyData;

		public override int ihbac {
			get {
				return 4 + verifyData.Length;
			}
		}

		public override void soemo(byte[] buffer, int offset) {
			base.soemo(buffer, offset);
			Array.Copy(verifyData, 0, buffer, offset + 4, verifyData.Length);
		}

		public byte[] VerifyData {
			get {
				return verifyData;
			}
		}

		public FinishedMessage(byte[] rawData, int offset, int length) 
			: base(Rebex.Net.HandshakeType.Finished) {
			// At least one verify byte must follow the header; a 16-byte message yields 12.
			if (length < 5) {
				throw new Rebex.Net.TlsException(TlsAlertDescription.InsufficientSecurity, "Invalid Finished verify data.");
			}
			this.verifyData = new byte[length - 4];
			Array.Copy(rawData, offset + 4, this.verifyData, 0, length - 4);
		}

		public FinishedMessage(byte[] verifyData)
			: base(Rebex.Net.HandshakeType.Finished) {
			this.verifyData = verifyData;
		}
	}
}
