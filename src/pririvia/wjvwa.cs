namespace pririvia
{
	internal enum wjvwa
	{
		ijvlv = 1
	}
}
