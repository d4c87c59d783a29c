using Rebex.Security.Certificates;

namespace pririvia
{
	/// <summary>
	/// A Name, kept as its complete encoding and written back unchanged.
	/// </summary>
	internal class gzjzk : RawAsnNode
	{
		internal gzjzk()
		{
		}

		public gzjzk(DistinguishedName name)
			: base(name.ToArray())
		{
		}
	}
}
