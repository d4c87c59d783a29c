using System;
using System.Threading;
using System.Threading.Tasks;

namespace Daldafen.Threading
{
    /// <summary>
    /// TaskFactory extension.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static class TaskFactoryExtensions
    {
        /// <summary>
        /// Creates and starts a Task{TResult}.
        /// </summary>
        /// <param name="taskFactory">The task factory.</param>
        /// <param name="func">The function that returns the value of the TResult parameter of the returned Task{TResult}</param>
        /// <returns>A Task{TResult} that represents the started task.</returns>
        public static Task<T> StartNew<T>(this TaskFactory taskFactory, Func<T> func)
        {
            return StartNew<T>(taskFactory, func, CancellationToken.None, TaskCreationOptions.None);
        }

        /// <summary>
        /// Creates and starts a Task{TResult}.
        /// </summary>
        /// <param name="taskFactory">The task factory.</param>
        /// <param name="func">The function that returns the value of the TResult parameter of the returned Task{TResult}</param>
        /// <param name="cancellationToken">A CancellationToken that will be assigned to the new task.</param>
        /// <param name="creationOptions">A task creation options value that controls the behavior of the created Task{TResult}.</param>
        /// <returns>A Task{TResult} that represents the started task.</returns>
        public static Task<T> StartNew<T>(this TaskFactory taskFactory, Func<T> func, CancellationToken cancellationToken, TaskCreationOptions creationOptions)
        {
            if (taskFactory == null)
                throw new ArgumentNullException("taskFactory");
            if (func == null)
                throw new ArgumentNullException("func");
            return Task.Factory.StartNew<T>(func, cancellationToken, creationOptions, TaskScheduler.Default);
        }

        /// <summary>
        /// Creates and starts a Task.
        /// </summary>
        /// <param name="taskFactory">The task factory.</param>
        /// <param name="action">The action delegate to execute asynchronously.</param>
        /// <returns>A Task that represents the started task.</returns>
        public static Task StartNew(this TaskFactory taskFactory, Action action)
        {
            return StartNew(taskFactory, action, CancellationToken.None, TaskCreationOptions.None);
        }

        /// <summary>
        /// Creates and starts a Task.
        /// </summary>
        /// <param name="taskFactory">The task factory.</param>
        /// <param name="action">The action delegate to execute asynchronously.</param>
        /// <param name="cancellationToken">A CancellationToken that will be assigned to the new task.</param>
        /// <param name="creationOptions">A task creation options value that controls the behavior of the created Task.</param>
        /// <returns>A Task that represents the started task.</returns>
        public static Task StartNew(this TaskFactory taskFactory, Action action, CancellationToken cancellationToken, TaskCreationOptions creationOptions)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            return Task.Factory.StartNew(action, cancellationToken, creationOptions, TaskScheduler.Default);
        }

        /// <summary>
        /// Creates a task that will run to completion when all of the specified System.Threading.Tasks.Task instances have completed.
        /// </summary>
        /// <param name="taskFactory">The System.Threading.Tasks.TaskFactory that should handle construction of the underlying task.</param>
        /// <param name="tasks">The tasks to wait on for completion.</param>
        /// <param name="action">A function that represents the code to execute when successful.</param>
        /// <returns>The returned System.Threading.Tasks.Task that represents the asynchronous operation.</returns>
        /// <exception cref="System.ArgumentNullException">The argument tasks is null.</exception>
        /// <exception cref="System.ArgumentNullException">The argument action is null.</exception>
        public static Task ContinueWhenAll(this TaskFactory taskFactory, Task[] tasks, Action<Task[]> action)
        {
            return ContinueWhenAll(taskFactory, tasks, action, CancellationToken.None, TaskContinuationOptions.None);
        }

        private static Task ContinueWhenAll(this TaskFactory taskFactory, Task[] tasks, Action<Task[]> action, CancellationToken cancellationToken, TaskContinuationOptions continuationOptions)
        {
            if (tasks == null)
                throw new ArgumentNullException("tasks");
            if (action == null)
                throw new ArgumentNullException("action");
            return taskFactory.ContinueWhenAll(tasks, action, cancellationToken, continuationOptions, TaskScheduler.Default);
        }
    }
}
