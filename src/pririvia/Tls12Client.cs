using System;
using System.IO;
using System.Numerics;
using System.Security.Cryptography.X509Certificates;
using BigInteger = System.Numerics.BigInteger;
using System.Security.Cryptography;
using Rebex.Net;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// The client handshake of TLS 1.0-1.2 (RFC 5246 7.3): ClientHello (tdjop), the server's flight, the
	/// ECDHE, DHE or RSA key exchange, then ChangeCipherSpec and Finished both ways; or the abbreviated
	/// handshake when the server resumes the session of <see cref="TlsParameters.Session"/>.
	/// </summary>
	internal sealed class Tls12Client : Tls12Channel
	{
		private readonly TlsSocket socket;
		private readonly byte[] sentHello;

		public Tls12Client(Stream stream, TlsParameters parameters, TlsSocket socket) : this(stream, parameters, socket, null, null)
		{
		}

		/// <summary>
		/// A client that goes on from a ClientHello already sent (a TLS 1.3 attempt that the server answered with
		/// an older version) and the handshake messages already received (the ServerHello, header included).
		/// </summary>
		public Tls12Client(Stream stream, TlsParameters parameters, TlsSocket socket, byte[] sentHello, byte[] receivedHandshake) : base(stream, parameters, TlsConnectionEnd.Client)
		{
			this.socket = socket;
			this.sentHello = sentHello;
			if (receivedHandshake != null)
				this.Prefill(receivedHandshake);
		}

		/// <summary>
		/// The suites of TLS 1.2 and older that this engine runs: (EC)DHE with RSA or ECDSA and RSA key
		/// exchange, with AES-GCM, ChaCha20-Poly1305, AES-CBC and 3DES-CBC.
		/// </summary>
		public static TlsCipherSuite FilterSupported(TlsCipherSuite suites, TlsProtocol protocol)
		{
			TlsCipherSuite result = TlsCipherSuite.None;
			for (int bit = 0; bit < 64; bit++)
			{
				TlsCipherSuite suite = (TlsCipherSuite)(1L << bit);
				if ((suites & suite) == 0)
					continue;
				TlsCipher c = TlsCipher.rfkaq(TlsCipher.pfjqh(suite), (int)protocol);
				if (c == null || c.Exportable)
					continue;
				bool bulk = c.Cipher == Rebex.Net.Tls13.CryptoProtocol.TlsBulkCipherAlgorithm.AES
					|| c.Cipher == Rebex.Net.Tls13.CryptoProtocol.TlsBulkCipherAlgorithm.Chacha20Poly1305
					|| c.Cipher == Rebex.Net.Tls13.CryptoProtocol.TlsBulkCipherAlgorithm.TripleDES;
				bool exchange = c.KeyExchange == TlsKeyExchangeAlgorithm.RSA || c.KeyExchange == TlsKeyExchangeAlgorithm.DHE_RSA
					|| c.KeyExchange == TlsKeyExchangeAlgorithm.ECDHE_RSA || c.KeyExchange == TlsKeyExchangeAlgorithm.ECDHE_ECDSA;
				bool version = protocol >= TlsProtocol.TLS12 || (c.CipherMode == Rebex.Net.Tls13.CryptoProtocol.TlsBulkCipherMode.CBC && c.MacLength == 20);
				if (bulk && exchange && version)
					result |= suite;
			}
			return result;
		}

		/// <summary>
		/// The TLS 1.2 suites a ClientHello that also offers TLS 1.3 lists after the TLS 1.3 ones, in preference
		/// order and ending with the renegotiation SCSV, so that a TLS 1.2 server can answer it.
		/// </summary>
		public static ushort[] GetLegacySuiteCodes(TlsParameters parameters)
		{
			TlsCipherSuite suites = FilterSupported(parameters.jtiun(), TlsProtocol.TLS12);
			System.Collections.Generic.List<ushort> codes = new System.Collections.Generic.List<ushort>();
			foreach (TlsCipherSuite suite in TlsCipher.fxgtx(suites, parameters.GetPreferredSuites()))
				codes.Add((ushort)TlsCipher.pfjqh(suite));
			codes.Add((ushort)TlsCipherSuiteId.EMPTY_RENEGOTIATION_INFO_SCSV);
			return codes.ToArray();
		}

		internal static bool IsEcdhe(TlsCipher c)
		{
			return c.KeyExchange == TlsKeyExchangeAlgorithm.ECDHE_RSA || c.KeyExchange == TlsKeyExchangeAlgorithm.ECDHE_ECDSA;
		}

		protected override void Handshake()
		{
			TlsVersion versions = this.parameters.jaokh();
			TlsProtocol max = (versions & TlsVersion.TLS12) != 0 ? TlsProtocol.TLS12 : (versions & TlsVersion.TLS11) != 0 ? TlsProtocol.TLS11 : TlsProtocol.TLS10;
			if ((versions & (TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12)) == 0)
				throw new TlsException(TlsAlertDescription.ProtocolVersion, "No TLS version up to 1.2 is enabled.");
			TlsCipherSuite suites = FilterSupported(this.parameters.jtiun(), max);
			if (suites == TlsCipherSuite.None)
				throw new TlsException(TlsAlertDescription.HandshakeFailure, "No usable cipher suite is enabled.");

			TlsSession offered = this.parameters.Session;
			if (offered != null && (offered.IsPsk || offered.IsPlaceholder))
				offered = null;
			bool ems = (this.parameters.Options & TlsOptions.DisableExtendedMasterSecret) == 0;
			PacketStream writer = new PacketStream();
			HelloExtensions.WriteSupportedGroups(writer, max, this.parameters);
			if (max >= TlsProtocol.TLS12)
				HelloExtensions.WriteSignatureAlgorithms(writer, this.parameters, suites);
			if (ems)
				HelloExtensions.WriteExtendedMasterSecret(writer);
			HelloExtensions.WriteAlpn(writer, this.parameters.GetApplicationLayerProtocols());
			if (this.parameters.SendOcspStatusRequest)
				HelloExtensions.WriteCommonExtensions(writer);
			tdjop hello;
			if (this.sentHello == null)
			{
				hello = new tdjop(max, suites, true, this.parameters, offered == null ? null : offered.SessionId, this.parameters.CommonName, writer.dexif());
				this.Send(hello);
			}
			else
			{
				hello = new tdjop(this.sentHello, 0, this.sentHello.Length);
				ems = hello.dctmk();
				this.Sent(hello, this.sentHello);
			}
			this.clientRandom = hello.rpouo;

			HandshakeType type;
			byte[] data = this.Receive(out type);
			if (type != HandshakeType.ServerHello)
				throw new TlsException(TlsAlertDescription.fwcsd, StringUtil.Format("Received unexpected {0}.", type));
			mzqld serverHello = new mzqld(data, 0, data.Length);
			this.cipher = hello.seoif(serverHello, versions);
			this.protocol = this.cipher.Protocol;
			if ((FilterSupported(suites, this.protocol) & TlsCipher.GetCipherSuiteInternal(this.cipher.SuiteId)) == 0)
				throw new TlsException(TlsAlertDescription.HandshakeFailure, "Unexpected cipher suite.");
			if ((this.parameters.Version & TlsVersion.TLS13) != 0 && serverHello.IsDowngradeMarked)
				throw new TlsException(TlsAlertDescription.IllegalParameter, "The server signals a downgrade from TLS 1.3.");
			this.serverRandom = serverHello.rpouo;
			ArraySlice<byte> renegotiation = serverHello.ntqbb(kbdjy.ikdwa, false);
			if (!renegotiation.IsEmpty && (renegotiation.Count != 1 || renegotiation[0] != 0))
				throw new TlsException(TlsAlertDescription.HandshakeFailure, "Invalid renegotiation_info extension.");
			this.extendedMasterSecret = ems && serverHello.ntqbb(kbdjy.defdb, true).Count == 2;
			ArraySlice<byte> alpn = serverHello.ntqbb(kbdjy.hprtz, true);
			if (!alpn.IsEmpty)
				this.applicationProtocol = TlsExtension.Create(ExtensionType.ttuvh, alpn, HandshakeType.ServerHello).As<ApplicationLayerProtocolNegotiationExtension>().SelectedProtocol;
			bool resumed = offered != null && offered.SessionId != null && offered.SessionId.Length > 0 && ByteUtil.hjjqi(offered.SessionId, serverHello.vltjx) && ByteUtil.hjjqi(hello.vltjx, serverHello.vltjx);
			serverHello.urggb = resumed;
			this.Accept(serverHello, data);

			if (resumed)
			{
				if (offered.HasExtendedMasterSecret != this.extendedMasterSecret)
					throw new TlsException(TlsAlertDescription.HandshakeFailure, "The resumed session differs in extended_master_secret.");
				this.masterSecret = (byte[])offered.MasterSecret.Clone();
				this.remoteChain = offered.RemoteCertificateChain;
				this.session = offered;
				this.IsResumed = true;
				this.DeriveKeys();
				this.ReceiveFinished();
				this.SendChangeCipherSpec();
				this.SendFinished();
				return;
			}

			ServerKeyExchangeMessage keyExchange = null;
			bool certificateRequested = false;
			while (type != HandshakeType.ServerHelloDone)
			{
				data = this.Receive(out type);
				yjfte message;
				switch (type)
				{
					case HandshakeType.Certificate:
						izeuw certificate = new izeuw(data, 0, data.Length);
						this.remoteChain = certificate.ihlwi();
						message = certificate;
						break;
					case HandshakeType.CertificateStatus:
						CertificateStatusMessage status = new CertificateStatusMessage(data, 0, data.Length);
						HelloExtensions.ApplyStapledResponse(this.remoteChain, status);
						message = status;
						break;
					case HandshakeType.ServerKeyExchange:
						keyExchange = new ServerKeyExchangeMessage(data, 0, data.Length, IsEcdhe(this.cipher), this.protocol);
						message = keyExchange;
						break;
					case HandshakeType.CertificateRequest:
						message = new qjrmj(data, 0, data.Length, this.protocol);
						certificateRequested = true;
						break;
					case HandshakeType.ServerHelloDone:
						message = new bovos(data, 0, data.Length);
						break;
					default:
						throw new TlsException(TlsAlertDescription.fwcsd, StringUtil.Format("Received unexpected {0}.", type));
				}
				this.Accept(message, data);
			}
			if (this.remoteChain == null || this.remoteChain.LeafCertificate == null)
				throw new TlsException(TlsAlertDescription.HandshakeFailure, "The server sent no certificate.");
			this.ValidateServerCertificate();
			Certificate leaf = this.remoteChain.LeafCertificate;
			if (TlsSignature.IsEcdsa(leaf) != (this.cipher.KeyExchange == TlsKeyExchangeAlgorithm.ECDHE_ECDSA))
				throw new TlsException(TlsAlertDescription.UnsupportedCertificate, "The server certificate does not suit the cipher suite.");

			byte[] premasterSecret;
			byte[] exchangeKeys;
			if (this.cipher.KeyExchange == TlsKeyExchangeAlgorithm.RSA)
			{
				premasterSecret = CryptoHelper.GetRandomBytes(48);
				premasterSecret[0] = (byte)(hello.lcooj >> 8);
				premasterSecret[1] = (byte)hello.lcooj;
				using (RSA rsa = leaf.llbkt().GetRSAPublicKey())
				{
					if (rsa == null)
						throw new TlsException(TlsAlertDescription.UnsupportedCertificate, "The server certificate has no RSA key.");
					exchangeKeys = rsa.Encrypt(premasterSecret, RSAEncryptionPadding.Pkcs1);
				}
			}
			else
			{
				if (keyExchange == null)
					throw new TlsException(TlsAlertDescription.fwcsd, "The server sent no ServerKeyExchange.");
				TlsSignature.Verify(leaf, keyExchange.SignatureScheme, ByteUtil.dhset(ByteUtil.dhset(this.clientRandom, this.serverRandom), keyExchange.Parameters), keyExchange.Signature);
				if (IsEcdhe(this.cipher))
				{
					if (!EcdheKeyShare.IsSupported(keyExchange.Curve) || !hello.kzedx(keyExchange.Curve))
						throw new TlsException(TlsAlertDescription.IllegalParameter, "The server chose a curve that was not offered.");
					using (EcdheKeyShare share = new EcdheKeyShare(keyExchange.Curve))
					{
						exchangeKeys = share.PublicKey;
						premasterSecret = share.Agree(keyExchange.PublicKey);
					}
				}
				else
				{
					BigInteger p = new BigInteger(keyExchange.Prime, true, true);
					if (p.GetBitLength() < this.parameters.MinimumDiffieHellmanKeySize)
						throw new TlsException(TlsAlertDescription.InsufficientSecurity, "The server's Diffie-Hellman group is too small.");
					BigInteger y = new BigInteger(keyExchange.PublicKey, true, true);
					if (y <= 1 || y >= p - 1)
						throw new TlsException(TlsAlertDescription.IllegalParameter, "Invalid Diffie-Hellman public key.");
					BigInteger x = new BigInteger(CryptoHelper.GetRandomBytes(keyExchange.Prime.Length), true, true) % (p - 2) + 1;
					exchangeKeys = BigInteger.ModPow(new BigInteger(keyExchange.Generator, true, true), x, p).ToByteArray(true, true);
					premasterSecret = BigInteger.ModPow(y, x, p).ToByteArray(true, true);
				}
			}

			CertificateChain localChain = null;
			if (certificateRequested)
			{
				localChain = this.parameters.Certificate;
				if (localChain != null && (localChain.LeafCertificate == null || !localChain.LeafCertificate.HasPrivateKey()))
					localChain = null;
				this.Send(new izeuw(localChain, this.parameters));
			}
			this.Send(new ClientKeyExchangeMessage(exchangeKeys, IsEcdhe(this.cipher)));
			this.DeriveMasterSecret(premasterSecret);
			if (localChain != null)
			{
				Certificate own = localChain.LeafCertificate;
				int scheme = TlsSignature.Choose(own, this.protocol, ArraySlice<byte>.Empty);
				this.Send(new CertificateVerifyMessage(scheme, TlsSignature.Sign(own, scheme, this.TranscriptBytes())));
			}
			this.SendChangeCipherSpec();
			this.SendFinished();
			this.ReceiveFinished();

			this.session = new TlsSession(serverHello.vltjx, this.masterSecret, this.remoteChain, localChain, this.extendedMasterSecret);
			this.session.CipherSuite = this.cipher.SuiteId;
		}

		private void ValidateServerCertificate()
		{
			ICertificateVerifier verifier = this.parameters.CertificateVerifier;
			if (verifier == null)
				return;
			TlsCertificateAcceptance acceptance = verifier.Verify(this.socket, this.parameters.CommonName, this.remoteChain);
			if (acceptance != TlsCertificateAcceptance.Accept)
				throw new TlsException(TlsAlertDescription.BadCertificate, StringUtil.Format("Server certificate was rejected by the verifier because of {0}.", acceptance));
		}
	}
}
