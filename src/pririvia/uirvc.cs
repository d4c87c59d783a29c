using System.Collections.Generic;
using System.Formats.Asn1;
using System.Text;
using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// SSH_MSG_USERAUTH_REQUEST (RFC 4252 5, 7, 8, RFC 4256 3.1, RFC 4462 3.2): the user, the
	/// service, the method and the fields of the method.
	/// </summary>
	internal sealed class uirvc
	{
		private readonly string userName;

		private readonly string serviceName;

		private readonly string method;

		private string password;

		private string newPassword;

		private string keyAlgorithm;

		private byte[] keyBlob;

		private byte[] signature;

		private List<ObjectIdentifier> mechanisms;

		public uirvc(PacketStream reader)
		{
			this.userName = ReadString(reader);
			this.serviceName = ReadString(reader);
			this.method = ReadString(reader);
			switch (this.method)
			{
				case "password":
				{
					bool change = reader.chgzi() != 0;
					this.password = ReadString(reader);
					if (change)
						this.newPassword = ReadString(reader);
					break;
				}
				case "publickey":
				{
					bool signed = reader.chgzi() != 0;
					this.keyAlgorithm = ReadString(reader);
					this.keyBlob = reader.zzcdx();
					if (signed)
						this.signature = reader.zzcdx();
					break;
				}
				case "gssapi-with-mic":
				{
					int count = reader.nbtge();
					this.mechanisms = new List<ObjectIdentifier>();
					for (int i = 0; i < count; i++)
					{
						byte[] der = reader.zzcdx();
						try
						{
							this.mechanisms.Add(new ObjectIdentifier(new AsnReader(der, AsnEncodingRules.DER).ReadObjectIdentifier()));
						}
						catch (AsnContentException)
						{
						}
					}
					break;
				}
			}
		}

		/// <summary>
		/// Gets the user name.
		/// </summary>
		public string wfhhy
		{
			get { return this.userName; }
		}

		/// <summary>
		/// Gets the service to start after authentication.
		/// </summary>
		public string pages
		{
			get { return this.serviceName; }
		}

		/// <summary>
		/// Gets the authentication method.
		/// </summary>
		public string ljdtn
		{
			get { return this.method; }
		}

		/// <summary>
		/// Gets the password of the "password" method.
		/// </summary>
		public string xhone
		{
			get { return this.password; }
		}

		/// <summary>
		/// Gets the new password of a password change, or null.
		/// </summary>
		public string dcqnj
		{
			get { return this.newPassword; }
		}

		/// <summary>
		/// Gets the public key algorithm of the "publickey" method.
		/// </summary>
		public string naykq
		{
			get { return this.keyAlgorithm; }
		}

		/// <summary>
		/// Gets the public key blob of the "publickey" method.
		/// </summary>
		public byte[] wswba
		{
			get { return this.keyBlob; }
		}

		/// <summary>
		/// Gets the signature of the "publickey" method, or null when the client only asks
		/// whether the key is acceptable.
		/// </summary>
		public byte[] gbvlo
		{
			get { return this.signature; }
		}

		/// <summary>
		/// Gets the mechanisms of the "gssapi-with-mic" method.
		/// </summary>
		public IEnumerable<ObjectIdentifier> uqzde
		{
			get { return this.mechanisms; }
		}

		private static string ReadString(PacketStream reader)
		{
			return Encoding.UTF8.GetString(reader.zzcdx());
		}
	}
}
