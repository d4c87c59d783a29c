using System;
using System.IO;

namespace pririvia
{
	/// <summary>
	/// Collects raw bytes. kqhzt opens a buffer, vlksc and any nested child append to it, and iekrt
	/// moves the bytes into data. xrtrc returns the buffer contents while parsing is under way.
	/// </summary>
	internal class RawAsnNode : qqcbn, IAsnNode, IComparable<RawAsnNode>
	{
		private byte[] data;

		private MemoryStream buffer;

		private qqcbn child;

		public byte[] xrtrc
		{
			get
			{
				if (buffer != null)
				{
					return buffer.ToArray();
				}
				return data;
			}
		}

		public RawAsnNode(byte[] data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			this.data = data;
		}

		internal RawAsnNode()
		{
		}

		/// <summary>
		/// Copies only finished data; bytes still in an open buffer are not carried over.
		/// </summary>
		public RawAsnNode xvcfw()
		{
			RawAsnNode copy = new RawAsnNode();
			if (data != null)
			{
				copy.data = (byte[])data.Clone();
			}
			return copy;
		}

		public void kqhzt(AsnType type, bool constructed, int length)
		{
			buffer = new MemoryStream();
		}

		/// <summary>
		/// One child is created and reused for every nested level, so all nested content lands flat
		/// in the same buffer.
		/// </summary>
		public virtual IAsnNode dmwqb(AsnType type, bool constructed, int length)
		{
			if (child == null)
			{
				child = new ChildNode(this);
			}
			return child;
		}

		public void vlksc(byte[] buffer, int offset, int count)
		{
			this.buffer.Write(buffer, offset, count);
		}

		public virtual void iekrt()
		{
			data = buffer.ToArray();
			buffer.Close();
			buffer = null;
			child = null;
		}

		void IAsnNode.ryllp(DerWriter writer)
		{
			writer.kgzwd(data);
		}

		/// <summary>
		/// Orders by unsigned bytes, and a prefix sorts first; null data sorts lowest. Example:
		/// {1,2} against {1,2,0} gives -1, and {2} against {1,9} gives 1.
		/// </summary>
		int IComparable<RawAsnNode>.CompareTo(RawAsnNode other)
		{
			byte[] array = xrtrc;
			byte[] array2 = other?.xrtrc;
			if (array == null)
			{
				if (array2 == null)
				{
					return 0;
				}
				return -1;
			}
			if (array2 == null)
			{
				return 1;
			}
			int num = Math.Min(array.Length, array2.Length);
			for (int i = 0; i < num; i++)
			{
				int num2 = array[i].CompareTo(array2[i]);
				if (num2 != 0)
				{
					return num2;
				}
			}
			return array.Length.CompareTo(array2.Length);
		}

		/// <summary>
		/// Ignores structure and forwards every byte to the owner's buffer.
		/// </summary>
		private class ChildNode : qqcbn, IAsnNode
		{
			private readonly RawAsnNode owner;

			public ChildNode(RawAsnNode owner)
			{
				this.owner = owner;
			}

			public void kqhzt(AsnType type, bool constructed, int length)
			{
			}

			public IAsnNode dmwqb(AsnType type, bool constructed, int length)
			{
				return this;
			}

			public void vlksc(byte[] buffer, int offset, int count)
			{
				owner.vlksc(buffer, offset, count);
			}

			public void iekrt()
			{
			}

			void IAsnNode.ryllp(DerWriter writer)
			{
			}
		}
	}
}
