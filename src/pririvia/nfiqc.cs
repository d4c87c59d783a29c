using System;

namespace pririvia
{
	/// <summary>
	/// Makes the TLS 1.3 handshake states: the start state of each role, which owns what the
	/// states of its connection share, each next state by its id, and the error states.
	/// </summary>
	internal class nfiqc : atlwj
	{
		private const string UnknownStateFormat = "No TLS 1.3 handshake state has the id {0}.";

		public HandshakeState fznsz(int p0, Logger p1)
		{
			return this.xesto(p0, ijnsf.eqwcz, p1);
		}

		public HandshakeState bgdzj(int p0, Logger p1)
		{
			return this.screr(p0, ijnsf.eqwcz, p1);
		}

		public HandshakeState screr(int p0, ijnsf p1, Logger p2)
		{
			return new ServerStartState(this, new rwcgu(ConnectionEnd.txvgr, p0, p1, p2));
		}

		public HandshakeState xesto(int p0, ijnsf p1, Logger p2)
		{
			return new ClientStartState(this, new rwcgu(ConnectionEnd.botwi, p0, p1, p2));
		}

		public HandshakeState bvmsk(HandshakeState p0, HandshakeStateId p1)
		{
			gqvsh from = (gqvsh)p0;
			return new ErrorState(this, from.Channel, from, p1);
		}

		public HandshakeState iobgr(HandshakeState p0, HandshakeStateId p1, ijnsf p2)
		{
			gqvsh from = (gqvsh)p0;
			rwcgu channel = from.Channel;
			switch (p1)
			{
				case HandshakeStateId.etsbo:
					return new ServerWaitForClientHelloState(this, channel, from);
				case HandshakeStateId.vlthb:
					return new ServerWaitForFinishedState(this, channel, from);
				case HandshakeStateId.epavb:
				case HandshakeStateId.rwnqh:
					return new ServerWaitForClientCertificateState(this, channel, from, p1);
				case HandshakeStateId.yowin:
					return new ClientWaitForServerHelloState(this, channel, from);
				case HandshakeStateId.vzwmw:
					return new ClientWaitForEncryptedExtensionsState(this, channel, from);
				case HandshakeStateId.ywywh:
				case HandshakeStateId.fxjnp:
					return new ClientWaitForCertificateState(this, channel, from, p1);
				case HandshakeStateId.qmhch:
					return new wmfvy(this, from, channel, p2.yjjtd, p2.xqecj.GetValue());
				case HandshakeStateId.fdkwt:
					return new ClientWaitForFinishedState(this, channel, from);
				case HandshakeStateId.opdko:
				case HandshakeStateId.uwerr:
					return new ConnectedState(this, channel, from, p1);
				case HandshakeStateId.qfxoc:
				case HandshakeStateId.yruqt:
					return new ErrorState(this, channel, from, p1);
				default:
					throw new ArgumentException(StringUtil.Format(UnknownStateFormat, p1), "p1");
			}
		}

		public void Dispose()
		{
		}
	}
}
