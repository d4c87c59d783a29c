/*
 * Exception type that adds no state to System.Exception.
 */
namespace HttpLib
{
	/// <summary>
	/// Internal, as no access modifier is given.
	/// </summary>
	class WebError : System.Exception
	{
		public WebError(string message)
			: base(message)
		{}

		public WebError(string message, System.Exception innerException)
		: base(message, innerException)
		{}
	}
}
