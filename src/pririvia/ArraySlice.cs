/*
 * A view of part of an array: the array, where the view starts and how many elements it holds.
 * The default value and a view over a null array are empty. Slicing shares the array and checks
 * bounds. Joining two views copies nothing: the result holds both as its parts, and parts may in
 * turn hold parts. Reads, searches, copies and enumeration walk the parts in order; only the
 * array and offset of a view with parts cannot be given, so those throw, and the contiguous
 * form copies the parts into one new array.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace pririvia
{
	/// <summary>
	/// Array view, either a single range of one array or a sequence of parts.
	/// </summary>
	/// <typeparam name="T">Element type.</typeparam>
	internal struct ArraySlice<T> : IEnumerable<T>
	{
		#region Private members

		private readonly T[] array;
		private readonly int offset;
		private readonly int count;
		private readonly ArraySlice<T>[] parts;

		#endregion

		#region Constructors

		public ArraySlice(T[] array)
			: this()
		{
			if (array != null)
			{
				this.array = array;
				this.count = array.Length;
			}
		}

		public ArraySlice(T[] array, int offset)
			: this(array, "array", offset, "offset", (array == null ? 0 : array.Length) - offset, "offset")
		{
		}

		public ArraySlice(T[] array, int offset, int count)
			: this(array, "array", offset, "offset", count, "count")
		{
		}

		/// <summary>
		/// Checks the range like the other constructors but reports the caller's parameter names.
		/// </summary>
		public ArraySlice(T[] array, string arrayName, int offset, string offsetName, int count, string countName)
			: this()
		{
			if (array == null)
			{
				// Only an empty range may stand over no array.
				if (offset != 0 || count != 0)
				{
					throw new ArgumentNullException(arrayName);
				}

				return;
			}

			if (offset < 0 || offset > array.Length)
			{
				throw new ArgumentOutOfRangeException(offsetName);
			}

			if (count < 0 || count > array.Length - offset)
			{
				throw new ArgumentOutOfRangeException(countName);
			}

			this.array = array;
			this.offset = offset;
			this.count = count;
		}

		private ArraySlice(ArraySlice<T>[] parts, int count)
			: this()
		{
			this.parts = parts;
			this.count = count;
		}

		#endregion

		#region Operators/conversion

		public static implicit operator ArraySlice<T>(T[] array)
		{
			return new ArraySlice<T>(array);
		}

		public static explicit operator ArraySlice<T>(ArraySegment<T> segment)
		{
			return new ArraySlice<T>(segment.Array, segment.Offset, segment.Count);
		}

		public static implicit operator ArraySegment<T>(ArraySlice<T> slice)
		{
			if (slice.parts == null && slice.array == null)
			{
				return default(ArraySegment<T>);
			}

			slice = slice.tjirn();
			return new ArraySegment<T>(slice.array, slice.offset, slice.count);
		}

		#endregion

		#region Public methods/properties

		public static readonly ArraySlice<T> Empty = default(ArraySlice<T>);

		public T[] Array
		{
			get
			{
				ThrowIfParts();
				return array;
			}
		}

		public int Offset
		{
			get
			{
				ThrowIfParts();
				return offset;
			}
		}

		public int Count
		{
			get { return count; }
		}

		public int Length
		{
			get { return count; }
		}

		public bool IsEmpty
		{
			get { return count == 0; }
		}

		/// <summary>
		/// True for the default value and a view made from a null array.
		/// </summary>
		public bool IsNull
		{
			get { return array == null && parts == null; }
		}

		public bool IsFlatArray
		{
			get { return parts == null; }
		}

		public bool smspx
		{
			get { return parts != null; }
		}

		/// <summary>
		/// The parts in order; a view without parts is its own only part.
		/// </summary>
		public IEnumerable<ArraySlice<T>> dmqmd
		{
			get { return parts ?? new[] { this }; }
		}

		public ArraySegment<T> yrttp
		{
			get { return (ArraySegment<T>)this; }
		}

		public T this[int index]
		{
			get
			{
				int i = Locate(ref index);
				return parts == null ? array[offset + index] : parts[i][index];
			}
			set
			{
				int i = Locate(ref index);
				if (parts == null)
				{
					array[offset + index] = value;
				}
				else
				{
					parts[i][index] = value;
				}
			}
		}

		public ArraySlice<T> Skip(int start)
		{
			if (start < 0 || start > count)
			{
				throw new ArgumentOutOfRangeException("start");
			}

			return Slice(start, count - start);
		}

		public ArraySlice<T> Slice(int start, int length)
		{
			if (start < 0 || start > count)
			{
				throw new ArgumentOutOfRangeException("start");
			}

			if (length < 0 || length > count - start)
			{
				throw new ArgumentOutOfRangeException("length");
			}

			if (parts == null)
			{
				return array == null ? this : new ArraySlice<T>(array, offset + start, length);
			}

			// Keep only the parts the range touches, each cut to the range.
			int total = length;
			var list = new List<ArraySlice<T>>();
			foreach (ArraySlice<T> part in parts)
			{
				if (length == 0)
				{
					break;
				}

				if (start >= part.count)
				{
					start -= part.count;
					continue;
				}

				int n = Math.Min(part.count - start, length);
				list.Add(part.Slice(start, n));
				start = 0;
				length -= n;
			}

			if (list.Count == 0)
			{
				return Empty;
			}

			return list.Count == 1 ? list[0] : new ArraySlice<T>(list.ToArray(), total);
		}

		public ArraySlice<T> ConcatWith(ArraySlice<T> other)
		{
			return new ArraySlice<T>(new[] { this, other }, count + other.count);
		}

		public int zsskh(T value)
		{
			if (parts == null)
			{
				if (array == null)
				{
					return -1;
				}

				int index = System.Array.IndexOf(array, value, offset, count);
				return index < 0 ? -1 : index - offset;
			}

			int position = 0;
			foreach (ArraySlice<T> part in parts)
			{
				int index = part.zsskh(value);
				if (index >= 0)
				{
					return position + index;
				}

				position += part.count;
			}

			return -1;
		}

		public bool bofex(T value)
		{
			return zsskh(value) >= 0;
		}

		public bool fivkg(Func<T, bool> predicate)
		{
			if (predicate == null)
			{
				throw new ArgumentNullException("predicate");
			}

			krvfz enumerator = GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (predicate(enumerator.Current))
				{
					return true;
				}
			}

			return false;
		}

		public bool ddcck()
		{
			return count != 0;
		}

		public T lnkrp()
		{
			if (count == 0)
			{
				throw new InvalidOperationException("The sequence is empty.");
			}

			return this[0];
		}

		public T[] ToArray()
		{
			var result = new T[count];
			CopyTo(result);
			return result;
		}

		public ArraySlice<T> Clone()
		{
			return new ArraySlice<T>(ToArray());
		}

		/// <summary>
		/// Returns a view without parts: this one, or a copy of the parts in one new array.
		/// </summary>
		public ArraySlice<T> tjirn()
		{
			return parts == null ? this : Clone();
		}

		public void CopyTo(ArraySlice<T> destination)
		{
			if (count > destination.count)
			{
				throw new ArgumentException("Destination is too short.", "destination");
			}

			if (parts != null)
			{
				int position = 0;
				foreach (ArraySlice<T> part in parts)
				{
					part.CopyTo(destination.Slice(position, part.count));
					position += part.count;
				}
			}
			else if (destination.parts != null)
			{
				int position = 0;
				foreach (ArraySlice<T> part in destination.parts)
				{
					int n = Math.Min(part.count, count - position);
					if (n == 0)
					{
						break;
					}

					Slice(position, n).CopyTo(part);
					position += n;
				}
			}
			else if (count != 0)
			{
				System.Array.Copy(array, offset, destination.array, destination.offset, count);
			}
		}

		public krvfz GetEnumerator()
		{
			return new krvfz(this);
		}

		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		#region Private methods

		private void ThrowIfParts()
		{
			if (parts != null)
			{
				throw new InvalidOperationException("The view consists of several parts.");
			}
		}

		/// <summary>
		/// Checks the index and, for a view with parts, returns the part holding it and makes the
		/// index relative to that part.
		/// </summary>
		private int Locate(ref int index)
		{
			if (index < 0 || index >= count)
			{
				throw new ArgumentOutOfRangeException("index");
			}

			if (parts == null)
			{
				return -1;
			}

			int i = 0;
			while (index >= parts[i].count)
			{
				index -= parts[i].count;
				i++;
			}

			return i;
		}

		#endregion

		/// <summary>
		/// Enumerator over the elements of a view, parts included.
		/// </summary>
		public struct krvfz : IEnumerator<T>
		{
				private ArraySlice<T> owner;
				private int index;

			public krvfz(ArraySlice<T> owner)
			{
				this.owner = owner;
				this.index = -1;
			}

			public T Current
			{
				get { return owner[index]; }
			}

			object IEnumerator.Current
			{
				get { return Current; }
			}

			public bool MoveNext()
			{
				if (index + 1 < owner.count)
				{
					index++;
					return true;
				}

				return false;
			}

			public void Reset()
			{
				index = -1;
			}

			public void Dispose()
			{
			}
		}
	}
}
