/*
 * Represents a hybrid TLS 1.3 key share that joins a classical EcdsaParameterInfo with an ML-KEM
 * olqcg for the groups vcnod, rjlln and bqlpa. GenerateForNamedGroup splits a received share at a
 * fixed offset, builds each half from this pair's halves, and wraps both in a new sgkzn. In the
 * txvgr role the share holds a KEM ciphertext. In the botwi role it holds a KEM public key, which
 * is validated at once. GetSharedSecret joins the two partial secrets in the order of the share
 * layout.
 */
using System;
using Rebex;
using Rebex.Net.Tls13;

namespace pririvia
{
    internal class sgkzn : AsymmetricKeyPair
    {
        /// <summary>
        /// Each hybrid length is the ML-KEM length plus the classical length. The X25519 layout
        /// puts the ML-KEM bytes first: 1120 = 1088 + 32 and 1216 = 1184 + 32.
        /// </summary>
        private const int X25519MlKem768CiphertextLength = 1120;
        private const int X25519MlKem768PublicKeyLength = 1216;
        private const int X25519KeyLength = 32;
        private const int MlKem768CiphertextLength = 1088;
        private const int MlKem768PublicKeyLength = 1184;
        private const int MlKem1024CiphertextLength = 1568;
        private const int MlKem1024PublicKeyLength = 1568;
        /// <summary>
        /// Here a 65-byte classical point comes first: 1153 = 65 + 1088 and 1249 = 65 + 1184.
        /// </summary>
        private const int P256MlKem768CiphertextLength = 1153;
        private const int P256MlKem768PublicKeyLength = 1249;
        /// <summary>
        /// The P384 layout puts a 97-byte point before the 1568-byte ML-KEM part, so ciphertext and
        /// public-key shares are both 1665 bytes long.
        /// </summary>
        private const int P384MlKem1024CiphertextLength = 1665;
        private const int P384MlKem1024PublicKeyLength = 1665;
        public const int viwyk = 65;
        private const int P384PointLength = 97;
        private const string InvalidPublicKeyLengthMessage = "Invalid 'newPublicKey' length.";
        private readonly EcdsaParameterInfo classicalKeyPair;
        private readonly olqcg mlKemKeyPair;

        public EcdsaParameterInfo ghwyu => classicalKeyPair;

        public olqcg axdvu => mlKemKeyPair;

        /// <summary>
        /// keyShare is kept as the base public key unchanged, and the two halves are stored
        /// separately. Algorithm comes from the classical half and Kem from the ML-KEM half.
        /// </summary>
        public sgkzn(ArraySlice<byte> keyShare, EcdsaParameterInfo firstKeyPair, olqcg secondKeyPair)
            : base(keyShare)
        {
            if (firstKeyPair == null) {
                throw new ArgumentNullException("firstKeyPair");
            }

            if (secondKeyPair == null) {
                throw new ArgumentNullException("secondKeyPair");
            }

            classicalKeyPair = firstKeyPair;
            mlKemKeyPair = secondKeyPair;
            Algorithm = firstKeyPair.Algorithm;
            Kem = secondKeyPair.Kem;
            PublicOnly = true;
            // The pair counts as having a private key only if the classical half has one and the
            // ML-KEM half either has one or passes jothe.ddcck().
            HasPrivateKey = firstKeyPair.HasPrivateKey && (secondKeyPair.HasPrivateKey || secondKeyPair.jothe.ddcck());
            IsPostQuantum = true;
        }

        public override ArraySlice<byte> GetSharedSecret(AsymmetricKeyPair peer, NamedGroup namedGroup)
        {
            sgkzn peerPair;
            ArraySlice<byte> combined;

            // The halves are joined in the same order that gxcgy.cymic uses: KEM first for vcnod,
            // classical first for rjlln and bqlpa.
            switch (namedGroup) {
                case NamedGroup.vcnod:
                    peerPair = (sgkzn)(object)peer;
                    combined = mlKemKeyPair.GetSharedSecret(peer, namedGroup);
                    combined = combined.ConcatWith(peerPair.ghwyu.GetSharedSecret(peer, namedGroup));
                    return combined.Clone();

                case NamedGroup.rjlln:
                case NamedGroup.bqlpa:
                    combined = ((sgkzn)(object)peer).ghwyu.GetSharedSecret(peer, namedGroup);
                    combined = combined.ConcatWith(mlKemKeyPair.GetSharedSecret(peer, namedGroup));
                    return combined.Clone();

                default:
                    throw new ArgumentOutOfRangeException("namedGroup", namedGroup, null);
            }
        }

