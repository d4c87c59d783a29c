/*
 * Server-hello-done message with no body: its size is just the four header bytes, and writing
 * leaves everything to the base class.
 */
namespace pririvia {
    class bovos: yjfte {
        public override int ihbac {
            get { return 4; }
        }

        public override void soemo(byte[] p0, int p1) {
            base.soemo(p0, p1);
        }

        public bovos(byte[] p0, int p1, int p2)
            : base(Rebex.Net.HandshakeType.ServerHelloDone) {
        }

        public bovos()
            : base(Rebex.Net.HandshakeType.ServerHelloDone) {
        }

    }
}
