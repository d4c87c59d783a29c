using TlsProtocolSettings = pririvia.HelloExtensions;
using CipherAlgorithm = pririvia.NamedCurve;
using System;
using System.Collections.Generic;
using pririvia;
using Rebex.Security.Cryptography;

namespace Rebex.Net
{
    /// <summary>
    /// Specifies a single NamedGroup.
    /// </summary>
    /// <remarks>
    /// <note>
    /// Client uses NamedGroup values to advertise its supported ECC curves and, if
    /// KeyShare extension is used, it also defines which key shares should be immediately sent within the ClientHello
    /// (i.e. client shows its optimism).
    /// If client does not generate key shares in the ClientHello (i.e. client shows no optimism) and server
    /// selects a curve that the client supports, the server will send HelloRetryRequest, which will causes another round-trip.
    /// If the server is able to select the last supported curve, client will be forced to generate another key share and
    /// the server will send another ServerHello. In total it adds 2 extra messages.
    /// Server uses NamedGroup values to advertise its supported ECC curves and, if KeyShare extension is used,
    /// it also defines prefered NamedGroup.
    /// </note>
    /// </remarks>
    public sealed class TlsNamedGroup : IEquatable<TlsNamedGroup>
    {
        bool? isAvailable;

        private static TlsNamedGroup secp256r1 = new TlsNamedGroup("secp256r1", NamedGroup.Secp256r1);
        private static TlsNamedGroup secp384r1 = new TlsNamedGroup("secp384r1", NamedGroup.Secp384r1);
        private static TlsNamedGroup secp521r1 = new TlsNamedGroup("secp521r1", NamedGroup.Secp521r1);
        private static TlsNamedGroup brainpoolP256r1 = new TlsNamedGroup("brainpoolP256r1tls13", NamedGroup.BrainpoolP256r1);
        private static TlsNamedGroup brainpoolP384r1 = new TlsNamedGroup("brainpoolP384r1tls13", NamedGroup.BrainpoolP384r1);
        private static TlsNamedGroup brainpoolP512r1 = new TlsNamedGroup("brainpoolP512r1tls13", NamedGroup.BrainpoolP512r1);
        private static TlsNamedGroup x25519 = new TlsNamedGroup("x25519", NamedGroup.X25519);
        private static TlsNamedGroup x448 = new TlsNamedGroup("x448", NamedGroup.X448);
        private static TlsNamedGroup ffdhe2048 = new TlsNamedGroup("ffdhe2048", NamedGroup.FFDHE2048);
        private static TlsNamedGroup ffdhe3072 = new TlsNamedGroup("ffdhe3072", NamedGroup.FFDHE3072);
        private static TlsNamedGroup ffdhe4096 = new TlsNamedGroup("ffdhe4096", NamedGroup.FFDHE4096);
        private static TlsNamedGroup ffdhe6144 = new TlsNamedGroup("ffdhe6144", NamedGroup.FFDHE6144);
        private static TlsNamedGroup ffdhe8192 = new TlsNamedGroup("ffdhe8192", NamedGroup.FFDHE8192);
        private static TlsNamedGroup x25519mlkem768 = new TlsNamedGroup("X25519MLKEM768", NamedGroup.X25519MLKEM768);
        private static TlsNamedGroup secp256r1mlkem768 = new TlsNamedGroup("SecP256r1MLKEM768", NamedGroup.SECP256R1MLKEM768);
        private static TlsNamedGroup secp384r1mlkem1024 = new TlsNamedGroup("SecP384r1MLKEM1024", NamedGroup.SECP384R1MLKEM1024);

        /// <summary>
        /// Gets the Secp256r1 NamedGroup.
        /// </summary>
        public static TlsNamedGroup Secp256r1 { get { return secp256r1; } }

        /// <summary>
        /// Gets the Secp384r1 NamedGroup.
        /// </summary>
        public static TlsNamedGroup Secp384r1 { get { return secp384r1; } }

