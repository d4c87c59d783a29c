/*
 * An object identifier in dotted form. Two identifiers are equal when their dotted forms are, and
 * an identifier can be compared with a dotted string directly.
 */
using System;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Represents an ASN.1 object identifier.
	/// </summary>
	public sealed class ObjectIdentifier
	{
		private readonly string value;

		/// <summary>
		/// Creates an object identifier from its dotted form, such as "1.2.840.113549.1.1.1".
		/// </summary>
		/// <param name="oid">Dotted form.</param>
		public ObjectIdentifier(string oid)
		{
			if (oid == null)
			{
				throw new ArgumentNullException("oid");
			}
			value = oid;
		}

		/// <summary>
		/// Gets the dotted form.
		/// </summary>
		public string Value
		{
			get { return value; }
		}

		public static explicit operator ObjectIdentifier(string oid)
		{
			return new ObjectIdentifier(oid);
		}

		public static bool operator ==(ObjectIdentifier oid, string value)
		{
			if ((object)oid == null)
			{
				return value == null;
			}
			return oid.value == value;
		}

		public static bool operator !=(ObjectIdentifier oid, string value)
		{
			return !(oid == value);
		}

		public override bool Equals(object obj)
		{
			ObjectIdentifier other = obj as ObjectIdentifier;
			return (object)other != null && other.value == value;
		}

		public override int GetHashCode()
		{
			return value.GetHashCode();
		}

		public override string ToString()
		{
			return value;
		}
	}
}
