/*
 * A distinguished name kept as its DER encoding. Its text form puts the relative names in reverse
 * order, as DistinguishedNameFormatter writes them.
 */
using System;
using pririvia;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Represents an X.500 distinguished name.
	/// </summary>
	public class DistinguishedName
	{
		private readonly byte[] data;

		/// <summary>
		/// Creates a distinguished name from its DER encoding.
		/// </summary>
		/// <param name="data">DER encoding of the name.</param>
		public DistinguishedName(byte[] data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			this.data = (byte[])data.Clone();
		}

		/// <summary>
		/// Returns a copy of the DER encoding.
		/// </summary>
		public byte[] ToArray()
		{
			return (byte[])data.Clone();
		}

		/// <summary>
		/// Returns the name as text, such as "CN=server, O=Example".
		/// </summary>
		public override string ToString()
		{
			return DistinguishedNameFormatter.Format(data);
		}
	}
}
