/*
 * Holds SSH algorithm names as string constants: full names for ECDSA, ECDH, Ed25519, Curve25519,
 * ML-KEM, ML-DSA, DSA, RSA and X.509 signing, plus bare prefixes and fragments such as hash names
 * and a hyphen.
 */
namespace pririvia
{
    internal static class SshAlgorithmNames
    {
        /// <summary>
        /// Prefix of every ECDSA name below; it plus "sha2-nistp256" gives the next constant.
        /// </summary>
        public const string bersy = "ecdsa-";
        public const string giwhq = "ecdsa-sha2-nistp256";
        public const string mzseu = "ecdsa-sha2-nistp384";
        public const string fjsob = "ecdsa-sha2-nistp521";
        public const string albdw = "ecdsa-sha2-brainpoolp256r1";
        public const string lznos = "ecdsa-sha2-brainpoolp384r1";
        public const string itbjr = "ecdsa-sha2-brainpoolp512r1";
        public const string dcmuq = "ecdsa-sha2-secp256k1";
        /// <summary>
        /// The secp256k1 curve again, written by its object identifier instead of its name.
        /// </summary>
        public const string epuei = "ecdsa-sha2-1.3.132.0.10";
        public const string plpdu = "ecdsa-sha2-curve25519";
        /// <summary>
        /// Prefix of each ECDH name below, which repeat the ECDSA curve list.
        /// </summary>
        public const string sjxcm = "ecdh-";
        public const string fjdrw = "ecdh-sha2-nistp256";
        public const string snqeo = "ecdh-sha2-nistp384";
        public const string awtlv = "ecdh-sha2-nistp521";
        public const string wgazy = "ecdh-sha2-brainpoolp256r1";
        public const string eezoh = "ecdh-sha2-brainpoolp384r1";
        public const string fxyjc = "ecdh-sha2-brainpoolp512r1";
        public const string mcqyo = "ecdh-sha2-secp256k1";
        public const string witib = "ecdh-sha2-1.3.132.0.10";
        public const string dfyyh = "ecdh-sha2-curve25519";
        public const string stedp = "ssh-ed25519";
        public const string nyobj = "curve25519-sha256";
        /// <summary>
        /// Family prefix; the three names below append 512, 768 or 1024.
        /// </summary>
        public const string fuifd = "mlkem";
        public const string vugde = "mlkem512";
        public const string tkisu = "mlkem768";
        public const string jaudu = "mlkem1024";
        public const string ofihe = "mldsa";
        public const string wxpwn = "mldsa44";
        public const string ignqq = "mldsa65";
        public const string kjwid = "mldsa87";
        /// <summary>
        /// The same ML-DSA parameter sets with an "ssh-" prefix.
        /// </summary>
        public const string kaxte = "ssh-mldsa44";
        public const string cpkjw = "ssh-mldsa65";
        public const string hkazn = "ssh-mldsa87";
        public const string bgkho = "ssh-dss";
        public const string xjden = "ssh-rsa";
        public const string hykiq = "ed25519-sha512";
        /// <summary>
        /// Bare lowercase fragments for composing or matching names with the hyphen constant.
        /// </summary>
        public const string goeqv = "rsa";
        public const string fjslp = "dsa";
        public const string gftph = "dh";
        public const string bbloi = "md5";
        public const string dkjok = "sha1";
        public const string ulire = "sha2";
        public const string ptsqx = "sha256";
        public const string ommcq = "sha384";
        public const string foclo = "sha512";
        public const string xnvhf = "-";
        public const string afmhr = "x509v3-sign-dss";
        public const string zuuno = "x509v3-sign-rsa";
    }
}
