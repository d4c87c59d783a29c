namespace pririvia
{
	internal enum TlsProtocolVersion : ushort
	{
		rsczs = 769,
		ksvou = 771,
		qwamk = 772,
		Tls10 = 769,
		Tls11 = 770,
		Tls12 = 771,
		Tls13 = 772
	}
}
