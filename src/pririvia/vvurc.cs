/*
 * Parses the outer wrapper of a CMS message. The content type is read from element 0, and the
 * nested content is read from the element handed over at index 65536. With kind aahtt, a subclass
 * factory creates the nested content. With any other kind, the content is supplied at construction
 * and must match the recorded type. Finishing fails if the nested element never appeared, and
 * writing emits the type followed by the wrapped content.
 */
using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// Class to parse the content info in container based on CryptographicMessageSyntax.
	/// </summary>
	internal class vvurc : IAsnNode
	{
		private readonly yzeht contentType;
		private IAsnNode content;
		private readonly bool skipUnknownContent;
		private readonly ndgmz expectedKind;
		private bool contentFound;

		public ObjectIdentifier dbgvw
		{
			get
			{
				if (contentType == null)
				{
					return null;
				}

				return (contentType.utxjm ?? null);
			}
		}

		internal vvurc(bool skipUnknown)
		{
			this.skipUnknownContent = skipUnknown;
			this.expectedKind = ndgmz.aahtt;
			this.contentType = new yzeht();
		}

		internal vvurc(IAsnNode innerContent, ndgmz kind, ObjectIdentifier oid)
		{
			contentType = ((oid != null) ? new yzeht(oid) : new yzeht());
			expectedKind = kind;
			content = innerContent;
		}

		/// <summary>
		/// The base returns null, so with aahtt and skipping off, parsing throws unless a subclass
		/// overrides this.
		/// </summary>
		protected virtual IAsnNode umjcy()
		{
			return null;
		}

		void IAsnNode.kqhzt(AsnType tag, bool isConstructed, int index)
		{
			AsnSerializer.drxsh(AsnType.axsqx, tag, isConstructed);
		}

		IAsnNode IAsnNode.dmwqb(AsnType tag, bool isConstructed, int index)
		{
			switch (index)
			{
			case 0:
				return contentType;
			default:
				return null;
			case 65536:
				// This is set before any check, so iekrt also succeeds when the content is
				// skipped.
				contentFound = true;
				if (expectedKind == ndgmz.aahtt)
				{
					if (skipUnknownContent)
					{
						// Returning null leaves the nested bytes unparsed and content null.
						return null;
					}
					content = umjcy();
					if (content == null)
					{
						throw new System.Security.Cryptography.CryptographicException("Unsupported content type '" + contentType.utxjm.Value + "'.");
					}
				}
				else
				{
					bool matches;
					// The first identifier matches only gmqkt and the other two only ontzo; any
					// other type throws.
					switch (contentType.utxjm.Value)
					{
					case "1.2.840.113549.1.7.2":
						matches = this.expectedKind == ndgmz.gmqkt;
						break;
					case "1.2.840.113549.1.7.3":
					case "1.2.840.113549.1.9.16.1.23":
						matches = this.expectedKind == ndgmz.ontzo;
						break;
					default:
						matches = false;
						break;
					}
					if (!matches)
					{
						throw new System.Security.Cryptography.CryptographicException("Unexpected content type.");
					}
				}
				return new iuqaq(content, 0);
			}
		}

		void IAsnNode.vlksc(byte[] buffer, int offset, int count)
		{
		}

		void IAsnNode.iekrt()
		{
			if (!contentFound)
			{
				throw new System.Security.Cryptography.CryptographicException("Content was not found.");
			}
		}

		void IAsnNode.ryllp(DerWriter writer)
		{
			// The type comes first and the wrapped content second, mirroring indexes 0 and 65536.
			writer.paggj(new IAsnNode[] { contentType, new iuqaq(content, 0) });
		}
	}
}
