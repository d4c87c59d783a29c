/*
 * Holds the agent protocol's message type codes and sizes, the signature flag values the client
 * accepts, and the extension request sent with SSH_AGENTC_EXTENSION.
 */
using System;
using System.Runtime.CompilerServices;
using Rebex;
using Rebex.Net;

namespace pririvia
{
	internal static class SshAgentConstants
	{
		public const byte SSH_AGENT_FAILURE = 5; // http://tools.ietf.org/html/draft-ietf-secsh-agent-01#section-4.6
		public const byte SSH_AGENT_SUCCESS = 6;
		public const byte SSH2_AGENTC_REQUEST_IDENTITIES = 11;
		public const byte SSH2_AGENT_IDENTITIES_ANSWER = 12;
		public const byte SSH2_AGENTC_SIGN_REQUEST = 13;
		public const byte SSH2_AGENT_SIGN_RESPONSE = 14;
		public const byte SSH2_AGENTC_REMOVE_IDENTITY = 18;
		public const byte SSH2_AGENTC_REMOVE_ALL_IDENTITIES = 19;
		public const byte SSH_AGENTC_LOCK = 22;
		public const byte SSH_AGENTC_UNLOCK = 23;
		public const byte SSH_AGENTC_EXTENSION = 27;
		public const byte SSH_AGENT_EXTENSION_FAILURE = 28;
		public const string QueryExtensionName = "query";
		public const int MessageTypeSize = 1;
		public const int UInt32Size = 4;
		public const int LengthPrefixSize = 4;
		/// <summary>
		/// Upper bound that Exchange applies to a reply's length prefix before it rents a buffer
		/// for the reply.
		/// </summary>
		public const int MaxMessageSize = 65536 + 4;

		public static Lazy<string> CachedText = byrex.cmdzu.fflpp;
	}

	internal static class SignatureFlagsExtensions
	{
		/// <summary>
		/// True for exactly the four values that SshAgentKey.GetSignatureFlags can return.
		/// </summary>
		public static bool IsSupported(this reiqy flags)
		{
			return flags is reiqy.ijmju or reiqy.bxlho or reiqy.wkegk
				or reiqy.yxiyb;
		}
	}

	internal class SshAgentExtension
	{
		public const byte MessageType = 27;

		private string _extensionType;
		private ArraySlice<byte> _contents;
		/// <summary>
		/// Shared request that QueryExtensions sends, with the name query and
		/// ArraySlice&lt;byte&gt;.Empty as contents; its setters are private, so it cannot be changed.
		/// </summary>
		public static readonly SshAgentExtension Query = new SshAgentExtension(SshAgentConstants.QueryExtensionName, ArraySlice<byte>.Empty);

		public SshAgentExtension(string extensionType, ArraySlice<byte> contents)
		{
			// The type is sent as a length-prefixed UTF-8 name, so null or empty is rejected; the
			// contents are stored as given.
			if (string.IsNullOrEmpty(extensionType))
			{
				throw new ArgumentException(nameof(extensionType));
			}
			ExtensionType = extensionType;
			Contents = contents;
		}

		public string ExtensionType
		{
			get { return _extensionType; }
			private set { _extensionType = value; }
		}

		public ArraySlice<byte> Contents
		{
			get { return _contents; }
			private set { _contents = value; }
		}
	}
}
