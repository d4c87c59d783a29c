/*
 * An ordered list of certificates that starts with the leaf. The last certificate is the root
 * when it is self-signed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Represents a certificate chain, leaf first.
	/// </summary>
	public class CertificateChain : IEnumerable<Certificate>, IDisposable
	{
		private readonly List<Certificate> certificates = new List<Certificate>();

		/// <summary>
		/// Creates an empty chain.
		/// </summary>
		public CertificateChain()
		{
		}

		/// <summary>
		/// Gets the number of certificates in the chain.
		/// </summary>
		public int Count
		{
			get { return certificates.Count; }
		}

		/// <summary>
		/// Gets the certificate at the given position; 0 is the leaf.
		/// </summary>
		public Certificate this[int index]
		{
			get { return certificates[index]; }
		}

		/// <summary>
		/// Gets the first certificate, or null when the chain is empty.
		/// </summary>
		public Certificate LeafCertificate
		{
			get { return certificates.Count > 0 ? certificates[0] : null; }
		}

		/// <summary>
		/// Gets the last certificate when it is self-signed, otherwise null.
		/// </summary>
		public Certificate RootCertificate
		{
			get
			{
				if (certificates.Count == 0)
				{
					return null;
				}
				Certificate last = certificates[certificates.Count - 1];
				return last.IsSelfSigned ? last : null;
			}
		}

		/// <summary>
		/// Adds a certificate to the end of the chain.
		/// </summary>
		public void Add(Certificate certificate)
		{
			if (certificate == null)
			{
				throw new ArgumentNullException("certificate");
			}
			certificates.Add(certificate);
		}

		/// <summary>
		/// A new chain with the same certificates.
		/// </summary>
		internal CertificateChain sdusw()
		{
			CertificateChain copy = new CertificateChain();
			copy.certificates.AddRange(certificates);
			return copy;
		}

		/// <summary>
		/// Enumerates the certificates, leaf first.
		/// </summary>
		public IEnumerator<Certificate> GetEnumerator()
		{
			return certificates.GetEnumerator();
		}

		/// <summary>
		/// Releases nothing: the certificates stay with the copies made by sdusw and with whoever
		/// was handed the chain to validate.
		/// </summary>
		void IDisposable.Dispose()
		{
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
