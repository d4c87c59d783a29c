/*
 * Parses and writes the ASN.1 structures of OCSP requests and single responses. It also wraps
 * X509Chain.Build for certificates whose key algorithm the platform may reject. Each structure
 * implements IAsnNode. When reading, kqhzt gets the element's own header, dmwqb is called once per
 * child tag and returns the object that will receive that child, and iekrt then checks the
 * required fields. When writing, ryllp hands the fields to a DerWriter in ASN.1 order, wrapping each
 * optional part in iuqaq with its bracketed tag number and leaving it out when it is null or
 * empty. TryBuildChain returns the Build result, or null when a known platform error for ECDsa,
 * MLDsa or Ed25519 keys is tolerated.
 */
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using CryptographicException = System.Security.Cryptography.CryptographicException;

namespace pririvia
{
	#region X509 helpers
	///<summary>
	///	Helper methods for working with .NET X509 certificates and chains.
	///</summary>
	internal static class X509Interop
	{
		#region certificate processing

		/// <summary>
		/// The attribute lets security-transparent callers reach the certificate's Handle getter
		/// through this wrapper, which only forwards the value.
		/// </summary>
		[SecuritySafeCritical]
		public static IntPtr GetHandle(this X509Certificate cert) {
			return cert.Handle;
		}

		public static byte[] GetIssuerRawData(this X509Certificate2 cert) {
			return cert.IssuerName.RawData;
		}

		/// <summary>
		/// A certificate matches when either its KeyAlgorithm or the value from iwssa() equals the
		/// algorithm asked for.
		/// </summary>
		private static bool HasKeyAlgorithm(Certificate cert, KeyAlgorithm finalKeyAlgorithm) {
			return cert.KeyAlgorithm == finalKeyAlgorithm || cert.iwssa() == finalKeyAlgorithm;
		}

		/// <summary>
		/// Returns Build's true or false, or null when a tolerated platform error occurred; in the
		/// null case the chain keeps whatever status Build left, and every other exception
		/// propagates to the caller.
		/// </summary>
		internal static bool? TryBuildChain(X509Chain chain, Certificate rebexCert) {
			try {
				try {
					return chain.Build(rebexCert.llbkt());
				} catch (NullReferenceException) {
					// When juqah is not set, the NullReferenceException is rethrown here and the
					// outer catch below then decides whether it is tolerated.
					if (!ArgumentChecks.juqah)
						throw;

					// Mono is throwing NullReferenceException when internal CA certificate store is not yet initialized
					X509Store store = new X509Store(StoreName.CertificateAuthority, StoreLocation.CurrentUser);
					// The store is opened only for its side effect and is closed even when Open
					// throws; that exception then reaches the outer catch.
					try {
						// initialize CA store if not done yet
						store.Open(OpenFlags.ReadWrite);
					} finally {
						store.Close();
					}
					// Retried once only; a second failure goes to the outer catch like any other
					// exception.
					return chain.Build(rebexCert.llbkt());
				}
			} catch (Exception e) 
			{
				// The three platform branches exclude each other, so only the first flag that is
				// set decides; an exception that no branch matches falls through to the rethrow.
				if (ArgumentChecks.juqah)
				{
					// Mono is throwing ArgumentException for certificates with undetermined key algorithms
					// because GetPublicKeyParameters in MonoBtlsX509 is not supporting them (e.g. ECDsa, MLDsa, Ed25519)
					if ((HasKeyAlgorithm(rebexCert, KeyAlgorithm.ECDsa) ||
					     HasKeyAlgorithm(rebexCert, KeyAlgorithm.MLDsa) ||
					     HasKeyAlgorithm(rebexCert, KeyAlgorithm.ED25519)) && 
					    (e is NotSupportedException || e.Message.Contains("MonoBtlsX509.GetPublicKeyParameters") || e is ArgumentException)) {
						// leave the chain.Build failure status & safe to omit SSL conformance check
						// (will most probably fail anyway later when trying to encrypt connection with server - certificate not supported)
						return null;
					}
				}
				else if (ArgumentChecks.tvafg)
				{
					// .NET Framework is throwing a generic error for some key algorithms
					// instead of reporting the problem as typed chain.ChainStatus.
					if (HasKeyAlgorithm(rebexCert, KeyAlgorithm.ECDsa) ||
					    HasKeyAlgorithm(rebexCert, KeyAlgorithm.MLDsa) ||
					    HasKeyAlgorithm(rebexCert, KeyAlgorithm.ED25519)) 
					{
						// Even for these key types, only the two codes below are tolerated; an
						// exception that ncnof.hycty maps to any other code is rethrown.
						int errorCode = ncnof.hycty(e);
						if (errorCode == unchecked((int)0x80090008) || // NTE_BAD_ALGID
						    errorCode == unchecked((int)0x80131501)) { // COR_E_SYSTEM
							// leave the chain.Build failure status & safe to omit SSL conformance check
							// (will most probably fail anyway later when trying to encrypt connection with server - certificate not supported)
							return null;
						}
					}
				}
				else if (ArgumentChecks.cwuvh() && e is System.Security.Cryptography.CryptographicException) {
					// Under cwuvh any CryptographicException is tolerated, whatever the
					// certificate's key algorithm.
					return null;
				}

				// A bare throw rethrows the caught exception with its original stack trace.
				throw;
			}
		}

