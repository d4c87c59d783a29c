/*
 * Describes key-exchange-init message 20: a 16-byte cookie, ten algorithm name lists and a
 * first-packet-follows flag. One instance is built from local SshParameters and another is parsed
 * from the peer's bytes. Each negotiation method runs on one instance with the other as its
 * argument and picks the first name in the argument's list that this instance also offers. The
 * results feed key exchange through pkwvi, plus the cipher, MAC and compression choice for each
 * direction.
 */
namespace pririvia {
    using System;
    using System.Collections.Concurrent;
    using Rebex.Net;
    using Rebex.Security.Cryptography;

    internal class pwccj : SshPacket {
        private bool firstKexPacketFollows;
        /// <summary>
        /// Each property wraps a private list field, and the setters are private, so the lists
        /// change only in the constructors.
        /// </summary>
        internal string[] hbbfj {
            get {
                return this.kexAlgorithms;
            }
            private set {
                this.kexAlgorithms = value;
            }
        }

        internal string[] nuued {
            get {
                return this.hostKeyAlgorithms;
            }
            private set {
                this.hostKeyAlgorithms = value;
            }
        }

        internal string[] orvmv {
            get {
                return this.encryptionClientToServer;
            }
            private set {
                this.encryptionClientToServer = value;
            }
        }

        internal string[] trwac {
            get {
                return this.encryptionServerToClient;
            }
            private set {
                this.encryptionServerToClient = value;
            }
        }

        internal string[] ofsai {
            get {
                return this.macClientToServer;
            }
            private set {
                this.macClientToServer = value;
            }
        }

        internal string[] arcjj {
            get {
                return this.macServerToClient;
            }
            private set {
                this.macServerToClient = value;
            }
        }

        internal string[] eumzs {
            get {
                return this.compressionClientToServer;
            }
            private set {
                this.compressionClientToServer = value;
            }
        }

        internal string[] ppigb {
            get {
                return this.compressionServerToClient;
            }
            private set {
                this.compressionServerToClient = value;
            }
        }

        public bool wypqx {
            get {
                return this.firstKexPacketFollows;
            }
        }

        // https://tools.ietf.org/html/rfc8308#section-2.1
        public bool vwfft(pwccj other) {
            // True only when this instance's kex list contains "ext-info-s" and the other's
            // contains "ext-info-c"; the second test is the negated form of "index below zero".
            return Array.IndexOf<string>(this.hbbfj, "ext-info-s") >= 0 && !(Array.IndexOf<string>(other.hbbfj, "ext-info-c") < 0);
        }

        // https://github.com/openssh/openssh-portable/blob/HEAD/PROTOCOL
        public bool oawtv() {
            // Checks only this instance's kex list for the strict-kex marker name.
            return Array.IndexOf<string>(this.hbbfj, "kex-strict-s-v00@openssh.com") >= 0;
        }

