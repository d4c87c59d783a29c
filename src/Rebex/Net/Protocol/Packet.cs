/*
 * Base of all transport messages. It holds the type code, writes it as the first byte, and then
 * lets each subclass append its body through InnerSerialize.
 */
using System;
using Rebex;
using Rebex.Security.Cryptography;

namespace Rebex.Net.Protocol
{
	internal abstract class Packet : IPacket
	{
		private PacketType type;

		protected abstract void InnerSerialize(PacketBuffer writer);

		public PacketType MessageType
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}

		/// <summary>
		/// Explicit interface member, so it can only be reached through IPacket; the type byte
		/// always comes before the body.
		/// </summary>
		void IPacket.Serialize(PacketBuffer writer)
		{
			writer.WriteByte((byte)this.type);
			this.InnerSerialize(writer);
		}

		/// <summary>
		/// True by default; MSG_DISCONNECT overrides it to false.
		/// </summary>
		public virtual bool IsProtected
		{
			get
			{
				return true;
			}
		}

		public Packet(PacketType type)
		{
			this.type = type;
		}

		/// <summary>
		/// Subclasses that do not override this throw InvalidOperationException.
		/// </summary>
		public virtual Packet GetClone()
		{
			throw new InvalidOperationException("Derived class must override the Clone method.");
		}
	}
}
