namespace pririvia
{
	/// <summary>
	/// Maps SSH signature algorithm names to the object identifiers of the same signatures.
	/// </summary>
	internal static class SignatureAlgorithms
	{
		/// <summary>
		/// Returns the object identifier of the named signature algorithm, or null.
		/// </summary>
		public static string GetOid(string name)
		{
			switch (name)
			{
				case SshKnownPublicKeys.ssh_rsa:
				case SshKnownPublicKeys.x509v3_sign_rsa:
					return ObjectIdentifiers.Sha1WithRsa;
				case SshKnownPublicKeys.rsa_sha2_256:
				case SshKnownPublicKeys.ssh_rsa_sha256_ssh_com:
				case SshKnownPublicKeys.x509v3_rsa2048_sha256:
				case SshKnownPublicKeys.x509v3_sign_rsa_sha256_ssh_com:
					return ObjectIdentifiers.Sha256WithRsa;
				case SshKnownPublicKeys.ssh_rsa_sha384_ssh_com:
					return ObjectIdentifiers.Sha384WithRsa;
				case SshKnownPublicKeys.rsa_sha2_512:
				case SshKnownPublicKeys.ssh_rsa_sha512_ssh_com:
					return ObjectIdentifiers.Sha512WithRsa;
				case SshKnownPublicKeys.ssh_dss:
				case SshKnownPublicKeys.x509v3_sign_dss:
					return ObjectIdentifiers.DsaWithSha1;
				case SshKnownPublicKeys.ecdsa_sha2_nistp256:
				case SshKnownPublicKeys.ecdsa_sha2_1_3_132_0_10:
				case SshKnownPublicKeys.x509v3_ecdsa_sha2_nistp256:
					return ObjectIdentifiers.EcdsaWithSha256;
				case SshKnownPublicKeys.ecdsa_sha2_nistp384:
				case SshKnownPublicKeys.x509v3_ecdsa_sha2_nistp384:
					return ObjectIdentifiers.EcdsaWithSha384;
				case SshKnownPublicKeys.ecdsa_sha2_nistp521:
				case SshKnownPublicKeys.x509v3_ecdsa_sha2_nistp521:
					return ObjectIdentifiers.EcdsaWithSha512;
				case SshKnownPublicKeys.ssh_ed25519:
					return ObjectIdentifiers.Ed25519;
				default:
					return null;
			}
		}
	}
}
