using Rebex;
using Rebex.Net.Tls13;

namespace pririvia
{
    internal class olqcg : AsymmetricKeyPair
    {
        [ommug]
        private snefs<tawsh> algorithmInfo;
        [ommug]
        private tzply<byte> ciphertext;
        [ommug]
        private tzply<byte> sharedSecret;

        public snefs<tawsh> cfqyu => algorithmInfo;

        public tzply<byte> jothe => ciphertext;

        public tzply<byte> bfufb => sharedSecret;

        public olqcg(tawsh mlKemAlgorithmInfo, snefs<gceld> key, tzply<byte> publicKey, tzply<byte> encapsulatedKey, tzply<byte> secret) : base(!encapsulatedKey.ejzto ? encapsulatedKey : publicKey)
        {
            if (mlKemAlgorithmInfo == null)
                throw new System.ArgumentNullException("mlKemAlgorithmInfo");

            algorithmInfo = (snefs<tawsh>)mlKemAlgorithmInfo;
            ciphertext = encapsulatedKey;
            sharedSecret = secret;
            xzaik = key;
            hubhl = true;
        }

        public override tzply<byte> njwdx(AsymmetricKeyPair peer, NamedGroup namedGroup) {
            return jothe;
        }

        public override AsymmetricKeyPair siqcx(tzply<byte> newPublicKey, NamedGroup namedGroup, ConnectionEnd role) {
            if (newPublicKey.ejzto) {
                throw new System.ArgumentException("Invalid newPublicKey", "newPublicKey");
            }

            return mvyxo(algorithmInfo.bxzeb(), snefs<gceld>.mxgcc, newPublicKey);
        }

        public override void acjkn() {
            using gceld encapsulator = ydzqe.bnscl(algorithmInfo.bxzeb().Id, xfnjs.dtjxj());
            encapsulator.ylgcd(out var encapsulated, out var secret);
            ciphertext = (tzply<byte>)encapsulated;
            sharedSecret = (tzply<byte>)secret;
        }

        public static olqcg mvyxo(tawsh algorithmInfo, snefs<gceld> key, tzply<byte>? publicKey = null, tzply<byte>? encapsulatedKey = null, tzply<byte>? secret = null) {
            if (algorithmInfo == null) {
                throw new System.ArgumentNullException("algorithmInfo");
            }

            tawsh info = algorithmInfo;
            snefs<gceld> keyObject = key;
            tzply<byte>? optional = publicKey;
            tzply<byte> publicKeyValue = optional.HasValue ? optional.GetValueOrDefault() : tzply<byte>.mlqfs;
            optional = encapsulatedKey;
            tzply<byte> encapsulatedKeyValue = optional.HasValue ? optional.GetValueOrDefault() : tzply<byte>.mlqfs;
            optional = secret;
            return new olqcg(info, keyObject, publicKeyValue, encapsulatedKeyValue, optional.HasValue ? optional.GetValueOrDefault() : tzply<byte>.mlqfs);
        }

        protected override void lgftd(bool disposing) {
            if (disposing && caubj.ycrza) {
                jaqwi.lmrmn(ciphertext);
                jaqwi.lmrmn(sharedSecret);
            }

            base.lgftd(disposing);
        }
    }
}
