using sqkza = pririvia.HandshakeMessage;
using ysoir = pririvia.ContentType;
namespace pririvia
{
	internal abstract class HandshakeStateMachine
	{
		internal abstract mwpst<hekuv, uevbo> ReceivedHandshake(uevbo currentState, yjfte handshake, Rebex.Net.TlsConnectionEnd localRole);

		internal abstract mwpst<hekuv, uevbo> SentHandshake(uevbo currentState, yjfte handshake, Rebex.Net.TlsConnectionEnd localRole);

		internal abstract mwpst<hekuv, uevbo> SentChangeCipherSpec(uevbo currentState, Rebex.Net.TlsConnectionEnd localRole);

		internal abstract mwpst<hekuv, uevbo> ReceivedChangeCipherSpec(uevbo currentState, Rebex.Net.TlsConnectionEnd localRole);

		internal abstract mwpst<hekuv, uevbo> GetInitialState(uevbo currentState, Rebex.Net.TlsConnectionEnd localRole);

		public static HandshakeStateMachine Current
		{
			get { return current; }
			set { current = value; }
		}

		public static void Initialize(ref uevbo currentState, Rebex.Net.TlsConnectionEnd localRole)
		{
			mwpst<hekuv, uevbo> result = Current.GetInitialState(currentState, localRole);
			currentState = result.ozfrm;
		}

		internal static void ProcessReceived(ref uevbo currentState, sqkza message, Rebex.Net.TlsConnectionEnd localRole)
		{
			bool isInbound = message.MessageType == ysoir.yilyy;
			var result = isInbound ? Current.ReceivedHandshake(currentState, (yjfte)message, localRole) : Current.ReceivedChangeCipherSpec(currentState, localRole);

			if (result.ftwux)
				ThrowUnexpected(message, isInbound);

			currentState = result.ozfrm;
		}

		internal static void ProcessSent(ref uevbo currentState, sqkza message, Rebex.Net.TlsConnectionEnd localRole)
		{
			bool isInbound = message.MessageType == ysoir.yilyy;
			var result = isInbound ? Current.SentHandshake(currentState, (yjfte)message, localRole) : Current.SentChangeCipherSpec(currentState, localRole);

			if (result.ftwux)
				ThrowUnexpected(message, isInbound);

			currentState = result.ozfrm;
		}

		private static void ThrowUnexpected(sqkza message, bool isInbound)
		{
			ThrowUnexpectedMessage(GetMessageName(message, isInbound));
		}

		private static string GetMessageName(sqkza message, bool isInbound)
		{
			return isInbound ? ((yjfte)message).qxqpo.ToString() : "ChangeCipherSpec";
		}

		private static void ThrowUnexpectedMessage(string what)
		{
			throw new Rebex.Net.TlsException(TlsAlertDescription.fwcsd, StringUtil.qkhgj("Received unexpected {0}.", what));
		}

		// BEGIN OF DEFAULT STATE MACHINE

		private class DefaultStateMachine : HandshakeStateMachine
		{
			internal override mwpst<hekuv, uevbo> ReceivedHandshake(uevbo currentState, yjfte handshake, Rebex.Net.TlsConnectionEnd localRole)
			{
				if (currentState == uevbo.aujom || currentState == uevbo.ywggf)
					return UnexpectedMessage();
				if (IsClient(localRole) == false)
					return ServerReceived(currentState, handshake);
				return ClientReceived(currentState, handshake);
			}

			internal override mwpst<hekuv, uevbo> SentHandshake(uevbo currentState, yjfte handshake, Rebex.Net.TlsConnectionEnd localRole)
			{
				if (currentState == uevbo.aujom || currentState == uevbo.ywggf)
					return UnexpectedMessage();
				if (IsClient(localRole) == false)
					return ServerSent(currentState, handshake);
				return ClientSent(currentState, handshake);
			}

