using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// An object that releases its resources asynchronously.
	/// </summary>
	internal interface ytzxs
	{
		/// <summary>
		/// Releases the resources; the task completes when they are released.
		/// </summary>
		Task DisposeAsync();
	}
}
