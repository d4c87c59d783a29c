using HandshakeType = Rebex.Net.HandshakeType;
#if !REBEX_PUBLIC
using System;
using System.Collections.Generic;
using System.Linq;

using Rebex.Net.Tls13;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// Represents handshake state.
	/// </summary>
	internal class ServerNegotiatedParams : Tls13HandshakeMessage
	{
		/// <summary>
		/// Message identifier.
		/// </summary>
		public const string MessageId = "ServerNegotiatedParams";

		private readonly outhh encryptedExtensions;             // Encrypted extensions.
		
		private readonly HashingAlgorithmId hashingAlgorithm;  // Derived hashing algorithm.

		private readonly wvcwy clientAuthentication; // Selected client authentication.

		[ommug]
		private Optional<yxgxg> padding; // Derived padding algorithm.

		[ommug]

		private ArraySlice<CertificateChain> serverCertificateChain; // (Builded) server certificate chain.

		private readonly string serverName; // Server name indication.

		private readonly TlsProtocolVersion protocolVersion;				  // Protocol version.
		private readonly StandardCipherSuite cipherSuite; // Cipher suite.
		[ommug]
		private Optional<nbuqa> clientRandom;     // optional:  Client random.
		[ommug]
		private Optional<dqnuj> helloRetryRequest;       // optional: Retry HelloRetryRequest.
		[ommug]
		private ArraySlice<TlsSignatureSchemeID> clientKeyExchange;        // Client's HandshakeKeyExchangeParams.
		[ommug]
		private ArraySlice<TlsSignatureSchemeID> serverKeyExchange;        // Server's HandshakeKeyExchangeParams.

		public ServerNegotiatedParams(TlsProtocolVersion version, StandardCipherSuite suite, HashingAlgorithmId hashing, Optional<nbuqa> random,
		    Optional<dqnuj> retryRequest, ArraySlice<TlsSignatureSchemeID> clientParams, ArraySlice<TlsSignatureSchemeID> serverParams, wvcwy authentication, Optional<yxgxg> paddingAlgorithm, ArraySlice<CertificateChain> certificateChain,
		    string sni)
		{
			protocolVersion = version;
			cipherSuite = suite;
			clientRandom = random;
			helloRetryRequest = retryRequest;
			clientKeyExchange = clientParams;
			serverKeyExchange = serverParams;
			encryptedExtensions = new outhh();
			hashingAlgorithm = hashing;
			clientAuthentication = authentication;
			padding = paddingAlgorithm;
			serverCertificateChain = certificateChain;
			serverName = sni ?? string.Empty;
		}

		/// <summary>
		/// Protocol version of the Tls13 on the server side.
		/// </summary>
		public TlsProtocolVersion ProtocolVersion
		{
			get
			{
				plpwc();
				return protocolVersion;
			}
		}

		/// <summary>
		/// Negotiated Cipher suite.
		/// </summary>
		public StandardCipherSuite CipherSuite
		{
			get
			{
				plpwc();
				return cipherSuite;
			}
		}

		/// <summary>
		/// Random number, that was send in ClientHello.
		/// </summary>
		public Optional<nbuqa> ClientRandom
		{
			get
			{
				plpwc();
				return clientRandom;
			}
		}

		/// <summary>
		/// If ClientRandom HasValue, return <see cref="nbuqa.qjufx"/>, otherwise return <see cref="NamedGroup.axptm"/>.
		/// </summary>
		public NamedGroup EmbeddedRandomType
		{
			get
			{
				plpwc();
				var random = ClientRandom;

				return random.xsyee(value => value.qjufx, () => NamedGroup.axptm);
			}
		}

		/// <summary>
		/// Retry HelloRetryRequest message.
		/// </summary>
		public Optional<dqnuj> HelloRetryRequest
		{
			get
			{
				plpwc();
				return helloRetryRequest;
			}
		}

		/// <summary>
		/// Returns whether "HelloRetryRequest" is present.
		/// </summary>
		public bool IsHelloRetryRequest
		{
			get
			{
				plpwc();
				return HelloRetryRequest.HasValue;
			}
		}

		/// <summary>
		/// Client's <see cref="PublicKeyInfo"/> and <see cref="jvrhq"/>.
		/// </summary>
		public ArraySlice<TlsSignatureSchemeID> ClientKeyExchangeParams
		{
			get
			{
				plpwc();
				return clientKeyExchange;
			}
		}

		/// <summary>
		/// Server's <see cref="PublicKeyInfo"/> and <see cref="jvrhq"/>.
		/// </summary>
		public ArraySlice<TlsSignatureSchemeID> ServerKeyExchangeParams
		{
			get
			{
				plpwc();
				return serverKeyExchange;
			}
		}

		/// <summary>
		/// Retrives a message identifier.
		/// </summary>
		/// <returns></returns>
		public override string bctmp()
		{
			plpwc();
			return MessageId;
		}

		/// <summary>
		/// Returns <see langword="true"/>, when ready for the record protocol.
		/// </summary>
		public override bool tgtud
		{
			get
			{
				plpwc();
				return true;
			}
		}

		/// <summary>
		/// Enumerates all extensions of the handshake message from the server.
		/// enumerates over (<see cref="encryptedExtensions"/>).
		/// </summary>
		public IEnumerable<PrivatePublicServerKeyPair> Extensions
		{
			get
			{
				plpwc();
				return encryptedExtensions.eyoqm;
			}
		}

		/// <summary>
		/// Returns derived hash algorithm.
		/// </summary>
		public HashingAlgorithmId HashingAlgorithm
		{
			get
			{
				plpwc();
				return hashingAlgorithm;
			}
		}

		/// <summary>
		/// Returns current status of client authentication.
		/// </summary>
		public wvcwy ClientAuthentication
		{
			get
			{
				plpwc();
				return clientAuthentication;
			}
		}

		/// <summary>
		/// Returns server padding algorithm to use.
		/// </summary>
		public Optional<yxgxg> Padding
		{
			get
			{
				plpwc();
				return padding;
			}
		}

		/// <summary>
		/// Returns server TLS certificate chain.
		/// </summary>
		public ArraySlice<CertificateChain> ServerCertificateChain
		{
			get
			{
				plpwc();
				return serverCertificateChain;
			}
		}


		public string ServerName
		{
			get
			{
				plpwc();
				return serverName;
			}
		}
		/// <summary>
		/// Returns <see langword="true"/> when server authentication is required.
		/// </summary>
		/// <returns></returns>
		public virtual bool IsServerAuthenticationRequired()
		{
			plpwc();
			return !IsHelloRetryRequest && ClientAuthentication.vezue();
		}

		/// <summary>
		/// Returns <see langword="true"/> if server is authenticated.
		/// </summary>
		/// <returns></returns>
		public virtual bool IsServerAuthenticated()
		{
			plpwc();
			return ClientAuthentication.qqtyj();
		}

		/// <summary>
		/// Adds a new extension.
		/// </summary>
		/// <param name="extension"></param>
		public void AddExtension(PrivatePublicServerKeyPair extension)
		{
			plpwc();
			encryptedExtensions.xjijv(extension);
		}

		/// <summary>
		/// Returns the unencrypted extenstion by the TypeIdentifier <paramref name="type"/> argument.
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public PrivatePublicServerKeyPair GetExtension(NamedGroup type)
		{
			plpwc();
			return encryptedExtensions.okext(type);
		}

		/// <summary>
		/// Checks, if the unencryted extenstion (<see cref="NamedGroup"/>) exist.
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public bool HasExtension(NamedGroup type)
		{
			plpwc();
			return encryptedExtensions.aupnu(type);
		}

		/// <summary>
		/// Closes handshake message.
		/// </summary>
		public void Close()
		{
			plpwc();
			encryptedExtensions.sbfen();
		}

		protected override int wfrlc()
		{
			return 0;
		}

		protected override HandshakeType yagfi()
		{
			return HandshakeType.ServerHello;
		}

		protected override Tls13Result<HandshakeTransition> umvri(HandshakeState visitor)
		{
			return visitor.cfnvz(this);
		}

		protected override void hhkra(bool disposing)
		{
			if (disposing)
			{
				Close();
			}
		}
	}
}
#endif
