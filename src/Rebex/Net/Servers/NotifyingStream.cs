/*
 * Tracks two SSH disconnect signals: a flag saying a disconnect should be sent, and a task that
 * completes with ClientToServer once a disconnect from the client is detected.
 */
using System.Threading.Tasks;

namespace Rebex.Net.Servers
{
	/// <summary>
	/// A stream which keeps track of sending and detecting an SSH disconnect.
	/// </summary>
	/// <exclude/>
	internal class NotifyingStream : NotifyingStreamBase
	{
		public bool SendSshDisconnectOnOff => m_disconnectOut.IsSet;

		public Task SshDisconnectTask => m_disconnectDetect.Task;

		public bool TrySetSshDisconnectDetected()
		{
			// The result of TrySetResult is returned as is, so a caller can tell whether this call
			// completed SshDisconnectTask.
			return m_disconnectDetect.TrySetResult(SshDisconnectReason.ClientToServer);
		}

		public bool TrySendSshDisconnect()
		{
			return m_disconnectOut.TrySet();
		}

		public override string ToString()
		{
			return $"{base.ToString()} SendSshDisconnectOnOffSwitch On: {m_disconnectOut.IsSet}, SshDisconnectAlreadySent: {SendSshDisconnectOnOff}";
		}
		protected readonly pririvia.AtomicFlag m_disconnectOut = new pririvia.AtomicFlag();
		protected readonly pririvia.TaskSource<SshDisconnectReason> m_disconnectDetect = new pririvia.TaskSource<SshDisconnectReason>();
	}
}