		#endregion
	}
	#endregion
}

namespace pririvia
{
	#region SingleResponse

	/// <summary>
	/// On reading, dmwqb appends one new, empty SingleResponse per child element and returns it to
	/// be filled, so the items keep the order of the document.
	/// </summary>
	internal class SingleResponseCollection : CryptographicCollection<SingleResponse>, IAsnNode
	{
		public SingleResponseCollection() : base(AsnType.axsqx) {
		}

		IAsnNode IAsnNode.dmwqb(AsnType context, bool constructed, int tag) {
			SingleResponse item = new SingleResponse();
			Items.Add(item);
			return item;
		}
	}

	/// <summary>
	/// The status of one certificate. certId, certStatus and thisUpdate are required; nextUpdate
	/// and the extensions are optional.
	/// </summary>
	internal class SingleResponse : IAsnNode
	{
		private gexpg certId;
		private OcspCertStatus certStatus;
		private oxzrn thisUpdate;
		private oxzrn nextUpdate;
		private OcspExtensionCollection acData;

		public gexpg CertId { get { return certId; } }
		public OcspCertStatus Status { get { return certStatus; } }
		/// <summary>
		/// Needs thisUpdate to be set, which the building constructor always does and a completed
		/// read enforces in iekrt.
		/// </summary>
		public DateTime ThisUpdate { get { return thisUpdate.ohrbf(); } }
		/// <summary>
		/// A missing nextUpdate becomes a null DateTime? rather than a default date.
		/// </summary>
		public DateTime? NextUpdate { get { return nextUpdate == null ? new DateTime?() : nextUpdate.ohrbf(); } }
		/// <summary>
		/// Lazily stores an empty collection when none was read or given; ryllp skips empty
		/// collections, so reading this property leaves the encoding unchanged.
		/// </summary>
		public OcspExtensionCollection SingleExtensions { get { return acData ?? (acData = OcspExtensionCollection.Create()); } }

		internal SingleResponse() {
		}

		/// <summary>
		/// Both times are stored as oxzrn with AsnType.ugqfk. A null nextUpdate and a null or empty
		/// extension list stay null, so ryllp omits them.
		/// </summary>
		public SingleResponse(gexpg certId, OcspCertStatus certStatus, DateTime thisUpdate, DateTime? nextUpdate, params OcspExtension[] singleExtensions) {
			this.certId = certId;
			this.certStatus = certStatus;
			this.thisUpdate = new oxzrn(thisUpdate, AsnType.ugqfk);
			if (nextUpdate != null)
				this.nextUpdate = new oxzrn(nextUpdate.Value, AsnType.ugqfk);
			if (singleExtensions != null && singleExtensions.Length > 0)
				this.acData = OcspExtensionCollection.Create(singleExtensions);
		}

		void IAsnNode.kqhzt(AsnType context, bool constructed, int tag) {
			AsnSerializer.drxsh(AsnType.axsqx, context, constructed);
		}

