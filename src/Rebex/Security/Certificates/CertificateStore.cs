/*
 * A system certificate store over X509Store, opened read-only.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Represents a system certificate store.
	/// </summary>
	public class CertificateStore : IDisposable
	{
		private readonly X509Store store;

		private readonly CertificateStoreLocation location;

		/// <summary>
		/// Opens a system store read-only.
		/// </summary>
		/// <param name="name">Store name.</param>
		/// <param name="location">Store location: CurrentUser or LocalMachine.</param>
		public CertificateStore(CertificateStoreName name, CertificateStoreLocation location)
		{
			StoreLocation storeLocation;
			switch (location)
			{
			case CertificateStoreLocation.CurrentUser:
				storeLocation = StoreLocation.CurrentUser;
				break;
			case CertificateStoreLocation.LocalMachine:
				storeLocation = StoreLocation.LocalMachine;
				break;
			default:
				throw new ArgumentOutOfRangeException("location");
			}
			if (name < CertificateStoreName.AddressBook || name > CertificateStoreName.WebHosting)
			{
				throw new ArgumentOutOfRangeException("name");
			}
			this.location = location;
			this.store = name == CertificateStoreName.WebHosting
				? new X509Store("WebHosting", storeLocation)
				: new X509Store((StoreName)name, storeLocation);
			this.store.Open(OpenFlags.ReadOnly);
		}

		/// <summary>
		/// Whether the store belongs to the machine rather than to the current user.
		/// </summary>
		internal bool kyysq
		{
			get { return location == CertificateStoreLocation.LocalMachine; }
		}

		/// <summary>
		/// Closes the store.
		/// </summary>
		public void Dispose()
		{
			store.Close();
		}
	}
}
