namespace pririvia
{
	using System.Net.Sockets;

	internal class eprpk : lcclm
	{
		public override jxiyp ehtzr(tzply<byte> p0)
		{
			return new jxiyp(p0);
		}

		public override jxiyp jdilj()
		{
			return new jxiyp();
		}

		public override void falnc(jxiyp p0)
		{
		}
	}
}
