using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// A sub-system that serves a session channel: a shell, a command or a named sub-system. It
	/// writes its output to the channel and ends it with <see cref="gquqe.bohwq"/>.
	/// </summary>
	internal interface nqusj : ytzxs
	{
		/// <summary>
		/// Gets the name of the sub-system.
		/// </summary>
		string kfhxq { get; }

		/// <summary>
		/// Gets the largest window, in bytes, the channel offers the peer for this sub-system.
		/// </summary>
		int eoamk { get; }

		/// <summary>
		/// Gets a task that completes when the sub-system has started.
		/// </summary>
		Task ounfs { get; }

		/// <summary>
		/// Gets a task that completes when the sub-system has finished.
		/// </summary>
		Task oyoki { get; }

		/// <summary>
		/// Sets the terminal of a "pty-req" or "window-change" request; the type is null without
		/// a terminal.
		/// </summary>
		void ciezl(string terminalType, int columns, int rows);

		/// <summary>
		/// Attaches the sub-system to its channel; the command is null for a shell or a named
		/// sub-system.
		/// </summary>
		Task snxts(jmwfn channel, string command);

		/// <summary>
		/// Starts the sub-system; it runs on after the task completes.
		/// </summary>
		Task jzcye();

		/// <summary>
		/// Passes data received on the channel.
		/// </summary>
		Task gasts(ArraySlice<byte> data);

		/// <summary>
		/// Tells the sub-system that the peer will send no more data.
		/// </summary>
		Task ylxyd();

		/// <summary>
		/// Stops the sub-system.
		/// </summary>
		Task gevdi();
	}
}
