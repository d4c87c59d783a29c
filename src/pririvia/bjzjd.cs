using System.Collections.Generic;
using Rebex.Net.Protocol;

namespace pririvia
{
	/// <summary>
	/// SSH_MSG_USERAUTH_FAILURE (RFC 4252 5.1): the methods that may continue and whether the
	/// last one succeeded partially.
	/// </summary>
	internal sealed class bjzjd : Packet
	{
		private readonly bool partialSuccess;

		private readonly string[] methods;

		public bjzjd(bool partialSuccess, IEnumerable<string> methods) : base(PacketType.UserAuthFailure)
		{
			this.partialSuccess = partialSuccess;
			this.methods = new List<string>(methods).ToArray();
		}

		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.WriteNameList(this.methods);
			writer.WriteBoolean(this.partialSuccess);
		}
	}
}
