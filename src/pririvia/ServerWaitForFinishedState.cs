using System.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// The server waits for the client's Finished (RFC 8446, 4.4.4), checks its verify_data and
	/// takes the application keys in both directions.
	/// </summary>
	internal class ServerWaitForFinishedState : gqvsh
	{
		public ServerWaitForFinishedState(atlwj owner, rwcgu channel, gqvsh previousState) : base(owner, channel, previousState, kpxxc.vlthb)
		{
		}

		public override flzud<rmjbh> VisitFinished(Tls13FinishedMessage message)
		{
			rwcgu channel = this.Channel;
			byte[] expected = channel.VerifyData(channel.HandshakeKeys.gjwzy.suijr);
			if (!CryptographicOperations.FixedTimeEquals(expected, message.VerifyData.dtjxj()))
			{
				return tydyl.qsxhk("ServerWaitForFinishedState - The client's Finished does not verify.");
			}
			this.jfnwm(message);
			jpvze applicationKeys = channel.KeySchedule.sukjw(channel.Keys.bxzeb());
			channel.Keys = channel.KeySchedule.yhvne(applicationKeys, this.enxnb.bxzeb());
			return this.Go(this.Next(kpxxc.uwerr));
		}
	}
}
