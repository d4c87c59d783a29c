using System.Collections.Generic;

namespace Rebex
{
	/// <summary>
	/// A dictionary whose enumeration order carries no meaning.
	/// </summary>
	internal class UnorderedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
	}
}
