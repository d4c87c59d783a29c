namespace pririvia
{
	/// <summary>
	/// Receives one parsed element: kqhzt with its header, then either vlksc with its content or a
	/// dmwqb call per child, and iekrt at its end. ryllp writes the element.
	/// </summary>
	internal interface IAsnNode
	{
		void kqhzt(AsnType p0, bool p1, int p2);
		IAsnNode dmwqb(AsnType p0, bool p1, int p2);
		void vlksc(byte[] p0, int p1, int p2);
		void iekrt();
		void ryllp(DerWriter p0);
	}
}
