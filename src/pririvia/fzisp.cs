using System.Collections.Generic;

namespace pririvia
{
	/// <summary>
	/// A thread-safe set of items.
	/// </summary>
	internal sealed class fzisp<T>
	{
		private readonly HashSet<T> items = new HashSet<T>();

		/// <summary>
		/// Gets the number of items.
		/// </summary>
		public int sgmlv
		{
			get
			{
				lock (this.items)
				{
					return this.items.Count;
				}
			}
		}

		/// <summary>
		/// Adds an item.
		/// </summary>
		public void abexu(T item)
		{
			lock (this.items)
			{
				this.items.Add(item);
			}
		}

		/// <summary>
		/// Removes an item.
		/// </summary>
		public void wouml(T item)
		{
			lock (this.items)
			{
				this.items.Remove(item);
			}
		}

		/// <summary>
		/// Returns the items as an array.
		/// </summary>
		public T[] bzjwa()
		{
			lock (this.items)
			{
				T[] result = new T[this.items.Count];
				this.items.CopyTo(result);
				return result;
			}
		}

		/// <summary>
		/// Removes all items.
		/// </summary>
		public void ofynl()
		{
			lock (this.items)
			{
				this.items.Clear();
			}
		}
	}
}
