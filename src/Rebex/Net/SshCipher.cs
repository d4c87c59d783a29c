using System;
using pririvia;
using Rebex.Security.Cryptography;

namespace Rebex.Net
{
	/// <summary>
	/// Describes the algorithms an SSH session negotiated.
	/// </summary>
	public sealed class SshCipher
	{
		/// <summary>
		/// The cipher of a session that has not negotiated any algorithms yet.
		/// </summary>
		internal static readonly SshCipher azdhq = new SshCipher(null, null, null, null, SshKeyExchangeAlgorithm.None, "none", SshHostKeyAlgorithm.None, "none", false, false, false);

		private readonly string macServerToClient;

		private readonly string macClientToServer;

		private readonly string encryptionServerToClient;

		private readonly string encryptionClientToServer;

		private readonly SshKeyExchangeAlgorithm keyExchangeAlgorithm;

		private readonly string keyExchangeAlgorithmName;

		private readonly SshHostKeyAlgorithm hostKeyAlgorithm;

		private readonly string hostKeyAlgorithmName;

		private readonly bool compressionServerToClient;

		private readonly bool compressionClientToServer;

		private readonly bool strictKeyExchange;

		internal SshCipher(hqnmd macServerToClient, hqnmd macClientToServer, zvfnd encryptionServerToClient, zvfnd encryptionClientToServer, SshKeyExchangeAlgorithm keyExchangeAlgorithm, string keyExchangeAlgorithmName, SshHostKeyAlgorithm hostKeyAlgorithm, string hostKeyAlgorithmName, bool compressionServerToClient, bool compressionClientToServer, bool strictKeyExchange)
		{
			this.encryptionServerToClient = encryptionServerToClient != null ? encryptionServerToClient.ymyci : "none";
			this.encryptionClientToServer = encryptionClientToServer != null ? encryptionClientToServer.ymyci : "none";
			this.macServerToClient = GetMacName(macServerToClient, encryptionServerToClient);
			this.macClientToServer = GetMacName(macClientToServer, encryptionClientToServer);
			this.keyExchangeAlgorithm = keyExchangeAlgorithm;
			this.keyExchangeAlgorithmName = keyExchangeAlgorithmName;
			this.hostKeyAlgorithm = hostKeyAlgorithm;
			this.hostKeyAlgorithmName = hostKeyAlgorithmName;
			this.compressionServerToClient = compressionServerToClient;
			this.compressionClientToServer = compressionClientToServer;
			this.strictKeyExchange = strictKeyExchange;
		}

		private static string GetMacName(hqnmd mac, zvfnd encryption)
		{
			if (mac != null && (encryption == null || !encryption.ylxfy))
				return mac.Name;
			return encryption != null && encryption.ylxfy ? "(implicit)" : "none";
		}

		/// <summary>
		/// Returns the negotiated algorithms.
		/// </summary>
		public override string ToString()
		{
			return string.Format("KEX: {0} ({1}), host key: {2}, client-to-server: {3}/{4}{5}, server-to-client: {6}/{7}{8}{9}",
				this.keyExchangeAlgorithmName,
				this.keyExchangeAlgorithm,
				this.hostKeyAlgorithmName,
				this.encryptionClientToServer,
				this.macClientToServer,
				this.compressionClientToServer ? "/zlib" : "",
				this.encryptionServerToClient,
				this.macServerToClient,
				this.compressionServerToClient ? "/zlib" : "",
				this.strictKeyExchange ? ", strict key exchange" : "");
		}

