/*
 * Performs a Diffie-Hellman exchange over a fixed, numbered group and returns the shared-secret
 * hasher, the exchange hash and the server host key. urxpy sends the client's public value, reads
 * the server's reply and computes the shared secret. It then hashes the session transcript and
 * passes the host key data, the hash and the reply data to ictbb, which yields the host key.
 */
namespace pririvia {
    internal class DiffieHellmanGroupKeyExchange : hahpd {
        private readonly int groupId;
        private readonly Rebex.Security.Cryptography.HashingAlgorithmId hashAlgorithm;

        public DiffieHellmanGroupKeyExchange(int groupId, string p1, string p2, Rebex.Security.Cryptography.HashingAlgorithmId hashAlgorithm)
            : base(p1, p2) {
            this.groupId = groupId;
            this.hashAlgorithm = hashAlgorithm;
        }

        public override void urxpy(Rebex.Net.SshSession session, byte[] clientVersion, byte[] serverVersion, byte[] clientInit, byte[] serverInit, out SharedSecretHasher hasher, out byte[] exchangeHash, out Rebex.Net.SshPublicKey hostKey) {
            session.lysdr(Rebex.LogLevel.Debug, "Negotiating key using '{0}'.", new object[]{jyqux});
            byte[] replyData, hostKeyData, clientValue, serverValue;
            using (Rebex.Security.Cryptography.AsymmetricKeyAlgorithm dh = new Rebex.Security.Cryptography.AsymmetricKeyAlgorithm()) {
                // The parameters are looked up by groupId alone, so the size of the group is fixed
                // by that id.
                Rebex.Security.Cryptography.DiffieHellmanParameters parameters = DiffieHellmanHelper.GetOakleyGroup(groupId);
                dh.ImportKey(parameters);
                int minimumSize = session.Parameters.laisz();
                int keySize = dh.KeySize;
                session.lysdr(Rebex.LogLevel.Debug, "Using {0}-bit Diffie-Hellman prime (minimum allowed size is {1} bits).", new object[]{keySize, minimumSize});
                clientValue = ByteUtil.jevlu(dh.ExportSubjectPublicKey());
                inzvm request = new inzvm(clientValue);
                session.wfzbj(request, true);
                byte[] reply = session.xgztk(epwuc.jkkrf);
                vbdlr reader = new vbdlr(reply, 0, reply.Length, Rebex.EncodingTools.ASCII);
                // The reply fields are read in order: reply data goes to ictbb, host key data goes
                // into the transcript, and the server value is used to compute the shared secret.
                replyData = reader.jdzny();
                hostKeyData = reader.qzicf();
                serverValue = reader.qaord();
                byte[] sharedSecret = ByteUtil.jevlu(dh.dilvg(serverValue));
                // The hasher keeps the shared secret for later key derivation and outlives the
                // using block, which disposes only dh.
                hasher = new HashingSecretHasher(hashAlgorithm, sharedSecret);
            }
            nnatg(session);
            // The transcript order is versions, then init messages, host key data, client value
            // and server value. It must match the order the server hashes, or the exchange hash
            // and every derived key will differ from the server's.
            System.IO.MemoryStream data = new System.IO.MemoryStream();
            hahpd.aqhlx(data, clientVersion);
            hahpd.aqhlx(data, serverVersion);
            hahpd.aqhlx(data, clientInit);
            hahpd.aqhlx(data, serverInit);
            hahpd.aqhlx(data, hostKeyData);
            hahpd.aqhlx(data, clientValue);
            hahpd.aqhlx(data, serverValue);
            // Passing the transcript as prefix hashes it first, followed by the length-prefixed
            // secret.
            exchangeHash = hasher.ComputeHash(data.ToArray(), null);
            ictbb(hostKeyData, exchangeHash, replyData, out hostKey);
        }
    }
}
