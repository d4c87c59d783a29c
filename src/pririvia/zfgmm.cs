using System;
using System.Collections;
using System.Collections.Generic;

namespace pririvia
{
	/// <summary>
	/// A dictionary that keeps its entries in the order they were added and reaches them by key or
	/// by position.
	/// </summary>
	internal class zfgmm<TKey, TValue>
	{
		private readonly List<KeyValuePair<TKey, TValue>> entries = new List<KeyValuePair<TKey, TValue>>();

		private readonly Dictionary<TKey, int> positions = new Dictionary<TKey, int>();

		/// <summary>
		/// The number of entries.
		/// </summary>
		public int Count
		{
			get { return this.entries.Count; }
		}

		/// <summary>
		/// The values in the order they were added.
		/// </summary>
		public ValueCollection txkvv
		{
			get { return new ValueCollection(this); }
		}

		/// <summary>
		/// Adds an entry; a key that is already present throws ArgumentException.
		/// </summary>
		public void Add(TKey key, TValue value)
		{
			this.positions.Add(key, this.entries.Count);
			this.entries.Add(new KeyValuePair<TKey, TValue>(key, value));
		}

		public bool ContainsKey(TKey key)
		{
			return this.positions.ContainsKey(key);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			int position;
			if (this.positions.TryGetValue(key, out position))
			{
				value = this.entries[position].Value;
				return true;
			}
			value = default(TValue);
			return false;
		}

		/// <summary>
		/// The entry at the given position.
		/// </summary>
		public KeyValuePair<TKey, TValue> vwprr(int index)
		{
			return this.entries[index];
		}

		/// <summary>
		/// The position of the key, or -1.
		/// </summary>
		public int zhsqx(TKey key)
		{
			int position;
			return this.positions.TryGetValue(key, out position) ? position : -1;
		}

		/// <summary>
		/// Replaces the value at the given position and keeps its key.
		/// </summary>
		public void ravgo(int index, TValue value)
		{
			this.entries[index] = new KeyValuePair<TKey, TValue>(this.entries[index].Key, value);
		}

		public void Clear()
		{
			this.entries.Clear();
			this.positions.Clear();
		}

		/// <summary>
		/// The values of a zfgmm in order.
		/// </summary>
		public sealed class ValueCollection : IEnumerable<TValue>
		{
			private readonly zfgmm<TKey, TValue> owner;

			public ValueCollection(zfgmm<TKey, TValue> owner)
			{
				this.owner = owner;
			}

			/// <summary>
			/// Enumerates the values.
			/// </summary>
			public IEnumerator<TValue> msasv()
			{
				foreach (KeyValuePair<TKey, TValue> entry in this.owner.entries)
				{
					yield return entry.Value;
				}
			}

			public IEnumerator<TValue> GetEnumerator()
			{
				return this.msasv();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return this.msasv();
			}
		}
	}
}
