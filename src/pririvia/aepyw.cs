namespace pririvia
{
	/// <summary>
	/// Layout of the ChaCha20 state's counter and nonce words.
	/// </summary>
	internal enum aepyw
	{
		/// <summary>
		/// RFC 8439: a 32-bit block counter and a 96-bit nonce.
		/// </summary>
		xxmpb = 0,
	}
}
