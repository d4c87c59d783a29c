namespace pririvia
{
	internal enum tcpcj : byte
	{
		Warning = 1,
		Fatal = 2,
		xywjm = 2,
		tls1_1 = 2
	}
}
