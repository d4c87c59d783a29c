namespace pririvia
{
	static class tiptd
	{
		public static uraod poxbm() { return new uraod(gbdyf.lehzd, "Tls", 9709, "8.0.9709", ".NET Framework 4.0-4.8", nfyyn.asdqb); }
	}
}
