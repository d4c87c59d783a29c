using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Rebex.Net;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using BigInteger = System.Numerics.BigInteger;

namespace pririvia
{
	/// <summary>
	/// The server handshake of TLS 1.0-1.2 (RFC 5246 7.3): reads the ClientHello (tdjop), picks the version
	/// and the first suite of its own preference that the client offers and its certificate can serve,
	/// sends ServerHello, Certificate, ServerKeyExchange for (EC)DHE and optionally CertificateRequest, then
	/// takes the client's key exchange and Finished and answers with its own.
	/// </summary>
	internal sealed class Tls12Server : Tls12Channel
	{
		private readonly byte[] receivedHello;
		private readonly TlsSocket socket;

		public Tls12Server(Stream stream, TlsParameters parameters) : this(stream, parameters, null, null)
		{
		}

		/// <summary>
		/// A server that goes on from a ClientHello already read (by a TLS 1.3 server that found the client
		/// speaks an older version); the stream gives the bytes read after it first.
		/// </summary>
		public Tls12Server(Stream stream, TlsParameters parameters, TlsSocket socket, byte[] receivedHello) : base(stream, parameters, TlsConnectionEnd.Server)
		{
			this.socket = socket;
			this.receivedHello = receivedHello;
		}

		/// <summary>
		/// Reads the ClientHello (header included) from plaintext handshake records and keeps the records read in
		/// <paramref name="records"/>, so that a server can look at it before choosing the TLS version's engine.
		/// </summary>
		public static byte[] ReadClientHello(Stream stream, MemoryStream records)
		{
			MemoryStream message = new MemoryStream();
			byte[] header = new byte[5];
			while (message.Length < 4 || message.Length < 4 + ((message.GetBuffer()[1] << 16) + (message.GetBuffer()[2] << 8) + message.GetBuffer()[3]))
			{
				stream.ReadExact(header, 0, 5);
				if (header[0] != (byte)ContentType.Handshake || header[1] != 3 || message.Length > 262144)
					throw new TlsException(TlsAlertDescription.fwcsd, "The client did not start with a ClientHello.");
				byte[] body = new byte[(header[3] << 8) + header[4]];
				stream.ReadExact(body, 0, body.Length);
				records.Write(header, 0, 5);
				records.Write(body, 0, body.Length);
				message.Write(body, 0, body.Length);
			}
			byte[] data = message.ToArray();
			if (data[0] != (byte)HandshakeType.ClientHello)
				throw new TlsException(TlsAlertDescription.fwcsd, "The client did not start with a ClientHello.");
			byte[] hello = new byte[4 + (data[1] << 16) + (data[2] << 8) + data[3]];
			Array.Copy(data, hello, hello.Length);
			return hello;
		}

