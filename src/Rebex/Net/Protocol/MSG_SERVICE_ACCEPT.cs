/*
 * Service accept message: echoes one service name as a single string under the ServiceAccept type
 * code, built for sending or parsed from a reader.
 */
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;
using pririvia;

namespace Rebex.Net.Protocol
{
	internal class MSG_SERVICE_ACCEPT : Packet
	{
		private readonly string serviceName;

		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.WriteSsh2String(this.serviceName);
		}

		public MSG_SERVICE_ACCEPT(PacketBuffer reader) : base(PacketType.ServiceAccept)
		{
			try
			{
				this.serviceName = reader.ReadSsh2String();
			}
			catch (ReaderException ex)
			{
				throw new SshException(false, SshProblem.PacketParseError, "Error while parsing packet.", ex);
			}
		}

		/// <summary>
		/// The name is stored as given and written unchanged by InnerSerialize.
		/// </summary>
		public MSG_SERVICE_ACCEPT(string serviceName) : base(PacketType.ServiceAccept)
		{
			this.serviceName = serviceName;
		}

		public string ServiceName
		{
			get
			{
				return this.serviceName;
			}
		}
	}
}
