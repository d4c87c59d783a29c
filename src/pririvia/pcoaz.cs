namespace pririvia
{
	/// <summary>
	/// The sequence number of the records written with the current keys.
	/// </summary>
	internal interface pcoaz : rnnbc
	{
		void intqi();
	}
}