		/// <summary>
		/// Whether the ClientHello lists TLS 1.3 in its supported_versions.
		/// </summary>
		public static bool OffersTls13(byte[] hello)
		{
			ArraySlice<byte> versions = new tdjop(hello, 0, hello.Length).ntqbb(kbdjy.bybzk, false);
			for (int i = 1; i + 1 < versions.Count; i += 2)
			{
				if (versions[i] == 3 && versions[i + 1] == 4)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Whether the server asks the client for a certificate (CertificateRequest), as it also does when
		/// <see cref="TlsParameters.AcceptableAuthorities"/> are set.
		/// </summary>
		public bool RequestClientCertificate { get; set; }

		protected override void Handshake()
		{
			HandshakeType type = HandshakeType.ClientHello;
			byte[] data = this.receivedHello ?? this.Receive(out type);
			if (type != HandshakeType.ClientHello)
				throw new TlsException(TlsAlertDescription.fwcsd, StringUtil.Format("Received unexpected {0}.", type));
			tdjop hello = new tdjop(data, 0, data.Length);
			this.Accept(hello, data);
			this.protocol = hello.xwgxf(this.parameters.jaokh() & ~TlsVersion.TLS13);
			if (this.protocol < TlsProtocol.TLS10)
				throw new TlsException(TlsAlertDescription.ProtocolVersion, "SSL 3.0 is not supported.");
			this.clientRandom = hello.rpouo;

			kdwpx info = new kdwpx(hello.heekh(), hello.wxzba(), this.parameters.uigsw, false);
			this.parameters.ohvrl(info);
			CertificateChain chain = null;
			foreach (CertificateChain candidate in info.quxhz)
			{
				if (chain == null && candidate != null && candidate.LeafCertificate != null && candidate.LeafCertificate.HasPrivateKey())
					chain = candidate;
			}
			if (chain == null || chain.LeafCertificate == null || !chain.LeafCertificate.HasPrivateKey())
				throw new TlsException(TlsAlertDescription.HandshakeFailure, "The server has no certificate with a private key.");
			Certificate leaf = chain.LeafCertificate;
			bool ecdsa = TlsSignature.IsEcdsa(leaf);
			NamedCurve curve = hello.mxgsi(this.parameters, this.protocol);
			if (!EcdheKeyShare.IsSupported(curve))
				curve = 0;
			TlsCipherSuite allowed = Tls12Client.FilterSupported(this.parameters.jtiun(), this.protocol);
			foreach (TlsCipherSuite suite in TlsCipher.fxgtx(allowed, this.parameters.GetPreferredSuites()))
			{
				TlsCipherSuiteId id = TlsCipher.pfjqh(suite);
				TlsCipher candidate = TlsCipher.rfkaq(id, (int)this.protocol);
				if (!hello.drbeh(id) || candidate == null)
					continue;
				TlsKeyExchangeAlgorithm exchange = candidate.KeyExchange;
				if (exchange == TlsKeyExchangeAlgorithm.ECDHE_ECDSA ? ecdsa && curve != 0 : !ecdsa && (exchange != TlsKeyExchangeAlgorithm.ECDHE_RSA || curve != 0))
				{
					this.cipher = candidate;
					break;
				}
			}
			if (this.cipher == TlsCipher.None)
				throw new TlsException(TlsAlertDescription.HandshakeFailure, "The client offers no cipher suite the server can use.");

			byte[] renegotiation = hello.bxvwr();
			if (renegotiation != null && (renegotiation.Length != 1 || renegotiation[0] != 0))
				throw new TlsException(TlsAlertDescription.HandshakeFailure, "Invalid renegotiation_info extension.");
			this.extendedMasterSecret = hello.dctmk() && (this.parameters.Options & TlsOptions.DisableExtendedMasterSecret) == 0;
			string[] protocols = this.parameters.GetApplicationLayerProtocols();
			this.applicationProtocol = info.fhqpo;
			if (this.applicationProtocol == null && protocols != null && protocols.Length > 0)
			{
				OneOrMany<string> offered = hello.wxzba();
				foreach (string name in protocols)
				{
					foreach (string item in offered)
					{
						if (this.applicationProtocol == null && item == name)
							this.applicationProtocol = name;
					}
				}
			}

			dswky cache = this.parameters.xvvdf();
			TlsSession resumed = cache == null || hello.vltjx.Length == 0 ? null : cache.wwfau(hello.vltjx);
			if (resumed != null && (resumed.IsPlaceholder || resumed.HasExtendedMasterSecret != this.extendedMasterSecret || !hello.drbeh(resumed.CipherSuite)
				|| (allowed & TlsCipher.GetCipherSuiteInternal(resumed.CipherSuite)) == 0))
				resumed = null;
			if (resumed != null)
				this.cipher = TlsCipher.rfkaq(resumed.CipherSuite, (int)this.protocol);

			PacketStream writer = new PacketStream();
			if (renegotiation != null)
				HelloExtensions.WriteRenegotiationInfo(writer, null, null);
			if (this.extendedMasterSecret)
				HelloExtensions.WriteExtendedMasterSecret(writer);
			bool ecdhe = Tls12Client.IsEcdhe(this.cipher);
			if (ecdhe)
				writer.WriteBytes(new byte[] { 0, 11, 0, 2, 1, 0 });
			if (this.applicationProtocol != null)
				ycfkp.neadq(writer, new[] { this.applicationProtocol });
			byte[] sessionId = resumed != null ? hello.vltjx : cache == null ? null : CryptoHelper.GetRandomBytes(32);
			mzqld serverHello = new mzqld(this.protocol, (this.parameters.Version & TlsVersion.TLS13) != 0, sessionId, this.cipher.SuiteId, writer.dexif());
			this.serverRandom = serverHello.rpouo;
			this.Send(serverHello);
			if (resumed != null)
			{
				this.masterSecret = (byte[])resumed.MasterSecret.Clone();
				this.remoteChain = resumed.RemoteCertificateChain;
				this.session = resumed;
				this.IsResumed = true;
				this.DeriveKeys();
				this.SendChangeCipherSpec();
				this.SendFinished();
				this.ReceiveFinished();
				return;
			}
			this.Send(new izeuw(chain, this.parameters));

			EcdheKeyShare share = null;
			DiffieHellmanParameters group = this.parameters.EphemeralDiffieHellmanParameters;
			BigInteger secret = BigInteger.Zero;
			try
			{
				if (this.cipher.KeyExchange != TlsKeyExchangeAlgorithm.RSA)
				{
					PacketStream keyParameters = new PacketStream();
					if (ecdhe)
					{
						share = new EcdheKeyShare(curve);
						keyParameters.zzlll(3);
						keyParameters.WriteUInt16((ushort)curve);
						byte[] point = share.PublicKey;
						keyParameters.zzlll((byte)point.Length);
						keyParameters.WriteBytes(point);
					}
					else
					{
						if (group.P == null)
							DiffieHellmanHelper.TryGetGroup(Rebex.Net.Tls13.FfdheGroup.Ffdhe2048, out group);
						BigInteger p = new BigInteger(group.P, true, true);
						secret = new BigInteger(CryptoHelper.GetRandomBytes(group.P.Length), true, true) % (p - 2) + 1;
						foreach (byte[] value in new[] { group.P, group.G, BigInteger.ModPow(new BigInteger(group.G, true, true), secret, p).ToByteArray(true, true) })
						{
							keyParameters.WriteUInt16((ushort)value.Length);
							keyParameters.WriteBytes(value);
						}
					}
					byte[] signed = keyParameters.dexif();
					ArraySlice<byte> schemes = hello.ntqbb(kbdjy.uwhdr, false);
					int scheme = TlsSignature.Choose(leaf, this.protocol, schemes.Count > 2 ? schemes.Skip(2) : ArraySlice<byte>.Empty);
					byte[] signature = TlsSignature.Sign(leaf, scheme, ByteUtil.dhset(ByteUtil.dhset(this.clientRandom, this.serverRandom), signed));
					this.Send(new ServerKeyExchangeMessage(signed, scheme, signature));
				}
				bool requestCertificate = this.RequestClientCertificate || this.parameters.AcceptableAuthorities != null;
				if (requestCertificate)
					this.Send(new qjrmj(this.parameters.qjmgo(), this.protocol));
				this.Send(new bovos());

				if (requestCertificate)
				{
					data = this.Receive(out type);
					if (type != HandshakeType.Certificate)
						throw new TlsException(TlsAlertDescription.fwcsd, StringUtil.Format("Received unexpected {0}.", type));
					izeuw certificate = new izeuw(data, 0, data.Length);
					this.remoteChain = certificate.ihlwi();
					this.Accept(certificate, data);
					ICertificateVerifier verifier = this.parameters.CertificateVerifier;
					TlsCertificateAcceptance acceptance = verifier == null ? TlsCertificateAcceptance.Accept : verifier.Verify(this.socket, null, this.remoteChain);
					if (acceptance != TlsCertificateAcceptance.Accept)
						throw new TlsException(this.remoteChain == null ? TlsAlertDescription.HandshakeFailure : TlsAlertDescription.BadCertificate, StringUtil.Format("Client certificate was rejected by the verifier because of {0}.", acceptance));
				}
				data = this.Receive(out type);
				if (type != HandshakeType.ClientKeyExchange)
					throw new TlsException(TlsAlertDescription.fwcsd, StringUtil.Format("Received unexpected {0}.", type));
				ClientKeyExchangeMessage keyExchange = new ClientKeyExchangeMessage(data, 0, data.Length, ecdhe);
				this.Accept(keyExchange, data);
				byte[] premasterSecret;
				if (ecdhe)
					premasterSecret = share.Agree(keyExchange.ExchangeKeys);
				else if (this.cipher.KeyExchange == TlsKeyExchangeAlgorithm.RSA)
					premasterSecret = this.DecryptPremasterSecret(leaf, keyExchange.ExchangeKeys, hello.lcooj);
				else
				{
					BigInteger p = new BigInteger(group.P, true, true);
					BigInteger y = new BigInteger(keyExchange.ExchangeKeys, true, true);
					if (y <= 1 || y >= p - 1)
						throw new TlsException(TlsAlertDescription.IllegalParameter, "Invalid Diffie-Hellman public key.");
					premasterSecret = BigInteger.ModPow(y, secret, p).ToByteArray(true, true);
				}
				this.DeriveMasterSecret(premasterSecret);
			}
			finally
			{
				if (share != null)
					share.Dispose();
			}

			if (this.remoteChain != null && this.remoteChain.LeafCertificate != null)
			{
				byte[] signed = this.TranscriptBytes();
				data = this.Receive(out type);
				if (type != HandshakeType.CertificateVerify)
					throw new TlsException(TlsAlertDescription.fwcsd, StringUtil.Format("Received unexpected {0}.", type));
				CertificateVerifyMessage verify = new CertificateVerifyMessage(data, 0, data.Length, this.protocol);
				TlsSignature.Verify(this.remoteChain.LeafCertificate, verify.SignatureScheme, signed, verify.Signature);
				this.Accept(verify, data);
			}
			this.ReceiveFinished();
			this.SendChangeCipherSpec();
			this.SendFinished();

			this.session = new TlsSession(serverHello.vltjx, this.masterSecret, this.remoteChain, chain, this.extendedMasterSecret);
			this.session.CipherSuite = this.cipher.SuiteId;
			if (cache != null)
				cache.uwzrt(serverHello.vltjx, this.session);
		}

		/// <summary>
		/// Decrypts the RSA-encrypted premaster secret; a wrong padding, length or version gives a random
		/// secret instead, so the failure shows only at Finished (RFC 5246 7.4.7.1).
		/// </summary>
		private byte[] DecryptPremasterSecret(Certificate leaf, byte[] encrypted, int clientVersion)
		{
			byte[] random = CryptoHelper.GetRandomBytes(48);
			random[0] = (byte)(clientVersion >> 8);
			random[1] = (byte)clientVersion;
			using (RSA rsa = leaf.llbkt().GetRSAPrivateKey())
			{
				try
				{
					byte[] premasterSecret = rsa.Decrypt(encrypted, RSAEncryptionPadding.Pkcs1);
					if (premasterSecret.Length == 48 && premasterSecret[0] == random[0] && premasterSecret[1] == random[1])
						return premasterSecret;
				}
				catch (CryptographicException)
				{
				}
			}
			return random;
		}
	}
}
