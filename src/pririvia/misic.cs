using System.Collections.Generic;

namespace pririvia
{
	/// <summary>
	/// Dictionary helpers.
	/// </summary>
	internal static class misic
	{
		/// <summary>
		/// Returns the value stored under the key, or no value when the key is absent.
		/// </summary>
		public static Optional<TValue> kucbh<TKey, TValue>(IDictionary<TKey, TValue> dictionary, TKey key)
		{
			TValue value;
			if (dictionary.TryGetValue(key, out value))
				return new Optional<TValue>(value);
			return Optional<TValue>.None;
		}
	}
}
