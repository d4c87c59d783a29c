namespace pririvia
{
	/// <summary>
	/// An element of any type in a CryptographicObjectCollection, kept as its complete encoding
	/// and written back unchanged.
	/// </summary>
	internal class klrxe : RawAsnNode
	{
		internal klrxe()
		{
		}
	}
}