		/// <summary>
		/// Tags [0] and [1] are ambiguous. Before thisUpdate has been read they are the good and
		/// revoked choices of CertStatus; after it, they are nextUpdate and singleExtensions. For
		/// example, in certId, [1], thisUpdate, [0], the [1] becomes a revoked status and the later
		/// [0] becomes nextUpdate.
		/// </summary>
		IAsnNode IAsnNode.dmwqb(AsnType context, bool constructed, int tag) {
			switch (tag) {
				case 0:
					return certId = new gexpg();
				case 1:
					return thisUpdate = new oxzrn();
				case 0 | (1 << 16):
					if (thisUpdate == null)
						return certStatus = OcspCertStatus.Create(context, constructed, tag);
					nextUpdate = new oxzrn();
					return new iuqaq(nextUpdate, 0);
				case 1 | (1 << 16):
					if (thisUpdate == null)
						return certStatus = OcspCertStatus.Create(context, constructed, tag);
					acData = new OcspExtensionCollection(); // single extensions
					return new iuqaq(acData, 1);
				// [2] can only be the unknown choice, so it needs no ordering check.
				case 2 | (1 << 16):
					return certStatus = OcspCertStatus.Create(context, constructed, tag);
			}

			return null;
		}

		/// <summary>
		/// Throws when any of the three required fields is missing, and calls MakeReadOnly on
		/// singleExtensions only when they were read or given.
		/// </summary>
		void IAsnNode.iekrt() {
			if (certId == null)
				throw new CryptographicException("CertID not found in BasicOcspResponse.");
			if (certStatus == null)
				throw new CryptographicException("CertStatus not found in BasicOcspResponse.");
			if (thisUpdate == null)
				throw new CryptographicException("ThisUpdate not found in BasicOcspResponse.");

			if (acData != null) acData.MakeReadOnly();
		}

		void IAsnNode.vlksc(byte[] buffer, int offset, int count) {
		}

		void IAsnNode.ryllp(DerWriter context) {
			// The required fields come first in ASN.1 order. nextUpdate follows under [0] when
			// present, and the extensions under [1] only when non-empty.
			List<IAsnNode> serializers = new List<IAsnNode> { certId, certStatus, thisUpdate };
			if (nextUpdate != null)
				serializers.Add(new iuqaq(nextUpdate, 0));
			if (acData != null && acData.Count > 0)
				serializers.Add(new iuqaq(acData, 1));
			context.bjjej(serializers);
		}


	}

	#endregion

	#region CertStatus

	/*
		CertStatus ::= CHOICE {
			good        [0]     IMPLICIT NULL,
			revoked     [1]     IMPLICIT RevokedInfo,
			unknown     [2]     IMPLICIT UnknownInfo }

		RevokedInfo ::= SEQUENCE {
			revocationTime		GeneralizedTime,
			revocationReason	[0] EXPLICIT CRLReason OPTIONAL }

		UnknownInfo ::= NULL				-- this can be extended
		OCSPBoolean ::= BOOLEAN				-- Only TRUE is specified
	*/

	internal class OcspCertStatus : IAsnNode
	{
		// bitmap order is: good, revoked, unknown

		private readonly jcgmf bitmap;

		public bool IsGood => Kind == mxmfp.bpgqd;
		public mxmfp Kind => (mxmfp)bitmap.tqmnv;
		/// <summary>
		/// Null unless the held value is a RevokedInfo, which only the revoked position (1)
		/// creates.
		/// </summary>
		public RevokedInfo Revocation => bitmap.gymbz as RevokedInfo;

		private OcspCertStatus(IAsnNode data, int position, AsnType context) {
			bitmap = new jcgmf(data, position, context);
		}

