namespace pririvia
{
	internal partial interface ypqje
	{
		void iayst(kdwpx info)
		{
			throw new System.NotSupportedException();
		}
	}
}