        /// <summary>
        ///  Gets the Secp521r1 NamedGroup.
        /// </summary>
        public static TlsNamedGroup Secp521r1 { get { return secp521r1; } }

        /// <summary>
        /// Gets the X25519 NamedGroup.
        /// </summary>
        public static TlsNamedGroup X25519 { get { return x25519; } }

        internal static TlsNamedGroup X448 { get { return x448; } }

        /// <summary>
        /// Gets the Ffdhe2048 NamedGroup.
        /// </summary>
        public static TlsNamedGroup Ffdhe2048 { get { return ffdhe2048; } }

        /// <summary>
        /// Gets the Ffdhe3072 NamedGroup.
        /// </summary>
        public static TlsNamedGroup Ffdhe3072 { get { return ffdhe3072; } }

        /// <summary>
        /// Gets the Ffdhe4096 NamedGroup.
        /// </summary>
        public static TlsNamedGroup Ffdhe4096 { get { return ffdhe4096; } }

        internal static TlsNamedGroup Ffdhe6144 { get { return ffdhe6144; } }

        internal static TlsNamedGroup Ffdhe8192 { get { return ffdhe8192; } }

        /// <summary>
        /// Gets the BrainpoolP256r1tls13 NamedGroup.
        /// </summary>
        public static TlsNamedGroup BrainpoolP256r1tls13 { get { return brainpoolP256r1; } }

        /// <summary>
        /// Gets the BrainpoolP384r1tls13 NamedGroup.
        /// </summary>
        public static TlsNamedGroup BrainpoolP384r1tls13 { get { return brainpoolP384r1; } }

        /// <summary>
        /// Gets the BrainpoolP512r1tls13 NamedGroup.
        /// </summary>
        public static TlsNamedGroup BrainpoolP512r1tls13 { get { return brainpoolP512r1; } }

        /// <summary>
        /// Gets the X25519MLKEM768 NamedGroup.
        /// </summary>
        public static TlsNamedGroup X25519MLKEM768 { get { return x25519mlkem768; } }

        /// <summary>
        /// Gets the SecP256r1MLKEM768 NamedGroup.
        /// </summary>
        public static TlsNamedGroup SecP256r1MLKEM768 { get { return secp256r1mlkem768; } }

        /// <summary>
        /// Gets the SecP384r1MLKEM1024 NamedGroup.
        /// </summary>
        public static TlsNamedGroup SecP384r1MLKEM1024 { get { return secp384r1mlkem1024; } }

        /// <summary>
        /// Gets a value indicating whether the <see cref="TlsNamedGroup"/> is available on the machine.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                if (!isAvailable.HasValue)
                    isAvailable = CheckIsAvailable();