		/// <summary>
		/// Maps the three CertStatus choice tags to a status around an empty holder: good and
		/// unknown use hwmth with AsnType.xofxg, and revoked uses RevokedInfo with AsnType.axsqx. Any
		/// other tag returns null, and SingleResponse passes that null on.
		/// </summary>
		internal static OcspCertStatus Create(AsnType context, bool constructed, int tag) {
			switch (tag) {
				case 0 | (1 << 16):
					return new OcspCertStatus(new hwmth(), 0, AsnType.xofxg);
				case 1 | (1 << 16):
					return new OcspCertStatus(new RevokedInfo(), 1, AsnType.axsqx);
				case 2 | (1 << 16):
					return new OcspCertStatus(new hwmth(), 2, AsnType.xofxg);
			}

			return null;
		}

		/// <summary>
		/// Good, Revoked and Unknown build the same positions and AsnType values as Create, for
		/// writing rather than reading.
		/// </summary>
		public static OcspCertStatus Good() {
			return new OcspCertStatus(new hwmth(), 0, AsnType.xofxg);
		}

		public static OcspCertStatus Revoked(RevocationReason revocationReason, DateTime revocationTime) {
			return new OcspCertStatus(new RevokedInfo(revocationReason, revocationTime), 1, AsnType.axsqx);
		}

		public static OcspCertStatus Unknown() {
			return new OcspCertStatus(new hwmth(), 2, AsnType.xofxg);
		}

		void IAsnNode.kqhzt(AsnType context, bool constructed, int tag) {
			bitmap.kqhzt(context, constructed, tag);
		}

		IAsnNode IAsnNode.dmwqb(AsnType context, bool constructed, int tag) {
			return bitmap.dmwqb(context, constructed, tag);
		}

		void IAsnNode.iekrt() {
			bitmap.iekrt();
		}

		void IAsnNode.vlksc(byte[] buffer, int offset, int count) {
			bitmap.vlksc(buffer, offset, count);
		}

		/// <summary>
		/// Hands only the held choice to bagsm; unlike the sequences here, it is not passed through
		/// paggj or bjjej.
		/// </summary>
		void IAsnNode.ryllp(DerWriter context) {
			context.bagsm(bitmap);
		}
	}

	/// <summary>
	/// A revocationTime followed by an optional reason under [0].
	/// </summary>
	internal class RevokedInfo : IAsnNode
		{
			private oxzrn revocationTime;
			private RevocationReason reason;
			private mdzta reasonSerializer; // we need to keep this to distinguish between no value and CRLReason.Unspecified

			public DateTime RevocationTime => revocationTime.ohrbf();
			public RevocationReason Reason => reason;

			internal RevokedInfo() {
			}

			public RevokedInfo(RevocationReason reason, DateTime revocationTime) {
				this.revocationTime = new oxzrn(revocationTime, AsnType.ugqfk);
				this.reason = reason;
				// Unspecified is never encoded, because the constructor leaves reasonSerializer
				// null and ryllp then writes the time alone.
				if (reason != RevocationReason.Unspecified)
					reasonSerializer = new mdzta((int)reason);
			}

			void IAsnNode.kqhzt(AsnType context, bool constructed, int tag) {
				AsnSerializer.drxsh(AsnType.axsqx, context, constructed);
			}

			IAsnNode IAsnNode.dmwqb(AsnType context, bool constructed, int tag) {
				switch (tag) {
					case 0:
						return revocationTime = new oxzrn();
					case 0 | (1 << 16):
						reasonSerializer = new mdzta();
						return new iuqaq(reasonSerializer, 0);
				}

				return null;
			}

			void IAsnNode.iekrt() {
				// reason is set from the stream only when a [0] element was read, with a missing
				// integer value giving 0; otherwise reason keeps its current value.
				if (reasonSerializer != null)
					reason = (RevocationReason)(reasonSerializer.xgykr ?? 0);
			}

			void IAsnNode.vlksc(byte[] buffer, int offset, int count) {
			}

			void IAsnNode.ryllp(DerWriter context) {
				if (reasonSerializer == null)
					context.paggj((new IAsnNode[] {revocationTime}));
				else
					context.paggj(new IAsnNode[] {revocationTime, new iuqaq(reasonSerializer, 0)});
			}
		} 

	#endregion

	#region Extensions

