namespace pririvia
{
	internal static class ojcll
	{
		public static Optional<Tls12SignatureAlgorithm> ifynx(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return Optional<Tls12SignatureAlgorithm>.None;
			}
			switch (name.ToLowerInvariant())
			{
				case "rsa_pkcs1_sha256":
					return (Optional<Tls12SignatureAlgorithm>)Tls12SignatureAlgorithm.vdyfq;
				case "rsa_pkcs1_sha384":
					return (Optional<Tls12SignatureAlgorithm>)Tls12SignatureAlgorithm.shgey;
				case "rsa_pkcs1_sha512":
					return (Optional<Tls12SignatureAlgorithm>)Tls12SignatureAlgorithm.dnmlh;
				case "ecdsa_secp256r1_sha256":
					return (Optional<Tls12SignatureAlgorithm>)Tls12SignatureAlgorithm.rkgzz;
				case "ecdsa_secp384r1_sha384":
					return (Optional<Tls12SignatureAlgorithm>)Tls12SignatureAlgorithm.lruwf;
				case "ecdsa_secp521r1_sha512":
					return (Optional<Tls12SignatureAlgorithm>)Tls12SignatureAlgorithm.gqyjd;
				case "ed25519":
					return (Optional<Tls12SignatureAlgorithm>)Tls12SignatureAlgorithm.fobql;
				case "mldsa44":
					return (Optional<Tls12SignatureAlgorithm>)Tls12SignatureAlgorithm.scoea;
				case "mldsa65":
					return (Optional<Tls12SignatureAlgorithm>)Tls12SignatureAlgorithm.otvag;
				case "mldsa87":
					return (Optional<Tls12SignatureAlgorithm>)Tls12SignatureAlgorithm.ampad;
				case "rsa_pkcs1_sha1":
					return (Optional<Tls12SignatureAlgorithm>)Tls12SignatureAlgorithm.gbems;
				case "dsa_sha1":
					return (Optional<Tls12SignatureAlgorithm>)Tls12SignatureAlgorithm.dvmre;
				case "ecdsa_sha1":
					return (Optional<Tls12SignatureAlgorithm>)Tls12SignatureAlgorithm.wsbdu;
				default:
					return Optional<Tls12SignatureAlgorithm>.None;
			}
		}
	}
}
