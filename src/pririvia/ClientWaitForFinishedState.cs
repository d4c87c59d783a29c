using HandshakeType = Rebex.Net.HandshakeType;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Rebex.Security.Certificates;

namespace pririvia
{
	/// <summary>
	/// The client waits for the server's Finished (RFC 8446, 4.4.4) and checks its verify_data;
	/// then it answers a CertificateRequest with the parameters' certificate and its
	/// CertificateVerify (or an empty Certificate when it has none that fits), sends its own
	/// Finished under the handshake keys and takes the application keys.
	/// </summary>
	internal class ClientWaitForFinishedState : gqvsh
	{
		public ClientWaitForFinishedState(atlwj owner, rwcgu channel, gqvsh previousState) : base(owner, channel, previousState, HandshakeStateId.fdkwt)
		{
		}

		public override Tls13Result<HandshakeTransition> VisitFinished(Tls13FinishedMessage message)
		{
			rwcgu channel = this.Channel;
			KeyScheduleResult handshakeKeys = channel.HandshakeKeys;
			byte[] expected = channel.VerifyData(handshakeKeys.gjwzy.opuvg);
			if (!CryptographicOperations.FixedTimeEquals(expected, message.VerifyData.ToArray()))
			{
				return DataflowFailure.qsxhk("ClientWaitForFinishedState - The server's Finished does not verify.");
			}
			this.jfnwm(message);
			retps transcript = this.enxnb.GetValue();
			KeyScheduleResult applicationKeys = channel.KeySchedule.mgrmi(handshakeKeys, transcript);
			Optional<ggiib> request = this.dcxdw<ggiib>(HandshakeType.CertificateRequest);
			List<mziyi> messages = new List<mziyi>();
			if (request.HasValue)
			{
				CertificateChain chain = channel.Settings.bseze.HasValue ? channel.Settings.bseze.GetValue().Certificate : null;
				Optional<TlsSignatureSchemeID> scheme = chain != null && chain.LeafCertificate != null && chain.LeafCertificate.HasPrivateKey() ? this.ChooseScheme(request.GetValue(), chain) : Optional<TlsSignatureSchemeID>.None;
				hvhzr certificateMessage = scheme.HasValue ? this.uqytf.yjjtd.CreateCertificateMessage(chain, request.GetValue().iyahv, ConnectionEnd.botwi) : new hvhzr(request.GetValue().iyahv, new CertificateEntry[0]);
				this.jfnwm(certificateMessage);
				messages.Add(new mziyi(certificateMessage, handshakeKeys));
				if (scheme.HasValue)
				{
					ArraySlice<byte> signature = this.uqytf.yjjtd.Sign(chain.LeafCertificate, scheme.GetValue(), (ArraySlice<byte>)transcript.oydnr, ConnectionEnd.botwi);
					qiibd certificateVerify = new qiibd(scheme.GetValue(), signature);
					this.jfnwm(certificateVerify);
					messages.Add(new mziyi(certificateVerify, handshakeKeys));
				}
			}
			Tls13FinishedMessage finished = new Tls13FinishedMessage(channel.VerifyData(handshakeKeys.gjwzy.suijr));
			this.jfnwm(finished);
			messages.Add(new mziyi(finished, handshakeKeys));
			applicationKeys = channel.KeySchedule.yhvne(applicationKeys, transcript);
			channel.Keys = applicationKeys;
			return new HandshakeTransition(this.Next(HandshakeStateId.opdko), messages.ToArray(), applicationKeys);
		}

		// The first scheme of the CertificateRequest that this end allows and its key fits.
		private Optional<TlsSignatureSchemeID> ChooseScheme(ggiib request, CertificateChain chain)
		{
			Optional<TlsExtension> schemes = request.wxrpn(ExtensionType.nvxap);
			uzttb certificates = this.uqytf.yjjtd;
			foreach (TlsSignatureSchemeID scheme in schemes.GetValue().As<jtygs>().ybgyw)
			{
				if (this.Channel.Settings.veksk.bofex(scheme) && certificates.trskg(scheme) && certificates.pnrjp(chain, scheme))
				{
					return scheme;
				}
			}
			return Optional<TlsSignatureSchemeID>.None;
		}
	}
}
