namespace pririvia
{
	internal enum ContentType : byte
	{
		ChangeCipherSpec = 20,
		hauqx = 20,
		cpycc = 20,
		Alert = 21,
		xgrru = 21,
		Handshake = 22,
		lcxqf = 22,
		yilyy = 22,
		ApplicationData = 23,
		tnmgc = 23
	}
}
