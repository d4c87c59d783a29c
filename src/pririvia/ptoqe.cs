namespace pririvia
{
	/// <summary>
	/// Two values that a chain of handshake steps carries on together.
	/// </summary>
	internal struct ptoqe<T0, T1>
	{
		private readonly T0 first;

		private readonly T1 second;

		public ptoqe(T0 first, T1 second)
		{
			this.first = first;
			this.second = second;
		}
	}
}
