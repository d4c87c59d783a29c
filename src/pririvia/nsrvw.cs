namespace pririvia
{
	internal enum nsrvw
	{
		fhpwz = 0,
		wmmao = 1,
		klagi = 2
	}
}
