/*
 * Hands out one shared disposable handle each time lockState.TrySet() returns true. Disposing that
 * handle calls Release, which throws InvalidOperationException when lockState.aenzy() returns
 * false. Every successful caller receives the same handle instance.
 */
using System;

namespace pririvia
{
	/// <summary>
	/// Object that provides connection lock monitor.
	/// </summary>
	internal class scefg
	{
		private readonly AtomicFlag lockState;
		private readonly ReleaseHandle releaseHandle;

		public bool aiqhw { get { return lockState.IsSet; } }

		public scefg()
		{
			lockState = new AtomicFlag();
			releaseHandle = new ReleaseHandle(Release);
		}

		/// <summary>
		/// On failure the out handle is null, so callers must check the result before disposing it.
		/// </summary>
		public bool bazvr(out IDisposable handle)
		{
			if (!lockState.TrySet())
			{
				handle = null;
				return false;
			}

			handle = releaseHandle;
			return true;
		}

		#region Local methods

		private void Release()
		{
			if (!lockState.aenzy())
			{
				throw new InvalidOperationException("Invalid lock state.");
			}
		}

		#endregion

		#region Inner classes

		private class ReleaseHandle : IDisposable
		{
			private readonly Action releaseAction;

			public ReleaseHandle(Action action)
			{
				releaseAction = action;
			}

			void IDisposable.Dispose()
			{
				releaseAction.Invoke();
			}
		}
		#endregion
	}
}
