using HandshakeType = Rebex.Net.HandshakeType;
#if !REBEX_PUBLIC
using System;

using Rebex.Net.Tls13;
using Rebex.Security.Certificates;

namespace pririvia
{
	/// <summary>
	/// CertificateAuthoritiesExtension.cs - The list of CAs.
	/// </summary>
	internal class CertificateAuthoritiesExtension : TlsExtension, IEquatable<CertificateAuthoritiesExtension>
	{
		[ommug]
		private ArraySlice<DistinguishedName> authorities;

		// Resources
		private byte[][] encodedNames;
		private ushort namesLength;
		private ushort totalLength;

		// Constants.
		[ommug]
		private static readonly Func<BigEndianDataReader, DistinguishedName> nameReader = reader =>
		{
			var length = reader.ReadUInt16();
			if (length < MinNameLength || length > MaxNameLength)
			{
				throw new Tls13SyntaxException(InvalidNameLengthMessage);
			}

			return new DistinguishedName(reader.hczkv(length));
		};
		public const string InvalidNameLengthMessage = "CertificateAuthoritiesExtension - invalid distinguished name length.";
		public const int MinTotalLength = 5;
		public const int MaxTotalLength = 65535;
		public const int MinListLength = 3;
		public const int MaxListLength = 65535;
		public const int MinNameLength = 1;
		public const int MaxNameLength = 65535;

		/// <summary>
		/// Instances the CertificateAuthoritiesExtension class.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="role"></param>
		public CertificateAuthoritiesExtension(ArraySlice<byte> data, HandshakeType role)
			: base(ExtensionType.pljqn, data, role)
		{
			Decode();
		}

		/// <summary>
		/// Creates a new instance of the CertificateAuthoritiesExtension class.
		/// </summary>
		/// <param name="authorities"></param>
		/// <param name="role"></param>
		public CertificateAuthoritiesExtension(ArraySlice<DistinguishedName> authorities, HandshakeType role)
			: base(ExtensionType.pljqn, role)
		{
			if (authorities.IsEmpty)
			{
				throw new ArgumentException(@"authorities");
			}

			this.authorities = authorities;
		}

		/// <summary>
		/// Gets a list of environment naming information.
		/// </summary>
		/// <returns></returns>
		public ArraySlice<DistinguishedName> Authorities
		{
			get { return authorities; }
		}

		/// <summary>
		/// Indicates whether this instance and a specified object are equal.
		/// </summary>
		/// <param name="other">Another object to compare to.</param>
		/// <returns>true if <paramref name="other"/> and this instance represent the same value; otherwise, false.</returns>
		public bool Equals(CertificateAuthoritiesExtension other)
		{
			return FormatAuthorities().Equals(other.FormatAuthorities());
		}

		/// <summary>
		/// Returns the TLS extension as a string.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return FormatAuthorities();
		}

		protected override ushort ComputeLength()
		{
			encodedNames = new byte[Authorities.Count][];
			var length = 0;
			for (var i = 0; i < authorities.Count; i++)
			{
				var name = authorities[i].ToArray();

				// store for later usage
				encodedNames[i] = name;

				// "+2" - not incl in ToArray()
				length += name.Length + 2;
			}

			namesLength = (ushort)length;
			totalLength = (ushort)(namesLength + 2); // total length + header
			return totalLength;
		}

		protected override void EncodeContent(PacketStream stream)
		{
			stream.WriteUInt16(totalLength);
			stream.WriteUInt16(namesLength);
			foreach (var name in encodedNames)
			{
				stream.WriteUInt16((ushort)name.Length);
				stream.WriteBytes(name);
			}
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <returns>
		/// true if the specified object  is equal to the current object; otherwise, false.
		/// </returns>
		/// <param name="obj">The object to compare with the current object. </param>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is CertificateAuthoritiesExtension && Equals((CertificateAuthoritiesExtension)obj);
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>
		/// A 32-bit signed integer hash code.
		/// </returns>
		public override int GetHashCode()
		{
			return FormatAuthorities().GetHashCode();
		}

		private void Decode()
		{
			using (var reader = lcclm.cdvvz.eavur(Data))
			{
				var extensionLength = reader.ReadUInt16();
				if (extensionLength < MinTotalLength || extensionLength > MaxTotalLength)
				{
					ThrowInvalidData();
				}

				var listLength = reader.ReadUInt16();
				if (listLength < MinListLength || extensionLength > MaxListLength)
				{
					ThrowInvalidData();
				}

				authorities = gmdog.mdnbo(reader, nameReader, listLength);

				if (!gmdog.wsobb(reader))
				{
					ThrowInvalidData();
				}
			}
		}

		private string FormatAuthorities()
		{
			var text = string.Empty;
			using (var enumerator = Authorities.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					var name = enumerator.Current;
					text = text.Equals(string.Empty) ? name.ToString() : text + @";" + name;
				}
			}

			return text;
		}
	}
}
#endif