	/*
		--  extensions for single response messages are defined
		--   in RFC 2560, section 4.4.1, page 15

		singleExtensions	[1] EXPLICIT Extensions OPTIONAL
		
		Extension  ::=  SEQUENCE  {
			extnID      OBJECT IDENTIFIER,
			critical    BOOLEAN DEFAULT FALSE,
			extnValue   OCTET STRING
								-- contains the DER encoding of an ASN.1 value
								-- corresponding to the extension type identified
		}
	*/

	internal class OcspExtensionCollection : CryptographicCollection<OcspExtension>, IAsnNode
	{
		// IMPORTANT: this class is used for both singleExtensions and requestExtensions

		internal OcspExtensionCollection() : base(AsnType.axsqx) {
		}

		/// <summary>
		/// A null array gives an empty collection. MakeReadOnly runs once, after all extensions have been
		/// added, just as the iekrt methods call it after parsing.
		/// </summary>
		internal static OcspExtensionCollection Create(params OcspExtension[] extensions) {
			OcspExtensionCollection result = new OcspExtensionCollection();

			if (extensions != null) {
				foreach (OcspExtension extension in extensions)
					result.Add(extension);
			}

			result.MakeReadOnly();
			return result;
		}

		/// <summary>
		/// Each child element gets a fresh OcspExtension, appended and returned to be filled.
		/// </summary>
		IAsnNode IAsnNode.dmwqb(AsnType context, bool constructed, int tag) {
			OcspExtension item = new OcspExtension();
			Items.Add(item);
			return item;
		}

		/// <summary>
		/// Looks an extension up by its dotted OID string and returns the first match, or null when
		/// there is none; later duplicates cannot be reached through this indexer.
		/// </summary>
		public OcspExtension this[string oid] {
			get {
				if (oid == null)
					throw new ArgumentNullException("oid");
				return Items.FirstOrDefault(p => p.Oid == oid);
			}
		}
	}

	internal class OcspExtension : CertificateExtension
	{
		public const string NonceOid = "1.3.6.1.5.5.7.48.1.2";
		public const string ArchiveCutoffOid = "1.3.6.1.5.5.7.48.1.5";	// id-pkix-ocsp-archive-cutoff

		internal OcspExtension() {
		}

		public OcspExtension(string oid, bool critical, byte[] value) : base(new ObjectIdentifier(oid), critical, value) {
		}

		/// <summary>
		/// The nonce bytes are wrapped in hpkkf, and the output of aqjkn() becomes the extension
		/// value, marked non-critical.
		/// </summary>
		public static OcspExtension CreateNonce(byte[] nonce) {
			return new OcspExtension(NonceOid, false, new hpkkf(nonce).aqjkn());
		}
	}
	#endregion

	#region Ocsp requests

	/*
		--  From RFC 2560
		--  requestExtensions are defined in RFC 2560, section 4.4.1
		OCSPRequest     ::=     SEQUENCE {
			  tbsRequest                  TBSRequest,
			  optionalSignature   [0]     EXPLICIT Signature OPTIONAL }
	
		TBSRequest      ::=     SEQUENCE {
			  version             [0]     EXPLICIT Version DEFAULT v1,
			  requestorName       [1]     EXPLICIT GeneralName OPTIONAL,
			  requestList                 SEQUENCE OF Request,
			  requestExtensions   [2]     EXPLICIT Extensions OPTIONAL }
				
		Request         ::=     SEQUENCE {
			  reqCert                     CertID,
			  singleRequestExtensions     
									[0]     EXPLICIT Extensions OPTIONAL }
		
		--  From RFC 3126, Section 5.2.3
		Signature       ::=     SEQUENCE  {
			signatureAlgorithm   AlgorithmIdentifier,
			signature            BIT STRING,
			certs                [0] EXPLICIT SEQUENCE OF Certificate 
								OPTIONAL }
	*/

	internal class OcspRequest : IAsnNode
	{
		/// <summary>
		/// tbsRequest holds the encoded TBSRequest that ryllp writes. requestList is its parsed
		/// TbsRequest form, filled by the building constructor or by iekrt after a read.
		/// </summary>
		private RawAsnNode tbsRequest;
		private TbsRequest requestList;
		private OcspSignature signature;