        public override AsymmetricKeyPair GenerateForNamedGroup(ArraySlice<byte> newPublicKey, NamedGroup namedGroup, ConnectionEnd role) {
            switch (namedGroup) {
                case NamedGroup.vcnod:
                    return CreateX25519Hybrid(newPublicKey, namedGroup, role);
                case NamedGroup.rjlln:
                    return CreateP256Hybrid(newPublicKey, namedGroup, role);
                case NamedGroup.bqlpa:
                    return CreateP384Hybrid(newPublicKey, namedGroup, role);
                default:
                    throw new ArgumentOutOfRangeException("namedGroup", namedGroup, null);
            }
        }

        /// <summary>
        /// The role decides the expected length: a txvgr share must be the 1120-byte ciphertext
        /// form and a botwi share the 1216-byte public-key form. Any other combination is rejected.
        /// </summary>
        public static bool IsValidX25519MLKem768Key(ConnectionEnd role, ArraySlice<byte> keyShare) {
            if (role == ConnectionEnd.txvgr && keyShare.Count == X25519MlKem768CiphertextLength) {
                return true;
            }

            return role == ConnectionEnd.botwi && keyShare.Count == X25519MlKem768PublicKeyLength;
        }

        public static bool IsValidSecP256r1MLKem768Key(ConnectionEnd role, ArraySlice<byte> keyShare) {
            if (role == ConnectionEnd.txvgr && keyShare.Count == P256MlKem768CiphertextLength) {
                return true;
            }

            return role == ConnectionEnd.botwi && keyShare.Count == P256MlKem768PublicKeyLength;
        }

        public static bool IsValidSecP384r1MLKem1024Key(ConnectionEnd role, ArraySlice<byte> keyShare) {
            if (role == ConnectionEnd.txvgr && keyShare.Count == 1665) {
                return true;
            }

            return role == ConnectionEnd.botwi && keyShare.Count == 1665;
        }

        /// <summary>
        /// Only the ML-KEM half is checked, and running the check fills in that half's ciphertext
        /// and shared secret.
        /// </summary>
        public override void Validate() {
            mlKemKeyPair.Validate();
        }

        protected override void OnDispose(bool disposing) {  // overrides base
            if (disposing) {
                classicalKeyPair.Dispose();
                mlKemKeyPair.Dispose();
            }
        }

        /// <summary>
        /// For a 1665-byte share, bytes 0 to 96 are the classical point and bytes 97 onward are the
        /// ML-KEM data. Any other length or role throws Tls13SemanticException.
        /// </summary>
        private AsymmetricKeyPair CreateP384Hybrid(ArraySlice<byte> newPublicKey, NamedGroup namedGroup, ConnectionEnd role) {
            // A ciphertext share keeps the original bytes as the new key share. The ML-KEM half
            // reuses this pair's algorithm info and KEM object, which gxcgy later applies to the
            // ciphertext.
            if (role == ConnectionEnd.txvgr && newPublicKey.Count == 1665) {
                ArraySlice<byte> ciphertext = newPublicKey.Skip(97);
                tawsh algorithmInfo = mlKemKeyPair.cfqyu.GetValue();
                Optional<gceld> mlKemKey = mlKemKeyPair.Kem;
                olqcg mlKemPart = olqcg.mvyxo(algorithmInfo, mlKemKey, null, ciphertext);
                EcdsaParameterInfo classicalPart = (EcdsaParameterInfo)(object)classicalKeyPair.GenerateForNamedGroup(newPublicKey.Slice(0, 97), namedGroup, role);
                return new sgkzn(newPublicKey, classicalPart, mlKemPart);
            }

            // A public-key share is validated at once, which encapsulates against it. The key
            // share is then rebuilt from the halves' public keys in the same classical-first
            // order.
            if (role == ConnectionEnd.botwi && newPublicKey.Count == 1665) {
                ArraySlice<byte> mlKemPublicKey = newPublicKey.Skip(97);
                olqcg mlKemPart = (olqcg)(object)mlKemKeyPair.GenerateForNamedGroup(mlKemPublicKey, namedGroup, role);
                mlKemPart.Validate();
                EcdsaParameterInfo classicalPart = (EcdsaParameterInfo)(object)classicalKeyPair.GenerateForNamedGroup(newPublicKey.Slice(0, 97), namedGroup, role);
                return new sgkzn(classicalPart.PublicKey.ConcatWith(mlKemPart.PublicKey), classicalPart, mlKemPart);
            }

            throw new Tls13SemanticException("Invalid 'newPublicKey' length.");
        }

