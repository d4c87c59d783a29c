/*
 * Exception type that adds no state to System.Exception.
 */
namespace HttpLib
{
	/// <summary>
	/// Internal, as no access modifier is given.
	/// </summary>
	class ElcError : System.Exception
	{
		public ElcError(string message)
			: base(message)
		{}

		public ElcError(string message, System.Exception innerException)
		: base(message, innerException)
		{}
	}
}
