namespace pririvia
{
	internal static class ojcll
	{
		public static snefs<dmwmb> ifynx(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return snefs<dmwmb>.mxgcc;
			}
			switch (name.ToLowerInvariant())
			{
				case "rsa_pkcs1_sha256":
					return (snefs<dmwmb>)dmwmb.vdyfq;
				case "rsa_pkcs1_sha384":
					return (snefs<dmwmb>)dmwmb.shgey;
				case "rsa_pkcs1_sha512":
					return (snefs<dmwmb>)dmwmb.dnmlh;
				case "ecdsa_secp256r1_sha256":
					return (snefs<dmwmb>)dmwmb.rkgzz;
				case "ecdsa_secp384r1_sha384":
					return (snefs<dmwmb>)dmwmb.lruwf;
				case "ecdsa_secp521r1_sha512":
					return (snefs<dmwmb>)dmwmb.gqyjd;
				case "ed25519":
					return (snefs<dmwmb>)dmwmb.fobql;
				case "mldsa44":
					return (snefs<dmwmb>)dmwmb.scoea;
				case "mldsa65":
					return (snefs<dmwmb>)dmwmb.otvag;
				case "mldsa87":
					return (snefs<dmwmb>)dmwmb.ampad;
				case "rsa_pkcs1_sha1":
					return (snefs<dmwmb>)dmwmb.gbems;
				case "dsa_sha1":
					return (snefs<dmwmb>)dmwmb.dvmre;
				case "ecdsa_sha1":
					return (snefs<dmwmb>)dmwmb.wsbdu;
				default:
					return snefs<dmwmb>.mxgcc;
			}
		}
	}
}
