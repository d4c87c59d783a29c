/*
 * A plain exception subclass whose constructors pass message and cause unchanged to
 * System.Exception.
 */
namespace HttpLib;

class HttpLibException : System.Exception {
	public HttpLibException() {
	}

	public HttpLibException(string? message) : base(message) {
	}

	public HttpLibException(string? message, System.Exception? innerException) : base(
	  message,
	  innerException
	) {
	}
}
