/*
 * Turns an exception raised while processing a dataflow request into a failed result. Each path
 * first logs, then builds the failure, marks the request failed, and returns the failure cast to
 * the caller's result type. A Tls13Exception keeps its own alert, a FormatException (used here as
 * SyntaxException) is wrapped in a Tls13SyntaxException, and any other exception is converted
 * directly.
 */
using System;
using DataflowFailure = pririvia.DataflowFailure;
using DataflowRequest = pririvia.DataflowRequest;
using ILog = pririvia.Logger;
using Log2 = Rebex.LogHelper;
using SyntaxException = System.FormatException;

namespace Rebex.Net.Tls13
{
    internal class TnPerfWorkflowLog
    {
        public const string RequestPartialyMessageFormat = "Request processed only partially by dataflow ({0}).";

        /// <summary>
        /// The {0} slot receives the request and {1} the exception.
        /// </summary>
        public const string RequestProcessingErrorMessageFormat = "An error occurred while processing request: {0}\n{1}";


        public static pririvia.Tls13Result<TOutput> CreateExceptionFlow<TOutput>(
            Exception exception,
            DataflowRequest data,
            ILog log)
        {
            var tlsException = exception as Tls13Exception;

            if (tlsException != null)
            {
                WriteExceptionToLog(log, exception, data);

                // The failure carries the alert already stored on the TLS exception.
                var result = new DataflowFailure(tlsException.Tls13Alert, (pririvia.Optional<Exception>)tlsException, false);

                data.Fail(tlsException);

                return (pririvia.Tls13Result<TOutput>)result;
            }
            else
            {
                var syntaxException = exception as SyntaxException;

                if (syntaxException != null)
                {
                    WriteExceptionToLog(log, syntaxException, data);

                    // The wrapper keeps the original message and holds the FormatException as its
                    // inner exception.
                    var result = (DataflowFailure)new Tls13SyntaxException(
                        syntaxException.Message,
                        syntaxException);

                    // The request is failed with the original FormatException, not with the
                    // wrapper.
                    data.Fail(syntaxException);

                    return (pririvia.Tls13Result<TOutput>)result;
                }
                else
                {
                    WriteExceptionToLog(log, exception, data);

                    var result = (DataflowFailure)exception;

                    data.Fail(exception);

                    return (pririvia.Tls13Result<TOutput>)result;
                }
            }
        }


        public static void WriteExceptionToLog(ILog log,
            Exception exception,
            DataflowRequest data)
        {
            // Cancellations are logged at Debug level and every other exception at Error level.
            var level = exception is OperationCanceledException ? LogLevel.Debug : LogLevel.Error;
            Log2.Write(log, level, "TLS", RequestProcessingErrorMessageFormat, data, exception);
        }
    }
}
