/*
 * Holds the wire names that a secure-shell client offers and matches for key exchange, host keys,
 * ciphers and compression, plus marker names that are not algorithms. IsCertificateAlgorithm
 * classifies a name by its suffix. GetOid turns a signature-key name into an object identifier
 * string: it handles the three spellings of each post-quantum name itself and hands every other
 * name to SignatureAlgorithms.GetOid. GetName goes the other way, from a host key kind to the
 * single name used for it. Every member is static and nothing is shared between calls, so no call
 * order matters.
 */
using System;

namespace pririvia
{
    /// <summary>
    /// Contains only constants and stateless lookups, so callers can compare received names
    /// directly against these fields.
    /// </summary>
    static class SshKnownPublicKeys
    {
        // Key exchange algorithm name constants

        // Well-known algorithms
        public const string diffie_hellman_group1_sha1 = "diffie-hellman-group1-sha1";
        public const string diffie_hellman_group14_sha1 = "diffie-hellman-group14-sha1";
        public const string diffie_hellman_group14_sha256 = "diffie-hellman-group14-sha256";
        public const string diffie_hellman_group15_sha512 = "diffie-hellman-group15-sha512";
        public const string diffie_hellman_group16_sha512 = "diffie-hellman-group16-sha512";
        public const string diffie_hellman_group17_sha512 = "diffie-hellman-group17-sha512";
        public const string diffie_hellman_group18_sha512 = "diffie-hellman-group18-sha512";
        public const string diffie_hellman_group_exchange_sha1 = "diffie-hellman-group-exchange-sha1";
        public const string diffie_hellman_group_exchange_sha256 = "diffie-hellman-group-exchange-sha256";
        public const string ecdh_sha2_nistp256 = "ecdh-sha2-nistp256";
        public const string ecdh_sha2_nistp384 = "ecdh-sha2-nistp384";
        public const string ecdh_sha2_nistp521 = "ecdh-sha2-nistp521";
        public const string ecdh_sha2_1_3_132_0_10 = "ecdh-sha2-1.3.132.0.10";
        /// <summary>
        /// These two names differ only in the domain suffix, so any exact string match must list
        /// both to accept either.
        /// </summary>
        public const string curve25519_sha256_libssh_org = "curve25519-sha256@libssh.org";
        public const string curve25519_sha256 = "curve25519-sha256";
        public const string mlkem768x25519_sha256 = "mlkem768x25519-sha256";
        public const string mlkem768nistp256_sha256 = "mlkem768nistp256-sha256";
        public const string mlkem1024nistp384_sha384 = "mlkem1024nistp384-sha384";

        // Well-known algorithms
        public const string ssh_rsa = "ssh-rsa";
        public const string ssh_dss = "ssh-dss";
        public const string rsa_sha2_256 = "rsa-sha2-256";
        public const string rsa_sha2_512 = "rsa-sha2-512";
        public const string ssh_rsa_sha256_ssh_com = "ssh-rsa-sha256@ssh.com";
        public const string ssh_rsa_sha384_ssh_com = "ssh-rsa-sha384@ssh.com";
        public const string ssh_rsa_sha512_ssh_com = "ssh-rsa-sha512@ssh.com";
        public const string ssh_ed25519 = "ssh-ed25519";
        public const string ecdsa_sha2_nistp256 = "ecdsa-sha2-nistp256";
        public const string ecdsa_sha2_nistp384 = "ecdsa-sha2-nistp384";
        public const string ecdsa_sha2_nistp521 = "ecdsa-sha2-nistp521";
        public const string ecdsa_sha2_1_3_132_0_10 = "ecdsa-sha2-1.3.132.0.10";
        /// <summary>
        /// This is a suffix, not a full name, and IsCertificateAlgorithm uses it to classify names.
        /// For example, ssh_ed25519 with this suffix appended equals ssh_ed25519_cert_v01.
        /// </summary>
        public const string cert_v01 = "-cert-v01@openssh.com";
        public const string rsa_sha2_256_cert_v01 = "rsa-sha2-256-cert-v01@openssh.com";
        public const string rsa_sha2_512_cert_v01 = "rsa-sha2-512-cert-v01@openssh.com";
        public const string ecdsa_sha2_nistp256_cert_v01 = "ecdsa-sha2-nistp256-cert-v01@openssh.com";
        public const string ecdsa_sha2_nistp384_cert_v01 = "ecdsa-sha2-nistp384-cert-v01@openssh.com";
        public const string ecdsa_sha2_nistp521_cert_v01 = "ecdsa-sha2-nistp521-cert-v01@openssh.com";
        public const string ssh_ed25519_cert_v01 = "ssh-ed25519-cert-v01@openssh.com";
        public const string x509v3_ecdsa_sha2_nistp256 = "x509v3-ecdsa-sha2-nistp256";
        public const string x509v3_ecdsa_sha2_nistp384 = "x509v3-ecdsa-sha2-nistp384";
        public const string x509v3_ecdsa_sha2_nistp521 = "x509v3-ecdsa-sha2-nistp521";
        /// <summary>
        /// This equals the length of x509v3: x, 5, 0, 9, v, 3 and the hyphen make 7 characters.
        /// </summary>
        public const int x509v3MinLength = 7;
        /// <summary>
        /// This is the prefix shared by every x509v3_ constant below.
        /// </summary>
        public const string x509v3 = "x509v3-";
        public const string x509v3_rsa2048_sha256 = "x509v3-rsa2048-sha256";
        public const string x509v3_sign_rsa_sha256_ssh_com = "x509v3-sign-rsa-sha256@ssh.com";
        public const string x509v3_sign_rsa = "x509v3-sign-rsa";
        public const string x509v3_sign_dss = "x509v3-sign-dss";
        /// <summary>
        /// Each ML-DSA level has three spellings: with the ssh- prefix and hyphen, with the prefix
        /// and no hyphen, and with no prefix. GetOid maps all three to one identifier, but it does
        /// not map the x509v3_ forms, so those fall through to its default branch.
        /// </summary>
        public const string ssh_mldsa_44 = "ssh-mldsa-44";
        public const string ssh_mldsa_65 = "ssh-mldsa-65";
        public const string ssh_mldsa_87 = "ssh-mldsa-87";
        public const string ssh_mldsa44 = "ssh-mldsa44";
        public const string ssh_mldsa65 = "ssh-mldsa65";
        public const string ssh_mldsa87 = "ssh-mldsa87";
        public const string mldsa_44 = "mldsa-44";
        public const string mldsa_65 = "mldsa-65";
        public const string mldsa_87 = "mldsa-87";
        public const string x509v3_mldsa_44 = "x509v3-mldsa-44";
        public const string x509v3_mldsa_65 = "x509v3-mldsa-65";
        public const string x509v3_mldsa_87 = "x509v3-mldsa-87";

