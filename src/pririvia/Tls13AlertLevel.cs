namespace pririvia
{
	internal enum Tls13AlertLevel : byte
	{
		mfydd = 1,
		Fatal = 2,
		_ipcg = 2,
		Warning = 1
	}
}
