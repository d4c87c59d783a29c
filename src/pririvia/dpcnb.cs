/*
 * An SshPacket subclass with no fields and no bfpkr override of its own.
 */
namespace pririvia {

    internal class dpcnb : SshPacket {
        public dpcnb() {
        }
    }
}
