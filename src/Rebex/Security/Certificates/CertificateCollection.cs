/*
 * A list of certificates that reads and writes itself as a SEQUENCE OF Certificate, or as a SET
 * OF when made for one.
 */
using pririvia;
using Rebex.Security.Cryptography;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Represents a collection of certificates.
	/// </summary>
	public class CertificateCollection : CryptographicCollection<Certificate>, IAsnNode
	{
		internal CertificateCollection(bool set)
			: base(set ? AsnType.nsnhv : AsnType.axsqx)
		{
		}

		/// <summary>
		/// Each child is captured whole and becomes a Certificate when it ends.
		/// </summary>
		IAsnNode IAsnNode.dmwqb(AsnType type, bool constructed, int index)
		{
			return new Entry(this);
		}

		void IAsnNode.ryllp(DerWriter writer)
		{
			IAsnNode[] items = new IAsnNode[Count];
			for (int i = 0; i < items.Length; i++)
			{
				items[i] = new RawAsnNode(this[i].GetRawCertData());
			}
			writer.paggj(items);
		}

		private class Entry : RawAsnNode, IAsnNode
		{
			private readonly CertificateCollection owner;

			public Entry(CertificateCollection owner)
			{
				this.owner = owner;
			}

			public override void iekrt()
			{
				base.iekrt();
				owner.Items.Add(new Certificate(xrtrc));
			}
		}
	}
}
