using System;

namespace pririvia
{
	/// <summary>
	/// Event data that carries one value.
	/// </summary>
	internal class ncsst<T> : EventArgs
	{
		private readonly T value;

		public ncsst(T value)
		{
			this.value = value;
		}

		/// <summary>
		/// Gets the value the event carries.
		/// </summary>
		public T Value
		{
			get { return this.value; }
		}
	}
}
