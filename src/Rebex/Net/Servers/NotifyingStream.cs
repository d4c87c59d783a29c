using System.Threading.Tasks;

namespace Rebex.Net.Servers
{
	/// <summary>
	/// A stream which keeps track of sending and detecting an SSH disconnect.
	/// </summary>
	/// <exclude/>
	internal class NotifyingStream : NotifyingStreamBase
	{
		public bool SendSshDisconnectOnOff => m_disconnectOut.IsOn;

		public Task SshDisconnectTask => m_disconnectDetect.Task;

		public bool TrySetSshDisconnectDetected()
		{
			return m_disconnectDetect.TrySetResult(SshDisconnectReason.ClientToServer);
		}

		public bool TrySendSshDisconnect()
		{
			return m_disconnectOut.TrySendSshDisconnect();
		}

		public override string ToString()
		{
			return $"{base.ToString()} SendSshDisconnectOnOffSwitch On: {m_disconnectOut.IsOn}, SshDisconnectAlreadySent: {SendSshDisconnectOnOff}";
		}
		protected readonly NotifyingStreamSshDisconnectOnOffSwitch m_disconnectOut = new NotifyingStreamSshDisconnectOnOffSwitch();
		protected readonly AsyncCompletionSource<SshDisconnectReason> m_disconnectDetect = new AsyncCompletionSource<SshDisconnectReason>();
	}
}
