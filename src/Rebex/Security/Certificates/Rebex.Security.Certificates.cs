/*
 * Enums that select certificate stores, chain engines, find criteria, file formats, key
 * algorithms, key storage options, key usage bits and signature hashes when certificates are
 * located and used.
 */
using System;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Auto is −1, which keeps it apart from the non-negative engines; Native still compiles but
	/// gives an obsolete warning.
	/// </summary>
	public enum CertificateChainEngine
	{
		CurrentUser = 0,
		LocalMachine = 1,
		[Obsolete("CertificateChainEngine.Native has been deprecated. Use Rebex.Common.Native assembly instead.", false)]
		Native = 2,
		Auto = -1
	}

	[Flags]
	public enum CertificateFindOptions : long
	{
		None = 0L,
		HasPrivateKey = 1L,
		IsTimeValid = 2L,
		ClientAuthentication = 4L,
		ServerAuthentication = 8L,
		IncludeSubordinateAuthorities = 16L
	}

	/// <summary>
	/// The only member is 0, so OR-ing members never changes the value, and the default value is
	/// SubjectKeyIdentifier.
	/// </summary>
	[Flags]
	public enum CertificateFindType : long
	{
		SubjectKeyIdentifier = 0L
	}

	public enum CertificateFormat
	{
		Der = 1,
		Base64Der = 2,
		Pfx = 3
	}

	/// <summary>
	/// Each location is its index times 65536, which is a left shift by 16 bits: Services is 5 ×
	/// 65536 = 327680.
	/// </summary>
	public enum CertificateStoreLocation
	{
		None = 0,
		CurrentUser = 65536,
		LocalMachine = 131072,
		CurrentService = 262144,
		Services = 327680,
		Users = 393216,
		CurrentUserGroupPolicy = 458752,
		LocalMachineGroupPolicy = 524288,
		LocalMachineEnterprise = 589824
	}

	public enum CertificateStoreName
	{
		None = 0,
		AddressBook = 1,
		AuthRoot = 2,
		CertificateAuthority = 3,
		Disallowed = 4,
		My = 5,
		Root = 6,
		TrustedPeople = 7,
		TrustedPublisher = 8,
		WebHosting = 9
	}

	public enum CertificateStoreOpenFlags
	{
		ReadOnly = 0,
		ReadWrite = 1
	}

	public enum KeyAlgorithm
	{
		Unsupported = -1,
		RSA = 0,
		DSA = 1,
		ECDsa = 3,
		ED25519 = 4,
		MLDsa = 5
	}

	[Flags]
	public enum KeySetOptions
	{
		Exportable = 1,
		UserProtected = 2,
		MachineKeySet = 32,
		UserKeySet = 4096,
		PersistKeySet = 32768,
		AlwaysCng = 512,
		PreferCng = 256
	}

	/// <summary>
	/// The bit values are those of X509KeyUsageFlags, and DecipherOnly (32768) sits in the second
	/// byte of the key usage bit string.
	/// </summary>
	[Flags]
	public enum KeyUses
	{
		DigitalSignature = 128,
		NonRepudiation = 64,
		KeyEncipherment = 32,
		DataEncipherment = 16,
		KeyAgreement = 8,
		KeyCertSign = 4,
		CrlSign = 2,
		EncipherOnly = 1,
		DecipherOnly = 32768
	}

	public enum SignatureHashAlgorithm
	{
		Unsupported = -1,
		MD5 = 0,
		SHA1 = 1,
		MD5SHA1 = 2,
		SHA256 = 4,
		SHA384 = 5,
		SHA512 = 6,
		MD4 = 7,
		SHA224 = 8
	}
}