		/// <summary>
		/// Maps a key exchange algorithm name to its kind, or None for a name not supported.
		/// </summary>
		/// <param name="name">The key exchange algorithm name.</param>
		/// <param name="hashAlgorithm">The hash of the exchange.</param>
		/// <param name="exchangeKind">-1 for an elliptic-curve or hybrid exchange, 0 for the group
		/// exchange, otherwise the group's argument to <see cref="DiffieHellmanHelper.GetOakleyGroup"/>.</param>
		/// <param name="keyLength">The size in bits of the group or curve.</param>
		/// <param name="curve">The curve's object identifier, or null.</param>
		internal static SshKeyExchangeAlgorithm arybr(string name, out HashingAlgorithmId hashAlgorithm, out int exchangeKind, out int keyLength, out string curve)
		{
			hashAlgorithm = HashingAlgorithmId.SHA256;
			exchangeKind = -1;
			keyLength = 0;
			curve = null;
			switch (name)
			{
				case "diffie-hellman-group1-sha1":
					hashAlgorithm = HashingAlgorithmId.SHA1;
					exchangeKind = 2;
					keyLength = 1024;
					return SshKeyExchangeAlgorithm.DiffieHellmanGroup1SHA1;
				case "diffie-hellman-group14-sha1":
					hashAlgorithm = HashingAlgorithmId.SHA1;
					exchangeKind = keyLength = 2048;
					return SshKeyExchangeAlgorithm.DiffieHellmanGroup14SHA1;
				case "diffie-hellman-group14-sha256":
					exchangeKind = keyLength = 2048;
					return SshKeyExchangeAlgorithm.DiffieHellmanGroup14SHA256;
				case "diffie-hellman-group15-sha512":
					hashAlgorithm = HashingAlgorithmId.SHA512;
					exchangeKind = keyLength = 3072;
					return SshKeyExchangeAlgorithm.DiffieHellmanGroup15SHA512;
				case "diffie-hellman-group16-sha512":
					hashAlgorithm = HashingAlgorithmId.SHA512;
					exchangeKind = keyLength = 4096;
					return SshKeyExchangeAlgorithm.DiffieHellmanGroup16SHA512;
				case "diffie-hellman-group17-sha512":
					hashAlgorithm = HashingAlgorithmId.SHA512;
					exchangeKind = keyLength = 6144;
					return SshKeyExchangeAlgorithm.DiffieHellmanGroup17SHA512;
				case "diffie-hellman-group18-sha512":
					hashAlgorithm = HashingAlgorithmId.SHA512;
					exchangeKind = keyLength = 8192;
					return SshKeyExchangeAlgorithm.DiffieHellmanGroup18SHA512;
				case "diffie-hellman-group-exchange-sha1":
					hashAlgorithm = HashingAlgorithmId.SHA1;
					exchangeKind = 0;
					return SshKeyExchangeAlgorithm.DiffieHellmanGroupExchangeSHA1;
				case "diffie-hellman-group-exchange-sha256":
					exchangeKind = 0;
					return SshKeyExchangeAlgorithm.DiffieHellmanGroupExchangeSHA256;
				case "ecdh-sha2-nistp256":
					keyLength = 256;
					curve = "1.2.840.10045.3.1.7";
					return SshKeyExchangeAlgorithm.EllipticCurveDiffieHellmanNistP256;
				case "ecdh-sha2-nistp384":
					hashAlgorithm = HashingAlgorithmId.SHA384;
					keyLength = 384;
					curve = "1.3.132.0.34";
					return SshKeyExchangeAlgorithm.EllipticCurveDiffieHellmanNistP384;
				case "ecdh-sha2-nistp521":
					hashAlgorithm = HashingAlgorithmId.SHA512;
					keyLength = 521;
					curve = "1.3.132.0.35";
					return SshKeyExchangeAlgorithm.EllipticCurveDiffieHellmanNistP521;
				case "ecdh-sha2-1.3.132.0.10":
					keyLength = 256;
					curve = "1.3.132.0.10";
					return SshKeyExchangeAlgorithm.EllipticCurveDiffieHellmanSecp256k1;
				case "curve25519-sha256":
				case "curve25519-sha256@libssh.org":
					keyLength = 255;
					curve = "1.3.101.110";
					return SshKeyExchangeAlgorithm.Curve25519;
				case "mlkem768x25519-sha256":
					keyLength = 255;
					curve = "1.3.101.110";
					return SshKeyExchangeAlgorithm.MLKem768 | SshKeyExchangeAlgorithm.Curve25519;
				case "mlkem768nistp256-sha256":
					keyLength = 256;
					curve = "1.2.840.10045.3.1.7";
					return SshKeyExchangeAlgorithm.MLKem768 | SshKeyExchangeAlgorithm.EllipticCurveDiffieHellmanNistP256;
				case "mlkem1024nistp384-sha384":
					hashAlgorithm = HashingAlgorithmId.SHA384;
					keyLength = 384;
					curve = "1.3.132.0.34";
					return SshKeyExchangeAlgorithm.MLKem1024 | SshKeyExchangeAlgorithm.EllipticCurveDiffieHellmanNistP384;
				default:
					exchangeKind = 0;
					return SshKeyExchangeAlgorithm.None;
			}
		}

		/// <summary>
		/// Maps a host key algorithm name to its kind, or None for a name not supported.
		/// </summary>
		internal static SshHostKeyAlgorithm oemkt(string name)
		{
			if (name == null)
				return SshHostKeyAlgorithm.None;
			if (name.EndsWith("-cert-v01@openssh.com", StringComparison.Ordinal))
				return SshHostKeyAlgorithm.Certificate;
			return SshPublicKey.nmrhr(name);
		}
	}
}
