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
	public class CertificateExtension : lsmxn
	{
		private const obnwk BooleanType = (obnwk)1;

		private const obnwk ObjectIdentifierType = (obnwk)6;

		private yzeht oid;

		private rhvol critical;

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
				this.critical = new rhvol(new byte[] { 1, 1, 0xFF });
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

		void lsmxn.kqhzt(obnwk type, bool constructed, int index)
		{
			AsnSerializer.drxsh(obnwk.axsqx, type, constructed);
		}

		lsmxn lsmxn.dmwqb(obnwk type, bool constructed, int index)
		{
			switch (type)
			{
			case ObjectIdentifierType:
				return oid = new yzeht();
			case BooleanType:
				return critical = new rhvol();
			case obnwk.terba:
				return value = new hpkkf();
			}
			return null;
		}

		void lsmxn.vlksc(byte[] buffer, int offset, int count)
		{
		}

		void lsmxn.iekrt()
		{
			if (oid == null || value == null)
			{
				throw new CryptographicException("Invalid certificate extension.");
			}
		}

		void lsmxn.ryllp(kuwyz writer)
		{
			if (critical == null)
			{
				writer.paggj(new lsmxn[] { oid, value });
			}
			else
			{
				writer.paggj(new lsmxn[] { oid, critical, value });
			}
		}
	}
}
