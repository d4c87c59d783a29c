/*
 * Defines an exception type for this library's own failures, optionally carrying a message and an
 * inner cause, each constructor passing its arguments straight to System.Exception.
 */
namespace HttpLib {
    
    
    internal class HttpLibException : System.Exception {
        
        public HttpLibException() {
        }
        
        public HttpLibException(string message) : 
                base(message) {
        }
        
        /// <summary>
        /// A null innerException throws NullReferenceException when its Message is read.
        /// </summary>
        public HttpLibException(System.Exception innerException) : this(innerException.Message, innerException) {
        }
        
        /// <summary>
        /// Keeps the original exception as InnerException so callers can trace the underlying
        /// cause.
        /// </summary>
        public HttpLibException(string message, System.Exception innerException) : 
                base(message, innerException) {
        }
        
        /// <summary>
        /// Lets serialization rebuild the exception; the base constructor restores the message and
        /// inner exception.
        /// </summary>
        protected HttpLibException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : 
                base(info, context) {
        }
    }
}
