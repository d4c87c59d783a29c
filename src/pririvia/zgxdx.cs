using Rebex.Security.Authentication;

namespace pririvia
{
	/// <summary>
	/// A requested kind of channel binding.
	/// </summary>
	internal sealed class zgxdx
	{
		/// <summary>
		/// "tls-server-end-point": the hash of the server's certificate.
		/// </summary>
		public static readonly zgxdx kqqzu = new zgxdx(ChannelBindingType.TlsServerEndPoint);

		private zgxdx(ChannelBindingType type)
		{
			this.rfgwp = type;
		}

		public ChannelBindingType rfgwp { get; private set; }

		public static zgxdx ypufs(ChannelBindingType type)
		{
			return type == ChannelBindingType.TlsServerEndPoint ? kqqzu : new zgxdx(type);
		}
	}
}