			internal override mwpst<hekuv, uevbo> SentChangeCipherSpec(uevbo currentState, Rebex.Net.TlsConnectionEnd localRole)
			{
				if (currentState == uevbo.aujom || currentState == uevbo.ywggf)
					return UnexpectedMessage();
				if (IsClient(localRole) == false)
					return ServerSentChangeCipherSpec(currentState);
				return ClientSentChangeCipherSpec(currentState);
			}

			internal override mwpst<hekuv, uevbo> ReceivedChangeCipherSpec(uevbo currentState, Rebex.Net.TlsConnectionEnd localRole)
			{
				if (currentState == uevbo.aujom || currentState == uevbo.ywggf)
					return UnexpectedMessage();
				if (IsClient(localRole) == false)
					return ServerReceivedChangeCipherSpec(currentState);
				return ClientReceivedChangeCipherSpec(currentState);
			}

			internal override mwpst<hekuv, uevbo> GetInitialState(uevbo currentState, Rebex.Net.TlsConnectionEnd localRole)
			{
				return IsClient(localRole) == false ? uevbo.uhteb : uevbo.bdzfp;
			}

			private mwpst<hekuv, uevbo> ServerReceived(uevbo currentState, yjfte handshake)
			{
				switch (handshake.qxqpo)
				{
					case Rebex.Net.HandshakeType.ClientHello:
						if (currentState == uevbo.otsey || currentState == uevbo.cnvsx || currentState == uevbo.tptmp)
							return uevbo.tnilb;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.Certificate:
						if (currentState == uevbo.kugzf)
							return uevbo.bhzqj;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.CertificateVerify:
						if (currentState == uevbo.opwmi)
							return uevbo.ubugk;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.ClientKeyExchange:
						if (currentState == uevbo.bhzqj || currentState == uevbo.kugzf)
							return uevbo.opwmi;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.Finished:
						if (currentState == uevbo.jtumi)
							return uevbo.nzwbx;
						else if (currentState == uevbo.lnagk)
							return uevbo.tptmp;
						else
							return UnexpectedMessage();
					default:
						return UnexpectedMessage();
				}
			}

			private bool IsClient(Rebex.Net.TlsConnectionEnd localRole)
			{
				return localRole == Rebex.Net.TlsConnectionEnd.Client;
			}

			private mwpst<hekuv, uevbo> ServerSent(uevbo currentState, yjfte handshake)
			{
				switch (handshake.qxqpo)
				{
					case Rebex.Net.HandshakeType.HelloRequest:
						// hello request can start renegotiation when session is open
						if (currentState == uevbo.tptmp)
							return uevbo.cnvsx;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.ServerHello:
						if (currentState == uevbo.tnilb)
							return uevbo.cwekd;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.Certificate:
						if (currentState == uevbo.cwekd)
							return uevbo.vwcvm;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.ServerKeyExchange:
						if (currentState == uevbo.cwekd || currentState == uevbo.vwcvm)
							return uevbo.zhzpy;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.CertificateRequest:
						if (currentState == uevbo.cwekd || currentState == uevbo.vwcvm || currentState == uevbo.zhzpy)
							return uevbo.pjpoh;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.ServerHelloDone:
						if (currentState == uevbo.cwekd || currentState == uevbo.vwcvm || currentState == uevbo.zhzpy || currentState == uevbo.pjpoh)
							return uevbo.kugzf;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.Finished:
						if (currentState == uevbo.sgcbe)
							return uevbo.tptmp;
						else if (currentState == uevbo.qvdcl)
							return uevbo.sqewu;
						else
							return UnexpectedMessage();
					default:
						return UnexpectedMessage();
				}
			}

			private mwpst<hekuv, uevbo> ServerSentChangeCipherSpec(uevbo currentState)
			{
				if (currentState == uevbo.nzwbx)
					return uevbo.sgcbe;
				else if (currentState == uevbo.cwekd)
					return uevbo.qvdcl;
				else
					return UnexpectedMessage();
			}

