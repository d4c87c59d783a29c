using Rebex.Net.Protocol;

namespace pririvia
{
	/// <summary>
	/// SSH_MSG_USERAUTH_INFO_REQUEST (RFC 4256 3.2): a name, an instruction and the prompts, each
	/// with whether the answer may be echoed.
	/// </summary>
	internal sealed class xezit : Packet
	{
		private readonly string name;

		private readonly string instruction;

		private readonly string[] prompts;

		private readonly bool[] echo;

		public xezit(string name, string instruction, string[] prompts, bool[] echo) : base(PacketType.UserAuthInfoRequest)
		{
			this.name = name ?? "";
			this.instruction = instruction ?? "";
			this.prompts = prompts ?? new string[0];
			this.echo = echo ?? new bool[this.prompts.Length];
		}

		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.WriteSsh2String(this.name);
			writer.WriteSsh2String(this.instruction);
			writer.WriteSsh2String("");
			writer.WriteInt32(this.prompts.Length);
			for (int i = 0; i < this.prompts.Length; i++)
			{
				writer.WriteSsh2String(this.prompts[i]);
				writer.WriteBoolean(this.echo[i]);
			}
		}
	}
}
