/*
 * Untyped base of the cryptographic collections. It holds the list that the typed collection
 * passes in and reads and writes it as one constructed ASN.1 element of the given type, SEQUENCE
 * unless stated otherwise: each item is written in list order, and a subclass that re-implements
 * IAsnNode supplies the child handlers through dmwqb.
 */
using System.Collections;
using pririvia;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Base class of cryptographic collections.
	/// </summary>
	public abstract class CryptographicCollection : IEnumerable, IAsnNode
	{
		private readonly IList list;

		private readonly AsnType type;

		internal CryptographicCollection(CryptographicObject owner, IList list)
			: this(AsnType.axsqx, list)
		{
		}

		internal CryptographicCollection(AsnType type, IList list)
		{
			this.type = type;
			this.list = list;
		}

		internal IList BaseList
		{
			get { return list; }
		}

		/// <summary>
		/// Gets the number of items in the collection.
		/// </summary>
		public int Count
		{
			get { return list.Count; }
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return list.GetEnumerator();
		}

		void IAsnNode.kqhzt(AsnType type, bool constructed, int index)
		{
			AsnSerializer.drxsh(this.type, type, constructed);
		}

		IAsnNode IAsnNode.dmwqb(AsnType type, bool constructed, int index)
		{
			return null;
		}

		void IAsnNode.vlksc(byte[] buffer, int offset, int count)
		{
		}

		void IAsnNode.iekrt()
		{
		}

		void IAsnNode.ryllp(DerWriter writer)
		{
			IAsnNode[] items = new IAsnNode[list.Count];
			for (int i = 0; i < items.Length; i++)
			{
				items[i] = (IAsnNode)list[i];
			}
			writer.paggj(items);
		}
	}
}
