namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Settings for deriving key material from an agreed secret: the function ("HASH", "HMAC",
	/// "TLS_PRF" or "TRUNCATE"), its hash, the data put before and after the secret, the HMAC key,
	/// and the TLS version, label and seed of the TLS PRF.
	/// </summary>
	internal class KeyDerivationParameters
	{
		/// <summary>
		/// Gets or sets the key derivation function name.
		/// </summary>
		public string KeyDerivationFunction { get; set; }

		/// <summary>
		/// Gets or sets the hash algorithm; the default value means none was given.
		/// </summary>
		public HashingAlgorithmId HashAlgorithm { get; set; }

		/// <summary>
		/// Gets or sets the data hashed before the secret.
		/// </summary>
		public byte[] SecretPrepend { get; set; }

		/// <summary>
		/// Gets or sets the data hashed after the secret.
		/// </summary>
		public byte[] SecretAppend { get; set; }

		/// <summary>
		/// Gets or sets the HMAC key; without one the secret itself is the key.
		/// </summary>
		public byte[] HmacKey { get; set; }

		public int coudv { get; set; }

		public byte[] txzip { get; set; }

		public byte[] wodui { get; set; }
	}
}
