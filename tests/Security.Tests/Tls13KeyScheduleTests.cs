using System;
using System.Linq;
using pririvia;
using Rebex.Net.Tls13;
using Xunit;

namespace Security.Tests
{
	// RFC 8448, section 3: a simple 1-RTT handshake with X25519 and TLS_AES_128_GCM_SHA256.
	public class Tls13KeyScheduleTests
	{
		private static readonly byte[] ServerApplicationKey = Convert.FromHexString("9f02283b6c9c07efc26bb9f2ac92e356");
		private static readonly byte[] ServerApplicationIv = Convert.FromHexString("cf782b88dd83549aadf1e984");

		// The server's answer to the client's application data: bytes 0 to 49, its second record
		// under the application keys (the first is its NewSessionTicket).
		private static readonly byte[] ServerApplicationRecord = Convert.FromHexString(
			"1703030043" +
			"2e937e11ef4ac740e538ad36005fc4a46932fc3225d05f82aa1b36e30efaf97d90e6dffc602dcb501a59a8fcc49c4bf2e5f0a21c0047c2abf332540dd032e167c2955d");

		[Fact]
		public void RecordLayerDecryptsServerRecordAndRefusesAChangedOne()
		{
			using (var provider = new vgxlw())
			{
				bratk decryptor = provider.dwxqq(StandardCipherSuite.TLS_AES_128_GCM_SHA256, new tkpic(ServerApplicationKey, provider.hmqdg(StandardCipherSuite.TLS_AES_128_GCM_SHA256)));
				decryptor.glbro(new IV(ServerApplicationIv, provider.yfnut(StandardCipherSuite.TLS_AES_128_GCM_SHA256)));
				var reader = new mbtwu(lcclm.cdvvz);

				var counters = new rbyea(0);
				counters.pfsvp();
				flzud<dvapn> result = reader.lkepp((byte[])ServerApplicationRecord.Clone(), snefs<njqrw>.mxgcc, new snefs<bratk>(decryptor), counters);
				Assert.True(result.uuzwo);
				Assert.Equal(nxyxe.ApplicationData, result.swmhi.ajzmt);
				Assert.Equal(Enumerable.Range(0, 50).Select(i => (byte)i).ToArray(), result.swmhi.uizqx.dtjxj());
				Assert.Equal(2UL, counters.eccag);

				byte[] changed = (byte[])ServerApplicationRecord.Clone();
				changed[20] ^= 1;
				counters = new rbyea(0);
				counters.pfsvp();
				Assert.True(reader.lkepp(changed, snefs<njqrw>.mxgcc, new snefs<bratk>(decryptor), counters).xphpp);
				Assert.Equal(1UL, counters.eccag);
			}
		}
	}
}
