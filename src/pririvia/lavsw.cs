namespace pririvia
{
	internal enum lavsw : byte
	{
		vphxy = 0,
		HandshakeFailure = 40,
		UnsupportedCertificate = 43,
		_wvd = 50,
		_his = 51,
		krnfa = 70,
		okiri = 80
	}
}
