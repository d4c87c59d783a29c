using nkpvi = Rebex.Net.HandshakeType;
using System;
using System.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// The client waits for the server's Finished (RFC 8446, 4.4.4) and checks its verify_data;
	/// then it answers a CertificateRequest with its Certificate, sends its own Finished under the
	/// handshake keys and takes the application keys.
	/// </summary>
	internal class ClientWaitForFinishedState : gqvsh
	{
		public ClientWaitForFinishedState(atlwj owner, rwcgu channel, gqvsh previousState) : base(owner, channel, previousState, kpxxc.fdkwt)
		{
		}

		public override flzud<rmjbh> VisitFinished(Tls13FinishedMessage message)
		{
			rwcgu channel = this.Channel;
			jpvze handshakeKeys = channel.HandshakeKeys;
			byte[] expected = channel.VerifyData(handshakeKeys.gjwzy.opuvg);
			if (!CryptographicOperations.FixedTimeEquals(expected, message.VerifyData.dtjxj()))
			{
				return tydyl.qsxhk("ClientWaitForFinishedState - The server's Finished does not verify.");
			}
			this.jfnwm(message);
			retps transcript = this.enxnb.bxzeb();
			jpvze applicationKeys = channel.KeySchedule.mgrmi(handshakeKeys, transcript);
			jxaao<mziyi> flight;
			snefs<ggiib> request = this.dcxdw<ggiib>(nkpvi.CertificateRequest);
			Tls13FinishedMessage finished;
			if (request.nfdht)
			{
				hvhzr certificate = new hvhzr(request.bxzeb().iyahv, new CertificateEntry[0]);
				this.jfnwm(certificate);
				finished = new Tls13FinishedMessage(channel.VerifyData(handshakeKeys.gjwzy.suijr));
				this.jfnwm(finished);
				flight = new mziyi[] { new mziyi(certificate, handshakeKeys), new mziyi(finished, handshakeKeys) };
			}
			else
			{
				finished = new Tls13FinishedMessage(channel.VerifyData(handshakeKeys.gjwzy.suijr));
				this.jfnwm(finished);
				flight = new mziyi(finished, handshakeKeys);
			}
			applicationKeys = channel.KeySchedule.yhvne(applicationKeys, transcript);
			channel.Keys = applicationKeys;
			return new rmjbh(this.Next(kpxxc.opdko), flight, applicationKeys);
		}
	}
}
