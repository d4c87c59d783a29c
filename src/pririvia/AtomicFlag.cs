using System.Threading;

namespace pririvia
{
	/// <summary>
	/// A thread-safe flag that is set and cleared at most once per change: of several
	/// threads trying the same change, exactly one succeeds.
	/// </summary>
	internal class AtomicFlag
	{
		private int state;

		/// <summary>
		/// Gets whether the flag is set.
		/// </summary>
		public bool IsSet
		{
			get { return Volatile.Read(ref this.state) != 0; }
		}

		/// <summary>
		/// Sets the flag; returns true only if this call changed it from clear to set.
		/// </summary>
		public bool TrySet()
		{
			return Interlocked.CompareExchange(ref this.state, 1, 0) == 0;
		}

		/// <summary>
		/// Clears the flag; returns true only if this call changed it from set to clear.
		/// </summary>
		public bool aenzy()
		{
			return Interlocked.CompareExchange(ref this.state, 0, 1) == 1;
		}
	}
}
