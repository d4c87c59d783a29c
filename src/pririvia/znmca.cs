using System;

namespace pririvia
{
	/// <summary>
	/// A bounded pool whose items come from a factory.
	/// </summary>
	internal class znmca<T0> : ObjectPool<T0>
	{
		private readonly Func<T0> factory;

		public znmca(int capacity, Func<T0> factory) : base(capacity)
		{
			if (factory == null)
			{
				throw new ArgumentNullException("factory");
			}
			this.factory = factory;
		}

		protected override T0 CreateItem()
		{
			return this.factory();
		}

		/// <summary>
		/// Takes an idle item, or makes a new one.
		/// </summary>
		public T0 ojgda()
		{
			return this.Rent();
		}

		/// <summary>
		/// Gives an item back for later use.
		/// </summary>
		public void kqaec(T0 item)
		{
			this.Return(item);
		}
	}
}
