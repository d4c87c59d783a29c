/*
 * Tracks the stage of a TLS 1.2 handshake by mapping each handshake or ChangeCipherSpec message,
 * sent or received, to a next Tls12HandshakeState, and throws a TlsException when that message is
 * not allowed in the current state. Callers hold the state themselves and pass it by reference:
 * Initialize sets the starting state, then ProcessReceived and ProcessSent advance it after each
 * message. Both go through the machine held in the static Current property, which starts as the
 * nested DefaultStateMachine and may be replaced for the whole process. The abstract methods
 * return an mwpst whose ftwux flag marks a rejection and whose ozfrm carries the next state.
 */
namespace pririvia
{
	internal abstract class HandshakeStateMachine
	{
		/// <summary>
		/// Takes the parsed message because the next state depends on its HandshakeType and, on the
		/// client side, on ServerHello content.
		/// </summary>
		internal abstract mwpst<hekuv, Tls12HandshakeState> ReceivedHandshake(Tls12HandshakeState currentState, yjfte handshake, Rebex.Net.TlsConnectionEnd localRole);

		internal abstract mwpst<hekuv, Tls12HandshakeState> SentHandshake(Tls12HandshakeState currentState, yjfte handshake, Rebex.Net.TlsConnectionEnd localRole);

		internal abstract mwpst<hekuv, Tls12HandshakeState> SentChangeCipherSpec(Tls12HandshakeState currentState, Rebex.Net.TlsConnectionEnd localRole);

		internal abstract mwpst<hekuv, Tls12HandshakeState> ReceivedChangeCipherSpec(Tls12HandshakeState currentState, Rebex.Net.TlsConnectionEnd localRole);

		/// <summary>
		/// The default machine ignores currentState here and picks the starting state only from the
		/// role.
		/// </summary>
		internal abstract mwpst<hekuv, Tls12HandshakeState> GetInitialState(Tls12HandshakeState currentState, Rebex.Net.TlsConnectionEnd localRole);

		/// <summary>
		/// Each call to Initialize, ProcessReceived and ProcessSent reads this afresh, so setting
		/// it changes the machine for every later call, including handshakes already in progress.
		/// </summary>
		public static HandshakeStateMachine Current
		{
			get { return current; }
			set { current = value; }
		}

		public static void Initialize(ref Tls12HandshakeState currentState, Rebex.Net.TlsConnectionEnd localRole)
		{
			mwpst<hekuv, Tls12HandshakeState> result = Current.GetInitialState(currentState, localRole);
			currentState = result.ozfrm;
		}

		internal static void ProcessReceived(ref Tls12HandshakeState currentState, HandshakeMessage message, Rebex.Net.TlsConnectionEnd localRole)
		{
			// Messages whose content type is ContentType.yilyy are handshake messages and are cast
			// to yjfte; everything else goes to the ChangeCipherSpec method.
			bool isInbound = message.MessageType == ContentType.yilyy;
			var result = isInbound ? Current.ReceivedHandshake(currentState, (yjfte)message, localRole) : Current.ReceivedChangeCipherSpec(currentState, localRole);

			// The exception is thrown before currentState is written, so on rejection the caller
			// keeps the state it had before the message.
			if (result.ftwux)
				ThrowUnexpected(message, isInbound);

			currentState = result.ozfrm;
		}

		/// <summary>
		/// Mirrors ProcessReceived for messages this side sends, so emitting a message out of order
		/// throws in the same way as receiving one.
		/// </summary>
		internal static void ProcessSent(ref Tls12HandshakeState currentState, HandshakeMessage message, Rebex.Net.TlsConnectionEnd localRole)
		{
			bool isInbound = message.MessageType == ContentType.yilyy;
			var result = isInbound ? Current.SentHandshake(currentState, (yjfte)message, localRole) : Current.SentChangeCipherSpec(currentState, localRole);

			if (result.ftwux)
				ThrowUnexpected(message, isInbound);

			currentState = result.ozfrm;
		}

		private static void ThrowUnexpected(HandshakeMessage message, bool isInbound)
		{
			ThrowUnexpectedMessage(GetMessageName(message, isInbound));
		}

		private static string GetMessageName(HandshakeMessage message, bool isInbound)
		{
			// Handshake messages are named by the HandshakeType in qxqpo, giving for example
			// "Received unexpected ServerHelloDone."; anything else is reported as
			// ChangeCipherSpec.
			return isInbound ? ((yjfte)message).qxqpo.ToString() : "ChangeCipherSpec";
		}

		private static void ThrowUnexpectedMessage(string what)
		{
			throw new Rebex.Net.TlsException(TlsAlertDescription.fwcsd, StringUtil.Format("Received unexpected {0}.", what));
		}

		// BEGIN OF DEFAULT STATE MACHINE

