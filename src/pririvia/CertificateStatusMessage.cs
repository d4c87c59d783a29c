/*
 * Holds a stapled certificate revocation response: the constructor copies the raw bytes and runs
 * Parse right away, so a malformed response fails construction. Once the checks pass, OcspResponse
 * is set. soemo writes the stored bytes back, and ihbac reports their count.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Rebex.IO;

namespace pririvia {
	internal class CertificateStatusMessage : yjfte {
		public const int HeaderLength = 4;
		public const int MinimumLength = 8;

		[ommug]
		private ArraySlice<byte> data;
		private kvtrp ocspResponse;

		public CertificateStatusMessage(byte[] rawData, int offset, int length) 
			: base(Rebex.Net.HandshakeType.CertificateStatus) {
			if (rawData == null) {
				throw new ArgumentNullException("rawData");
			}

			// The 8-byte minimum matches MinimumLength and lets Parse read a[0] through a[3].
			if (length < 8) {
				throw new Rebex.Net.TlsException(TlsAlertDescription.InsufficientSecurity, "Invalid CertificateStatus data.");
			}

			data = ArrayUtil.AsMemory<byte>(rawData, offset, length);

			Parse();
		}

		public override int ihbac {
			get {
				return data.Count;
			}
		}

		public kvtrp OcspResponse {
			get {
				return ocspResponse;
			}
			private set {
				this.ocspResponse = value;
			}
		}

		public override void soemo(byte[] buffer, int offset) {
			base.soemo(buffer, offset);
			data.Skip(4).CopyTo(ArrayUtil.AsMemory<byte>(buffer, offset + 4));
		}

		private void Parse() {
			try { 
				ArraySlice<byte> a = data.Skip(4);

				// check status type
				if (a[0] != 1) {
					throw new Rebex.Net.TlsException(TlsAlertDescription.InsufficientSecurity, "Invalid CertificateStatus data.");
				}

				// get OCSP response length
				usbcb resp_length = new usbcb(a[3], a[2], a[1]);

				// The length must be nonzero and cover exactly what follows it; if a.Count is 104,
				// the field must read 100.
				if (((int)resp_length == 0) || ((int)resp_length != (a.Count - 4))) {
					throw new Rebex.Net.TlsException(TlsAlertDescription.InsufficientSecurity, "Invalid CertificateStatus data.");
				}

				// extract response buffer
				ArraySlice<byte> b = a.Slice(4, (int)resp_length);

				// construct OCSP response
				OcspResponse = kvtrp.tirbj(new MemoryStream(b.ToArray()), null);
			} catch (Rebex.Net.TlsException) {
				// TLS errors from the checks pass through unchanged; any other parsing failure is
				// wrapped with ERR_ROCP_PARSING.
				throw;
			} catch (Exception exc) {
				throw new Rebex.Net.TlsException(tcpcj.tls1_1, TlsAlertDescription.ERR_ROCP_PARSING, "An exception occured while parsing OCSP response.", exc);
			}
		}
	}
}
