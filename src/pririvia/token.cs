using System;

namespace pririvia
{
	/// <summary>
	/// A lease on a value that carries a numeric identifier.
	/// </summary>
	internal class token<T> : bzcau<T>
	{
		private readonly int id;

		public token(int id, T value, Action<T> release)
			: base(value, release)
		{
			this.id = id;
		}
	}
}
