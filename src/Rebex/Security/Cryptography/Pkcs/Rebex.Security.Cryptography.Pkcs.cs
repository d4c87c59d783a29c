/*
 * Options and status codes for signed messages, revocation lists and private-key files, plus a
 * finder that resolves a signer's certificate chain.
 */
using System;
using Rebex.Security.Certificates;

namespace Rebex.Security.Cryptography.Pkcs
{
	public enum CertificateIncludeOption
	{
		LeaveExisting = -1,
		None = 0,
		ExcludeRoot = 1,
		EndCertificateOnly = 2,
		WholeChain = 3
	}

	/// <summary>
	/// Valid is 0 and means no flag is set; because HasFlag(Valid) is true for any value, validity
	/// must be tested with status == Valid.
	/// </summary>
	[Flags]
	public enum CertificateRevocationListStatus : long
	{
		Valid = 0L,
		TimeNotValid = 1L,
		IssuerMismatch = 2L,
		UnknownCriticalExtension = 4L,
		WrongCrlUpdateTime = 8L,
		WrongIssuerUsage = 16L,
		SignatureNotValid = 32L,
		Malformed = 64L
	}

	/// <summary>
	/// Find maps a signer's SubjectIdentifier to a CertificateChain, using additionalStore as an
	/// extra store supplied by the caller.
	/// </summary>
	public interface ICertificateFinder
	{
		CertificateChain Find(SubjectIdentifier subjectIdentifier, CertificateStore additionalStore);
	}

	public enum PrivateKeyFormat
	{
		Base64Pkcs8 = 0,
		Putty = 1,
		OpenSsh = 2,
		RawPkcs8 = 3,
		NewOpenSsh = 4,
		PPK3 = 5
	}

	public enum RevocationCheckStatus
	{
		IssuerMismatch = 1,
		NotSuitable = 2,
		NotRevoked = 3,
		Revoked = 4
	}

	/// <summary>
	/// Codes follow the X.509 CRL reason values; 7 has no member, so casting 7 gives an unnamed
	/// value.
	/// </summary>
	public enum RevocationReason
	{
		Unspecified = 0,
		KeyCompromise = 1,
		CACompromise = 2,
		AffiliationChanged = 3,
		Superseded = 4,
		CessationOfOperation = 5,
		CertificateHold = 6,
		RemoveFromCrl = 8,
		PrivilegeWithdrawn = 9,
		AACompromise = 10
	}

	[Flags]
	public enum SignatureOptions : long
	{
		DisableSignedAttributes = 1L,
		DisableMicrosoftExtensions = 2L,
		DisableSMimeCapabilities = 4L,
		SkipCertificateUsageCheck = 8L
	}

	[Flags]
	public enum SignatureValidationStatus : long
	{
		CertificateNotValid = 1L,
		CertificateNotAvailable = 2L,
		UnsupportedDigestAlgorithm = 4L,
		UnsupportedSignatureAlgorithm = 8L,
		InvalidSignature = 16L,
		InvalidKeyUsage = 32L,
		ContentTypeMismatch = 64L
	}

	public enum SubjectIdentifierType
	{
		Unknown = 0,
		IssuerAndSerialNumber = 1,
		SubjectKeyIdentifier = 2,
		PublicKey = 4
	}
}
