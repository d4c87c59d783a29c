using System.Text;

namespace pririvia
{
	/// <summary>
	/// SSH_MSG_USERAUTH_INFO_RESPONSE (RFC 4256 3.4): the answers to the prompts.
	/// </summary>
	internal sealed class zesqm
	{
		private readonly string[] responses;

		public zesqm(PacketStream reader)
		{
			int count = reader.nbtge();
			if (count < 0 || count > 256)
				throw new Rebex.Net.SshException(true, SshProblem.PacketParseError, "Too many responses.");
			this.responses = new string[count];
			for (int i = 0; i < count; i++)
				this.responses[i] = Encoding.UTF8.GetString(reader.zzcdx());
		}

		/// <summary>
		/// Gets the responses.
		/// </summary>
		public string[] shrcu
		{
			get { return this.responses; }
		}
	}
}
