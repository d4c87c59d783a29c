namespace pririvia
{
	/// <summary>
	/// An ML-KEM parameter set, known by its algorithm OID.
	/// </summary>
	internal sealed class tawsh
	{
		private readonly string id;

		public tawsh(string id)
		{
			this.id = id;
		}

		public string Id
		{
			get
			{
				return this.id;
			}
		}
	}
}
