namespace pririvia
{
	internal sealed class jszqy : ypqje
	{
		public static readonly jszqy zfnra = new jszqy();

		private jszqy()
		{
		}

		void ypqje.iayst(kdwpx info)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}
			info.quxhz = info.thzvt;
		}
	}
}