        /// <summary>
        /// Compares only the first kex name and the first host-key name of both sides, and an empty
        /// list on either side gives false. Kex lists {a,b} and {a,c} with matching host-key heads
        /// give true.
        /// </summary>
        public bool wrnna(pwccj other) {
            if (this.hbbfj.Length == 0 || other.hbbfj.Length == 0) {
                return false;
            }
            if (this.nuued.Length == 0 || other.nuued.Length == 0) {
                return false;
            }
            if (this.hbbfj[0] != other.hbbfj[0]) {
                return false;
            }
            if (this.nuued[0] != other.nuued[0]) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Scans preferred in order and returns the first entry that also appears in offered,
        /// comparing ordinally; no match gives null and a null array throws. For preferred {x,y}
        /// and offered {y,x} the result is x, so the preferred side's order wins.
        /// </summary>
        private static string SelectAlgorithm(string[] preferred, string[] offered) {
            for (int i = 0; i < preferred.Length; i++) {
                for (int j = 0; j < offered.Length; j++) {
                    if (preferred[i] == offered[j]) {
                        return offered[j];
                    }
                }
            }
            return null;
        }

        public hahpd pkwvi(pwccj other, out Rebex.Net.SshKeyExchangeAlgorithm kexAlgorithm,
            out string kexName, out Rebex.Net.SshHostKeyAlgorithm hostKeyAlgorithm, out string hostKeyName) {

            // The argument's lists are passed as preferred, so the other instance's ordering
            // decides each choice.
            kexName = SelectAlgorithm(other.hbbfj, this.hbbfj);
            HashingAlgorithmId hashAlgorithm;
            int exchangeKind, keyLength;
            string curveName;
            // arybr maps the name to an algorithm and, through out parameters, to its hash,
            // exchange kind, key length and curve name.
            kexAlgorithm = Rebex.Net.SshCipher.arybr(kexName, out hashAlgorithm, out exchangeKind, out keyLength, out curveName);
            hostKeyName = SelectAlgorithm(other.nuued, this.nuued);
            hostKeyAlgorithm = Rebex.Net.SshCipher.oemkt(hostKeyName);

            // Returns null when either choice maps to None, which the caller must treat as no
            // agreement.
            if (kexAlgorithm == SshKeyExchangeAlgorithm.None || hostKeyAlgorithm == SshHostKeyAlgorithm.None) {
                return null;
            }

            // exchangeKind picks the class to build. -1 builds HybridKemKeyExchange with the curve
            // and key length, 0 builds jprne, and any other value is passed on to
            // DiffieHellmanGroupKeyExchange.
            switch (exchangeKind) {
                case -1:
                    return new HybridKemKeyExchange(hostKeyName, kexName, kexAlgorithm, curveName, hashAlgorithm, keyLength);
                case 0:
                    return new jprne(hostKeyName, kexName, hashAlgorithm);
                default:
                    return new DiffieHellmanGroupKeyExchange(exchangeKind, hostKeyName, kexName, hashAlgorithm);
            }
        }

        public zvfnd twiyg(pwccj other, Rebex.Net.SshParameters parameters) {
            // The true flag goes with the orvmv lists, while dmgfv pairs false with trwac. A zvfnd
            // whose ymyci is null becomes a null result.
            zvfnd cipher = new zvfnd(SelectAlgorithm(other.orvmv, this.orvmv), true, parameters);

            if (cipher.ymyci == null) {
                return null;
            }

            return cipher;
        }

        public zvfnd dmgfv(pwccj other, Rebex.Net.SshParameters parameters) {
            zvfnd cipher = new zvfnd(SelectAlgorithm(other.trwac, this.trwac), false, parameters);

            if (cipher.ymyci == null) {
                return null;
            }

            return cipher;
        }

        public hqnmd hnumg(pwccj other) {
            // hqnmd.hmqsj receives the chosen MAC name, which is null when the lists share
            // nothing.
            return hqnmd.hmqsj(SelectAlgorithm(other.ofsai, this.ofsai));
        }

        public hqnmd zbjya(pwccj other) {
            return hqnmd.hmqsj(SelectAlgorithm(other.arcjj, this.arcjj));
        }

        public string eosxq(pwccj other) {
            // The chosen name passes through FilterCompression, so any result other than the two
            // zlib names, including "none", becomes null.
            return pwccj.FilterCompression(SelectAlgorithm(other.eumzs, this.eumzs));
        }

        public string klbud(pwccj other) {
            return pwccj.FilterCompression(SelectAlgorithm(other.ppigb, this.ppigb));
        }

        private static string FilterCompression(string name) {
            // only official version of zlib supported
            if (name == "zlib" || name == "zlib@openssh.com") {
                return name;
            }
            return null;
        }

        /// <summary>
        /// Writes type 20, the cookie, the kex and host-key lists, then the cipher, MAC,
        /// compression and language lists for each direction, then the flag and a reserved uint 0.
        /// The parse constructor reads in this same order.
        /// </summary>
        public override void bfpkr(SshWriter writer) {
            SshPacket.ifmfx(writer, 20);
            SshPacket.xrtqq(writer, this.cookie, true);
            SshPacket.hrocb(writer, this.hbbfj);
            SshPacket.hrocb(writer, this.nuued);

            SshPacket.hrocb(writer, this.orvmv);
            SshPacket.hrocb(writer, this.trwac);
            SshPacket.hrocb(writer, this.ofsai);
            SshPacket.hrocb(writer, this.arcjj);
            SshPacket.hrocb(writer, this.eumzs);
            SshPacket.hrocb(writer, this.ppigb);

            SshPacket.hrocb(writer, this.languagesClientToServer);
            SshPacket.hrocb(writer, this.languagesServerToClient);

            SshPacket.fhqbi(writer, this.firstKexPacketFollows);
            SshPacket.nqpei(writer, 0u);
        }
        private byte[] cookie;
        private string[] kexAlgorithms;

        private string[] hostKeyAlgorithms;

        private string[] encryptionClientToServer;

        private string[] encryptionServerToClient;

        private string[] macClientToServer;

        private string[] macServerToClient;

        private string[] compressionClientToServer;

        private string[] compressionServerToClient;

        private string[] languagesClientToServer;

        private string[] languagesServerToClient;
        public pwccj(Rebex.Net.SshParameters parameters, string peer) {
            // Each instance gets a fresh random 16-byte cookie.
            this.cookie = Rebex.Security.Cryptography.CryptoHelper.GetRandomBytes(16);
            // tsecu receives Any for both host-key arguments plus 4096. Each cipher, MAC and
            // compression list is shared by both directions, the language lists are empty and the
            // flag stays false.
            this.nuued = parameters.tsecu(Rebex.Net.SshHostKeyAlgorithm.Any,
                Rebex.Net.SshHostKeyAlgorithm.Any, 4096);
            this.hbbfj = parameters.bpsex();
            this.orvmv = this.trwac = parameters.hzbrt(peer);
            this.ofsai = this.arcjj = parameters.cwjqc(peer);
            this.eumzs = (this.ppigb = parameters.xyltx());
            this.languagesClientToServer = (this.languagesServerToClient = new string[0]);
        }

        public pwccj(byte[] data, int offset, int count, System.Text.Encoding encoding) {
            SshReader reader = new SshReader(data, offset, count, encoding);
            byte packetType = reader.jwwfv();
            if (packetType != 20) {
                throw new Rebex.Net.SshException(SshProblem.PacketParseError,
                    StringUtil.Format("Unexpected packet {0}.", packetType));
            }
            // The cookie is read as exactly 16 bytes, with no length field.
            this.cookie = reader.lupiy(16);
            this.hbbfj = reader.fllyf();
            this.nuued = reader.fllyf();

            this.orvmv = reader.fllyf();
            this.trwac = reader.fllyf();
            this.ofsai = reader.fllyf();
            this.arcjj = reader.fllyf();
            this.eumzs = reader.fllyf();
            this.ppigb = reader.fllyf();

            this.languagesClientToServer = reader.fllyf();
            this.languagesServerToClient = reader.fllyf();

            this.firstKexPacketFollows = reader.ogzjs();
            // The reserved trailing uint is read only to consume it.
            reader.znlyi();
        }
    }
}
