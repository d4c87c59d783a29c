using System;
using System.Security.Cryptography;
using System.Text;
using Rebex.Net.Tls13;

namespace pririvia
{
	/// <summary>
	/// A TLS 1.3 server's session ticket (RFC 8446, 4.6.1): the resumption PSK with its cipher
	/// suite, issue time, ticket_age_add and ALPN protocol, sealed with AES-256-GCM under a key of
	/// this process, so the server keeps no state and a ticket of another process does not open.
	/// </summary>
	internal sealed class ServerSessionTicket
	{
		/// <summary>
		/// The lifetime of the tickets in seconds.
		/// </summary>
		public const uint Lifetime = 7200;

		private const int NonceLength = 12;

		private const int TagLength = 16;

		private const int FixedLength = 2 + 8 + 4 + 1;

		private static readonly byte[] Key = RandomNumberGenerator.GetBytes(32);

		public ServerSessionTicket(StandardCipherSuite suite, byte[] psk, uint ageAdd, string protocol)
			: this(suite, psk, ageAdd, protocol, DateTime.UtcNow.Ticks)
		{
		}

		private ServerSessionTicket(StandardCipherSuite suite, byte[] psk, uint ageAdd, string protocol, long issued)
		{
			this.Suite = suite;
			this.Psk = psk;
			this.AgeAdd = ageAdd;
			this.Protocol = protocol ?? string.Empty;
			this.Issued = issued;
		}

		public StandardCipherSuite Suite { get; private set; }

		public byte[] Psk { get; private set; }

		public uint AgeAdd { get; private set; }

		public string Protocol { get; private set; }

		public long Issued { get; private set; }

		/// <summary>
		/// The ticket as the NewSessionTicket carries it: nonce, sealed content and tag.
		/// </summary>
		public byte[] Seal()
		{
			byte[] protocol = Encoding.UTF8.GetBytes(this.Protocol);
			byte[] plain = new byte[FixedLength + this.Psk.Length + protocol.Length];
			plain[0] = (byte)((int)this.Suite >> 8);
			plain[1] = (byte)this.Suite;
			BitConverter.TryWriteBytes(new Span<byte>(plain, 2, 8), this.Issued);
			BitConverter.TryWriteBytes(new Span<byte>(plain, 10, 4), this.AgeAdd);
			plain[14] = (byte)this.Psk.Length;
			this.Psk.CopyTo(plain, FixedLength);
			protocol.CopyTo(plain, FixedLength + this.Psk.Length);
			byte[] ticket = new byte[NonceLength + plain.Length + TagLength];
			RandomNumberGenerator.Fill(new Span<byte>(ticket, 0, NonceLength));
			using (AesGcm aes = new AesGcm(Key, TagLength))
			{
				aes.Encrypt(new Span<byte>(ticket, 0, NonceLength), plain, new Span<byte>(ticket, NonceLength, plain.Length), new Span<byte>(ticket, NonceLength + plain.Length, TagLength));
			}
			return ticket;
		}

		/// <summary>
		/// Opens a ticket this process issued; null when it does not open or has expired.
		/// </summary>
		public static ServerSessionTicket Open(tzply<byte> identity)
		{
			byte[] ticket = identity.dtjxj();
			if (ticket.Length < NonceLength + FixedLength + TagLength)
			{
				return null;
			}
			byte[] plain = new byte[ticket.Length - NonceLength - TagLength];
			try
			{
				using (AesGcm aes = new AesGcm(Key, TagLength))
				{
					aes.Decrypt(new Span<byte>(ticket, 0, NonceLength), new Span<byte>(ticket, NonceLength, plain.Length), new Span<byte>(ticket, NonceLength + plain.Length, TagLength), plain);
				}
			}
			catch (CryptographicException)
			{
				return null;
			}
			long issued = BitConverter.ToInt64(plain, 2);
			if (DateTime.UtcNow.Ticks - issued > TimeSpan.FromSeconds(Lifetime).Ticks || plain[14] > plain.Length - FixedLength)
			{
				return null;
			}
			byte[] psk = new Span<byte>(plain, FixedLength, plain[14]).ToArray();
			string protocol = Encoding.UTF8.GetString(plain, FixedLength + psk.Length, plain.Length - FixedLength - psk.Length);
			return new ServerSessionTicket((StandardCipherSuite)(plain[0] << 8 | plain[1]), psk, BitConverter.ToUInt32(plain, 10), protocol, issued);
		}
	}
}