		private class DefaultStateMachine : HandshakeStateMachine
		{
			internal override mwpst<hekuv, Tls12HandshakeState> ReceivedHandshake(Tls12HandshakeState currentState, yjfte handshake, Rebex.Net.TlsConnectionEnd localRole)
			{
				// States aujom and ywggf reject every message in either direction before the role
				// is looked at; otherwise server and client transitions are kept in separate
				// tables chosen by role.
				if (currentState == Tls12HandshakeState.aujom || currentState == Tls12HandshakeState.ywggf)
					return UnexpectedMessage();
				if (IsClient(localRole) == false)
					return ServerReceived(currentState, handshake);
				return ClientReceived(currentState, handshake);
			}

			internal override mwpst<hekuv, Tls12HandshakeState> SentHandshake(Tls12HandshakeState currentState, yjfte handshake, Rebex.Net.TlsConnectionEnd localRole)
			{
				if (currentState == Tls12HandshakeState.aujom || currentState == Tls12HandshakeState.ywggf)
					return UnexpectedMessage();
				if (IsClient(localRole) == false)
					return ServerSent(currentState, handshake);
				return ClientSent(currentState, handshake);
			}

			internal override mwpst<hekuv, Tls12HandshakeState> SentChangeCipherSpec(Tls12HandshakeState currentState, Rebex.Net.TlsConnectionEnd localRole)
			{
				if (currentState == Tls12HandshakeState.aujom || currentState == Tls12HandshakeState.ywggf)
					return UnexpectedMessage();
				if (IsClient(localRole) == false)
					return ServerSentChangeCipherSpec(currentState);
				return ClientSentChangeCipherSpec(currentState);
			}

			internal override mwpst<hekuv, Tls12HandshakeState> ReceivedChangeCipherSpec(Tls12HandshakeState currentState, Rebex.Net.TlsConnectionEnd localRole)
			{
				if (currentState == Tls12HandshakeState.aujom || currentState == Tls12HandshakeState.ywggf)
					return UnexpectedMessage();
				if (IsClient(localRole) == false)
					return ServerReceivedChangeCipherSpec(currentState);
				return ClientReceivedChangeCipherSpec(currentState);
			}

			internal override mwpst<hekuv, Tls12HandshakeState> GetInitialState(Tls12HandshakeState currentState, Rebex.Net.TlsConnectionEnd localRole)
			{
				// The server starts in uhteb and the client in bdzfp.
				return IsClient(localRole) == false ? Tls12HandshakeState.uhteb : Tls12HandshakeState.bdzfp;
			}