		public bool IsSigned => signature != null;
		/// <summary>
		/// Throws on an instance made with the parameterless constructor until a read has
		/// completed, because only iekrt or the building constructor set requestList.
		/// </summary>
		public OcspRequestCollection RequestList => requestList.RequestList; // certIds
		public OcspExtensionCollection RequestExtensions => requestList.RequestExtensions; // requestExtensions

		public OcspRequest() {
		}
		public OcspRequest(gexpg id, params OcspExtension[] requestExtensions) : this(new gexpg[] {id}, requestExtensions) { }
		/// <summary>
		/// At least one CertID is required. The TbsRequest is built first and then passed to
		/// DerWriter.xpitq to produce tbsRequest.
		/// </summary>
		public OcspRequest(gexpg[] ids, params OcspExtension[] requestExtensions) {
			if (ids == null || ids.Length == 0)
				throw new ArgumentException("Collection cannot be empty.", "certIds");

			requestList = new TbsRequest(null, ids, requestExtensions);
			tbsRequest = new RawAsnNode(DerWriter.xpitq(requestList));
		}

		void IAsnNode.kqhzt(AsnType context, bool constructed, int tag) {
			AsnSerializer.drxsh(AsnType.axsqx, context, constructed);
		}

		IAsnNode IAsnNode.dmwqb(AsnType context, bool constructed, int tag) {
			switch (tag) {
				case 0:
					// Untagged 0 is the tbsRequest sequence, and [0] is the optional signature.
					return tbsRequest = new RawAsnNode();
				case 0 | (1 << 16): // optionalSignature
					signature = new OcspSignature();
					return new iuqaq(signature, 0);
			}

			return null;
		}

		/// <summary>
		/// The TbsRequest is parsed from the stored tbsRequest only here, after the whole request
		/// has been read, so RequestList and RequestExtensions are available only from this point.
		/// </summary>
		void IAsnNode.iekrt() {
			if (tbsRequest == null)
				throw new CryptographicException("TBSRequest not found in OcspRequest.");

			requestList = new TbsRequest();
			AsnSerializer.iyfpu(requestList, tbsRequest.xrtrc);
		}

		void IAsnNode.vlksc(byte[] buffer, int offset, int count) {
		}

		/// <summary>
		/// optionalSignature is written under [0] only when one was read; the building constructors
		/// never set it.
		/// </summary>
		void IAsnNode.ryllp(DerWriter context) {
			if (signature == null)
				context.paggj(new IAsnNode[] { tbsRequest });
			else
				context.paggj(new IAsnNode[] { tbsRequest, new iuqaq(signature, 0) });
		}

		/// <summary>
		/// The request is returned only after the using block has disposed the AsnSerializer that the whole
		/// stream was copied into.
		/// </summary>
		public static OcspRequest Load(Stream stream) {
			OcspRequest request = new OcspRequest();

			using (AsnSerializer ocspSign = new AsnSerializer(request)) {
				stream.CopyTo(ocspSign);
			}

			return request;
		}
	}

	/*
		--  From RFC 2560
		TBSRequest      ::=     SEQUENCE {
			version             [0]     EXPLICIT Version DEFAULT v1,
			requestorName       [1]     EXPLICIT GeneralName OPTIONAL,
			requestList                 SEQUENCE OF Request,
			requestExtensions   [2]     EXPLICIT Extensions OPTIONAL }
	*/
	internal class TbsRequest : IAsnNode
	{
		/// <summary>
		/// Serves both as the default version value and as a tag number in dmwqb: with bit 16 set
		/// it selects the [0] version, and without it the untagged requestList.
		/// </summary>
		private const int version = 0;

		private qvmfl version_context;
		private ksmfo requestorName;
		private OcspRequestCollection requestList;
		private OcspExtensionCollection requestExtensions;

		public OcspRequestCollection RequestList => requestList;
		/// <summary>
		/// Lazily creates and stores an empty collection, which ryllp then omits because it is
		/// empty.
		/// </summary>
		public OcspExtensionCollection RequestExtensions => requestExtensions ?? (requestExtensions = OcspExtensionCollection.Create());

		internal TbsRequest() {
		}

