/*
 * Exception type that reuses an inner exception's message and keeps it as the cause.
 */
namespace HttpLib {
    class HttpLibException : System.Exception {
        /// <summary>
        /// A null innerException throws NullReferenceException when its Message is read.
        /// </summary>
        public HttpLibException(System.Exception innerException) : this(innerException.Message, innerException) {
        }
        public HttpLibException(string message, System.Exception innerException) : base(message, innerException) {
        }
    }
}
