/*
 * Locates double-quoted spans in text, skipping quotes that are escaped by a backslash or doubled,
 * and formats a binary distinguished name as text, with relative names in reverse order joined by
 * ", " and multi-valued parts joined by " + ". A CRL distribution point keeps its name in a
 * DistributionPointNameValue, which holds either a full name of URLs and directory names or a
 * relative name. Both classes take part in the IAsnNode reading interface: kqhzt or dmwqb picks a
 * target by value, and the later calls go to that target. ValidationResult gathers the outcome of
 * a validation: validity can only be cleared and status bits can only be added. Its host-name
 * check adds a failure unless the options say to ignore it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Security;
using System.Reflection;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using Rebex;
using Rebex.Security.Cryptography;
using Rebex.Security.Certificates;
using pririvia;

namespace pririvia {
	/// <summary>
	/// Holds the indexes of an opening quote and a closing quote, both inclusive; callers walk the
	/// ranges with Find and then FindNext.
	/// </summary>
	internal class QuotedRange {
		private int startIndex;

		private int endIndex;

		/// <summary>
		/// Returns null when no opening quote remains at or after position, and throws when an
		/// opening quote has no closing one. Example: for a"b""c" searched from 0, the range runs
		/// from 1 to 6, because the doubled quote at 3 and 4 is skipped.
		/// </summary>
		public static QuotedRange Find(string text, int position) {
			int startQuoteIdx = FindQuote(text, position);
			if (startQuoteIdx < 0) {
				return null;
			}
			QuotedRange range = new QuotedRange();
			range.startIndex = startQuoteIdx;
			// FindQuote returns -1 when no closing quote exists, which fails the check below and
			// leads to the throw.
			range.endIndex = FindQuote(text, startQuoteIdx + 1);
			if (range.endIndex > range.startIndex) {
				return range;
			}
			throw new bnsba("Provided data string is not in correct format, unclosed string quotes found.");
		}

		/// <summary>
		/// Returns the index of the next quote that counts as a delimiter, or -1. A quote preceded
		/// by a backslash is passed one step and a quote followed by another quote is passed two
		/// steps, so the pair reads as one literal quote. A quote at index 0, or an unescaped quote
		/// in the last position, is always returned.
		/// </summary>
		private static int FindQuote(string text, int position) {
			// A start at or past the end yields -1 without searching; Find passes one past the end
			// when the opening quote is the last character.
			if (position >= text.Length) {
				return -1;
			}
			int i = position;
			do {
				// IndexOf gives -1 when nothing is left; that fails the first test below and -1 is
				// returned.
				i = text.IndexOf('"', i);
				if (i >= 0 && i != 0 && (i != text.Length - 1 || IsEscaped(text, i)) && (IsDoubledQuote(text, i) || IsEscaped(text, i))) {
					if (IsEscaped(text, i)) {
						i++;
					}
					else if (IsDoubledQuote(text, i)) {
						i += 2;
					}
					else {
						throw new bnsba("This is ");
					}
					continue;
				}
				return i;
			}
			while (i < text.Length);
			return -1;
		}

		private static bool IsEscaped(string text, int index) {
			int chIdx = index - 1;
			return chIdx >= 0 && text[chIdx] == '\\';
		}

		private static bool IsDoubledQuote(string text, int index) {
			int chIdx = index + 1;
			return chIdx < text.Length && text[chIdx] == '"';
		}

		/// <summary>
		/// Both ends are inclusive, so the quote characters themselves count as inside the range.
		/// </summary>
		public bool Contains(int position) {
			if (startIndex <= position) {
				return !(position > endIndex);
			}
			return false;
		}

		/// <summary>
		/// True only when the closing quote lies strictly before position.
		/// </summary>
		public bool EndsBefore(int position) {
			return endIndex < position;
		}

		/// <summary>
		/// Searches from just past the closing quote, so the next range never overlaps this one.
		/// </summary>
		public QuotedRange FindNext(string text) {
			return Find(text, endIndex + 1);
		}
	}
	internal class DistinguishedNameFormatter {
		private const string OidPrefix = "OID.";

		private const string EqualsSign = "=";

		private const string RdnSeparator = ", ";

		private const string AttributeSeparator = " + ";

		/// <summary>
		/// Null or empty input gives an empty string. The RDNs are written from last to first, so
		/// RDNs at positions 0, 1 and 2 come out in the order 2, 1, 0, separated by ", ".
		/// </summary>
		public static string Format(byte[] data) {
			if (data == null || data.Length == 0) {
				return string.Empty;
			}
			fbgps rdns = new fbgps();
			AsnSerializer.iyfpu(rdns, data);
			StringBuilder stringBuilder = new StringBuilder();
			bool first = true;
			for (int i = rdns.Count - 1; i >= 0; i--) {
				if (first) {
					first = false;
				}
				else {
					stringBuilder.Append(", ");
				}
				stringBuilder.Append(FormatRdn(rdns[i]));
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// An RDN with no attribute throws nvpam instead of producing an empty segment; several
		/// attributes are joined with " + " in their stored order.
		/// </summary>
		private static string FormatRdn(opdiq rdn) {
			if (rdn.Count == 0) {
				throw new nvpam("Distinguished name in binary format is not correct. Missing 'Attribute Type and Value' part in Relative Distinguished Name.");
			}
			StringBuilder stringBuilder = new StringBuilder();
			bool first = true;
			for (int i = 0; i < rdn.Count; i++) {
				if (first) {
					first = false;
				}
				else {
					stringBuilder.Append(" + ");
				}
				stringBuilder.Append(FormatAttribute(rdn[i]));
			}
			return stringBuilder.ToString();
		}

		private static string FormatAttribute(lhdwb attribute) {
			StringBuilder stringBuilder = new StringBuilder();
			// The name part is ncczj of the OID object; when that text contains "OID." in any
			// case, the value is always written in hex.
			iskuz oid = iskuz.vsmoi(attribute.flfvl.Value);
			stringBuilder.Append(oid.ncczj);
			stringBuilder.Append("=");
			if (oid.ncczj.IndexOf("OID.", StringComparison.OrdinalIgnoreCase) >= 0) {
				AppendHex(attribute, stringBuilder);
			}
			else {
				// When no string comes back for the value bytes (zeyyi is null), hex is written
				// instead.
				string value = ienjd.iflmp(attribute.nugzx).zeyyi;
				if (value == null) {
					AppendHex(attribute, stringBuilder);
				}
				else {
					stringBuilder.Append(QuoteIfNeeded(value));
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Writes '#' and then the raw value bytes as uppercase hex with no separators; the bytes
		/// 0x0C, 0x01, 0x41 give "#0C0141".
		/// </summary>
		private static void AppendHex(lhdwb attribute, StringBuilder builder) {
			builder.Append('#');
			builder.Append(BitConverter.ToString(attribute.nugzx).Replace("-", ""));
		}

		/// <summary>
		/// Wraps the whole value in double quotes when it contains a comma, a double quote or a
		/// backslash, and otherwise returns it unchanged. For Acme, Inc the result is "Acme, Inc"
		/// with the quotes added.
		/// </summary>
		private static string QuoteIfNeeded(string value) {
			bool quote = true;
			bool flag = false;
			for (int i = 0; i < value.Length; i++) {
				char c = value[i];
				switch (c) {
				// Characters other than the three listed go on to the next character; the break
				// statements leave the switch so that flag is set.
				default:
					if (c != '\\') {
						continue;
					}
					break;
				case '"':
				case ',':
					break;
				}
				flag |= quote;
			}
			if (flag) {
				return "\"" + value + "\"";
			}
			return value;
		}
	}
}
namespace Rebex.Security.Certificates {
	/// <summary>
	/// Collection of CRL distribution points.
	/// </summary>
	public class CrlDistributionPointCollection : CryptographicCollection<CrlDistributionPoint>, IAsnNode {
		/// <summary>
		/// Creates new empty CRL distribution point collection.
		/// </summary>
		public CrlDistributionPointCollection() 
			: base(AsnType.axsqx) {
		}

		/// <summary>
		/// Each call ignores its arguments, appends a new empty CrlDistributionPoint to Items and
		/// returns it, so every item that is read becomes one more point.
		/// </summary>
		IAsnNode IAsnNode.dmwqb(AsnType p0, bool p1, int p2) {
			CrlDistributionPoint item = new CrlDistributionPoint();
			Items.Add(item);
			return item;
		}

		void IAsnNode.iekrt() {
		}

	}

	/// <summary>
	/// Represents Distribution Point, which is root structure of Certificate Revocation List Distribution Point extension.
	/// </summary>
	public class CrlDistributionPoint : IAsnNode {
		/// <summary>
		/// Set by the public constructors or while reading. It stays null for a point made with the
		/// internal constructor until reading sets it, and until then Url, DirectoryName and
		/// GetUrls return null.
		/// </summary>
		private DistributionPointNameValue distributionPointName;

		private RawAsnNode reasons;

		private RawAsnNode crlIssuer;

		/// <summary>
		/// Gets the first URL of the distribution point name.
		/// If the distribution point name holds no URL, then <b>null</b> is returned.
		/// </summary>
		/// <value>The first URL of the distribution point name.</value>
		public string Url {
			get {
				if (distributionPointName == null) {
					return null;
				}
				return distributionPointName.Url;
			}
		}

		internal DistinguishedName DirectoryName {
			get {
				if (distributionPointName == null) {
					return null;
				}
				return distributionPointName.DirectoryName;
			}
		}

		/// <summary>
		/// Creates new empty <see cref="T:Rebex.Security.Certificates.CrlDistributionPoint" /> instance.
		/// </summary>
		internal CrlDistributionPoint() {
		}

		/// <summary>
		/// Creates new CRL Distribution Point instance with URL to CRL.
		/// </summary>
		/// <param name="url">URL to CRL.</param>
		public CrlDistributionPoint(string url)
			: this(url, (string[])null) {
		}

		/// <summary>
		/// Creates new Distribution point instance with a list of URLs.
		/// </summary>
		/// <param name="url">First URL.</param>
		/// <param name="additionalUrls">Additional URLs.</param>
		public CrlDistributionPoint(string url, params string[] additionalUrls) {
			// The Url setter replaces any earlier name, so it must run before AddUrl; reversing
			// the order would drop the additional URLs.
			distributionPointName = new DistributionPointNameValue();
			distributionPointName.Url = url;
			if (additionalUrls != null) {
				foreach (string additionalUrl in additionalUrls) {
					distributionPointName.AddUrl(additionalUrl);
				}
			}
		}

		/// <summary>
		/// Returns an array of URI.
		/// </summary>
		/// <returns>Array of URI.</returns>
		public string[] GetUrls() {
			if (distributionPointName != null) {
				return distributionPointName.GetUrls();
			}
			// Returns null rather than an empty array when there is no name.
			return null;
		}

		void IAsnNode.kqhzt(AsnType p0, bool p1, int p2) {
			AsnSerializer.drxsh(AsnType.axsqx, p0, p1);
		}

		/// <summary>
		/// Each of the three accepted values replaces one field with a new object and returns it
		/// wrapped with index 0, 1 or 2; any other value returns null.
		/// </summary>
		IAsnNode IAsnNode.dmwqb(AsnType p0, bool p1, int p2) {
			switch (p2) {
			case 65536:
				distributionPointName = new DistributionPointNameValue();
				return new iuqaq(distributionPointName, 0);
			case 65537:
				reasons = new RawAsnNode();
				return new iuqaq(reasons, 1);
			case 65538:
				crlIssuer = new RawAsnNode();
				return new iuqaq(crlIssuer, 2);
			default:
				return null;
			}
		}

		void IAsnNode.vlksc(byte[] p0, int p1, int p2) {
		}

		void IAsnNode.iekrt() {
		}

		/// <summary>
		/// Only the name is passed on, at index 0; reasons and crlIssuer are not included.
		/// </summary>
		void IAsnNode.ryllp(DerWriter p0) {
			p0.paggj(new IAsnNode[1]
			{
				new iuqaq(distributionPointName, 0)
			});
		}
	}
}
namespace pririvia {
	/// <summary>
	/// Holds either a full name or a relative name; setting or adding a URL clears relativeName.
	/// </summary>
	internal class DistributionPointNameValue : IAsnNode {
		private ufzkq fullName;

		private RawAsnNode relativeName;

		private IAsnNode current;

		/// <summary>
		/// Reading returns the first URL of the full name, or null. Setting replaces the full name
		/// with one that holds only value.
		/// </summary>
		public string Url {
			get {
				if (fullName == null) {
					return null;
				}
				string[] array = fullName.jtdpy(ryiis.upflf);
				if (array.Length == 0) {
					return null;
				}
				return array[0];
			}
			set {
				relativeName = null;
				fullName = new ufzkq();
				fullName.kqpgx(value, ryiis.upflf);
			}
		}

		public void AddUrl(string url) {
			relativeName = null;
			if (fullName == null) {
				fullName = new ufzkq();
			}
			fullName.kqpgx(url, ryiis.upflf);
		}

		public string[] GetUrls() {
			if (fullName != null) {
				return fullName.jtdpy(ryiis.upflf);
			}
			return null;
		}

		internal Rebex.Security.Certificates.DistinguishedName DirectoryName {
			get {
				if (fullName == null) {
					return null;
				}
				Rebex.Security.Certificates.DistinguishedName[] array = fullName.kglwq();
				if (array.Length == 0) {
					return null;
				}
				return array[0];
			}
		}

		/// <summary>
		/// Picks which part is being read: 65536 starts a new fullName and 65537 starts a new
		/// relativeName, and any other value throws. The chosen part becomes current and receives
		/// the call with its first argument replaced; the other part is left as it was.
		/// </summary>
		void IAsnNode.kqhzt(AsnType p0, bool p1, int p2) {
			AsnSerializer.drxsh(AsnType.tohts, p0, p1);
			switch (p2) {
			case 65536:
				current = fullName = new ufzkq();
				p0 = AsnType.axsqx;
				break;
			case 65537:
				current = relativeName = new RawAsnNode();
				p0 = AsnType.nsnhv;
				break;
			default:
				throw new Exception();
			}
			current.kqhzt(p0, p1, p2);
		}

		/// <summary>
		/// These calls are forwarded to current, so kqhzt must come first. Before kqhzt runs,
		/// current is null and these calls throw NullReferenceException.
		/// </summary>
		IAsnNode IAsnNode.dmwqb(AsnType p0, bool p1, int p2) {
			return current.dmwqb(p0, p1, p2);
		}

		void IAsnNode.vlksc(byte[] p0, int p1, int p2) {
			current.vlksc(p0, p1, p2);
		}

		void IAsnNode.iekrt() {
			current.iekrt();
		}

		/// <summary>
		/// fullName takes precedence; relativeName, which may be null, is passed at index 1 only
		/// when there is no fullName.
		/// </summary>
		void IAsnNode.ryllp(DerWriter p0) {
			if (fullName != null) {
				p0.kxtzr(0, fullName);
			}
			else {
				p0.kxtzr(1, relativeName);
			}
		}
	}
}
namespace Rebex.Security.Certificates {
	[Serializable]
	[Obfuscation(Exclude = true, Feature = "applyToPrivate")]
	public class ValidationResult {
		/// <summary>
		/// Status bits gathered by Update and cast to ValidationStatus when they are read.
		/// </summary>
		private long _status;

		private bool _valid;

		private int _errorCode;

		/// <summary>
		/// Gets the validation status as <see cref="T:Rebex.Security.Certificates.ValidationStatus" />.
		/// </summary>
		public ValidationStatus Status {
			get {
				return (ValidationStatus)_status;
			}
		}

		/// <summary>
		/// Determines whether this validation result means valid certificate or not.
		/// </summary>
		public bool Valid {
			get {
				return _valid;
			}
		}

		/// <summary>
		/// [ERROR] ErrorCode property has been deprecated and it is not supported. Use the NativeErrorCode instead.
		/// </summary>
		[Obsolete("ErrorCode property has been deprecated and will be removed. Use NativeErrorCode instead.", true)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int ErrorCode {
			// Marked obsolete as an error, so code that uses it does not compile; it always
			// returns 0.
			get {
				return 0;
			}
		}

		/// <summary>
		/// Gets the parameter into the native API validation function, which uniquelly identifies the error within the native API.
		/// </summary>
		public int NativeErrorCode {
			get {
				return _errorCode;
			}
		}

		/// <summary>
		/// Creates new instance of <see cref="T:Rebex.Security.Certificates.ValidationResult" />.
		/// </summary>
		/// <param name="valid">The certificate is valid or not.</param>
		/// <param name="status">The <see cref="T:Rebex.Security.Certificates.ValidationStatus" />.</param>
		/// <param name="errorCode">The <see cref="T:System.Security.Cryptography.CryptographicException" /> native error code.</param>
		internal ValidationResult(bool valid, long status, int errorCode) {
			_valid = valid;
			_status = status;
			_errorCode = errorCode;
		}

		/// <summary>
		/// Creates new instance of <see cref="T:Rebex.Security.Certificates.ValidationResult" />.
		/// </summary>
		/// <param name="status">The validation status.</param>
		public ValidationResult(ValidationStatus status)
			: this(status == ValidationStatus.Ok, (long)status, 0) {
		}

		/// <summary>
		/// Updates the status of this validation result.
		/// </summary>
		/// <param name="valid">Specifies whether the validation status of the particular check is Valid or not Valid.</param>
		/// <param name="status">The <see cref="T:Rebex.Security.Certificates.ValidationStatus" />.</param>
		internal void Update(bool valid, long status) {
			// Validity can only change from true to false, and status bits are only added. After
			// Update(false, s1) and then Update(true, s2), Valid is false and the status holds
			// s1|s2.
			_valid &= valid;
			_status |= status;
		}

		/// <summary>
		/// Performs a validation check of the specified server name.
		/// </summary>
		/// <param name="cert">Certificate to check.</param>
		/// <param name="serverName">The server name.</param>
		/// <param name="options">Validation options.</param>
		internal void ValidateCommonName(Rebex.Security.Certificates.Certificate cert, string serverName, ValidationOptions options) {
			// Skipped when options include IgnoreCnNotMatch. Otherwise a failed match clears Valid
			// and adds the flag value 137438953472 to the status.
			if ((options & ValidationOptions.IgnoreCnNotMatch) == 0 && !CheckCommonName(cert, serverName)) {
				Update(valid: false, 137438953472L);
			}
		}

		/// <summary>
		/// Compares server name and certificate common name and altname section names.
		/// </summary>
		private static bool CheckCommonName(Rebex.Security.Certificates.Certificate cert, string serverName) {
			// With no server name there is nothing to compare, so the check passes.
			if (serverName == null) {
				return true;
			}
			// The single common name is tried before each name from GetCommonNames, and the first
			// match wins.
			if (CompareCommonName(cert.GetCommonName(), serverName)) {
				return true;
			}
			string[] commonNames = cert.GetCommonNames();
			foreach (string text in commonNames) {
				if (CompareCommonName(text, serverName)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Compares common name string with possible wildcards.
		/// </summary>
		/// <param name="name">Common name.</param>
		/// <param name="serverName">Server name.</param>
		/// <returns>True if name equals to server name.</returns>
		private static bool CompareCommonName(string name, string serverName) {
			if (name == null) {
				return false;
			}
			// A wildcard name, where the star may stand for exactly one label. text keeps the
			// leading dot: "*.example.com" gives ".example.com".
			if (name.StartsWith("*.", StringComparison.OrdinalIgnoreCase)) {
				if (name.Length < 3) {
					return false;
				}
				string text = name.Substring(1);
				// Requires a dot after the first character of text, so "*.com" never matches as a
				// wildcard. The length test keeps labelEnd at zero or above.
				if (text.IndexOf('.', 1) > 0 && serverName.Length > text.Length && serverName.EndsWith(text, StringComparison.OrdinalIgnoreCase)) {
					int labelEnd = serverName.Length - text.Length - 1;
					if (serverName.LastIndexOf('.', labelEnd) < 0) {
						return true;
					}
				}
				// With the star and dot removed, the name is also compared exactly, so
				// "*.example.com" matches "example.com" as well.
				name = text.Substring(1);
			}
			if (string.Compare(name, serverName, StringComparison.OrdinalIgnoreCase) == 0) {
				return true;
			}
			return false;
		}
	}
}
