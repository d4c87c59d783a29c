namespace pririvia
{
	/// <summary>
	/// Universal types carry their universal tag number; an element of any other class is reported
	/// by its class bits (tohts for context-specific tags).
	/// </summary>
	internal enum AsnType
	{
		nkdbr = 2,
		qkpku = 3,
		terba = 4,
		xofxg = 5,
		axsqx = 16,
		nsnhv = 17,
		ugqfk = 24,
		tohts = 128
	}
}
