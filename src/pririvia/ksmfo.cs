namespace pririvia
{
	/// <summary>
	/// A GeneralName choice, kept as its complete encoding and written back unchanged.
	/// </summary>
	internal class ksmfo : RawAsnNode
	{
		internal ksmfo()
		{
		}
	}
}
