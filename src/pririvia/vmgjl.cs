using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// Tells how many bytes can be read without waiting.
	/// </summary>
	internal interface vmgjl
	{
		Task<int> kcdcu();

		string gmkam { get; }
	}
}
