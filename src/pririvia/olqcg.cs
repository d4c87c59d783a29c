/*
 * Holds the ML-KEM half of a hybrid key share: the algorithm info, an optional KEM object, a
 * ciphertext and a shared secret. A peer's public key becomes an olqcg through
 * GenerateForNamedGroup. Validate then runs the encapsulation that fills in the ciphertext and
 * secret, which sgkzn and gxcgy read through jothe and bfufb.
 */
using Rebex;
using Rebex.Net.Tls13;

namespace pririvia
{
    internal class olqcg : AsymmetricKeyPair
    {
        [ommug]
        private Optional<tawsh> algorithmInfo;
        [ommug]
        private ArraySlice<byte> ciphertext;
        [ommug]
        private ArraySlice<byte> sharedSecret;

        public Optional<tawsh> cfqyu => algorithmInfo;

        public ArraySlice<byte> jothe => ciphertext;

        public ArraySlice<byte> bfufb => sharedSecret;

        /// <summary>
        /// The base PublicKey holds the ciphertext when one is given, and the public key otherwise.
        /// For example, mvyxo called with only a ciphertext yields an instance whose PublicKey is
        /// that ciphertext.
        /// </summary>
        public olqcg(tawsh mlKemAlgorithmInfo, Optional<gceld> key, ArraySlice<byte> publicKey, ArraySlice<byte> encapsulatedKey, ArraySlice<byte> secret) : base(!encapsulatedKey.IsEmpty ? encapsulatedKey : publicKey)
        {
            if (mlKemAlgorithmInfo == null)
                throw new System.ArgumentNullException("mlKemAlgorithmInfo");

            algorithmInfo = (Optional<tawsh>)mlKemAlgorithmInfo;
            ciphertext = encapsulatedKey;
            sharedSecret = secret;
            Kem = key;
            IsPostQuantum = true;
        }

        public override ArraySlice<byte> GetSharedSecret(AsymmetricKeyPair peer, NamedGroup namedGroup) {
            return jothe;
        }

        /// <summary>
        /// The named group and role are ignored. The result has no KEM object and carries only the
        /// peer's key, ready for Validate.
        /// </summary>
        public override AsymmetricKeyPair GenerateForNamedGroup(ArraySlice<byte> newPublicKey, NamedGroup namedGroup, ConnectionEnd role) {
            if (newPublicKey.IsEmpty) {
                throw new System.ArgumentException("Invalid newPublicKey", "newPublicKey");
            }

            return mvyxo(algorithmInfo.GetValue(), Optional<gceld>.None, newPublicKey);
        }

        /// <summary>
        /// Encapsulates against PublicKey, which is the peer's public key only when no ciphertext
        /// was given at construction. It overwrites any ciphertext and secret held before.
        /// </summary>
        public override void Validate() {
            using gceld encapsulator = ydzqe.bnscl(algorithmInfo.GetValue().Id, PublicKey.ToArray());
            encapsulator.ylgcd(out var encapsulated, out var secret);
            ciphertext = (ArraySlice<byte>)encapsulated;
            sharedSecret = (ArraySlice<byte>)secret;
        }

        /// <summary>
        /// Missing optional arguments become empty slices, so a caller can pass only the parts it
        /// has.
        /// </summary>
        public static olqcg mvyxo(tawsh algorithmInfo, Optional<gceld> key, ArraySlice<byte>? publicKey = null, ArraySlice<byte>? encapsulatedKey = null, ArraySlice<byte>? secret = null) {
            if (algorithmInfo == null) {
                throw new System.ArgumentNullException("algorithmInfo");
            }

            tawsh info = algorithmInfo;
            Optional<gceld> keyObject = key;
            ArraySlice<byte>? optional = publicKey;
            ArraySlice<byte> publicKeyValue = optional.HasValue ? optional.GetValueOrDefault() : ArraySlice<byte>.Empty;
            optional = encapsulatedKey;
            ArraySlice<byte> encapsulatedKeyValue = optional.HasValue ? optional.GetValueOrDefault() : ArraySlice<byte>.Empty;
            optional = secret;
            return new olqcg(info, keyObject, publicKeyValue, encapsulatedKeyValue, optional.HasValue ? optional.GetValueOrDefault() : ArraySlice<byte>.Empty);
        }

        protected override void OnDispose(bool disposing) {
            if (disposing && caubj.ycrza) {
                jaqwi.lmrmn(ciphertext);
                jaqwi.lmrmn(sharedSecret);
            }

            base.OnDispose(disposing);
        }
    }
}
