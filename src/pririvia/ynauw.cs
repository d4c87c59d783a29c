using System;

namespace pririvia
{
	/// <summary>
	/// Timeouts a socket can change: the socket's Timeout sets receiving and sending.
	/// </summary>
	internal class ynauw : htbxx
	{
		public ynauw(TimeSpan receiveTimeout, TimeSpan sendTimeout, TimeSpan closeTimeout) : base(receiveTimeout, sendTimeout, closeTimeout)
		{
		}

		/// <summary>
		/// The receive timeout in milliseconds, -1 for none.
		/// </summary>
		public int hytzi
		{
			get { return this.dtmyv; }
		}

		/// <summary>
		/// The send timeout in milliseconds, -1 for none.
		/// </summary>
		public int giihh
		{
			get { return this.rpdft; }
		}

		/// <summary>
		/// Sets the receive and send timeouts (0 or less: none).
		/// </summary>
		public void hlptx(int milliseconds)
		{
			this.receiveTimeout = FromMilliseconds(milliseconds);
			this.sendTimeout = FromMilliseconds(milliseconds);
		}

		/// <summary>
		/// Sets the receive timeout.
		/// </summary>
		public void iriih(int milliseconds)
		{
			this.receiveTimeout = FromMilliseconds(milliseconds);
		}

		/// <summary>
		/// Sets the send timeout.
		/// </summary>
		public void wwvtz(int milliseconds)
		{
			this.sendTimeout = FromMilliseconds(milliseconds);
		}
	}
}
