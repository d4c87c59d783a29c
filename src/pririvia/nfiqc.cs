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

		public nzyoa fznsz(int p0, Logger p1)
		{
			return this.xesto(p0, ijnsf.eqwcz, p1);
		}

		public nzyoa bgdzj(int p0, Logger p1)
		{
			return this.screr(p0, ijnsf.eqwcz, p1);
		}

		public nzyoa screr(int p0, ijnsf p1, Logger p2)
		{
			return new ServerStartState(this, new rwcgu(ConnectionEnd.txvgr, p0, p1, p2));
		}

		public nzyoa xesto(int p0, ijnsf p1, Logger p2)
		{
			return new ClientStartState(this, new rwcgu(ConnectionEnd.botwi, p0, p1, p2));
		}

		public nzyoa bvmsk(nzyoa p0, kpxxc p1)
		{
			gqvsh from = (gqvsh)p0;
			return new ErrorState(this, from.Channel, from, p1);
		}

		public nzyoa iobgr(nzyoa p0, kpxxc p1, ijnsf p2)
		{
			gqvsh from = (gqvsh)p0;
			rwcgu channel = from.Channel;
			switch (p1)
			{
				case kpxxc.etsbo:
					return new ServerWaitForClientHelloState(this, channel, from);
				case kpxxc.vlthb:
					return new ServerWaitForFinishedState(this, channel, from);
				case kpxxc.epavb:
				case kpxxc.rwnqh:
					return new ServerWaitForClientCertificateState(this, channel, from, p1);
				case kpxxc.yowin:
					return new ClientWaitForServerHelloState(this, channel, from);
				case kpxxc.vzwmw:
					return new ClientWaitForEncryptedExtensionsState(this, channel, from);
				case kpxxc.ywywh:
				case kpxxc.fxjnp:
					return new ClientWaitForCertificateState(this, channel, from, p1);
				case kpxxc.qmhch:
					return new wmfvy(this, from, channel, p2.yjjtd, p2.xqecj.bxzeb());
				case kpxxc.fdkwt:
					return new ClientWaitForFinishedState(this, channel, from);
				case kpxxc.opdko:
				case kpxxc.uwerr:
					return new ConnectedState(this, channel, from, p1);
				case kpxxc.qfxoc:
				case kpxxc.yruqt:
					return new ErrorState(this, channel, from, p1);
				default:
					throw new ArgumentException(StringUtil.qkhgj(UnknownStateFormat, p1), "p1");
			}
		}

		public void Dispose()
		{
		}
	}
}
