namespace pririvia
{
	internal enum mewcz : byte
	{
	}
}
