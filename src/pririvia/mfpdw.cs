namespace pririvia
{
	internal interface mfpdw
	{
	}
}
