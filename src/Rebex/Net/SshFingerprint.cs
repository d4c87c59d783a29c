using System;
using System.Security.Cryptography;

namespace Rebex.Net
{
	/// <summary>
	/// The fingerprint of an SSH public key: the SHA-256 hash of its key blob.
	/// </summary>
	[Serializable]
	public class SshFingerprint
	{
		private readonly byte[] hash;

		internal SshFingerprint(byte[] keyBlob)
		{
			this.hash = SHA256.HashData(keyBlob);
		}

		/// <summary>
		/// Returns the hash in the form OpenSSH prints it, "SHA256:" and unpadded base64.
		/// </summary>
		public override string ToString()
		{
			return "SHA256:" + Convert.ToBase64String(this.hash).TrimEnd('=');
		}
	}
}
