using System;
using System.Collections.Generic;

namespace pririvia
{
	/// <summary>
	/// A first-in first-out buffer of items over one array that grows when needed.
	/// </summary>
	/// <typeparam name="T">Item type.</typeparam>
	internal class tusez<T>
	{
		private T[] items;

		private int start;

		private int count;

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="capacity">The initial capacity.</param>
		public tusez(int capacity)
		{
			if (capacity < 1)
			{
				throw new ArgumentOutOfRangeException("capacity");
			}
			this.items = new T[capacity];
		}

		/// <summary>
		/// Gets the number of items held.
		/// </summary>
		public int Count
		{
			get { return this.count; }
		}

		/// <summary>
		/// Returns the free space after the items held, at least <paramref name="minimum"/> items long.
		/// </summary>
		public ArraySegment<T> GetFreeSpace(int minimum)
		{
			if (this.items.Length - this.start - this.count < minimum)
			{
				T[] target = this.items;
				if (this.count + minimum > this.items.Length)
				{
					target = new T[Math.Max(this.count + minimum, this.items.Length * 2)];
				}
				Array.Copy(this.items, this.start, target, 0, this.count);
				this.items = target;
				this.start = 0;
			}
			int offset = this.start + this.count;
			return new ArraySegment<T>(this.items, offset, this.items.Length - offset);
		}

		/// <summary>
		/// Adds the given number of items written to the free space.
		/// </summary>
		public void Commit(int added)
		{
			if (added < 0 || this.start + this.count + added > this.items.Length)
			{
				throw new ArgumentOutOfRangeException("added");
			}
			this.count += added;
		}

		/// <summary>
		/// Returns the first <paramref name="length"/> items, leaving them in the buffer.
		/// </summary>
		public ArraySlice<T> Peek(int length)
		{
			this.CheckLength(length);
			return new ArraySlice<T>(this.items, this.start, length);
		}

		/// <summary>
		/// Enumerates the first <paramref name="length"/> items, leaving them in the buffer.
		/// </summary>
		public IEnumerable<T> widsv(int length)
		{
			this.CheckLength(length);
			T[] array = this.items;
			int offset = this.start;
			for (int i = 0; i < length; i++)
			{
				yield return array[offset + i];
			}
		}

		/// <summary>
		/// Removes the first <paramref name="length"/> items.
		/// </summary>
		public void pjnde(int length)
		{
			this.CheckLength(length);
			this.start += length;
			this.count -= length;
			if (this.count == 0)
			{
				this.start = 0;
			}
		}

		private void CheckLength(int length)
		{
			if (length < 0 || length > this.count)
			{
				throw new ArgumentOutOfRangeException("length");
			}
		}
	}
}
