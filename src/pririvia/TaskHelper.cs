/*
 * Supplies task helpers that the .NET Framework 4.0 Task type does not offer, built mostly from
 * TaskCompletionSource objects. Timers, token registrations, or delegates handed to TaskExtensions.ContinueOnDefault
 * and TaskExtensions.ContinueOnDefault complete those sources. The static constructor builds shared finished tasks and
 * reusable delegates that receive their target as a state argument, then subscribes once to
 * unobserved task exceptions, counting them and marking them observed. Delay pairs a timer and a
 * token registration in one DisposableHelper object so they can be released together. WhenAll and
 * WhenAny first gather the unfinished tasks in a tjbqw list, then either finish at once or wait on
 * those tasks. CryptographicObjectCollection creates a klrxe on each request and keeps it in its
 * list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Security.Cryptography;

using pririvia;

namespace pririvia
{
    /// <summary>
    /// Provides helper methods for working with tasks.
    /// </summary>
    [DebuggerStepThrough]
    internal static class TaskHelper
    {
        /// <summary>
        /// Holds minus one millisecond, set in the static constructor. Delay treats it as "never
        /// time out", and passing the same value as the Timer period makes the timer fire only
        /// once.
        /// </summary>
        public static readonly TimeSpan Infinite;

        /// <summary>
        /// A finished Task&lt;object&gt; with a null result, shared by CompletedTask and ZeroDelay.
        /// Delay returns it for a zero delay and WhenAll(params Task[]) returns it for no tasks, so
        /// those calls allocate nothing.
        /// </summary>
        private static readonly Task completedTask;

        /// <summary>
        /// ZeroTask, TrueTask and FalseTask hand out these cached finished tasks; a finished task
        /// never changes state, so one instance can go to every caller.
        /// </summary>
        private static readonly Task<int> zeroTask;

        private static readonly Task<bool> trueTask;

        private static readonly Task<bool> falseTask;

        /// <summary>
        /// Cancels the Task&lt;object&gt; completion source it receives as state, and is registered
        /// on the token in Delay. TrySetCanceled leaves the source untouched if the timer has
        /// already finished it.
        /// </summary>
        private static readonly Action<object> cancelCompletionSource;

        /// <summary>
        /// Disposes whatever IDisposable it receives as state; Delay hands it to TaskExtensions.ContinueOnDefault
        /// together with the timer and registration cleanup object.
        /// </summary>
        private static readonly Action<Task, object> disposeState;

        /// <summary>
        /// Timer callback that finishes the Task&lt;object&gt; completion source passed as timer
        /// state with a null result; TrySetResult has no effect once cancellation has already won.
        /// </summary>
        private static readonly TimerCallback completeCompletionSource;

        /// <summary>
        /// These three delegates are used by SetWhenAllResult over the finished task collection:
        /// faulted tasks are picked first, then cancelled ones.
        /// </summary>
        private static readonly Func<Task, bool> isFaulted;

        /// <summary>
        /// Task.Exception is an AggregateException, so InnerException yields only its first inner
        /// exception for each faulted task.
        /// </summary>
        private static readonly Func<Task, Exception> getInnerException;

        private static readonly Func<Task, bool> isCanceled;

        /// <summary>
        /// Sets a TaskCompletionSource&lt;Task&gt; result to the task it is called with;
        /// TrySetResult lets only the first finishing task win when several share one source.
        /// </summary>
        private static readonly Action<Task, object> setCompletedTask;

        /// <summary>
        /// Set to typeof(Task); WhenAnyCore compares the task type with it to choose between
        /// setCompletedTask and TaskResultSetter.
        /// </summary>
        private static readonly Type voidResultType;

        /// <summary>
        /// Creates and starts a new <see cref="Task"/>.
        /// </summary>
        /// <param name="action">The delegate that represents the code to execute in the task.</param>
        /// <returns>The started task.</returns>
        /// <remarks>
        /// This is a shortcut for
        /// <code lang="cs">
        /// <![CDATA[
        /// Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        /// ]]>
        /// </code>
        /// </remarks>
        public static Task StartNew(Action action)
        {
            // Passing TaskScheduler.Default keeps the work on the thread pool even when called
            // from a task running on another scheduler, which StartNew would otherwise pick up
            // through TaskScheduler.Current.
            return Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }

        /// <summary>
        /// Creates and starts a new <see cref="Task"/>.
        /// </summary>
        /// <param name="action">The delegate that represents the code to execute in the task.</param>
        /// <param name="state">An object that contains data to be used by the action delegate.</param>
        /// <returns>The started task.</returns>
        /// <remarks>
        /// This is a shortcut for
        /// <code lang="cs">
        /// <![CDATA[
        /// Task.Factory.StartNew((Action<object>)action, (object)state, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        /// ]]>
        /// </code>
        /// </remarks>
        public static Task StartNewWithState(Action<object> action, object state)
        {
            // The state object becomes the started task's AsyncState.
            return Task.Factory.StartNew(action, state, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }

        /// <summary>
        /// Creates and starts a new <see cref="Task{TResult}"/>.
        /// </summary>
        /// <typeparam name="TResult">The type of the result created by the task.</typeparam>
        /// <param name="function">The delegate that represents the code to execute in the task.</param>
        /// <returns>The started task.</returns>
        /// <remarks>
        /// This is a shortcut for
        /// <code lang="cs">
        /// <![CDATA[
        /// Task.Factory.StartNew(function, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        /// ]]>
        /// </code>
        /// </remarks>
        public static Task<TResult> StartNewFunc<TResult>(Func<TResult> function)
        {
            return Task.Factory.StartNew<TResult>(function, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }

        /// <summary>
        /// Creates and starts a new <see cref="Task{TResult}"/>.
        /// </summary>
        /// <typeparam name="TResult">The type of the result created by the task.</typeparam>
        /// <param name="function">The delegate that represents the code to execute in the task.</param>
        /// <param name="state">An object that contains data to be used by the action delegate.</param>
        /// <returns>The started task.</returns>
        /// <remarks>
        /// This is a shortcut for
        /// <code lang="cs">
        /// <![CDATA[
        /// Task.Factory.StartNew((Func<object, TResult>)function, (object)state, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        /// ]]>
        /// </code>
        /// </remarks>
        public static Task<TResult> StartNewFuncWithState<TResult>(Func<object, TResult> function, object state)
        {
            // BeginExecute uses this overload, which is how its caller's state object ends up as
            // the returned IAsyncResult's AsyncState.
            return Task.Factory.StartNew<TResult>(function, state, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }

        /// <summary>
        /// Creates and starts a new <see cref="Task"/>.
        /// <para>The returned task represents the <see cref="Task"/> returned by <paramref name="function"/>. </para>
        /// </summary>
        /// <param name="function">The delegate that represents the code to execute in the task.</param>
        /// <returns>The started task.</returns>
        /// <remarks>
        /// This is a shortcut for
        /// <code lang="cs">
        /// <![CDATA[
        /// Task.Factory.StartNew(function, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap();
        /// ]]>
        /// </code>
        /// </remarks>
        public static Task StartNewUnwrapped(Func<Task> function)
        {
            // Unwrap returns a proxy that finishes only when the task returned by function
            // finishes, taking on its fault or cancellation. Without it the caller would get a
            // Task<Task> that finishes as soon as function returns.
            return Task.Factory.StartNew<Task>(function, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap();
        }

        /// <summary>
        /// Creates and starts a new <see cref="Task{TResult}"/>.
        /// <para>The returned task represents the <see cref="Task{TResult}"/> returned by <paramref name="function"/>.</para>
        /// </summary>
        /// <typeparam name="TResult">The type of the result created by the task.</typeparam>
        /// <param name="function">The delegate that represents the code to execute in the task.</param>
        /// <returns>The started task.</returns>
        /// <remarks>
        /// This is a shortcut for
        /// <code lang="cs">
        /// <![CDATA[
        /// Task.Factory.StartNew(function, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap();
        /// ]]>
        /// </code>
        /// </remarks>
        public static Task<TResult> StartNewUnwrappedResult<TResult>(Func<Task<TResult>> function)
        {
            return Task.Factory.StartNew<Task<TResult>>(function, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap();
        }

        /// <summary>
        /// Creates a <see cref="Task"/> for the exception <paramref name="exception"/>.
        /// </summary>
        /// <param name="exception">An exception that belongs to the Task</param>
        /// <returns>A faulted task.</returns>
        public static Task FromException(Exception exception)
        {
            // Task<object> derives from Task, so the generic overload serves this one; the
            // exception is later reported wrapped in the task's AggregateException.
            return FromException<object>(exception);
        }

        /// <summary>
        /// Creates a <see cref="Task{TResult}"/> for the exception <paramref name="exception"/>.
        /// </summary>
        /// <typeparam name="TResult">The type of the result created by the task.</typeparam>
        /// <param name="exception">An exception that belongs to the Task</param>
        /// <returns>A faulted task.</returns>
        public static Task<TResult> FromException<TResult>(Exception exception)
        {
            TaskCompletionSource<TResult> source;
            source = new TaskCompletionSource<TResult>();
            // SetException puts the task in the Faulted state before it is returned; a null
            // exception makes SetException throw ArgumentNullException instead of producing a
            // task.
            source.SetException(exception);
            return source.Task;
        }

        /// <summary>
        /// Creates a <see cref="Task{TResult}"/> with a result set to <paramref name="result"/>. This task is in the <see cref="TaskStatus.RanToCompletion"/> state.
        /// </summary>
        /// <typeparam name="TResult">The type of the result created by the task.</typeparam>
        /// <param name="result">The result of the task.</param>
        /// <returns>A <see cref="Task{TResult}"/> whose result is set to <paramref name="result"/>.</returns>
        public static Task<TResult> FromResult<TResult>(TResult result)
        {
            TaskCompletionSource<TResult> source;
            source = new TaskCompletionSource<TResult>();
            // The task is already finished when returned, so Result never blocks and continuations
            // attached later run straight away.
            source.SetResult(result);
            return source.Task;
        }

        /// <summary>
        /// Creates a task from the result of the execution of the specified function.
        /// </summary>
        /// <typeparam name="TResult">The type of the result created by the task.</typeparam>
        /// <param name="originalFunction">The function that must be executed inside the task context.</param>
        /// <returns>The task that holds the result of the execution of the specified function.</returns>
        /// <remarks>If there is an exception when executing the function, then it will be stored in the Exception property of the returned task.</remarks>
        public static Task<TResult> FromFunction<TResult>(Func<TResult> originalFunction)
        {
            // A null function becomes a faulted task rather than a thrown exception, so the caller
            // always gets a task back.
            if (originalFunction == null)
                return FromException<TResult>(new ArgumentNullException("originalFunction"));

            var source = new TaskCompletionSource<TResult>();
            try
            {
                // The function runs synchronously on the calling thread. The returned task is
                // therefore always already finished, either RanToCompletion with the value or
                // Faulted with the exception caught below.
                TResult result = originalFunction.Invoke();
                source.TrySetResult(result);
            }
            catch (Exception ex)
            {
                source.TrySetException(ex);
            }
            return source.Task;
        }

        /// <summary>
        /// Creates a task from the result of the execution of the specified function.
        /// </summary>
        /// <param name="originalFunction">The function that must be executed inside the task context.</param>
        /// <returns>The task that holds the result of the execution of the specified function.</returns>
        /// <remarks>If there is an exception when executing the function, then it will be stored in the Exception property of the returned task.</remarks>
        public static Task FromTaskFunction(Func<Task> originalFunction)
        {
            // As in FromFunction, a null function yields a faulted task instead of throwing.
            if (originalFunction == null)
                return FromException(new ArgumentNullException("originalFunction"));

            try
            {
                // The function's own task is returned unchanged, so its later fault or
                // cancellation reaches the caller as is; a null returned by the function also
                // passes through as null.
                return originalFunction.Invoke();
            }
            catch (Exception ex)
            {
                // Only an exception thrown synchronously by the function lands here. It is handed
                // to a new TaskSource<object> through TrySetException, and that object's Task is returned as the
                // task.
                TaskSource<object> source = new TaskSource<object>();
                source.TrySetException(ex);
                return source.Task;
            }
        }

        /// <summary>
        /// Creates a task from the result of the execution of the specified function.
        /// </summary>
        /// <typeparam name="TResult">The type of the result created by the task.</typeparam>
        /// <param name="originalFunction">The function that must be executed inside the task context.</param>
        /// <returns>The task that holds the result of the execution of the specified function.</returns>
        /// <remarks>If there is an exception when executing the function, then it will be stored in the Exception property of the returned task.</remarks>
        public static Task<TResult> FromTaskFunctionOfResult<TResult>(Func<Task<TResult>> originalFunction)
        {
            if (originalFunction == null)
                return FromException<TResult>(new ArgumentNullException("originalFunction"));

            try
            {
                // Same rule as FromTaskFunction: only a synchronous throw is caught, and a
                // returned task passes through unchanged.
                return originalFunction.Invoke();
            }
            catch (Exception ex)
            {
                TaskSource<TResult> source = new TaskSource<TResult>();
                source.TrySetException(ex);
                return source.Task;
            }
        }

        /// <summary>
        /// Gets an already completed task.
        /// </summary>
        /// <value>An already completed task.</value>
        public static Task CompletedTask
        {
            get { return completedTask; }
        }

        /// <summary>
        /// Indicates whether the unobserved task exceptions are being listened to.
        /// </summary>
        /// <value><c>true</c> if the unobserved task exception event is enabled and listened to.</value>
        public static bool IsListening
        {
            // CompareExchange with -1 as both value and comparand writes only if the field already
            // holds -1. The shown code stores only 0 and 1, so this acts as an atomic read. The
            // result is true only while the handler is attached and the enabled flag is still on.
            get { return IsUnobservedExceptionEventEnabled && Interlocked.CompareExchange(ref listeningState, -1, -1) == 1; }
        }

        /// <summary>
        /// Gets an <see cref="Int32"/> value greater than or equal to zero representing the number of unobserved task exceptions that were observed.
        /// </summary>
        public static int UnobservedExceptionCount
        {
            // Only OnUnobservedTaskException increments this, and nothing in the shown code resets
            // it, so it keeps growing for the life of the app domain.
            get { return unobservedExceptionCount; }
        }

        /// <summary>
        /// Gets a task representing the <see cref="Int32"/> value 0.
        /// </summary>
        /// <value>The task that represents the <see cref="Int32"/> value of 0.</value>
        public static Task<int> ZeroTask
        {
            get { return zeroTask; }
        }

        /// <summary>
        /// Gets a task representing the <see cref="Boolean"/> value <c>true</c>.
        /// </summary>
        /// <value>The task that represents the <see cref="Boolean"/> value of <c>true</c>.</value>
        public static Task<bool> TrueTask
        {
            get { return trueTask; }
        }

        /// <summary>
        /// Gets a task representing the <see cref="Boolean"/> value <c>false</c>.
        /// </summary>
        /// <value>The task that represents the <see cref="Boolean"/> value of <c>false</c>.</value>
        public static Task<bool> FalseTask
        {
            get { return falseTask; }
        }

        /// <summary>
        /// Gets a task representing <see cref="TimeSpan.Zero"/>.
        /// </summary>
        /// <value>The task that represents a delay of <see cref="TimeSpan.Zero"/>.</value>
        public static Task ZeroDelay
        {
            // Returns the same shared instance that Delay returns for a zero delay.
            get { return CompletedTask; }
        }

        /// <summary>
        /// Creates a task that executes after the specified time delay.
        /// </summary>
        /// <param name="milliseconds">The time to wait before the task completes.
        /// <para>If <paramref name="milliseconds"/> is <c>-1</c>, the returned task never completes.</para>
        /// <para>If <paramref name="milliseconds"/> is <c>0</c>, an already completed task is returned.</para>
        /// </param>
        /// <returns>The task that represents the specified time delay.</returns>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// <para>The <paramref name="milliseconds"/> argument is set to a value greater than zero and of a size not supported by the timer used internally.</para>
        /// <para>-or-</para>
        /// <para><paramref name="milliseconds"/> is less than <c>-1</c>.</para>
        /// </exception>
        public static Task Delay(int milliseconds)
        {
            // -1 is let through because new TimeSpan(0, 0, 0, 0, -1) equals Infinite. For example,
            // 250 becomes a 250 ms TimeSpan, while -2 throws the exception built by ExceptionHelper.InternalAddArgumentOutOfRangeExceptionWithMessageAndParamName.
            if (milliseconds < -1)
                throw ExceptionHelper.InternalAddArgumentOutOfRangeExceptionWithMessageAndParamName("milliseconds", milliseconds, "Invalid argument.");
            return Delay(new TimeSpan(0, 0, 0, 0, milliseconds));
        }

        /// <summary>
        /// Creates a task that executes after the specified time delay.
        /// </summary>
        /// <param name="delay">The time to wait before the task completes.
        /// <para>If <paramref name="delay"/> is <see cref="TaskHelper.Infinite"/>, the returned task never completes.</para>
        /// <para>If <paramref name="delay"/> is <see cref="TimeSpan.Zero"/>, an already completed task is returned.</para>
        /// </param>
        /// <returns>The task that represents the specified time delay.</returns>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// <para>The <paramref name="delay"/> argument is set to a value greater than zero and of a size not supported by the timer used internally.</para>
        /// <para>-or-</para>
        /// <para><paramref name="delay"/> is less than <see cref="TimeSpan.Zero"/> and is not <see cref="TaskHelper.Infinite"/>.</para>
        /// </exception>
        public static Task Delay(TimeSpan delay)
        {
            // Zero and negative values are sorted out first: zero returns the shared completed
            // task, minus one millisecond (Infinite) falls through, and any other negative value,
            // such as -5 ms, throws.
            if (delay <= TimeSpan.Zero)
            {
                if (delay == TimeSpan.Zero)
                    return CompletedTask;
                if (delay != Infinite)
                    throw ExceptionHelper.InternalAddArgumentOutOfRangeExceptionWithMessageAndParamName("delay", delay, "Invalid argument.");
            }

            // For Infinite nothing ever completes tcs, so the returned task stays pending for
            // good.
            TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
            if (delay != Infinite)
                ArgumentChecks.uljnz(() => tcs.SetResult(null), e => tcs.SetException(e), delay);
            return tcs.Task;
        }

        /// <summary>
        /// Creates a task that executes after the specified time delay.
        /// </summary>
        /// <param name="milliseconds">The time to wait before the task completes.
        /// <para>If <paramref name="milliseconds"/> is <c>-1</c>, the returned task completes only when cancelled.</para>
        /// <para>If <paramref name="milliseconds"/> is <c>0</c>, an already completed task is returned.</para>
        /// </param>
        /// <param name="cancellationToken">The cancellation token used to cancel the delay.</param>
        /// <returns>The task that represents the specified time delay.</returns>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// <para>The <paramref name="milliseconds"/> argument is set to a value greater than zero and of a size not supported by the timer used internally.</para>
        /// <para>-or-</para>
        /// <para><paramref name="milliseconds"/> is less than <c>-1</c>.</para>
        /// </exception>
        /// <exception cref="TaskCanceledException">The token was cancelled before the delay has completed.</exception>
        public static Task Delay(int milliseconds, CancellationToken cancellationToken)
        {
            // -1 reaches the TimeSpan overload as Infinite, where the task can then finish only
            // through the token.
            if (milliseconds < -1)
                throw ExceptionHelper.InternalAddArgumentOutOfRangeExceptionWithMessageAndParamName("milliseconds", milliseconds, "Invalid argument.");
            return Delay(new TimeSpan(0, 0, 0, 0, milliseconds), cancellationToken);
        }
        /// <summary>
        /// Creates a task that executes after the specified time delay.
        /// </summary>
        /// <param name="delay">The time to wait before the task completes.
        /// <para>If <paramref name="delay"/> is <see cref="TaskHelper.Infinite"/>, the returned task completes only when cancelled.</para>
        /// <para>If <paramref name="delay"/> is <see cref="TimeSpan.Zero"/>, an already completed task is returned.</para>
        /// </param>
        /// <param name="cancellationToken">The cancellation token used to cancel the delay.</param>
        /// <returns>The task that represents the specified time delay.</returns>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// <para>The <paramref name="delay"/> argument is set to a value greater than zero and of a size not supported by the timer used internally.</para>
        /// <para>-or-</para>
        /// <para><paramref name="delay"/> is less than <see cref="TimeSpan.Zero"/> and is not <see cref="TaskHelper.Infinite"/>.</para>
        /// </exception>
        /// <exception cref="TaskCanceledException">The token was cancelled before the delay has completed.</exception>
        public static Task Delay(TimeSpan delay, CancellationToken cancellationToken)
        {
            // The zero check comes before the token check, so a zero delay returns the completed
            // task even when the token is already cancelled.
            if (delay <= TimeSpan.Zero)
            {
                if (delay == TimeSpan.Zero)
                    return CompletedTask;
                if (delay != Infinite)
                    throw ExceptionHelper.InternalAddArgumentOutOfRangeExceptionWithMessageAndParamName("delay", delay, "Invalid argument.");
            }
            // A cancellation already requested returns a cancelled task without creating a timer
            // or registration; it also satisfies FromCanceled's requirement that cancellation be
            // requested.
            if (cancellationToken.IsCancellationRequested)
                return FromCanceled(cancellationToken);

            var tcs = new TaskCompletionSource<object>();
            bool usingCancellationTokenRegistration = false;
            CancellationTokenRegistration ctr = default(CancellationTokenRegistration);
            // A token that cannot be cancelled, such as CancellationToken.None, gets no
            // registration. If the token is cancelled between the check above and Register,
            // Register runs cancelCompletionSource at once.
            if (cancellationToken.CanBeCanceled)
            {
                ctr = cancellationToken.Register(cancelCompletionSource, tcs);
                usingCancellationTokenRegistration = true;
            }

            IDisposable timer = null;
            // The one-shot timer finishes tcs after the delay through completeCompletionSource.
            // Whichever of timer or token acts first decides the outcome, and the other's Try call
            // does nothing.
            if (delay != Infinite)
                timer = new Timer(completeCompletionSource, tcs, delay, Infinite);

            // An infinite delay with an uncancellable token creates neither timer nor
            // registration, so the task never completes and there is nothing to release.
            if (!usingCancellationTokenRegistration && timer == null)
                return tcs.Task;

            IDisposable disposable;
            // With both resources present they are merged into one IDisposable so a single Dispose
            // releases both, the registration first and then the timer.
            if (usingCancellationTokenRegistration && timer != null)
                disposable = DisposableHelper.Combine<CancellationTokenRegistration, IDisposable>(ctr, timer);
            else if (usingCancellationTokenRegistration)
                disposable = ctr; // CancellationTokenRegistration is a struct.
            else
                disposable = timer;

            // The task, disposeState and the cleanup object go to TaskExtensions.ContinueOnDefault. disposeState
            // disposes whatever state it is called with, which ties the release of timer and
            // registration to that call.
            return TaskExtensions.ContinueOnDefault(tcs.Task, disposeState, disposable);
        }

        /// <summary>
        /// Creates a task that represents all tasks in a collection.
        /// </summary>
        /// <param name="tasks">A collection of tasks for which to wait.</param>
        /// <returns>
        /// A task that completes when all tasks in the collection have ended.
        /// If the collection is empty, the returning task becomes signaled as completed.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="tasks"/> is <c>null</c>.</exception>
        /// <exception cref="T:System.ArgumentException"><paramref name="tasks"/> contains <c>null</c>.</exception>
        public static Task WhenAll(IEnumerable<Task> tasks)
        {
            // Null is rejected here, so the exception is thrown synchronously by the call rather
            // than stored in the returned task; a null element throws from WhenAllCore the same
            // way.
            if (tasks == null)
                throw new ArgumentNullException("tasks");
            // With object as TResult, the results array holds only nulls; the Task<object[]> is
            // returned typed as a plain Task.
            return WhenAllCore<object>(tasks);
        }

        /// <summary>
        /// Creates a task that represents all tasks in a collection.
        /// </summary>
        /// <param name="tasks">A collection of tasks for which to wait.</param>
        /// <returns>
        /// A task that completes when all tasks in the collection have ended and holds their results.
        /// If the collection is empty, the returning task becomes signaled as completed.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="tasks"/> is <c>null</c>.</exception>
        /// <exception cref="T:System.ArgumentException"><paramref name="tasks"/> contains <c>null</c>.</exception>
        public static Task<TResult[]> WhenAll<TResult>(IEnumerable<Task<TResult>> tasks)
        {
            if (tasks == null)
                throw new ArgumentNullException("tasks");
            return WhenAllCore<TResult>(tasks);
        }

        /// <summary>
        /// Creates a task that represents all tasks in a collection.
        /// </summary>
        /// <param name="tasks">A collection of tasks for which to wait.</param>
        /// <returns>
        /// A task that completes when all tasks in the collection have ended.
        /// If the collection is empty, an already completed task is returned.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="tasks"/> is <c>null</c>.</exception>
        /// <exception cref="T:System.ArgumentException"><paramref name="tasks"/> contains <c>null</c>.</exception>
        public static Task WhenAll(params Task[] tasks)
        {
            if (tasks == null)
                throw new ArgumentNullException("tasks");
            // Only this overload returns the shared CompletedTask for no tasks; the other
            // overloads go through WhenAllCore and finish with an empty array.
            if (tasks.Length == 0)
                return CompletedTask;
            
            return WhenAllCore<object>(tasks);
        }

        /// <summary>
        /// Creates a task that represents all tasks in a collection.
        /// </summary>
        /// <param name="tasks">A collection of tasks for which to wait.</param>
        /// <returns>
        /// A task that completes when all tasks in the collection have ended and holds their results.
        /// If the collection is empty, the returning task becomes signaled as completed.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="tasks"/> is <c>null</c>.</exception>
        /// <exception cref="T:System.ArgumentException"><paramref name="tasks"/> contains <c>null</c>.</exception>
        public static Task<TResult[]> WhenAll<TResult>(params Task<TResult>[] tasks)
        {
            if (tasks == null)
                throw new ArgumentNullException("tasks");
            return WhenAllCore<TResult>(tasks);
        }

        /// <summary>
        /// Creates a task that completes when any task in the collection finishes.
        /// </summary>
        /// <param name="tasks">A collection of tasks for which to wait.</param>
        /// <returns>
        /// A task that represents any tasks in a collection.
        /// When a task in the collection ends, the returning task will transit to the RanToCompletion state,
        /// and the result it holds will be the first task that has ended.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="tasks"/> is <c>null</c>.</exception>
        /// <exception cref="T:System.ArgumentException"><paramref name="tasks"/> is empty or contains <c>null</c>.</exception>
        public static Task<Task> WhenAny(IEnumerable<Task> tasks)
        {
            if (tasks == null)
                throw new ArgumentNullException("tasks");
            // VoidResult is passed as the result type for non-generic tasks.
            return WhenAnyCore<Task, VoidResult>(tasks);
        }

        /// <summary>
        /// Creates a task that completes when any task in the collection finishes.
        /// </summary>
        /// <param name="tasks">A collection of tasks for which to wait.</param>
        /// <returns>
        /// A task that represents any tasks in a collection.
        /// When a task in the collection ends, the returning task will transit to the RanToCompletion state,
        /// and the result it holds will be the first task that has ended.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="tasks"/> is <c>null</c>.</exception>
        /// <exception cref="T:System.ArgumentException"><paramref name="tasks"/> is empty or contains <c>null</c>.</exception>
        public static Task<Task<TResult>> WhenAny<TResult>(IEnumerable<Task<TResult>> tasks)
        {
            if (tasks == null)
                throw new ArgumentNullException("tasks");
            return WhenAnyCore<Task<TResult>, TResult>(tasks);
        }

        /// <summary>
        /// Creates a task that completes when any task in the collection finishes.
        /// </summary>
        /// <param name="tasks">A collection of tasks for which to wait.</param>
        /// <returns>
        /// A task that represents any tasks in a collection.
        /// When a task in the collection ends, the returning task will transit to the RanToCompletion state,
        /// and the result it holds will be the first task that has ended.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="tasks"/> is <c>null</c>.</exception>
        /// <exception cref="T:System.ArgumentException"><paramref name="tasks"/> is empty or contains <c>null</c>.</exception>
        public static Task<Task> WhenAny(params Task[] tasks)
        {
            if (tasks == null)
                throw new ArgumentNullException("tasks");
            return WhenAnyCore<Task, VoidResult>(tasks);
        }

        /// <summary>
        /// Creates a task that completes when either of two tasks finishes.
        /// </summary>
        /// <param name="task1">The first task for which to wait.</param>
        /// <param name="task2">The second task for which to wait.</param>
        /// <returns>
        /// A task that represents both tasks.
        /// When one of the tasks ends, the returning task will transit to the RanToCompletion state,
        /// and the result it holds will be the first task that has ended.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="task1"/> or <paramref name="task2"/> is <c>null</c>.</exception>
        public static Task<Task<TResult>> WhenAny<TResult>(Task<TResult> task1, Task<TResult> task2)
        {
            if (task1 == null)
                throw new ArgumentNullException("task1");
            if (task2 == null)
                throw new ArgumentNullException("task2");

            var tcs = new TaskCompletionSource<Task<TResult>>();
            // task1 is checked first, so when both tasks are already finished the result is task1.
            if (task1.IsCompleted)
            {
                tcs.SetResult(task1);
                return tcs.Task;
            }
            if (task2.IsCompleted)
            {
                tcs.SetResult(task2);
                return tcs.Task;
            }
            // Each task gets TaskResultSetter<TResult>.Continuation with tcs through TaskExtensions.ContinueOnDefault;
            // the setter uses TrySetResult, so the first task to finish sets the result and the
            // other call has no effect.
            TaskExtensions.ContinueOnDefault(task1, TaskResultSetter<TResult>.Continuation, tcs);
            TaskExtensions.ContinueOnDefault(task2, TaskResultSetter<TResult>.Continuation, tcs);
            return tcs.Task;
        }

        /// <summary>
        /// Creates a task that completes when either of two tasks finishes.
        /// </summary>
        /// <param name="task1">The first task for which to wait.</param>
        /// <param name="task2">The second task for which to wait.</param>
        /// <returns>
        /// A task that represents both tasks.
        /// When one of the tasks ends, the returning task will transit to the RanToCompletion state,
        /// and the result it holds will be the first task that has ended.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="task1"/> or <paramref name="task2"/> is <c>null</c>.</exception>
        public static Task<Task> WhenAny(Task task1, Task task2)
        {
            if (task1 == null)
                throw new ArgumentNullException("task1");
            if (task2 == null)
                throw new ArgumentNullException("task2");

            var tcs = new TaskCompletionSource<Task>();
            if (task1.IsCompleted)
            {
                tcs.SetResult(task1);
                return tcs.Task;
            }
            if (task2.IsCompleted)
            {
                tcs.SetResult(task2);
                return tcs.Task;
            }
            // Same ordering and first-wins rule as the generic overload, using setCompletedTask
            // for the untyped completion source.
            TaskExtensions.ContinueOnDefault(task1, setCompletedTask, tcs);
            TaskExtensions.ContinueOnDefault(task2, setCompletedTask, tcs);
            return tcs.Task;
        }

        /// <summary>
        /// Creates a task that completes when any task in the collection finishes.
        /// </summary>
        /// <param name="tasks">A collection of tasks for which to wait.</param>
        /// <returns>
        /// A task that represents any tasks in a collection.
        /// When a task in the collection ends, the returning task will transit to the RanToCompletion state,
        /// and the result it holds will be the first task that has ended.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="tasks"/> is <c>null</c>.</exception>
        /// <exception cref="T:System.ArgumentException"><paramref name="tasks"/> is empty or contains <c>null</c>.</exception>
        public static Task<Task<TResult>> WhenAny<TResult>(params Task<TResult>[] tasks)
        {
            if (tasks == null)
                throw new ArgumentNullException("tasks");
            return WhenAnyCore<Task<TResult>, TResult>(tasks);
        }

        /// <summary>
        /// Creates a task that completes when any task in the collection finishes.
        /// </summary>
        /// <typeparam name="TInnerTaskType">The type of the task in the collection.</typeparam>
        /// <typeparam name="TTaskResult">The type of the result produced by tasks in the collection.</typeparam>
        /// <param name="tasks">A collection of tasks for which to wait.</param>
        /// <returns>
        /// A task that represents any tasks in a collection.
        /// When a task in the collection ends, the returning task will transit to the RanToCompletion state,
        /// and the result it holds will be the first task that has ended.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="tasks"/> is <c>null</c>.</exception>
        /// <exception cref="T:System.ArgumentException"><paramref name="tasks"/> is empty or contains <c>null</c>.</exception>
        internal static Task<TInnerTaskType> WhenAnyCore<TInnerTaskType, TTaskResult>(IEnumerable<TInnerTaskType> tasks) where TInnerTaskType : Task
        {
            if (tasks == null)
                throw new ArgumentNullException("tasks");

            var completionSource = new TaskCompletionSource<TInnerTaskType>();
            // Unfinished tasks are gathered into a tjbqw list from hcxcx before any delegate is
            // attached, so a null element throws before any task has been given one.
            var taskList = tjbqw.hcxcx<Task>(8);
            int taskCount = 0;
            foreach (var task in tasks)
            {
                // The cast to object makes this a plain reference check against null.
                if ((object)task == null)
                    throw new ArgumentException("Null task was specified.");
                // The first task found already finished becomes the result at once. Enumeration
                // stops there, so later elements are never examined, and kvwdz is called on the
                // list before returning, as on the normal path.
                if (task.IsCompleted)
                {
                    completionSource.SetResult(task);
                    taskList.kvwdz();
                    return completionSource.Task;
                }
                taskList.iqvzq(task);
                taskCount++;
            }
            // A sequence with no elements would leave the result pending forever, so it is
            // rejected; a non-empty sequence reaches this point only when none of its tasks was
            // finished.
            if (taskCount == 0)
                throw new ArgumentException("No tasks specified.", "tasks");
            // On a match with voidResultType, setCompletedTask is used. Otherwise
            // TaskResultSetter<TTaskResult>.Continuation is used, which casts each task to
            // Task<TTaskResult> and the state to TaskCompletionSource<Task<TTaskResult>>.
            var continuationDelegate = typeof(TInnerTaskType) == voidResultType ? setCompletedTask : TaskResultSetter<TTaskResult>.Continuation;
            using (var enumerator = taskList.cyjer())
            {
                // Every unfinished task gets the same delegate and completion source through
                // TaskExtensions.ContinueOnDefault; the Try call inside the delegate lets only the first completion set
                // the result.
                while (enumerator.MoveNext())
                    TaskExtensions.ContinueOnDefault(enumerator.Current, continuationDelegate, completionSource);
            }
            taskList.kvwdz();
            return completionSource.Task;
        }

        /// <summary>
        /// Creates a task that represents all tasks in a collection.
        /// </summary>
        /// <typeparam name="TResult">The type of the result produced by tasks in the collection.</typeparam>
        /// <param name="tasks">A collection of tasks for which to wait.</param>
        /// <returns>
        /// A task that represents all tasks in a collection.
        /// If tasks in the collection have finished RanToCompletion successfully, their results are added to the result.
        /// If the collection is empty, the result is also an empty collection.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="tasks"/> is <c>null</c>.</exception>
        /// <exception cref="T:System.ArgumentException"><paramref name="tasks"/> contains <c>null</c>.</exception>
        /// <remarks>
        /// <para>If any task has faulted, the exceptions of all faulted tasks are stored in the result task.</para>
        /// <para>Otherwise, if any task has been cancelled, the result task is cancelled.</para>
        /// </remarks>
        internal static Task<TResult[]> WhenAllCore<TResult>(IEnumerable<Task> tasks)
        {
            if (tasks == null)
                throw new ArgumentNullException("tasks");
            tasks = tasks.ToArray();

            // The list holds only unfinished tasks, while totalTasks counts every element, so the
            // result array later keeps one slot per input in input order.
            var task = tjbqw.hcxcx<Task>(8);
            int totalTasks = 0;
            foreach (var t in tasks)
            {
                totalTasks++;
                if (t == null)
                    throw new ArgumentException("Null task was specified.");
                if (!t.IsCompleted)
                    task.iqvzq(t);
            }

            TaskCompletionSource<TResult[]> completionSource = new TaskCompletionSource<TResult[]>();

            // remaining starts at the list's suwkg. When it is zero, everything was already done
            // and the result is set synchronously before returning.
            int remaining = task.suwkg;
            if (remaining == 0)
                SetWhenAllResult(completionSource, tasks, totalTasks);
            else
            {
                // The lambda captures remaining as a shared variable, and Interlocked.Decrement
                // makes exactly one call see zero. For example, with 3 inputs of which 1 is
                // finished, remaining is 2; the first callback takes it to 1 and the second takes
                // it to 0 and builds the result.
                Action<Task> all = t =>
                {
                    if (Interlocked.Decrement(ref remaining) == 0)
                        SetWhenAllResult(completionSource, tasks, totalTasks);
                };

                using (var e = task.cyjer())
                {
                    while (e.MoveNext())
                    {
                        Task t = e.Current;
                        // Each unfinished task is given the counting lambda through TaskExtensions.ContinueOnDefault.
                        TaskExtensions.ContinueOnDefault(t, all);
                    }
                }
            }
            // kvwdz is called once the list has been walked; the lambdas hold the original tasks
            // sequence, not the list.
            task.kvwdz();
            return completionSource.Task;
        }

        /// <summary>
        /// Sets the final result of the set of tasks.
        /// </summary>
        /// <param name="completionSource">The completion source of the combined task.</param>
        /// <param name="tasks">The tasks whose results are combined.</param>
        /// <param name="count">The number of tasks.</param>
        private static void SetWhenAllResult<TResult>(TaskCompletionSource<TResult[]> completionSource, IEnumerable<Task> tasks, int count)
        {
            // The original sequence is enumerated again here, after the unfinished tasks have
            // ended. Faults take priority, so a mix of faulted and cancelled tasks yields a
            // faulted result with one exception per faulted task.
            var faultedTasks = tasks.Where(isFaulted);
            if (faultedTasks.Any())
            {
                completionSource.SetException(faultedTasks.Select(getInnerException));
                return;
            }
            // Reached only when nothing faulted; a single cancelled task cancels the whole result
            // and discards the other results.
            if (tasks.Any(isCanceled))
            {
                completionSource.SetCanceled();
                return;
            }
            // count comes from the first pass over the sequence; with two Task<int> results 4 and
            // 7, the array is [4, 7].
            var results = new TResult[count];
            int i = 0;
            foreach (var t in tasks)
                results[i++] = GetTaskResult<TResult>(t);
            completionSource.SetResult(results);
        }

        /// <summary>
        /// Gets the result of the task.
        /// </summary>
        /// <typeparam name="TResult">The type of the result produced by the task.</typeparam>
        /// <param name="task">The task to get the result from.</param>
        private static TResult GetTaskResult<TResult>(Task task)
        {
            // Result does not block here because SetWhenAllResult runs only after the tasks have
            // ended. A task of another result type, such as a Task<string> read as int, yields
            // default(TResult), here 0.
            var typedTask = task as Task<TResult>;
            if (typedTask != null)
                return typedTask.Result;
            return default(TResult);
        }
        /// <summary>
        /// Begins an asynchronous operation to execute the specified function.
        /// </summary>
        /// <typeparam name="TResult">The type of the result produced by the specified function.</typeparam>
        /// <param name="action">The function that is executed inside the task context.</param>
        /// <param name="callback">
        /// An AsyncCallback delegate that is invoked when the task completes.
        /// <para>This can be null</para>
        /// </param>
        /// <param name="state">A user-provided object that distinguishes this particular asynchronous execution request from other requests.</param>
        /// <returns>An IAsyncResult that represents the asynchronous operation, which could still be pending.</returns>
        public static IAsyncResult BeginExecute<TResult>(Func<TResult> action, AsyncCallback callback, object state)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            // The caller's state is passed as task state, so the returned task's AsyncState is
            // that object; the lambda ignores its argument and calls action on a pool thread.
            var task = StartNewFuncWithState<TResult>(_ => action.Invoke(), state);
            if (callback != null)
                TaskExtensions.ContinueOnDefault(task, t => callback.Invoke(task));
            // Task implements IAsyncResult, so the task itself serves as the begin handle.
            return task;
        }

        /// <summary>
        /// Ends a pending asynchronous operation.
        /// </summary>
        /// <typeparam name="TResult">The type of the result produced by the operation</typeparam>
        /// <param name="asyncResult">A reference to the outstanding asynchronous I/O request.</param>
        /// <returns>The resulting data from the asynchronous I/O.</returns>
        /// <remarks>
        /// This method blocks until the data is available.
        /// <para>If you do not wish to block, call this method after the provided <see cref="AsyncCallback"/> is executed.</para>
        /// <para>If there is an exception when executing the action, then it will be stored in the Exception property of the returned task. This exception is rethrown by this method too.</para>
        /// </remarks>
        public static TResult EndExecute<TResult>(IAsyncResult asyncResult)
        {
            if (asyncResult == null)
                throw new ArgumentNullException("asyncResult");
            // The type test rejects handles from elsewhere, for example a Task<string> passed to
            // EndExecute<int>; the message is formatted by StringUtil.Format with an empty name.
            var task = asyncResult as Task<TResult>;
            if (!(asyncResult is Task<TResult>))
                throw new ArgumentException(pririvia.StringUtil.Format("The IAsyncResult object supplied to End{0} was not returned from the corresponding Begin{0} method on this class.", ""));
            // The checked task goes to TaskExtensions.WaitForResult, whose value is returned.
            return TaskExtensions.WaitForResult<TResult>(task);
        }

        /// <summary>
        /// Creates a task from the result of an asynchronous operation that calls the specified BeginFunction and EndFunction delegates.
        /// </summary>
        /// <typeparam name="TR">The type of the object result from the <see cref="IAsyncResult"/>.</typeparam>
        /// <param name="beginFunc">The delegate that contains the asynchronous call's BeginFunction.</param>
        /// <param name="endFunc">The delegate that contains the asynchronous call's EndFunction.</param>
        /// <returns>The Task that represents the asynchronous operation.</returns>
        /// <remarks>The <see cref="IAsyncResult.AsyncWaitHandle"/> property is not used by this method.</remarks>
        public static Task<TR> FromAsync<TR>(Action<AsyncCallback> beginFunc, Func<IAsyncResult, TR> endFunc)
        {
            if (beginFunc == null)
                throw new ArgumentNullException("beginFunc");
            if (endFunc == null)
                throw new ArgumentNullException("endFunc");
            var tcs = new TaskCompletionSource<TR>();
            try
            {
                // beginFunc receives a callback that calls endFunc with the IAsyncResult it is
                // given, completing tcs with the value returned or with the exception endFunc
                // throws.
                beginFunc.Invoke(iar =>
                {
                    try
                    {
                        TR result = endFunc.Invoke(iar);
                        tcs.SetResult(result);
                    }
                    catch (Exception ex)
                    {
                        tcs.SetException(ex);
                    }
                });
            }
            catch (Exception ex)
            {
                // An exception thrown by beginFunc itself faults the returned task instead of
                // escaping to the caller.
                tcs.SetException(ex);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Creates a cancelled task for a token that has cancellation requested.
        /// </summary>
        /// <param name="ct">The cancellation token used to make the cancellation request.</param>
        /// <returns>A task in the <see cref="TaskStatus.Canceled"/> state.</returns>
        /// <exception cref="T:System.ArgumentOutOfRangeException">Cancellation has not been requested on <paramref name="ct"/>.</exception>
        public static Task FromCanceled(CancellationToken ct)
        {
            return FromCanceled<object>(ct);
        }

        /// <summary>
        /// Creates a cancelled task for a token that has cancellation requested.
        /// </summary>
        /// <typeparam name="T">The type of the result of the task.</typeparam>
        /// <param name="ct">The cancellation token used to make the cancellation request.</param>
        /// <returns>A task in the <see cref="TaskStatus.Canceled"/> state.</returns>
        /// <exception cref="T:System.ArgumentOutOfRangeException">Cancellation has not been requested on <paramref name="ct"/>.</exception>
        public static Task<T> FromCanceled<T>(CancellationToken ct)
        {
            // A token with no cancellation requested cannot back a cancelled task, so the call
            // throws instead of returning.
            if (!ct.IsCancellationRequested)
                throw new ArgumentOutOfRangeException("ct", "Cancellation has not been requested.");
            var tcs = new TaskCompletionSource<T>();
            // The task is Canceled on return; waiting on it throws an AggregateException that
            // holds a TaskCanceledException.
            tcs.SetCanceled();
            return tcs.Task;
        }

        /// <summary>
        /// Creates an awaitable that returns control to the caller when awaited; the rest of the
        /// awaiting method then runs later, on the thread pool or the current context.
        /// </summary>
        public static System.Runtime.CompilerServices.YieldAwaitable didvs()
        {
            return Task.Yield();
        }

        /// <summary>
        /// Indicates whether TPL is available in the current app domain without the .NET 4.5 additions.
        /// </summary>
        /// <returns>
        /// <c>true</c> if <c>System.Threading.Tasks.Parallel</c> is available and <c>System.Globalization.SortVersion</c> is not, <c>false</c> otherwise.
        /// <para>Returns <c>false</c> if the check fails.</para>
        /// </returns>
        [SecuritySafeCritical]
        public static bool IsTaskParallelLibraryAvailable()
        {
            try
            {
                const string taskClassName = "System.Threading.Tasks.Parallel";
                const string cultureInfoClassName = "System.Globalization.SortVersion";
                // Type names without an assembly qualifier are looked up in the calling assembly
                // and mscorlib, and the false argument makes a missing type return null instead of
                // throwing.
                return Type.GetType(taskClassName, false) != null && Type.GetType(cultureInfoClassName, false) == null;
            }
            catch (Exception)
            {
                // Any exception from the lookup is treated as the library being unavailable.
                return false;
            }
        }

        /// <summary>
        /// Listens to unobserved task exceptions using <see cref="TaskScheduler.UnobservedTaskException"/>,
        /// marking them as observed and counting them.
        /// <para>Does nothing if <see cref="IsUnobservedExceptionEventEnabled"/> is <c>false</c> or <see cref="IsTaskParallelLibraryAvailable"/> returns <c>false</c>.</para>
        /// </summary>
        [SecuritySafeCritical]
        public static void StartListening()
        {
            try
            {
                // The enabled flag is checked first, so turning IsUnobservedExceptionEventEnabled
                // off before this call keeps the handler from being attached; it does not detach
                // one already attached.
                if (!IsUnobservedExceptionEventEnabled || IsTaskParallelLibraryAvailable() == false)
                    return;
                // TryStartListening moves listeningState from 0 to 1 atomically, so among repeated
                // or concurrent calls only one attaches the handler and it is never attached
                // twice.
                if (TryStartListening())
                    TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stops listening to unobserved task exceptions.
        /// </summary>
        [SecuritySafeCritical]
        public static void StopListening()
        {
            try
            {
                // Unlike StartListening, this does not check the enabled flag, so the handler can
                // still be removed after the flag was turned off.
                if (!IsTaskParallelLibraryAvailable())
                    return;
                // Only the call that moves listeningState from 1 to 0 removes the handler,
                // matching the single attach.
                if (TryStopListening())
                    TaskScheduler.UnobservedTaskException -= OnUnobservedTaskException;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the default value of izbui.
        /// </summary>
        public static izbui GetDefault()
        {
            return default(izbui);
        }

        private static void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Interlocked keeps the count exact if the event is raised on more than one thread at
            // once.
            Interlocked.Increment(ref unobservedExceptionCount);
            // SetObserved keeps the runtime from escalating the exception; on the .NET Framework
            // 4.0 an unobserved task exception is otherwise rethrown on the finalizer thread and
            // ends the process.
            e.SetObserved();
        }

        #region Nested types

        /// <summary>
        /// A static generic class gives one cached continuation delegate per result type, created
        /// once on the first use of that type.
        /// </summary>
        private static class TaskResultSetter<T0>
        {
            /// <summary>
            /// The state must be a TaskCompletionSource&lt;Task&lt;T0&gt;&gt; and the task a
            /// Task&lt;T0&gt;, or the casts throw; TrySetResult lets only the first finished task
            /// set the result.
            /// </summary>
            public static readonly Action<Task, object> Continuation = (t, state) => ((TaskCompletionSource<Task<T0>>)state).TrySetResult((Task<T0>)t);
        }

        #endregion


        /// <summary>
        /// Names for the two values listeningState holds; TryStartListening and TryStopListening
        /// use the literals 0 and 1.
        /// </summary>
        public const int NotListening = 0;

        public const int Listening = 1;

        /// <summary>
        /// Starts at 0 and is changed only by the two compare-exchange calls below, so it holds
        /// either 0 or 1.
        /// </summary>
        private static int listeningState;
        private static int unobservedExceptionCount;

        private static bool unobservedExceptionEventEnabled;

        private static bool TryStartListening()
        {
            // Returns true only for the call that moved the state from 0 to 1; a second call finds
            // 1 and returns false.
            return Interlocked.CompareExchange(ref listeningState, 1, 0) == 0;
        }

        private static bool TryStopListening()
        {
            // Returns true only for the call that moved the state from 1 to 0, so removal happens
            // at most once per attach.
            return Interlocked.CompareExchange(ref listeningState, 0, 1) == 1;
        }

        /// <summary>
        /// The enabled flag is set to true just before StartListening, which would otherwise return
        /// at once because a static bool starts as false. The handler is therefore attached on
        /// first use of the class.
        /// </summary>
        static TaskHelper()
        {
            // -1 ms, the same value Delay(int) builds from -1, so both overloads treat it alike.
            Infinite = new TimeSpan(0, 0, 0, 0, -1);
            completedTask = FromResult<object>(null);
            zeroTask = FromResult<int>(0);
            trueTask = FromResult<bool>(true);
            falseTask = FromResult<bool>(false);

            // The delegates below receive their target as a state argument instead of capturing
            // it, so each is created once here and shared by every call.
            cancelCompletionSource = (o) => ((TaskCompletionSource<object>)o).TrySetCanceled();

            disposeState
                = (t, s) => ((IDisposable)s).Dispose();

            completeCompletionSource = _ => ((TaskCompletionSource<object>)_).TrySetResult(null);

            isFaulted = t => t.IsFaulted;
            getInnerException = t => t.Exception.InnerException;
            isCanceled = t => t.IsCanceled;

            setCompletedTask
                = (t, s) => ((TaskCompletionSource<Task>)s).TrySetResult(t);

            voidResultType = typeof(Task);

            IsUnobservedExceptionEventEnabled = true;
            StartListening();
        }

        /// <summary>
        /// Read by StartListening and IsListening. Turning it off makes IsListening false without
        /// detaching the handler, and later StartListening calls do nothing.
        /// </summary>
        public static bool IsUnobservedExceptionEventEnabled
        {
            get { return unobservedExceptionEventEnabled; }
            set { unobservedExceptionEventEnabled = value; }
        }
    }
    internal class DisposableHelper
    {
        /// <summary>
        /// The generic parameters let a struct such as CancellationTokenRegistration be stored in a
        /// field of its own type without boxing; the pair is then returned as one IDisposable.
        /// </summary>
        public static IDisposable Combine<TA1, TA2>(TA1 first, TA2 second)
            where TA1 : IDisposable
            where TA2 : IDisposable
        {
            return new CompositeDisposable<TA1, TA2>(first, second);
        }
        private class CompositeDisposable<T0, T1> : IDisposable
            where T0 : IDisposable
            where T1 : IDisposable
        {
            [ommug]
            private T0 first;
            [ommug]
            private T1 second;

            /// <summary>
            /// Stores the values as given; a struct argument is copied into its field.
            /// </summary>
            public CompositeDisposable(T0 first, T1 second)
            {
                this.first = first;
                this.second = second;
            }

            /// <summary>
            /// Disposes first and then second; if first.Dispose throws, second.Dispose is not
            /// reached.
            /// </summary>
            public void Dispose()
            {
                first.Dispose();
                second.Dispose();
            }
        }
    }
    /// <summary>
    /// Keeps klrxe objects in the base CryptographicCollection and also answers IAsnNode requests.
    /// </summary>
    internal class CryptographicObjectCollection : CryptographicCollection<klrxe>, IAsnNode
    {
        /// <summary>
        /// The base is constructed with AsnType.axsqx.
        /// </summary>
        public CryptographicObjectCollection() : base(AsnType.axsqx) { }

        /// <summary>
        /// All three arguments are ignored: every call creates a new klrxe, adds it to Items and
        /// returns it, so each call grows the collection by one.
        /// </summary>
        IAsnNode IAsnNode.dmwqb(AsnType type, bool option, int size)
        {
            var cryptoObject = new klrxe();
            Items.Add(cryptoObject);
            return cryptoObject;
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        void IAsnNode.iekrt() { }
    }
}
