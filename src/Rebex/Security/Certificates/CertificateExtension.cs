/*
 * An X.509 extension: an object identifier, a critical flag (FALSE by default, and then left out
 * when written) and the value, the DER encoding of the extension's own structure.
 */
using System;
using System.Security.Cryptography;
using pririvia;
using Rebex.Security.Cryptography;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Represents an X.509 extension.
	/// </summary>
	public class CertificateExtension : IAsnNode
	{
		private const AsnType BooleanType = (AsnType)1;

		private const AsnType ObjectIdentifierType = (AsnType)6;

		private yzeht oid;

		private RawAsnNode critical;

		private hpkkf value;

		internal CertificateExtension()
		{
		}

		/// <summary>
		/// Creates an extension.
		/// </summary>
		/// <param name="oid">Extension type.</param>
		/// <param name="critical">Whether the extension is critical.</param>
		/// <param name="value">DER encoding of the extension value.</param>
		public CertificateExtension(ObjectIdentifier oid, bool critical, byte[] value)
		{
			if ((object)oid == null)
			{
				throw new ArgumentNullException("oid");
			}
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			this.oid = new yzeht(oid);
			if (critical)
			{
				this.critical = new RawAsnNode(new byte[] { 1, 1, 0xFF });
			}
			this.value = new hpkkf(value);
		}

		/// <summary>
		/// Gets the extension type.
		/// </summary>
		public ObjectIdentifier Oid
		{
			get { return oid.utxjm; }
		}

		void IAsnNode.kqhzt(AsnType type, bool constructed, int index)
		{
			AsnSerializer.drxsh(AsnType.axsqx, type, constructed);
		}

		IAsnNode IAsnNode.dmwqb(AsnType type, bool constructed, int index)
		{
			switch (type)
			{
			case ObjectIdentifierType:
				return oid = new yzeht();
			case BooleanType:
				return critical = new RawAsnNode();
			case AsnType.terba:
				return value = new hpkkf();
			}
			return null;
		}

		void IAsnNode.vlksc(byte[] buffer, int offset, int count)
		{
		}

		void IAsnNode.iekrt()
		{
			if (oid == null || value == null)
			{
				throw new CryptographicException("Invalid certificate extension.");
			}
		}

		void IAsnNode.ryllp(DerWriter writer)
		{
			if (critical == null)
			{
				writer.paggj(new IAsnNode[] { oid, value });
			}
			else
			{
				writer.paggj(new IAsnNode[] { oid, critical, value });
			}
		}
	}
}