        private AsymmetricKeyPair CreateP256Hybrid(ArraySlice<byte> newPublicKey, NamedGroup namedGroup, ConnectionEnd role) {
            // Same flow as the P384 case with a 65-byte point: a 1153-byte share gives bytes 0 to
            // 64 to the classical half and the remaining 1088 to the ML-KEM ciphertext.
            if (role == ConnectionEnd.txvgr && newPublicKey.Count == P256MlKem768CiphertextLength) {
                ArraySlice<byte> ciphertext = newPublicKey.Skip(65);
                tawsh algorithmInfo = mlKemKeyPair.cfqyu.GetValue();
                Optional<gceld> mlKemKey = mlKemKeyPair.Kem;
                olqcg mlKemPart = olqcg.mvyxo(algorithmInfo, mlKemKey, null, ciphertext);
                EcdsaParameterInfo classicalPart = (EcdsaParameterInfo)(object)classicalKeyPair.GenerateForNamedGroup(newPublicKey.Slice(0, 65), namedGroup, role);
                return new sgkzn(newPublicKey, classicalPart, mlKemPart);
            }

            if (role == ConnectionEnd.botwi && newPublicKey.Count == P256MlKem768PublicKeyLength) {
                ArraySlice<byte> mlKemPublicKey = newPublicKey.Skip(65);
                olqcg mlKemPart = (olqcg)(object)mlKemKeyPair.GenerateForNamedGroup(mlKemPublicKey, namedGroup, role);
                mlKemPart.Validate();
                EcdsaParameterInfo classicalPart = (EcdsaParameterInfo)(object)classicalKeyPair.GenerateForNamedGroup(newPublicKey.Slice(0, 65), namedGroup, role);
                return new sgkzn(classicalPart.PublicKey.ConcatWith(mlKemPart.PublicKey), classicalPart, mlKemPart);
            }

            throw new Tls13SemanticException("Invalid 'newPublicKey' length.");
        }

        /// <summary>
        /// The ML-KEM bytes come first here. A 1120-byte ciphertext share splits into 1088
        /// ciphertext bytes and 32 trailing classical bytes, and a 1216-byte public-key share
        /// splits into 1184 and 32.
        /// </summary>
        private AsymmetricKeyPair CreateX25519Hybrid(ArraySlice<byte> newPublicKey, NamedGroup namedGroup, ConnectionEnd role) {
            if (role == ConnectionEnd.txvgr && newPublicKey.Count == X25519MlKem768CiphertextLength) {
                ArraySlice<byte> ciphertext = newPublicKey.Slice(0, 1088);
                tawsh algorithmInfo = mlKemKeyPair.cfqyu.GetValue();
                Optional<gceld> mlKemKey = mlKemKeyPair.Kem;
                olqcg mlKemPart = olqcg.mvyxo(algorithmInfo, mlKemKey, null, ciphertext);
                EcdsaParameterInfo classicalPart = (EcdsaParameterInfo)(object)classicalKeyPair.GenerateForNamedGroup(newPublicKey.Skip(1088), namedGroup, role);
                return new sgkzn(newPublicKey, classicalPart, mlKemPart);
            }

            if (role == ConnectionEnd.botwi && newPublicKey.Count == X25519MlKem768PublicKeyLength) {
                ArraySlice<byte> mlKemPublicKey = newPublicKey.Slice(0, 1184);
                olqcg mlKemPart = (olqcg)(object)mlKemKeyPair.GenerateForNamedGroup(mlKemPublicKey, namedGroup, role);
                mlKemPart.Validate();
                EcdsaParameterInfo classicalPart = (EcdsaParameterInfo)(object)classicalKeyPair.GenerateForNamedGroup(newPublicKey.Skip(1184), namedGroup, role);
                // The rebuilt share keeps the KEM-first order, so it has the same layout as the
                // share it came from.
                return new sgkzn(mlKemPart.PublicKey.ConcatWith(classicalPart.PublicKey), classicalPart, mlKemPart);
            }

            throw new Tls13SemanticException("Invalid 'newPublicKey' length.");
        }
    }
}
