using System;
using System.Threading;

namespace pririvia
{
	/// <summary>
	/// The timeouts of a TLS channel: receiving, sending and closing.
	/// </summary>
	internal class htbxx
	{
		private static readonly htbxx defaults = new htbxx(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan, TimeSpan.FromSeconds(60));

		protected TimeSpan receiveTimeout;

		protected TimeSpan sendTimeout;

		protected TimeSpan closeTimeout;

		public htbxx(TimeSpan receiveTimeout, TimeSpan sendTimeout, TimeSpan closeTimeout)
		{
			this.receiveTimeout = Normalize(receiveTimeout);
			this.sendTimeout = Normalize(sendTimeout);
			this.closeTimeout = Normalize(closeTimeout);
		}

		/// <summary>
		/// The defaults: no receive and send timeouts, a minute to close.
		/// </summary>
		public static htbxx nbqrj
		{
			get { return defaults; }
		}

		/// <summary>
		/// The receive timeout (infinite: Timeout.InfiniteTimeSpan).
		/// </summary>
		public TimeSpan iroar
		{
			get { return this.receiveTimeout; }
		}

		/// <summary>
		/// The send timeout.
		/// </summary>
		public TimeSpan wqkfe
		{
			get { return this.sendTimeout; }
		}

		/// <summary>
		/// The time allowed for closing.
		/// </summary>
		public TimeSpan scutk
		{
			get { return this.closeTimeout; }
		}

		/// <summary>
		/// The receive timeout in milliseconds, -1 for none.
		/// </summary>
		public int dtmyv
		{
			get { return ToMilliseconds(this.receiveTimeout); }
		}

		/// <summary>
		/// The send timeout in milliseconds, -1 for none.
		/// </summary>
		public int rpdft
		{
			get { return ToMilliseconds(this.sendTimeout); }
		}

		protected static TimeSpan Normalize(TimeSpan value)
		{
			if (value <= TimeSpan.Zero || value.TotalMilliseconds >= int.MaxValue)
			{
				return Timeout.InfiniteTimeSpan;
			}
			return value;
		}

		protected static TimeSpan FromMilliseconds(int milliseconds)
		{
			return milliseconds <= 0 ? Timeout.InfiniteTimeSpan : TimeSpan.FromMilliseconds(milliseconds);
		}

		private static int ToMilliseconds(TimeSpan value)
		{
			return value == Timeout.InfiniteTimeSpan ? -1 : (int)value.TotalMilliseconds;
		}
	}
}
