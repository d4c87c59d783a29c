/*
 * Keeps a typed list of cryptographic items and shares it with the base collection. The
 * constructor hands a new List<T> to the base and keeps the same instance as a typed field, so
 * both views read and change one store. Each public IList<T> member forwards to an internal
 * virtual hook that subclasses can override. Every hook that changes the list checks the read-only
 * flag, and the add, insert and set hooks also validate the item first. Reads never check the
 * flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using pririvia;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Strongly typed collection of cryptographic objects.
	/// </summary>
	/// <typeparam name="T">collection item type</typeparam>
	public abstract class CryptographicCollection<T> : CryptographicCollection,
		IList<T>
	{
		/// <summary>
		/// This is the same List&lt;T&gt; instance that was passed to the base constructor, taken
		/// back through BaseList.
		/// </summary>
		private readonly List<T> _items;
		/// <summary>
		/// Starts false and is only set by MakeReadOnly; no shown code clears it again.
		/// </summary>
		private bool _isReadOnly;

		/// <summary>
		/// The cast on the next line assumes BaseList returns the list that was passed to base; any
		/// other type would make the cast throw InvalidCastException.
		/// </summary>
		internal CryptographicCollection(CryptographicObject owner)
			: base(owner, new List<T>())
		{
			_items = (List<T>)BaseList;
		}

		internal CryptographicCollection(AsnType type)
			: base(type, new List<T>())
		{
			_items = (List<T>)BaseList;
		}

		/// <summary>
		/// Returns the live list, not a copy, so changes made through it skip ValidateItem and
		/// CheckReadOnly, even after MakeReadOnly.
		/// </summary>
		internal IList<T> Items
		{
			get { return _items; }
		}

		/// <summary>
		/// This change is one-way: after it, every mutating hook throws CryptographicException.
		/// </summary>
		internal void MakeReadOnly()
		{
			_isReadOnly = true;
		}

		/// <summary>
		/// Each mutating hook calls this before it touches _items, so a refused call leaves the
		/// list unchanged.
		/// </summary>
		internal void CheckReadOnly()
		{
			if (_isReadOnly)
			{
				throw new CryptographicException("Collection is read-only.");
			}
		}

		/// <summary>
		/// For non-nullable value types, item == null is always false and nothing is rejected.
		/// paramName is "item" or "value" so that the exception names the public parameter.
		/// </summary>
		internal virtual void ValidateItem(T item, string paramName)
		{
			if (item == null)
			{
				throw new ArgumentNullException(paramName);
			}
		}

		// -------------------------------------------------------------------
		// IList<T>
		// -------------------------------------------------------------------

		/// <summary>
		/// Gets a value that indicates whether the <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only.
		/// </summary>
		/// <returns>
		/// true if the <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only; otherwise, false.
		/// </returns>
		public bool IsReadOnly
		{
			// Only reports the flag. It does not check whether any overridden hook refuses
			// changes.
			get { return _isReadOnly; }
		}

		/// <summary>
		/// Adds an item to the <see cref="T:System.Collections.Generic.ICollection`1"/>.
		/// </summary>
		/// <param name="item">The object to add to the <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
		public void Add(T item)
		{
			AddItem(item);
		}

		/// <summary>
		/// Validation runs before the read-only check. A null added to a locked collection
		/// therefore throws ArgumentNullException rather than CryptographicException.
		/// </summary>
		internal virtual void AddItem(T item)
		{
			ValidateItem(item, "item");
			CheckReadOnly();

			_items.Add(item);
		}

		/// <summary>
		/// Removes all items from the <see cref="T:System.Collections.Generic.ICollection`1"/>.
		/// </summary>
		public void Clear()
		{
			ClearItems();
		}

		/// <summary>
		/// On a locked collection this throws even when the list is already empty.
		/// </summary>
		internal virtual void ClearItems()
		{
			CheckReadOnly();

			_items.Clear();
		}

		/// <summary>
		/// Determines whether the <see cref="T:System.Collections.Generic.ICollection`1"/> contains a specific value.
		/// </summary>
		/// <param name="item">The object to locate in the <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
		/// <returns>
		/// true if <paramref name="item"/> is found in the <see cref="T:System.Collections.Generic.ICollection`1"/>; otherwise, false.
		/// </returns>
		public bool Contains(T item)
		{
			// Uses the list's default equality comparer and never checks the read-only flag.
			return _items.Contains(item);
		}

		/// <summary>
		/// Determines the index of a specific item in the <see cref="T:System.Collections.Generic.IList`1"/>.
		/// </summary>
		/// <param name="item">The object to locate in the <see cref="T:System.Collections.Generic.IList`1"/>.</param>
		/// <returns>
		/// The index of <paramref name="item"/> if found in the list; otherwise, -1.
		/// </returns>
		public int IndexOf(T item)
		{
			return _items.IndexOf(item);
		}

		/// <summary>
		/// Copies the elements of the <see cref="T:System.Collections.Generic.ICollection`1"/> to an <see cref="T:System.Array"/>, starting at a particular <see cref="T:System.Array"/> index.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="T:System.Array"/> that is the destination of the elements copied from <see cref="T:System.Collections.Generic.ICollection`1"/>. The <see cref="T:System.Array"/> must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in <paramref name="array"/> at which copying begins.</param>
		/// <exception cref="T:System.ArgumentNullException">
		/// <paramref name="array"/> is null.
		/// </exception>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// <paramref name="index"/> is less than 0.
		/// </exception>
		/// <exception cref="T:System.ArgumentException">
		/// <paramref name="array"/> is multidimensional.
		///  -or- 
		/// <paramref name="index"/> is equal to or greater than the length of <paramref name="array"/>.
		///  -or- 
		/// The number of elements in the source <see cref="T:System.Collections.Generic.ICollection`1"/> is greater than the available space from <paramref name="index"/> to the end of the destination <paramref name="array"/>.
		///  -or- 
		/// Type <paramref name="T"/> cannot be cast automatically to the type of the destination <paramref name="array"/>.
		/// </exception>
		public void CopyTo(T[] array, int index)
		{
			// Argument checks and their exceptions come from List<T>.CopyTo.
			_items.CopyTo(array, index);
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the <see cref="T:System.Collections.Generic.ICollection`1"/>.
		/// </summary>
		/// <param name="item">The object to remove from the <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
		/// <returns>
		/// true if <paramref name="item"/> was successfully removed from the <see cref="T:System.Collections.Generic.ICollection`1"/>; otherwise, false. This method also returns false if <paramref name="item"/> is not found in the original <see cref="T:System.Collections.Generic.ICollection`1"/>.
		/// </returns>
		/// <exception cref="T:System.Security.Cryptography.CryptographicException">
		/// The <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only.
		/// </exception>
		public bool Remove(T item)
		{
			return RemoveItem(item);
		}

		/// <summary>
		/// On a locked collection this throws even if the item is absent. When unlocked, it returns
		/// false if no equal item is found.
		/// </summary>
		internal virtual bool RemoveItem(T item)
		{
			CheckReadOnly();

			return _items.Remove(item);
		}

		/// <summary>
		/// Removes the <see cref="T:System.Collections.Generic.IList`1"/> item at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the item to remove.</param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// <paramref name="index"/> is not a valid index in the <see cref="T:System.Collections.Generic.IList`1"/>.
		/// </exception>
		/// <exception cref="T:System.Security.Cryptography.CryptographicException">
		/// The <see cref="T:System.Collections.Generic.IList`1"/> is read-only.
		/// </exception>
		public void RemoveAt(int index)
		{
			RemoveItemAt(index);
		}

		/// <summary>
		/// The read-only check comes before List&lt;T&gt; validates the index, so a locked
		/// collection throws CryptographicException even for an index outside the range.
		/// </summary>
		internal virtual void RemoveItemAt(int index)
		{
			CheckReadOnly();

			_items.RemoveAt(index);
		}

		/// <summary>
		/// Inserts an item to the <see cref="T:System.Collections.Generic.IList`1"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which <paramref name="item"/> should be inserted.</param>
		/// <param name="item">The object to insert into the <see cref="T:System.Collections.Generic.IList`1"/>.</param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// <paramref name="index"/> is not a valid index in the <see cref="T:System.Collections.Generic.IList`1"/>.
		/// </exception>
		/// <exception cref="T:System.Security.Cryptography.CryptographicException">
		/// The <see cref="T:System.Collections.Generic.IList`1"/> is read-only.
		/// </exception>
		public void Insert(int index, T item)
		{
			InsertItem(index, item);
		}

		/// <summary>
		/// The index may equal Count, which appends. For example, with Count 3, Insert(3, x)
		/// appends, while Insert(4, x) makes List&lt;T&gt; throw ArgumentOutOfRangeException, after
		/// validation and the read-only check.
		/// </summary>
		internal virtual void InsertItem(int index, T item)
		{
			ValidateItem(item, "item");
			CheckReadOnly();

			_items.Insert(index, item);
		}

		/// <summary>
		/// Gets or sets the <see cref="T:System.Collections.Generic.IList`1"/> element at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the element to get or set.</param>
		/// <returns>
		/// The element at the specified index.
		/// </returns>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// <paramref name="index"/> is not a valid index in the <see cref="T:System.Collections.Generic.IList`1"/>.
		/// </exception>
		/// <exception cref="T:System.Security.Cryptography.CryptographicException">
		/// The property is set and the <see cref="T:System.Collections.Generic.IList`1"/> is read-only.
		/// </exception>
		public T this[int index]
		{
			get { return _items[index]; }
			// Setting goes through OverwriteItem so that it follows the same null and read-only
			// rules as Add and Insert.
			set { OverwriteItem(index, value); }
		}

		/// <summary>
		/// The order is null check, then read-only check, then the list's own range check on index.
		/// </summary>
		internal virtual void OverwriteItem(int index, T value)
		{
			ValidateItem(value, "value");
			CheckReadOnly();

			_items[index] = value;
		}

		// -------------------------------------------------------------------
		// IEnumerable<T>
		// -------------------------------------------------------------------

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>
		/// An enumerator that can be used to iterate through the collection.
		/// </returns>
		public IEnumerator<T> GetEnumerator()
		{
			// The cast picks List<T>'s interface enumerator. As with List<T>, changing the list
			// while enumerating makes the next MoveNext throw InvalidOperationException.
			return ((IEnumerable<T>)_items).GetEnumerator();
		}

		/// <summary>
		/// The explicit implementation forwards to the public method, so both return the same kind
		/// of enumerator.
		/// </summary>
		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
