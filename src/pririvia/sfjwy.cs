namespace pririvia
{
	internal enum sfjwy : ushort
	{
		rsczs = 769,
		ksvou = 771,
		qwamk = 772
	}
}
