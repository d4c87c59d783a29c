using System;
using System.Threading;

namespace pririvia
{
	/// <summary>
	/// A lease on a value: disposing it hands the value to the release action, once.
	/// </summary>
	internal class bzcau<T> : IDisposable
	{
		private readonly T value;

		private Action<T> release;

		public bzcau(T value, Action<T> release)
		{
			this.value = value;
			this.release = release;
		}

		/// <summary>
		/// Gets the leased value; it must not be used after the lease is disposed.
		/// </summary>
		public T pwpyg
		{
			get { return this.value; }
		}

		/// <summary>
		/// Releases the value; later calls do nothing.
		/// </summary>
		public void Dispose()
		{
			Action<T> action = Interlocked.Exchange(ref this.release, null);
			if (action != null)
				action(this.value);
		}
	}
}