			/// <summary>
			/// Server inbound transitions. In a full handshake, after ServerHelloDone (kugzf) the
			/// client's Certificate leads to bhzqj, ClientKeyExchange to opwmi, an optional
			/// CertificateVerify to ubugk, then the client's ChangeCipherSpec to jtumi and its
			/// Finished to nzwbx.
			/// </summary>
			private mwpst<hekuv, Tls12HandshakeState> ServerReceived(Tls12HandshakeState currentState, yjfte handshake)
			{
				switch (handshake.qxqpo)
				{
					case Rebex.Net.HandshakeType.ClientHello:
						// ClientHello is accepted in otsey, in cnvsx (entered after the server
						// sent HelloRequest) and in tptmp, the state after a completed handshake,
						// so the client may renegotiate without a HelloRequest.
						if (currentState == Tls12HandshakeState.otsey || currentState == Tls12HandshakeState.cnvsx || currentState == Tls12HandshakeState.tptmp)
							return Tls12HandshakeState.tnilb;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.Certificate:
						if (currentState == Tls12HandshakeState.kugzf)
							return Tls12HandshakeState.bhzqj;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.CertificateVerify:
						if (currentState == Tls12HandshakeState.opwmi)
							return Tls12HandshakeState.ubugk;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.ClientKeyExchange:
						// ClientKeyExchange is accepted with or without a preceding client
						// Certificate.
						if (currentState == Tls12HandshakeState.bhzqj || currentState == Tls12HandshakeState.kugzf)
							return Tls12HandshakeState.opwmi;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.Finished:
						// Finished in jtumi ends the client's part of a full handshake; in lnagk
						// it ends an abbreviated handshake and returns to tptmp.
						if (currentState == Tls12HandshakeState.jtumi)
							return Tls12HandshakeState.nzwbx;
						else if (currentState == Tls12HandshakeState.lnagk)
							return Tls12HandshakeState.tptmp;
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

			/// <summary>
			/// Server outbound flight: ServerHello moves tnilb to cwekd, then Certificate,
			/// ServerKeyExchange and CertificateRequest are each optional but must keep that order,
			/// and ServerHelloDone closes the flight in kugzf.
			/// </summary>
			private mwpst<hekuv, Tls12HandshakeState> ServerSent(Tls12HandshakeState currentState, yjfte handshake)
			{
				switch (handshake.qxqpo)
				{
					case Rebex.Net.HandshakeType.HelloRequest:
						// hello request can start renegotiation when session is open
						if (currentState == Tls12HandshakeState.tptmp)
							return Tls12HandshakeState.cnvsx;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.ServerHello:
						if (currentState == Tls12HandshakeState.tnilb)
							return Tls12HandshakeState.cwekd;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.Certificate:
						if (currentState == Tls12HandshakeState.cwekd)
							return Tls12HandshakeState.vwcvm;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.ServerKeyExchange:
						if (currentState == Tls12HandshakeState.cwekd || currentState == Tls12HandshakeState.vwcvm)
							return Tls12HandshakeState.zhzpy;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.CertificateRequest:
						if (currentState == Tls12HandshakeState.cwekd || currentState == Tls12HandshakeState.vwcvm || currentState == Tls12HandshakeState.zhzpy)
							return Tls12HandshakeState.pjpoh;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.ServerHelloDone:
						if (currentState == Tls12HandshakeState.cwekd || currentState == Tls12HandshakeState.vwcvm || currentState == Tls12HandshakeState.zhzpy || currentState == Tls12HandshakeState.pjpoh)
							return Tls12HandshakeState.kugzf;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.Finished:
						// Finished in sgcbe completes a full handshake (tptmp); in qvdcl it is the
						// first Finished of an abbreviated handshake, after which sqewu waits for
						// the client's ChangeCipherSpec.
						if (currentState == Tls12HandshakeState.sgcbe)
							return Tls12HandshakeState.tptmp;
						else if (currentState == Tls12HandshakeState.qvdcl)
							return Tls12HandshakeState.sqewu;
						else
							return UnexpectedMessage();
					default:
						return UnexpectedMessage();
				}
			}

			private mwpst<hekuv, Tls12HandshakeState> ServerSentChangeCipherSpec(Tls12HandshakeState currentState)
			{
				// ChangeCipherSpec right after ServerHello (cwekd) begins the abbreviated path
				// (qvdcl); after the client's Finished (nzwbx) it leads to sgcbe in a full
				// handshake.
				if (currentState == Tls12HandshakeState.nzwbx)
					return Tls12HandshakeState.sgcbe;
				else if (currentState == Tls12HandshakeState.cwekd)
					return Tls12HandshakeState.qvdcl;
				else
					return UnexpectedMessage();
			}

			private mwpst<hekuv, Tls12HandshakeState> ServerReceivedChangeCipherSpec(Tls12HandshakeState currentState)
			{
				// sqewu to lnagk is the abbreviated path; opwmi or ubugk to jtumi is the full one,
				// which lets CertificateVerify be skipped.
				if (currentState == Tls12HandshakeState.sqewu)
					return Tls12HandshakeState.lnagk;
				else if (currentState == Tls12HandshakeState.opwmi || currentState == Tls12HandshakeState.ubugk)
					return Tls12HandshakeState.jtumi;
				else
					return UnexpectedMessage();
			}

			private mwpst<hekuv, Tls12HandshakeState> ClientReceived(Tls12HandshakeState currentState, yjfte handshake)
			{
				if (currentState == Tls12HandshakeState.aujom)
					UnexpectedMessage();

				switch (handshake.qxqpo)
				{
					case Rebex.Net.HandshakeType.HelloRequest:
						// HelloRequest starts renegotiation only in yhlib; in any other state it
						// is ignored and the state is kept instead of being rejected.
						if (currentState == Tls12HandshakeState.yhlib)
							return Tls12HandshakeState.afvud;
						else
							return currentState;
					case Rebex.Net.HandshakeType.ServerHello:
						if (currentState == Tls12HandshakeState.xewyt)
						{
							mzqld hello = (mzqld)handshake;
							// urggb is read as a nullable flag: only an explicit true takes the
							// abbreviated branch qulwt, which expects the server's
							// ChangeCipherSpec next, while null or false continues the full
							// handshake in gzaws.
							if (hello.urggb != null && (bool)hello.urggb)
								return Tls12HandshakeState.qulwt;
							else
								return Tls12HandshakeState.gzaws;
						}
						else return UnexpectedMessage();
					case Rebex.Net.HandshakeType.Certificate:
						if (currentState == Tls12HandshakeState.gzaws)
							return Tls12HandshakeState.zarkv;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.ServerKeyExchange:
						if (currentState == Tls12HandshakeState.gzaws || currentState == Tls12HandshakeState.zarkv || currentState == Tls12HandshakeState.phrvi)
							return Tls12HandshakeState.xbmlf;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.CertificateRequest:
						if (currentState == Tls12HandshakeState.xbmlf || currentState == Tls12HandshakeState.gzaws || currentState == Tls12HandshakeState.zarkv || currentState == Tls12HandshakeState.phrvi)
							return Tls12HandshakeState.pvefe;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.ServerHelloDone:
						// ServerHelloDone closes the server flight from any state after
						// ServerHello, so Certificate, CertificateStatus, ServerKeyExchange and
						// CertificateRequest are all optional.
						if (currentState == Tls12HandshakeState.xbmlf || currentState == Tls12HandshakeState.zarkv || currentState == Tls12HandshakeState.pvefe || currentState == Tls12HandshakeState.phrvi || currentState == Tls12HandshakeState.gzaws)
							return Tls12HandshakeState.opico;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.Finished:
						// xowdo to yhlib ends a full handshake; huvhu to kfjvi is the server's
						// Finished in an abbreviated handshake, after which the client still sends
						// its own ChangeCipherSpec and Finished.
						if (currentState == Tls12HandshakeState.xowdo)
							return Tls12HandshakeState.yhlib;
						else if (currentState == Tls12HandshakeState.huvhu)
							return Tls12HandshakeState.kfjvi;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.CertificateStatus:
						// CertificateStatus is accepted only right after the server Certificate.
						if (currentState == Tls12HandshakeState.zarkv)
							return Tls12HandshakeState.phrvi;
						else
							return UnexpectedMessage();
					default:
						return UnexpectedMessage();
				}
			}

			private mwpst<hekuv, Tls12HandshakeState> ClientSent(Tls12HandshakeState currentState, yjfte handshake)
			{
				switch (handshake.qxqpo)
				{
					case Rebex.Net.HandshakeType.ClientHello:
						// ClientHello may be sent in afvud (after a HelloRequest) or in yhlib
						// (after a completed handshake).
						if (currentState == Tls12HandshakeState.afvud || currentState == Tls12HandshakeState.yhlib)
							return Tls12HandshakeState.xewyt;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.Certificate:
						if (currentState == Tls12HandshakeState.opico)
							return Tls12HandshakeState.ztquw;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.CertificateVerify:
						if (currentState == Tls12HandshakeState.rylhm)
							return Tls12HandshakeState.fybwd;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.ClientKeyExchange:
						// ClientKeyExchange follows ServerHelloDone directly or the client
						// Certificate; CertificateVerify may only follow ClientKeyExchange.
						if (currentState == Tls12HandshakeState.opico || currentState == Tls12HandshakeState.ztquw)
							return Tls12HandshakeState.rylhm;
						else
							return UnexpectedMessage();
					case Rebex.Net.HandshakeType.Finished:
						// qjwjd to owxfw is the client's Finished in a full handshake, after which
						// it waits for the server's ChangeCipherSpec; caoog to yhlib completes an
						// abbreviated handshake.
						if (currentState == Tls12HandshakeState.qjwjd)
							return Tls12HandshakeState.owxfw;
						else if (currentState == Tls12HandshakeState.caoog)
							return Tls12HandshakeState.yhlib;
						else
							return UnexpectedMessage();
					default:
						return UnexpectedMessage();
				}
			}

			private mwpst<hekuv, Tls12HandshakeState> ClientSentChangeCipherSpec(Tls12HandshakeState currentState)
			{
				// rylhm or fybwd lead to qjwjd in a full handshake, so the client's
				// CertificateVerify is optional; kfjvi to caoog is the abbreviated path.
				if (currentState == Tls12HandshakeState.rylhm || currentState == Tls12HandshakeState.fybwd)
					return Tls12HandshakeState.qjwjd;
				else if (currentState == Tls12HandshakeState.kfjvi)
					return Tls12HandshakeState.caoog;
				else
					return UnexpectedMessage();
			}

			private mwpst<hekuv, Tls12HandshakeState> ClientReceivedChangeCipherSpec(Tls12HandshakeState currentState)
			{
				// owxfw to xowdo is the full path, qulwt to huvhu the abbreviated one chosen in
				// ClientReceived from the ServerHello.
				if (currentState == Tls12HandshakeState.owxfw)
					return Tls12HandshakeState.xowdo;
				else if (currentState == Tls12HandshakeState.qulwt)
					return Tls12HandshakeState.huvhu;
				else
					return UnexpectedMessage();
			}

			private hekuv UnexpectedMessage()
			{
				// Every rejection uses the same hekuv built from tcpcj.xywjm and
				// TlsAlertDescription.fwcsd; the Process methods check only ftwux and throw their
				// own TlsException.
				return new hekuv(tcpcj.xywjm, TlsAlertDescription.fwcsd);
			}
		} // END OF DEFAULT STATE MACHINE

		/// <summary>
		/// Created once per process and shared by all handshakes until Current is set, so an
		/// instance here holds no per-connection data; DefaultStateMachine keeps none.
		/// </summary>
		private static HandshakeStateMachine current = new HandshakeStateMachine.DefaultStateMachine();
	}

}
