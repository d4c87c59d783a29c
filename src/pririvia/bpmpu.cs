using System;
using System.Threading;

namespace pririvia
{
	/// <summary>
	/// A SOCKS5 server: the settings its sessions share.
	/// </summary>
	internal class bpmpu
	{
		private static int instanceCounter;

		private readonly pjlvd settings;

		private readonly int id;

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="settings">The server settings.</param>
		public bpmpu(pjlvd settings)
		{
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}
			this.settings = settings;
			this.id = Interlocked.Increment(ref instanceCounter);
		}

		/// <summary>
		/// Gets the server settings.
		/// </summary>
		public pjlvd kozcl
		{
			get { return this.settings; }
		}

		/// <summary>
		/// Gets the number of the server. Used for logging purposes.
		/// </summary>
		public int mxstd
		{
			get { return this.id; }
		}
	}
}
