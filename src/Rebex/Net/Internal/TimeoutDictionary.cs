using System;
using System.Collections.Generic;

namespace Rebex.Net.Internal
{
	/// <summary>
	/// Dictionary whose entries expire a fixed time after they were added.
	/// </summary>
	internal class TimeoutDictionary<TKey, TValue>
	{
		private readonly int timeout;
		private readonly Dictionary<TKey, Entry> entries;

		/// <summary>
		/// Initializes a new instance whose entries live for <paramref name="timeout"/> milliseconds.
		/// </summary>
		public TimeoutDictionary(int timeout)
		{
			this.timeout = timeout;
			entries = new Dictionary<TKey, Entry>();
		}

		/// <summary>
		/// Returns the value stored under the key, or the default value when there is none or it
		/// has expired; an expired entry is removed.
		/// </summary>
		public TValue CheckAndGet(TKey key)
		{
			lock (entries)
			{
				Entry entry;
				if (!entries.TryGetValue(key, out entry))
					return default(TValue);

				// The difference is taken in int arithmetic, so it stays right when TickCount wraps.
				if (unchecked(Environment.TickCount - entry.AddedAt) > timeout)
				{
					entries.Remove(key);
					return default(TValue);
				}

				return entry.Value;
			}
		}

		/// <summary>
		/// Stores the value under the key, replacing any earlier one, and returns it.
		/// </summary>
		public TValue Add(TKey key, TValue value)
		{
			lock (entries)
			{
				entries[key] = new Entry(value, Environment.TickCount);
				return value;
			}
		}

		/// <summary>
		/// Removes all entries.
		/// </summary>
		public void Discard()
		{
			lock (entries)
			{
				entries.Clear();
			}
		}

		private class Entry
		{
			public readonly TValue Value;
			public readonly int AddedAt;

			public Entry(TValue value, int addedAt)
			{
				Value = value;
				AddedAt = addedAt;
			}
		}
	}
}
