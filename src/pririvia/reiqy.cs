namespace pririvia
{
	internal enum reiqy : uint
	{
		yxiyb = 0,
		ijmju = 1,
		bxlho = 2,
		wkegk = 4
	}
}
