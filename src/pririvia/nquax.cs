using System.Threading;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// A collection that producers add to and consumers take from asynchronously.
	/// </summary>
	internal interface nquax<T>
	{
		/// <summary>
		/// Adds an item.
		/// </summary>
		void Enqueue(T item);

		/// <summary>
		/// Adds an item; the task completes once it is added.
		/// </summary>
		Task dhrzc(T item);

		/// <summary>
		/// Takes an item, waiting until one is there.
		/// </summary>
		Task<T> DequeueAsync(CancellationToken cancellationToken);

		/// <summary>
		/// Copies the items that are there now.
		/// </summary>
		T[] pootg();
	}
}
