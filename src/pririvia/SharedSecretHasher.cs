/*
 * Derives session keys by hashing the shared secret together with an exchange hash, a letter and a
 * session id. A SharedSecretHasher hashes bytes placed around the secret, CreateKeyDeriver ties it
 * to one exchange hash and session id, and DeriveKey makes longer keys by feeding earlier output
 * back in until the requested length is filled.
 */
namespace pririvia {
    internal abstract class SharedSecretHasher {
        public abstract byte[] ComputeHash(byte[] prefix, byte[] suffix);

        public KeyDeriver CreateKeyDeriver(byte[] exchangeHash, byte[] sessionId) {
            return new KeyDeriver(this, exchangeHash, sessionId);
        }

        public abstract void Release();
    }

    internal class KeyDeriver {
        private readonly SharedSecretHasher hasher;
        private readonly byte[] exchangeHash;
        private readonly byte[] sessionId;

        public KeyDeriver(SharedSecretHasher hasher, byte[] exchangeHash, byte[] sessionId) {
            this.hasher = hasher;
            this.exchangeHash = exchangeHash;
            this.sessionId = sessionId;
        }

        public byte[] DeriveKey(char letter, int length) {
            if (length == 0) {
                return new byte[0];
            }
            System.IO.MemoryStream buffer = new System.IO.MemoryStream();
            buffer.Write(exchangeHash, 0, exchangeHash.Length);
            buffer.WriteByte((byte)letter);
            buffer.Write(sessionId, 0, sessionId.Length);
            // A null prefix puts the secret first, so the first block hashes the secret, then the
            // exchange hash, the letter's low byte and the session id.
            byte[] block = hasher.ComputeHash(null, buffer.ToArray());
            // Cutting the buffer back to the exchange hash drops the letter and session id, so
            // each later block hashes the secret, the exchange hash and all earlier blocks.
            buffer.SetLength(exchangeHash.Length);
            byte[] key = new byte[length];
            int filled = 0;
            while (true) {
                // With 20-byte blocks and length 48, the copies are 20, 20 and then 8 bytes, so
                // three hashes are computed.
                int count = System.Math.Min(block.Length, length - filled);
                System.Array.Copy(block, 0, key, filled, count);
                filled += count;
                if (filled == length) {
                    break;
                }
                buffer.Write(block, 0, block.Length);
                block = hasher.ComputeHash(null, buffer.ToArray());
            }
            return key;
        }
    }
}
