using System;

namespace Rebex.Security.Authentication
{
	/// <summary>
	/// Channel binding data of a secure channel (RFC 5929), for authentication methods that bind
	/// to the channel.
	/// </summary>
	public class ChannelBinding
	{
		private readonly ChannelBindingType type;

		private readonly byte[] data;

		internal ChannelBinding(ChannelBindingType type, byte[] data)
		{
			this.type = type;
			this.data = data ?? new byte[0];
		}

		/// <summary>
		/// Gets the channel binding type.
		/// </summary>
		public ChannelBindingType Type
		{
			get { return this.type; }
		}

		/// <summary>
		/// Gets whether the channel has no binding data of this type.
		/// </summary>
		public bool IsEmpty
		{
			get { return this.data.Length == 0; }
		}

		/// <summary>
		/// Returns the channel binding data (empty when the channel has none).
		/// </summary>
		public byte[] ToArray()
		{
			return (byte[])this.data.Clone();
		}

		/// <summary>
		/// The binding with no data, for a channel that has none of the requested kind.
		/// </summary>
		internal static ChannelBinding eldfh(pririvia.zgxdx specification)
		{
			return new ChannelBinding(specification.rfgwp, null);
		}
	}
}
