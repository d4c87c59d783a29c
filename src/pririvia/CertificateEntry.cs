#if !REBEX_PUBLIC
using System;
using System.Collections.Generic;
using System.Threading;

using Rebex.Net.Tls13;
using Rebex.Security.Certificates;

namespace pririvia
{
	/// <summary>
	/// Extension which is used for the client's certificate.
	/// </summary>
	internal struct CertificateEntry : IEquatable<CertificateEntry>, rkqxa, IDisposable
	{
		/// <summary>
		/// Name of the entry.
		/// </summary>
		public const string EntryName = "CertificateEntry";

		[ommug]
		private vqcoy certificateType;

		[ommug]
		private ArraySlice<byte> publicKey; // .key

		[ommug]
		private ArraySlice<byte> certificate; // .cert

		[ommug]
		private rkqxa extensions;

		/// <summary>
		/// Initializes a new instance of the <see cref="CertificateEntry"/> structure.
		/// </summary>
		/// <param name="type">Type of the client's certificate</param>
		/// <param name="asn1SubjectPublicKeyInfo">data holder for a public key.</param>
		/// <param name="certData">data holder for an x.509 ceritifcate.</param>
		/// <param name="extensionHolder"></param>
		public CertificateEntry(vqcoy type, ArraySlice<byte> asn1SubjectPublicKeyInfo, ArraySlice<byte> certData, rkqxa extensionHolder)
			: this()
		{
			switch (type)
			{
				case vqcoy.nhses:
					if (certData.IsEmpty)
					{
						throw new ArgumentNullException("certData");
					}
					break;
				case vqcoy.evbop:
					if (asn1SubjectPublicKeyInfo.IsEmpty)
					{
						throw new ArgumentNullException("asn1SubjectPublicKeyInfo");
					}
					break;
				default:
					throw new ArgumentException(@"type");
			}

			certificateType = type;
			publicKey = asn1SubjectPublicKeyInfo;
			certificate = certData;
			extensions = extensionHolder;
		}

		/// <summary>
		/// Gets type of client's certificate.
		/// </summary>
		/// <returns></returns>
		public vqcoy CertificateType
		{
			get { return certificateType; }
		}

		/// <summary>
		/// Gets client's public key in the raw format.
		/// </summary>
		/// <returns></returns>
		public ArraySlice<byte> PublicKey
		{
			get { return publicKey; }
		}

		/// <summary>
		/// Gets the client's certificate in the raw format.
		/// </summary>
		/// <returns></returns>
		public ArraySlice<byte> Certificate
		{
			get { return certificate; }
		}

		public ArraySlice<byte> GetData()
		{
			if (CertificateType == vqcoy.evbop)
			{
				return PublicKey;
			}
			return Certificate;
		}

		/// <summary>
		/// Enumerates all extensions of the handshake message.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<TlsExtension> vgore
		{
			get { return extensions.vgore; }
		}

		/// <summary>
		/// Gets the set of unknown extensions of the handshake message.
		/// </summary>
		public Optional<TlsExtension> tluit
		{
			get { return extensions.tluit; }
		}

		/// <summary>
		/// Gets the number of unknown extensions of the handshake message.
		/// </summary>
		public int lpjvc
		{
			get { return extensions.lpjvc; }
		}

		public rkqxa ExtensionHolder
		{
			get { return extensions; }
		}

		/// <summary>
		/// Gets an unknown extension((such that they have not been handled by an accessor method) of the handshake message.
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public Optional<TlsExtension> wxrpn(ExtensionType type)
		{
			return ExtensionHolder.wxrpn(type);
		}

		public int aiybo()
		{
			return ExtensionHolder.aiybo();
		}

		public bool fejid(ExtensionType type)
		{
			return ExtensionHolder.fejid(type);
		}

		public void fnkeq(TlsExtension extension)
		{
			extensions.fnkeq(extension);
		}

		public void qofdu()
		{
			extensions.qofdu();
		}

		// IEquatable<CertificateEntry>
		/// <summary>
		/// Indicates whether this instance and a specified object are equal.
		/// </summary>
		/// <returns>true if <paramref name="other"/> and this instance represent the same value; otherwise, false.</returns>
		/// <param name="other">Another object to compare to.</param>
		public bool Equals(CertificateEntry other)
		{
			return CertificateType == other.CertificateType &&
				PublicKey.Equals(other.PublicKey) &&
				Certificate.Equals(other.Certificate) &&
				vgore.Equals(other.vgore);
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
		/// <param name="obj">The object to compare with the current object.</param>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is CertificateEntry && Equals((CertificateEntry)obj);
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
		public override int GetHashCode()
		{
			unchecked
			{
				var hash = (int)CertificateType;
				hash = (hash * 397) ^ PublicKey.GetHashCode();
				hash = (hash * 397) ^ Certificate.GetHashCode();
				hash = (hash * 397) ^ vgore.GetHashCode();
				return hash;
			}
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return krpej.gahpy(this, new zcmgo()).ToString();
		}

		/// <summary>
		/// Performs a release of all resources used by this object.
		/// </summary>
		public void Dispose()
		{
			var holder = extensions;
			if (holder == null || Interlocked.CompareExchange(ref extensions, null, holder) == null)
			{
				return;
			}
			holder.Dispose();
		}
	}
}
#endif
