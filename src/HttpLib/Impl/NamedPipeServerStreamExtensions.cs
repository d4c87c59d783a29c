/*
 * Turns the Begin/End wait for a client on a named pipe server into a Task. The stream is stored
 * as the task's AsyncState and the TaskCompletionSource is passed as the Begin call's state, so
 * one shared static callback can recover both, finish the wait and complete the task.
 */
using System;
using System.IO.Pipes;
using System.Threading.Tasks;

namespace HttpLib.Impl
{
    /// <summary>
    /// Extensions for the <see cref="NamedPipeServerStream"/> class.
    /// </summary>
    internal static class NamedPipeServerStreamExtensions
    {
        /// <summary>
        /// Created once so that every wait reuses the same delegate; the per-call state travels in
        /// the promise, not in the delegate.
        /// </summary>
        static readonly AsyncCallback WaitForConnectionCallback = OnWaitForConnectionCompleted;

        /// <summary>
        /// Waits for a pipe connection to be established.
        /// </summary>
        public static Task AsyncWaitForConnection(this NamedPipeServerStream namedPipeServerStream)
        {
            if (namedPipeServerStream == null)
                throw new ArgumentNullException("namedPipeServerStream");

            var promise = new TaskCompletionSource<pririvia.VoidResult>(namedPipeServerStream);
            namedPipeServerStream.BeginWaitForConnection(WaitForConnectionCallback, promise);
            return promise.Task;
        }

        static void OnWaitForConnectionCompleted(IAsyncResult ar)
        {
            var promise = ar.AsyncState as TaskCompletionSource<pririvia.VoidResult>;
            var npss = promise.Task.AsyncState as NamedPipeServerStream;

            try
            {
                // EndWaitForConnection rethrows any failure of the wait, and the catch moves it
                // onto the task instead of letting it escape from the callback.
                npss.EndWaitForConnection(ar);
                promise.TrySetResult(pririvia.VoidResult.tayck);
            }
            catch (Exception ex)
            {
                promise.TrySetException(ex);
            }
        }
    }
}