			private mwpst<hekuv, uevbo> ServerReceivedChangeCipherSpec(uevbo currentState)
			{
				if (currentState == uevbo.sqewu)
					return uevbo.lnagk;
				else if (currentState == uevbo.opwmi || currentState == uevbo.ubugk)
					return uevbo.jtumi;
				else
					return UnexpectedMessage();
			}

			private mwpst<hekuv, uevbo> ClientReceived(uevbo currentState, yjfte handshake)
			{
				if (currentState == uevbo.aujom)
					UnexpectedMessage();

				switch (handshake.qxqpo)
				{
					case Rebex.Net.HandshakeType.HelloRequest:
						if (currentState == uevbo.yhlib)
							return uevbo.afvud;
						else
							return currentState;
					case Rebex.Net.HandshakeType.ServerHello:
						if (currentState == uevbo.xewyt)
						{
							mzqld hello = (mzqld)handshake;
							if (hello.urggb != null && (bool)hello.urggb)
								return uevbo.qulwt;
							else
								return uevbo.gzaws;
						}
						else return UnexpectedMessage();
					case Rebex.Net.HandshakeType.Certificate:
						if (currentState == uevbo.gzaws)
							return uevbo.zarkv;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.ServerKeyExchange:
						if (currentState == uevbo.gzaws || currentState == uevbo.zarkv || currentState == uevbo.phrvi)
							return uevbo.xbmlf;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.CertificateRequest:
						if (currentState == uevbo.xbmlf || currentState == uevbo.gzaws || currentState == uevbo.zarkv || currentState == uevbo.phrvi)
							return uevbo.pvefe;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.ServerHelloDone:
						if (currentState == uevbo.xbmlf || currentState == uevbo.zarkv || currentState == uevbo.pvefe || currentState == uevbo.phrvi || currentState == uevbo.gzaws)
							return uevbo.opico;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.Finished:
						if (currentState == uevbo.xowdo)
							return uevbo.yhlib;
						else if (currentState == uevbo.huvhu)
							return uevbo.kfjvi;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.CertificateStatus:
						if (currentState == uevbo.zarkv)
							return uevbo.phrvi;
						else
							return UnexpectedMessage();
					default:
						return UnexpectedMessage();
				}
			}

			private mwpst<hekuv, uevbo> ClientSent(uevbo currentState, yjfte handshake)
			{
				switch (handshake.qxqpo)
				{
					case Rebex.Net.HandshakeType.ClientHello:
						if (currentState == uevbo.afvud || currentState == uevbo.yhlib)
							return uevbo.xewyt;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.Certificate:
						if (currentState == uevbo.opico)
							return uevbo.ztquw;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.CertificateVerify:
						if (currentState == uevbo.rylhm)
							return uevbo.fybwd;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.ClientKeyExchange:
						if (currentState == uevbo.opico || currentState == uevbo.ztquw)
							return uevbo.rylhm;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.Finished:
						if (currentState == uevbo.qjwjd)
							return uevbo.owxfw;
						else if (currentState == uevbo.caoog)
							return uevbo.yhlib;
						else
							return UnexpectedMessage();
					default:
						return UnexpectedMessage();
				}
			}

			private mwpst<hekuv, uevbo> ClientSentChangeCipherSpec(uevbo currentState)
			{
				if (currentState == uevbo.rylhm || currentState == uevbo.fybwd)
					return uevbo.qjwjd;
				else if (currentState == uevbo.kfjvi)
					return uevbo.caoog;
				else
					return UnexpectedMessage();
			}

			private mwpst<hekuv, uevbo> ClientReceivedChangeCipherSpec(uevbo currentState)
			{
				if (currentState == uevbo.owxfw)
					return uevbo.xowdo;
				else if (currentState == uevbo.qulwt)
					return uevbo.huvhu;
				else
					return UnexpectedMessage();
			}

			private hekuv UnexpectedMessage()
			{
				return new hekuv(tcpcj.xywjm, TlsAlertDescription.fwcsd);
			}
		} // END OF DEFAULT STATE MACHINE

		private static HandshakeStateMachine current = new HandshakeStateMachine.DefaultStateMachine();
	}

}