                return isAvailable.Value;
            }
        }

        /// <summary>
        /// Gets a NamedGroup name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets a boolean value indicating whether to generate NamedGroup algorithm key pairs and key shares in the Client Hello message.
        /// </summary>
        public bool GenerateKeyShareInClientHello { get; private set; }

        /// <summary>
        /// Gets a NamedGroup class.
        /// </summary>
        internal NamedGroup NamedGroup { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TlsNamedGroup"/> class with the specified NamedGroup name.
        /// </summary>
        public TlsNamedGroup(string name, bool generateKeyShareInClientHello = true)
            : this(name, Rebex.Net.Tls13.TlsUtils.ToTlsNamedCurve(name), generateKeyShareInClientHello)
        {
        }

        internal TlsNamedGroup(string name, NamedGroup namedGroup, bool generateKeyShareInClientHello = true)
        {
            if (namedGroup == 0)
                throw new ArgumentException("name");

            this.Name = name;
            NamedGroup = namedGroup;
            this.GenerateKeyShareInClientHello = generateKeyShareInClientHello;

            isAvailable = null;
        }

        internal TlsKeyShare CreateKeyShare()
        {
            return new TlsKeyShare(NamedGroup, GenerateKeyShareInClientHello);
        }

        internal static bool RequiredKeyPairsExist()
        {
            return
                x25519.IsAvailable ||
                secp256r1.IsAvailable ||
                secp384r1.IsAvailable ||
                secp521r1.IsAvailable ||
                brainpoolP256r1.IsAvailable ||
                brainpoolP384r1.IsAvailable ||
                brainpoolP512r1.IsAvailable;
        }

        internal void UpdateIsAvailable()
        {
            isAvailable = CheckIsAvailable();
        }

        internal static IEnumerable<TlsNamedGroup> GetAll()
        {
            InitializeKeyPairs();

            if (x25519.IsAvailable)
                yield return x25519;

            if (secp256r1.IsAvailable)
                yield return secp256r1;

            if (secp384r1.IsAvailable)
                yield return secp384r1;

            if (secp521r1.IsAvailable)
                yield return secp521r1;

            if (x448.IsAvailable)
                yield return x448;

            if (brainpoolP256r1.IsAvailable)
                yield return brainpoolP256r1;

            if (brainpoolP384r1.IsAvailable)
                yield return brainpoolP384r1;

            if (brainpoolP512r1.IsAvailable)
                yield return brainpoolP512r1;

            if (ffdhe2048.IsAvailable)
                yield return ffdhe2048;

            if (ffdhe3072.IsAvailable)
                yield return ffdhe3072;

            if (ffdhe4096.IsAvailable)
                yield return ffdhe4096;

            if (ffdhe6144.IsAvailable)
                yield return ffdhe6144;

            if (ffdhe8192.IsAvailable)
                yield return ffdhe8192;

            if (x25519mlkem768.IsAvailable)
                yield return x25519mlkem768;

            if (secp256r1mlkem768.IsAvailable)
                yield return secp256r1mlkem768;

            if (secp384r1mlkem1024.IsAvailable)
                yield return secp384r1mlkem1024;
        }

        internal static void InitializeKeyPairs()
        {
            if (!x25519.IsAvailable)
                x25519.UpdateIsAvailable();

            if (!secp256r1.IsAvailable)
                secp256r1.UpdateIsAvailable();

            if (!secp384r1.IsAvailable)
                secp384r1.UpdateIsAvailable();

            if (!secp521r1.IsAvailable)
                secp521r1.UpdateIsAvailable();

            if (!x448.IsAvailable)
                x448.UpdateIsAvailable();

            if (!brainpoolP256r1.IsAvailable)
                brainpoolP256r1.UpdateIsAvailable();

            if (!brainpoolP384r1.IsAvailable)
                brainpoolP384r1.UpdateIsAvailable();

            if (!brainpoolP512r1.IsAvailable)
                brainpoolP512r1.UpdateIsAvailable();

            if (!ffdhe2048.IsAvailable)
                ffdhe2048.UpdateIsAvailable();

            if (!ffdhe3072.IsAvailable)
                ffdhe3072.UpdateIsAvailable();

            if (!ffdhe4096.IsAvailable)
                ffdhe4096.UpdateIsAvailable();

            if (!ffdhe6144.IsAvailable)
                ffdhe6144.UpdateIsAvailable();

            if (!ffdhe8192.IsAvailable)
                ffdhe8192.UpdateIsAvailable();

            if (!x25519mlkem768.IsAvailable)
                x25519mlkem768.UpdateIsAvailable();

            if (!secp256r1mlkem768.IsAvailable)
                secp256r1mlkem768.UpdateIsAvailable();

            if (!secp384r1mlkem1024.IsAvailable)
                secp384r1mlkem1024.UpdateIsAvailable();
        }

        private bool CheckIsAvailable()
        {
            try
            {
                switch (NamedGroup)
                {
                    case NamedGroup.Secp256r1:
                        return TlsProtocolSettings.IsProtocolSupported(TlsProtocol.TLS13, CipherAlgorithm.Secp256r1);

                    case NamedGroup.Secp384r1:
                        return TlsProtocolSettings.IsProtocolSupported(TlsProtocol.TLS13, CipherAlgorithm.Secp384r1);

                    case NamedGroup.Secp521r1:
                        return TlsProtocolSettings.IsProtocolSupported(TlsProtocol.TLS13, CipherAlgorithm.Secp521r1);

                    case NamedGroup.X25519:
                        return TlsProtocolSettings.IsProtocolSupported(TlsProtocol.TLS13, CipherAlgorithm.X25519);

                    case NamedGroup.X448:
                        return false;

                    case NamedGroup.BrainpoolP256r1:
                        return TlsProtocolSettings.IsProtocolSupported(TlsProtocol.TLS13, CipherAlgorithm.BrainpoolP256r1);

                    case NamedGroup.BrainpoolP384r1:
                        return TlsProtocolSettings.IsProtocolSupported(TlsProtocol.TLS13, CipherAlgorithm.BrainpoolP384r1);

                    case NamedGroup.BrainpoolP512r1:
                        return TlsProtocolSettings.IsProtocolSupported(TlsProtocol.TLS13, CipherAlgorithm.BrainpoolP512r1);

                    case NamedGroup.FFDHE2048:
                        return RebexConf.BsiCompatible && AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.DiffieHellman, null, 2048);

                    case NamedGroup.FFDHE3072:
                        return RebexConf.BsiCompatible && AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.DiffieHellman, null, 3072);

                    case NamedGroup.FFDHE4096:
                        return RebexConf.BsiCompatible && AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.DiffieHellman, null, 4096);

                    case NamedGroup.FFDHE6144:
                        return RebexConf.BsiCompatible && AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.DiffieHellman, null, 6144);

                    case NamedGroup.FFDHE8192:
                        return RebexConf.BsiCompatible && AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.DiffieHellman, null, 8192);

                    case NamedGroup.X25519MLKEM768:
                        return TlsProtocolSettings.IsProtocolSupported(TlsProtocol.TLS13, CipherAlgorithm.X25519) &&
                            RebexHelper.IsKeyPairExist(MlKemAlgorithms.MlKem768.Id);

                    case NamedGroup.SECP256R1MLKEM768:
                        return secp256r1.IsAvailable &&
                            RebexHelper.IsKeyPairExist(MlKemAlgorithms.MlKem768.Id);

                    case NamedGroup.SECP384R1MLKEM1024:
                        return secp384r1.IsAvailable &&
                            RebexHelper.IsKeyPairExist(MlKemAlgorithms.MlKem1024.Id);
                    default:
                        return false;
                }
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }

            return false;
        }

        #region IEquatable<TlsNamedGroup>
        /// <summary>
        /// Gets a hash code to use with collections.
        /// </summary>
        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Name) * 397 ^
                GenerateKeyShareInClientHello.GetHashCode();
        }

        /// <summary>
        /// Compares this object to a <see cref="TlsNamedGroup"/> object.
        /// </summary>
        public bool Equals(TlsNamedGroup other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            return string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase) &&
                GenerateKeyShareInClientHello == other.GenerateKeyShareInClientHello;
        }

        /// <summary>
        /// Compares the specified object to this <see cref="TlsNamedGroup"/> object.
        /// </summary>
        /// <returns>True if the objects are equal.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;

            if (obj.GetType() != GetType())
                return false;

            return Equals((TlsNamedGroup)obj);
        }

        /// <summary>
        /// Gets a <see cref="TlsNamedGroup"/> information as a string.
        /// </summary>
        public override string ToString()
        {
            return Utils.FormatCurrent("Name: {0}, GenerateKeyShareInClientHello: {1}",
                Name, GenerateKeyShareInClientHello);
        }
        #endregion
    }
}
