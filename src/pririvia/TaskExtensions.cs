using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace pririvia
{
    /// <summary>
    /// Task extension NET 4.0.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static class TaskExtensions
    {
        /// <summary>
        /// Gets an awaiter for the task.
        /// </summary>
        /// <param name="task">The task to await.</param>
        /// <returns>The awaiter.</returns>
        public static TaskAwaiter GetAwaiter(this Task task)
        {
            return task.GetAwaiter();
        }

        /// <summary>
        /// Gets an awaiter for the task.
        /// </summary>
        /// <typeparam name="TResult">The result type.</typeparam>
        /// <param name="task">The task to await.</param>
        /// <returns>The awaiter.</returns>
        public static TaskAwaiter<TResult> GetAwaiter<TResult>(this Task<TResult> task)
        {
            return task.GetAwaiter();
        }

        /// <summary>
        /// Creates an awaitable for the task.
        /// </summary>
        /// <param name="task">The task to await.</param>
        /// <param name="continueOnCapturedContext">True to continue on the captured context.</param>
        /// <returns>The awaitable.</returns>
        public static ConfiguredTaskAwaitable ConfigureAwait(this Task task, bool continueOnCapturedContext)
        {
            return task.ConfigureAwait(continueOnCapturedContext);
        }

        /// <summary>
        /// Creates an awaitable for the task.
        /// </summary>
        /// <typeparam name="TResult">The result type.</typeparam>
        /// <param name="task">The task to await.</param>
        /// <param name="continueOnCapturedContext">True to continue on the captured context.</param>
        /// <returns>The awaitable.</returns>
        public static ConfiguredTaskAwaitable<TResult> ConfigureAwait<TResult>(this Task<TResult> task, bool continueOnCapturedContext)
        {
            return task.ConfigureAwait(continueOnCapturedContext);
        }

        /// <summary>
        /// Waits for the task and returns its result.
        /// </summary>
        /// <typeparam name="TResult">The result type.</typeparam>
        /// <param name="task">The task.</param>
        /// <returns>The result.</returns>
        public static TResult WaitForResult<TResult>(this Task<TResult> task)
        {
            WaitAndUnwrap(task);
            return task.Result;
        }

        /// <summary>
        /// Waits for the task within the timeout and returns its result.
        /// </summary>
        /// <typeparam name="TResult">The result type.</typeparam>
        /// <param name="task">The task.</param>
        /// <param name="millisecondsTimeout">The timeout in milliseconds.</param>
        /// <param name="result">The result.</param>
        /// <returns>True if the task completed within the timeout.</returns>
        public static bool TryGetResult<TResult>(this Task<TResult> task, int millisecondsTimeout, out TResult result)
        {
            if (!WaitAndUnwrap(task, millisecondsTimeout))
            {
                result = default(TResult);
                return false;
            }
            result = task.Result;
            return true;
        }

        /// <summary>
        /// Waits for the task, rethrowing the inner exception.
        /// </summary>
        /// <param name="task">The task.</param>
        public static void WaitAndUnwrap(this Task task)
        {
            try
            {
                task.Wait();
            }
            catch (AggregateException ex)
            {
                ExceptionHelper.Rethrow(ex.InnerException ?? ex);
            }
            EnsureRanToCompletion(task);
        }

        /// <summary>
        /// Waits for the task within the timeout, rethrowing the inner exception.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="millisecondsTimeout">The timeout in milliseconds.</param>
        /// <returns>True if the task completed within the timeout.</returns>
        public static bool WaitAndUnwrap(this Task task, TimeSpan timeout)
        {
            return WaitAndUnwrap(task, timeout == System.Threading.Timeout.InfiniteTimeSpan ? -1 : (int)Math.Min(int.MaxValue, Math.Max(0, timeout.TotalMilliseconds)));
        }

        /// <summary>
        /// Waits for the task within the timeout, rethrowing the inner exception.
        /// </summary>
        public static bool WaitAndUnwrap(this Task task, int millisecondsTimeout)
        {
            try
            {
                if (!task.Wait(millisecondsTimeout))
                    return false;
            }
            catch (AggregateException ex)
            {
                ExceptionHelper.Rethrow(ex.InnerException ?? ex);
            }
            EnsureRanToCompletion(task);
            return true;
        }

        /// <summary>
        /// Applies a timeout to the task.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="millisecondsTimeout">The timeout in milliseconds.</param>
        /// <returns>The task with the timeout.</returns>
        public static Task WithTimeout(this Task task, int millisecondsTimeout)
        {
            if (millisecondsTimeout == 0 || millisecondsTimeout == -1)
                return task;

            TimeSpan timeout = new TimeSpan(0, 0, 0, 0, millisecondsTimeout);
            return TaskTimeout.TimeoutAfter(task, timeout);
        }

        /// <summary>
        /// Applies a timeout to the task.
        /// </summary>
        /// <typeparam name="T">The result type.</typeparam>
        /// <param name="task">The task.</param>
        /// <param name="millisecondsTimeout">The timeout in milliseconds.</param>
        /// <returns>The task with the timeout.</returns>
        public static Task<T> WithTimeout<T>(this Task<T> task, int millisecondsTimeout)
        {
            if (millisecondsTimeout == 0 || millisecondsTimeout == -1)
                return task;

            TimeSpan timeout = new TimeSpan(0, 0, 0, 0, millisecondsTimeout);
            return TaskTimeout.TimeoutAfter<T>(task, timeout);
        }

        /// <summary>
        /// Returns true if the task completed without fault or cancellation.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <returns>True if successful.</returns>
        public static bool IsSucceeded(this Task task)
        {
            if (task == null)
                throw new ArgumentNullException("task");
            return task.IsCompleted && !task.IsFaulted && !task.IsCanceled;
        }

        /// <summary>
        /// Returns true if the task completed with a fault or cancellation.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <returns>True if unsuccessful.</returns>
        public static bool IsUnsuccessful(this Task task)
        {
            if (task == null)
                throw new ArgumentNullException("task");
            return task.IsCompleted && (task.IsFaulted || task.IsCanceled);
        }

        /// <summary>
        /// Continues the task on the default scheduler.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="continuation">The continuation.</param>
        /// <returns>The continuation task.</returns>
        public static Task ContinueOnDefault(this Task task, Action<Task> continuation)
        {
            if (task == null)
                throw new ArgumentNullException("task");
            if (continuation == null)
                throw new ArgumentNullException("continuation");
            return ContinueWithDefault(task, continuation, CancellationToken.None, TaskContinuationOptions.None);
        }

        /// <summary>
        /// Continues the task on the default scheduler.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="continuation">The continuation.</param>
        /// <param name="state">The state passed to the continuation.</param>
        /// <returns>The continuation task.</returns>
        public static Task ContinueOnDefault(this Task task, Action<Task, object> continuation, object state)
        {
            if (task == null)
                throw new ArgumentNullException("task");
            if (continuation == null)
                throw new ArgumentNullException("continuation");
            return task.ContinueWith(t => continuation(t, state), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default);
        }

        /// <summary>
        /// Continues the task on the default scheduler.
        /// </summary>
        /// <typeparam name="TContinuationResult">The continuation result type.</typeparam>
        /// <param name="task">The task.</param>
        /// <param name="continuation">The continuation.</param>
        /// <returns>The continuation task.</returns>
        public static Task<TContinuationResult> ContinueOnDefault<TContinuationResult>(this Task task, Func<Task, TContinuationResult> continuation)
        {
            if (task == null)
                throw new ArgumentNullException("task");
            if (continuation == null)
                throw new ArgumentNullException("continuation");
            return ContinueWithDefault<TContinuationResult>(task, continuation, CancellationToken.None, TaskContinuationOptions.None);
        }

        /// <summary>
        /// Continues the task on the default scheduler.
        /// </summary>
        /// <typeparam name="TOriginalResult">The original result type.</typeparam>
        /// <typeparam name="TContinuationResult">The continuation result type.</typeparam>
        /// <param name="task">The task.</param>
        /// <param name="continuation">The continuation.</param>
        /// <returns>The continuation task.</returns>
        public static Task<TContinuationResult> ContinueOnDefault<TOriginalResult, TContinuationResult>(this Task<TOriginalResult> task, Func<Task<TOriginalResult>, TContinuationResult> continuation)
        {
            if (task == null)
                throw new ArgumentNullException("task");
            if (continuation == null)
                throw new ArgumentNullException("continuation");
            return ContinueWithDefault<TOriginalResult, TContinuationResult>(task, continuation, CancellationToken.None, TaskContinuationOptions.None);
        }

        /// <summary>
        /// Creates a completed task holding the value.
        /// </summary>
        /// <typeparam name="TValue">The value type.</typeparam>
        /// <param name="value">The value.</param>
        /// <returns>The completed task.</returns>
        public static Task<TValue> ToCompletedTask<TValue>(this TValue value)
        {
            return TaskHelper.FromResult<TValue>(value);
        }

        /// <summary>
        /// Returns the task as is.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <returns>The task.</returns>
        public static Task AsTask(this Task task)
        {
            return task;
        }

        /// <summary>
        /// Returns the task as is.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <returns>The task.</returns>
        public static Task AsPlainTask(this Task task)
        {
            return task;
        }

        /// <summary>
        /// Waits for the task, rethrowing the first inner exception.
        /// </summary>
        /// <param name="task">The task.</param>
        public static void WaitAndRethrow(this Task task)
        {
            try
            {
                task.Wait();
            }
            catch (AggregateException ex)
            {
                ExceptionHelper.Rethrow(ex.InnerExceptions.First());
            }
        }

        /// <summary>
        /// Waits for the task within the timeout, rethrowing the first inner exception.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="timeout">The timeout.</param>
        /// <returns>True if the task completed within the timeout.</returns>
        public static bool WaitAndRethrow(this Task task, TimeSpan timeout)
        {
            try
            {
                return task.Wait(timeout);
            }
            catch (AggregateException ex)
            {
                ExceptionHelper.Rethrow(ex.InnerExceptions.First());
                return false;
            }
        }

        /// <summary>
        /// Projects the result of the task.
        /// </summary>
        /// <typeparam name="TA">The source type.</typeparam>
        /// <typeparam name="TR">The result type.</typeparam>
        /// <param name="sourceTask">The source task.</param>
        /// <param name="selectFunc">The projection.</param>
        /// <returns>The projected task.</returns>
        public static Task<TR> Select<TA, TR>(this Task<TA> sourceTask, Func<TA, TR> selectFunc)
        {
            if (sourceTask == null)
                throw new ArgumentNullException("sourceTask");
            if (selectFunc == null)
                throw new ArgumentNullException("selectFunc");
            return SelectCore<TA, TR>(sourceTask, selectFunc);
        }

        /// <summary>
        /// Projects the result of the task.
        /// </summary>
        /// <typeparam name="TA">The source type.</typeparam>
        /// <typeparam name="TR">The result type.</typeparam>
        /// <param name="sourceTask">The source task.</param>
        /// <param name="selectFunc">The projection.</param>
        /// <returns>The projected task.</returns>
        public static async Task<TR> SelectCore<TA, TR>(this Task<TA> sourceTask, Func<TA, TR> selectFunc)
        {
            TA source = await sourceTask.ConfigureAwait(false);
            return selectFunc(source);
        }

        /// <summary>
        /// Projects the result of the task into another task.
        /// </summary>
        /// <typeparam name="TA">The source type.</typeparam>
        /// <typeparam name="TR">The result type.</typeparam>
        /// <param name="sourceTask">The source task.</param>
        /// <param name="selectManyFunc">The projection.</param>
        /// <returns>The projected task.</returns>
        public static Task<TR> SelectMany<TA, TR>(this Task<TA> sourceTask, Func<TA, Task<TR>> selectManyFunc)
        {
            if (sourceTask == null)
                throw new ArgumentNullException("sourceTask");
            if (selectManyFunc == null)
                throw new ArgumentNullException("selectManyFunc");
            return SelectManyCore<TA, TR>(sourceTask, selectManyFunc);
        }

        /// <summary>
        /// Projects the result of the task into another task.
        /// </summary>
        /// <typeparam name="TA">The source type.</typeparam>
        /// <typeparam name="TR">The result type.</typeparam>
        /// <param name="sourceTask">The source task.</param>
        /// <param name="selectManyFunc">The projection.</param>
        /// <returns>The projected task.</returns>
        public static async Task<TR> SelectManyCore<TA, TR>(this Task<TA> sourceTask, Func<TA, Task<TR>> selectManyFunc)
        {
            TA source = await sourceTask.ConfigureAwait(false);
            return await selectManyFunc(source).ConfigureAwait(false);
        }

        /// <summary>
        /// Projects the result of the task into another task and combines both results.
        /// </summary>
        /// <typeparam name="TA1">The source type.</typeparam>
        /// <typeparam name="TA2">The intermediate type.</typeparam>
        /// <typeparam name="TR">The result type.</typeparam>
        /// <param name="sourceTask">The source task.</param>
        /// <param name="selectManyFunc">The projection.</param>
        /// <param name="projectionFunc">The result selector.</param>
        /// <returns>The projected task.</returns>
        public static Task<TR> SelectMany<TA1, TA2, TR>(this Task<TA1> sourceTask, Func<TA1, Task<TA2>> selectManyFunc, Func<TA1, TA2, TR> projectionFunc)
        {
            if (sourceTask == null)
                throw new ArgumentNullException("sourceTask");
            if (selectManyFunc == null)
                throw new ArgumentNullException("selectManyFunc");
            if (projectionFunc == null)
                throw new ArgumentNullException("projectionFunc");
            return SelectMany<TA1, TR>(sourceTask, a => SelectMany<TA2, TR>(selectManyFunc(a), b => ToCompletedTask<TR>(projectionFunc(a, b))));
        }

        /// <summary>
        /// Chains the task into another task.
        /// </summary>
        /// <typeparam name="TA">The source type.</typeparam>
        /// <typeparam name="TR">The result type.</typeparam>
        /// <param name="sourceTask">The source task.</param>
        /// <param name="selectManyFunc">The projection.</param>
        /// <returns>The chained task.</returns>
        public static Task<TR> Then<TA, TR>(this Task<TA> sourceTask, Func<TA, Task<TR>> selectManyFunc)
        {
            return SelectMany<TA, TR>(sourceTask, selectManyFunc);
        }

        /// <summary>
        /// Lets the task run without waiting for it.
        /// </summary>
        /// <param name="task">The task.</param>
        public static void Forget(this Task task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            if (task.IsCompleted)
            {
                _ = task.Exception;
                return;
            }
            ContinueOnDefault(task, t => { _ = t.Exception; });
        }

        private static Task ContinueWithDefault(Task task, Action<Task> continuation, CancellationToken cancellationToken, TaskContinuationOptions continuationOptions)
        {
            return task.ContinueWith(continuation, cancellationToken, continuationOptions, TaskScheduler.Default);
        }

        private static Task<TContinuation> ContinueWithDefault<TContinuation>(Task task, Func<Task, TContinuation> continuation, CancellationToken cancellationToken, TaskContinuationOptions continuationOptions)
        {
            return task.ContinueWith<TContinuation>(continuation, cancellationToken, continuationOptions, TaskScheduler.Default);
        }

        private static Task<TContinuation> ContinueWithDefault<TOriginal, TContinuation>(Task<TOriginal> task, Func<Task<TOriginal>, TContinuation> continuation, CancellationToken cancellationToken, TaskContinuationOptions continuationOptions)
        {
            return task.ContinueWith<TContinuation>(continuation, cancellationToken, continuationOptions, TaskScheduler.Default);
        }

        private static void EnsureRanToCompletion(this Task task)
        {
            if (task.Status != TaskStatus.RanToCompletion)
                throw new InvalidOperationException("Unexpected task state: " + task.Status.ToString());
        }
    }
}
