using System;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// A server session as its host sees it.
	/// </summary>
	internal interface ssxpg
	{
		/// <summary>
		/// Returns the channels of the session.
		/// </summary>
		ihqgd[] ppspf();

		/// <summary>
		/// Gets the object of the authenticated user, or null.
		/// </summary>
		object cjugm { get; }

		/// <summary>
		/// Gets the status of the session.
		/// </summary>
		etdgt dzyxk { get; }

		/// <summary>
		/// Gets the time the session started (UTC).
		/// </summary>
		DateTime siqmb { get; }

		/// <summary>
		/// Gets the time of the last activity (UTC).
		/// </summary>
		DateTime axrel { get; }

		/// <summary>
		/// Sends a disconnect message and closes the session.
		/// </summary>
		Task xohyb();
	}
}
