using System;
using System.Collections;
using System.Collections.Generic;

namespace pririvia
{
	/// <summary>
	/// A growable list held in a value: it starts in a given array and, when that is full, moves to a
	/// larger array taken from the allocator. Arrays taken from the allocator go back to it on release.
	/// </summary>
	internal struct frkks<T, TAllocator> where TAllocator : struct, uypao<T>
	{
		private T[] items;
		private int count;
		private bool owned;
		private TAllocator allocator;

		public frkks(T[] initial, bool owned)
		{
			this.items = initial;
			this.count = 0;
			this.owned = owned;
			this.allocator = default(TAllocator);
		}

		/// <summary>
		/// Gets the number of items.
		/// </summary>
		public int suwkg
		{
			get { return this.count; }
		}

		/// <summary>
		/// Gets the item at the given index.
		/// </summary>
		public T this[int index]
		{
			get
			{
				if (index < 0 || index >= this.count)
					throw new ArgumentOutOfRangeException("index");
				return this.items[index];
			}
		}

		/// <summary>
		/// Adds an item.
		/// </summary>
		public void iqvzq(T item)
		{
			this.Reserve(1);
			this.items[this.count++] = item;
		}

		/// <summary>
		/// Adds the items of a slice.
		/// </summary>
		public void gqfsn(ArraySlice<T> range)
		{
			this.Reserve(range.Count);
			range.CopyTo(new ArraySlice<T>(this.items, this.count, range.Count));
			this.count += range.Count;
		}

		/// <summary>
		/// Inserts an item at the given index.
		/// </summary>
		public void ibhsv(int index, T item)
		{
			if (index < 0 || index > this.count)
				throw new ArgumentOutOfRangeException("index");
			this.Reserve(1);
			Array.Copy(this.items, index, this.items, index + 1, this.count - index);
			this.items[index] = item;
			this.count++;
		}

		/// <summary>
		/// Removes the item at the given index.
		/// </summary>
		public void ibiuu(int index)
		{
			this.kpild(index, 1);
		}

		/// <summary>
		/// Removes <paramref name="length"/> items from the given index.
		/// </summary>
		public void kpild(int index, int length)
		{
			if (index < 0 || length < 0 || index + length > this.count)
				throw new ArgumentOutOfRangeException("index");
			Array.Copy(this.items, index + length, this.items, index, this.count - index - length);
			this.count -= length;
			Array.Clear(this.items, this.count, length);
		}

		/// <summary>
		/// Tells whether the list holds the item.
		/// </summary>
		public bool myckm(T item)
		{
			return this.items != null && Array.IndexOf(this.items, item, 0, this.count) >= 0;
		}

		/// <summary>
		/// Copies the items into a new array.
		/// </summary>
		public T[] jtupx()
		{
			T[] result = new T[this.count];
			if (this.count > 0)
				Array.Copy(this.items, result, this.count);
			return result;
		}

		/// <summary>
		/// Gets the items as a slice of the current storage; it is valid until the list changes or is released.
		/// </summary>
		public ArraySlice<T> zkuhx()
		{
			return this.items == null ? ArraySlice<T>.Empty : new ArraySlice<T>(this.items, 0, this.count);
		}

		/// <summary>
		/// Returns an enumerator over the items.
		/// </summary>
		public sbefc cyjer()
		{
			return new sbefc(this.items, this.count);
		}

		/// <summary>
		/// Releases the storage taken from the allocator; the list is empty afterwards.
		/// </summary>
		public void kvwdz()
		{
			if (this.owned && this.items != null)
				this.allocator.dfexi(this.items);
			this.items = null;
			this.owned = false;
			this.count = 0;
		}

		private void Reserve(int extra)
		{
			int length = this.items == null ? 0 : this.items.Length;
			if (this.count + extra <= length)
				return;

			T[] larger = this.allocator.hfjrv(Math.Max(this.count + extra, Math.Max(4, length * 2)));
			if (this.count > 0)
				Array.Copy(this.items, larger, this.count);
			if (this.owned)
				this.allocator.dfexi(this.items);
			this.items = larger;
			this.owned = true;
		}

		/// <summary>
		/// Enumerates the items of the list.
		/// </summary>
		public struct sbefc : IEnumerator<T>
		{
			private readonly T[] items;
			private readonly int count;
			private int index;

			internal sbefc(T[] items, int count)
			{
				this.items = items;
				this.count = count;
				this.index = -1;
			}

			public T Current
			{
				get { return this.items[this.index]; }
			}

			object IEnumerator.Current
			{
				get { return this.Current; }
			}

			public bool MoveNext()
			{
				if (this.index + 1 >= this.count)
					return false;
				this.index++;
				return true;
			}

			public void Reset()
			{
				this.index = -1;
			}

			public void Dispose()
			{
			}
		}
	}
}
