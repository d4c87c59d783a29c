/*
 * Holds nothing, one item or an array, tagged by kind, and lets callers read, compare and
 * enumerate it without caring which it holds. medna builds instances, and implicit conversions
 * turn an item, an array or a ArraySlice view into one, with a null array becoming the empty default.
 * Emptiness covers both the empty kind and a zero-length array, and equality, hashing and
 * enumeration all treat those two alike. The nested enumerator copies the value when it is created
 * and walks an array through ArraySlice's own enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using Rebex;

namespace pririvia
{
	/// <summary>
	/// Helper class for creating <see cref="OneOrMany{T}"/> instances.
	/// </summary>
	internal struct medna
	{
		#region Public/internal methods/properties

		[Pure]
		public static OneOrMany<T> ijplf<T>(T oneItem)
		{
			return new OneOrMany<T>(oneItem);
		}

		[Pure]
		public static OneOrMany<T> jukum<T>(T[] items)
		{
			return new OneOrMany<T>(items);
		}

		[Pure]
		public static OneOrMany<T> rrboy<T>()
		{
			return new OneOrMany<T>();
		}
		#endregion
	}

	/// <summary>
	/// Structure that combines capacity of keeping single item of type <typeparamref name="T0"/> or array of <typeparamref name="T0"/> values.
	/// </summary>
	/// <typeparam name="T0">Element type.</typeparam>
	/// <inheritdoc />
	internal struct OneOrMany<T0> : IEquatable<OneOrMany<T0>>, IEnumerable<T0>
	{
		#region Private members

		[ommug]
		private T0[] array;
		[ommug]
		private T0 singleItem;
		[ommug]
		private jeutf kind;

		#endregion

		#region Constructor

		public OneOrMany(T0 oneItem)
			: this()
		{
			singleItem = oneItem;
			kind = jeutf.cvnpz;
		}

		public OneOrMany(T0[] items)
			: this()
		{
			array = items;
			kind = jeutf.zbbyn;
		}

		#endregion

		#region Public/internal methods/properties

		public bool IsSingle
		{
			get { return kind == jeutf.cvnpz; }
		}

		public bool IsMany
		{
			get { return kind == jeutf.zbbyn; }
		}

		public bool IsEmpty
		{
			// True for the empty kind and also for an array of length zero, so a value built from
			// new T0[0] counts as empty.
			get { return kind == jeutf.rjdze || Count == 0; }
		}

		public T0 Single
		{
			get { return singleItem; }
		}

		public T0[] Many
		{
			get { return array; }
		}

		public int Count
		{
			get
			{
				switch (kind)
				{
					case jeutf.rjdze: return 0;
					case jeutf.cvnpz: return 1;
					case jeutf.zbbyn: return array.Length;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		/// <summary>
		/// Turns array into <see cref="ArraySlice{T}"/>.
		/// </summary>
		[Pure]
		public ArraySlice<T0> qzdkg
		{
			get { return new ArraySlice<T0>(Many); }
		}

		public T0 this[int index]
		{
			get
			{
				// A single item answers only index 0, and an array index goes straight to the
				// array, which throws for out-of-range values; an empty value throws for any
				// index.
				if (!IsEmpty)
				{
					if (IsSingle)
					{
						if (index != 0)
						{
							throw new IndexOutOfRangeException("index");
						}
						return singleItem;
					}

					return array[index];
				}

				throw new IndexOutOfRangeException("index");
			}
		}

		#endregion

		#region Operators/conversion

		[SuppressMessage("ReSharper", "CompareNonConstrainedGenericWithNull")]
		public static implicit operator OneOrMany<T0>(T0 oneItem)
		{
			// Even a null item becomes a single-item value, unlike a null array, which becomes the
			// empty value.
			return new OneOrMany<T0>(oneItem);
		}

		[SuppressMessage("ReSharper", "CompareNonConstrainedGenericWithNull")]
		public static implicit operator OneOrMany<T0>(T0[] items)
		{
			if (items == null)
			{
				return medna.rrboy<T0>();
			}

			return new OneOrMany<T0>(items);
		}

		[Pure]
		public static implicit operator OneOrMany<T0>(ArraySlice<T0> itemsView)
		{
			return new OneOrMany<T0>(itemsView.ToArray());
		}

		[Pure]
		public static explicit operator T0(OneOrMany<T0> oneItemOrArray)
		{
			// Returns the stored item whatever the kind, so a value holding an array yields
			// default(T0).
			return oneItemOrArray.Single;
		}

		[Pure]
		public static explicit operator T0[](OneOrMany<T0> oneItemOrArray)
		{
			return oneItemOrArray.Many;
		}

		[Pure]
		public static explicit operator ArraySlice<T0>(OneOrMany<T0> oneItemOrArray)
		{
			return (ArraySlice<T0>)oneItemOrArray.Many;
		}
		#endregion

		#region Public methods

		public bool Equals(OneOrMany<T0> other)
		{
			// Any two empty values are equal regardless of kind, so the default value equals one
			// that wraps a zero-length array.
			if (IsEmpty && other.IsEmpty)
			{
				return true;
			}

			// Arrays compare by reference and not by content, so two distinct arrays with the same
			// elements are unequal.
			return Equals(array, other.array) && EqualityComparer<T0>.Default.Equals(singleItem, other.singleItem) && kind == other.kind;
		}

		public ygooa fbfeh()
		{
			return new ygooa(this);
		}

		IEnumerator<T0> IEnumerable<T0>.GetEnumerator()
		{
			return fbfeh();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return fbfeh();
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}

			return obj is OneOrMany<T0> && Equals((OneOrMany<T0>)obj);
		}

		public override int GetHashCode()
		{
			// All empty values hash to 0 to match Equals; otherwise the array's reference hash,
			// the item hash and the kind are folded together using the multiplier 397.
			if (IsEmpty)
			{
				return 0;
			}

			unchecked
			{
				var hashCode = array != null ? array.GetHashCode() : 0;
				hashCode = (hashCode * 397) ^ EqualityComparer<T0>.Default.GetHashCode(singleItem);
				hashCode = (hashCode * 397) ^ (int)kind;
				return hashCode;
			}
		}
		#endregion

		public struct ygooa : IEnumerator<T0>
		{
			#region Private members

			[ommug]
			private OneOrMany<T0> owner;
			[ommug]
			private ArraySlice<T0>.krvfz arrayEnumerator;
			[ommug]
			private bool finished;

			#endregion

			#region Constructor

			public ygooa(OneOrMany<T0> oneItemOrArray)
			{
				owner = oneItemOrArray;
				arrayEnumerator = oneItemOrArray.IsMany ?
								oneItemOrArray.qzdkg.GetEnumerator() : default(ArraySlice<T0>.krvfz);
				// Empty values start finished, so MoveNext returns false at once.
				finished = oneItemOrArray.IsEmpty;
			}

			#endregion

			#region Public methods/properties

			public void Dispose()
			{
				arrayEnumerator.Dispose();
			}

			public bool MoveNext()
			{
				if (finished)
				{
					return false;
				}

				// A single item is reported once: the first call sets finished and returns true,
				// and the next call returns false.
				if (owner.IsSingle)
				{
					finished = true;
					return true;
				}

				var r = arrayEnumerator.MoveNext();
				finished = !r;
				return r;
			}

			public void Reset()
			{
				throw new InvalidOperationException();
			}

			public T0 Current
			{
				get
				{
					if (owner.IsEmpty)
					{
						throw new InvalidOperationException();
					}

					if (owner.IsSingle)
					{
						return owner.Single;
					}

					return arrayEnumerator.Current;
				}
			}

			object IEnumerator.Current
			{
				get { return Current; }
			}
			#endregion
		}
	}
}