		/// <summary>
		/// requestorName may be null and is then omitted. Each CertID becomes its own
		/// OcspSingleRequest, in the order given.
		/// </summary>
		public TbsRequest(ksmfo requestorName, gexpg[] ids, params OcspExtension[] requestExtensions) {
			this.requestorName = requestorName;
			requestList = new OcspRequestCollection();
			foreach (gexpg id in ids)
				requestList.Add(new OcspSingleRequest(id));

			if (requestExtensions != null && requestExtensions.Length > 0)
				this.requestExtensions = OcspExtensionCollection.Create(requestExtensions);
		}

		void IAsnNode.kqhzt(AsnType context, bool constructed, int tag) {
			AsnSerializer.drxsh(AsnType.axsqx, context, constructed);
		}

		IAsnNode IAsnNode.dmwqb(AsnType context, bool constructed, int tag) {
			switch (tag) {
				case version | (1 << 16):	// version
					version_context = new qvmfl();
					return new iuqaq(version_context, 0);
				case 1 | (1 << 16):	// requestorName
					requestorName = new ksmfo();
					return new iuqaq(requestorName, 1);
				case version: // requestList
					return requestList = new OcspRequestCollection();
				case 2 | (1 << 16):	// requestExtensions
					requestExtensions = new OcspExtensionCollection();
					return new iuqaq(requestExtensions, 2);
			}
			return null;
		}

		/// <summary>
		/// requestList is the only required field; a version or requestorName that was read is kept
		/// without further checks.
		/// </summary>
		void IAsnNode.iekrt() {
			if (requestList == null)
				throw new CryptographicException("RequestList not found in OcspRequest.");

			if (requestExtensions != null)
				requestExtensions.MakeReadOnly();
		}

		void IAsnNode.vlksc(byte[] buffer, int offset, int count) {
		}

		void IAsnNode.ryllp(DerWriter context) {
			// The version is written only when it was read with a value other than 0. A request
			// read with an explicit version 0 is therefore written without one, and built
			// requests, which have no version_context, always omit it.
			List<IAsnNode> s = new List<IAsnNode>();

			// version
			if (version_context != null && version_context.uxoyl() != version)
				s.Add(new iuqaq(version_context, 0));

			// requestorName
			if (requestorName != null)
				s.Add(new iuqaq(requestorName, 1));

			// requestList; NOTE: not wrapped in context
			s.Add(requestList);

			// requestExtensions
			if (requestExtensions != null && requestExtensions.Count > 0)
				s.Add(new iuqaq(requestExtensions, 2));

			context.bjjej(s);
		}
	}


	/// <summary>
	/// Signature of a request: algorithm and signature are required, and certs under [0] is
	/// optional.
	/// </summary>
	internal class OcspSignature : IAsnNode
	{
		private AlgorithmIdentifier algorithm;
		private besir signature;
		private CertificateCollection certs;


		internal OcspSignature() {
		}

		void IAsnNode.kqhzt(AsnType context, bool constructed, int tag) {
			AsnSerializer.drxsh(AsnType.axsqx, context, constructed);
		}

		IAsnNode IAsnNode.dmwqb(AsnType context, bool constructed, int tag) {
			switch (tag) {
				case 0:
					return algorithm = new AlgorithmIdentifier();
				case 1:
					return signature = new besir();
				case 0 | (1 << 16):
					certs = new CertificateCollection(false);
					return new iuqaq(certs, 0);
			}
			return null;
		}

		/// <summary>
		/// Throws when the algorithm or the signature is missing; certs may be absent.
		/// </summary>
		void IAsnNode.iekrt() {
			if (algorithm == null)
				throw new CryptographicException("SignatureAlgorithm not found in OcspRequest.");

			if (signature == null)
				throw new CryptographicException("Signature not found in OcspRequest.");
		}

		void IAsnNode.vlksc(byte[] buffer, int offset, int count) {
		}

		/// <summary>
		/// Missing or empty certs are omitted, so a signature read with an empty [0] list is
		/// written back without it.
		/// </summary>
		void IAsnNode.ryllp(DerWriter context) {
			if (certs == null || certs.Count == 0)
				context.paggj(new IAsnNode[] { algorithm, signature });
			else
				context.paggj(new IAsnNode[] { algorithm, signature, new iuqaq(certs, 0) });
		}
	}


