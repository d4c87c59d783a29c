/*
 * Service request message: names one service as a single string under the ServiceRequest type
 * code. It can be built for sending or parsed from a reader.
 */
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;
using pririvia;

namespace Rebex.Net.Protocol
{
	internal class MSG_SERVICE_REQUEST : Packet
	{
		private readonly string serviceName;

		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.WriteSsh2String(this.serviceName);
		}

		public MSG_SERVICE_REQUEST(PacketBuffer reader) : base(PacketType.ServiceRequest)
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
		/// The name is stored as given, without a null check, and written unchanged by
		/// InnerSerialize.
		/// </summary>
		public MSG_SERVICE_REQUEST(string serviceName) : base(PacketType.ServiceRequest)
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
