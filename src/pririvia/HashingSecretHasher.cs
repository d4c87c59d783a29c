/*
 * Hashes a shared secret with optional bytes before and after it, using one hash transform that is
 * reset after each result so it can be reused. The secret is preceded by its length as a 4-byte
 * big-endian integer, and Release disposes the transform, so no hashing may follow it.
 */
namespace pririvia {
    internal class HashingSecretHasher : SharedSecretHasher {
        private readonly Rebex.Security.Cryptography.IHashTransform transform;
        private readonly byte[] secret;
        private readonly byte[] secretLength;

        public HashingSecretHasher(Rebex.Security.Cryptography.HashingAlgorithmId algorithm, byte[] secret) {
            transform = new Rebex.Security.Cryptography.HashingAlgorithm(algorithm).CreateTransform();
            this.secret = secret;
            secretLength = System.BitConverter.GetBytes(secret.Length);
            // GetBytes uses the host's byte order, and reversing on little-endian hosts gives
            // big-endian, so a length of 256 becomes 00 00 01 00.
            if (System.BitConverter.IsLittleEndian) {
                System.Array.Reverse((System.Array)secretLength, 0, secretLength.Length);
            }
        }

        public override byte[] ComputeHash(byte[] prefix, byte[] suffix) {
            if (prefix != null) {
                transform.Process(prefix, 0, prefix.Length);
            }
            transform.Process(secretLength, 0, secretLength.Length);
            transform.Process(secret, 0, secret.Length);
            if (suffix != null) {
                transform.Process(suffix, 0, suffix.Length);
            }
            byte[] hash = transform.GetHash();
            transform.Reset();
            return hash;
        }

        public override void Release() {
            transform.Dispose();
        }
    }
}