        // Well-known algorithms
        public const string aes256_gcm_openssh_com = "aes256-gcm@openssh.com";
        public const string aes128_gcm_openssh_com = "aes128-gcm@openssh.com";
        public const string chacha20_poly1305_openssh_com = "chacha20-poly1305@openssh.com";

        // Well-known algorithms
        public const string zlib_llib = "zlib";
        public const string none = "none";

        // Not algorithms
        public const string ext_info_c = "ext-info-c";
        public const string ext_info_s = "ext-info-s";
        public const string kex_strict_c_v00_openssh_com = "kex-strict-c-v00@openssh.com";
        public const string kex_strict_s_v00_openssh_com = "kex-strict-s-v00@openssh.com";

        /// <summary>
        /// Uses an ordinal, case-sensitive suffix test. For example, rsa_sha2_512_cert_v01 gives
        /// true and x509v3_sign_rsa gives false. A null argument throws because EndsWith is called
        /// on it.
        /// </summary>
        public static bool IsCertificateAlgorithm(string actual)
        {
            return actual.EndsWith(cert_v01, StringComparison.Ordinal);
        }

        /// <summary>
        /// A C# string switch compares exactly and case-sensitively, so "SSH-MLDSA-44" matches no
        /// case here and goes to the default branch. Each of the three spellings of a level returns
        /// the same identifier string.
        /// </summary>
        public static string GetOid(string name)
        {
            switch (name)
            {
                case ssh_mldsa_44:
                case ssh_mldsa44:
                case mldsa_44:
                    return "2.16.840.1.101.3.4.3.17";
                case ssh_mldsa_65:
                case ssh_mldsa65:
                case mldsa_65:
                    return "2.16.840.1.101.3.4.3.18";
                case ssh_mldsa_87:
                case ssh_mldsa87:
                case mldsa_87:
                    return "2.16.840.1.101.3.4.3.19";
                default:
                    // Every name not handled above, including the x509v3_mldsa_ names, gets
                    // whatever SignatureAlgorithms.GetOid returns for it.
                    return SignatureAlgorithms.GetOid(name);
            }
        }

        /// <summary>
        /// Returns exactly one name per kind. RSA yields ssh_rsa, never the rsa_sha2_ variants, and
        /// the ML-DSA kinds yield the hyphenated ssh_mldsa_ spelling. Any other value returns null,
        /// so callers must check the result.
        /// </summary>
        public static string GetName(Rebex.Net.SshHostKeyAlgorithm agl)
        {
            switch (agl)
            {
                case Rebex.Net.SshHostKeyAlgorithm.RSA:
                    return SshKnownPublicKeys.ssh_rsa;
                case Rebex.Net.SshHostKeyAlgorithm.DSS:
                    return SshKnownPublicKeys.ssh_dss;
                case Rebex.Net.SshHostKeyAlgorithm.ED25519:
                    return SshKnownPublicKeys.ssh_ed25519;
                case Rebex.Net.SshHostKeyAlgorithm.ECDsaNistP256:
                    return SshKnownPublicKeys.ecdsa_sha2_nistp256;
                case Rebex.Net.SshHostKeyAlgorithm.ECDsaNistP384:
                    return SshKnownPublicKeys.ecdsa_sha2_nistp384;
                case Rebex.Net.SshHostKeyAlgorithm.ECDsaNistP521:
                    return SshKnownPublicKeys.ecdsa_sha2_nistp521;
                // This kind maps to the constant whose name carries a dotted identifier in place
                // of a curve word.
                case Rebex.Net.SshHostKeyAlgorithm.ECDsaSecp256k1:
                    return SshKnownPublicKeys.ecdsa_sha2_1_3_132_0_10;
                case Rebex.Net.SshHostKeyAlgorithm.MLDsa44:
                    return SshKnownPublicKeys.ssh_mldsa_44;
                case Rebex.Net.SshHostKeyAlgorithm.MLDsa65:
                    return SshKnownPublicKeys.ssh_mldsa_65;
                case Rebex.Net.SshHostKeyAlgorithm.MLDsa87:
                    return SshKnownPublicKeys.ssh_mldsa_87;
                default:
                    return null;
            }
        }
    }
}