	/*
	--  From RFC 2560
	Request         ::=     SEQUENCE {
		reqCert                     CertID,
		singleRequestExtensions     [0] EXPLICIT Extensions OPTIONAL }
	*/
	internal class OcspRequestCollection : CryptographicCollection<OcspSingleRequest>, IAsnNode
	{
		/// <summary>
		/// Like SingleResponseCollection, dmwqb appends one new OcspSingleRequest per child
		/// element, in document order.
		/// </summary>
		public OcspRequestCollection() : base(AsnType.axsqx) { }

		IAsnNode IAsnNode.dmwqb(AsnType context, bool constructed, int tag) {
			OcspSingleRequest item = new OcspSingleRequest();
			Items.Add(item);
			return item;
		}
	}

	/// <summary>
	/// One Request entry: the CertID plus optional per-request extensions under [0].
	/// </summary>
	internal class OcspSingleRequest : IAsnNode
	{
		private gexpg certId;
		private OcspExtensionCollection singleRequestExtensions;

		public gexpg CertId { get { return certId; } }
		/// <summary>
		/// Lazily creates and stores an empty collection, which ryllp then omits because it is
		/// empty.
		/// </summary>
		public OcspExtensionCollection SingleRequestExtensions { get { return singleRequestExtensions ?? (singleRequestExtensions = OcspExtensionCollection.Create()); } }

		internal OcspSingleRequest() {
		}

		public OcspSingleRequest(gexpg id) {
			this.certId = id;
		}

		void IAsnNode.kqhzt(AsnType context, bool constructed, int tag) {
			AsnSerializer.drxsh(AsnType.axsqx, context, constructed);
		}

		IAsnNode IAsnNode.dmwqb(AsnType context, bool constructed, int tag) {
			switch (tag) {
				case 0:
					return certId = new gexpg();

				case 0 | (1 << 16):
					singleRequestExtensions = new OcspExtensionCollection();
					return new iuqaq(singleRequestExtensions, 0);
			}

			return null;
		}

		/// <summary>
		/// certId is required; the extensions get MakeReadOnly only when they were read or given.
		/// </summary>
		void IAsnNode.iekrt() {
			if (certId == null)
				throw new CryptographicException("CertID not found in OcspRequest.");

			if (singleRequestExtensions != null)
				singleRequestExtensions.MakeReadOnly();
		}

		void IAsnNode.vlksc(byte[] buffer, int offset, int count) {
		}

		/// <summary>
		/// The extensions are written under [0] only when non-empty.
		/// </summary>
		void IAsnNode.ryllp(DerWriter context) {
			if (singleRequestExtensions == null || singleRequestExtensions.Count == 0)
				context.paggj(new IAsnNode[] { certId });
			else
				context.paggj(new IAsnNode[] { certId, new iuqaq(singleRequestExtensions, 0) });
		}
	}

	/// <summary>
	/// A responder identity held either as a DistinguishedName in gzjzk or as a byte array in
	/// hpkkf. Each public constructor sets exactly one of them, and the internal constructor sets
	/// neither.
	/// </summary>
	internal class ResponderId
	{
		private gzjzk nameContext;
		private hpkkf byKeyContext;

		internal ResponderId() {
		}

		public ResponderId(DistinguishedName name) {
			this.nameContext = new gzjzk(name);
		}

		public ResponderId(byte[] identifier) {
			this.byKeyContext = new hpkkf(identifier);
		}

		/// <summary>
		/// Maps choice tags [1] and [2] to empty holders for the name form and the byte form; any
		/// other tag returns null. The result is only returned, not stored in a ResponderId.
		/// </summary>
		public static IAsnNode CreateChoice(AsnType context, bool constructed, int tag) {
			switch (tag) {
				case 1 | (1 << 16):
					return new gzjzk();
				case 2 | (1 << 16):
					return new hpkkf();
			}

			return null;
		}
	}

	#endregion

}
