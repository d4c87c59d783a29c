/*
 * An mzhhu subclass with no fields and no bfpkr override of its own.
 */
namespace pririvia {

    internal class dpcnb : mzhhu {
        public dpcnb() {
        }
    }
}
