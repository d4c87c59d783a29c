/*
 * Describes one key exchange option in one of four shapes, chosen by the constructor used: a
 * finite-field Diffie-Hellman group, an elliptic curve, ML-KEM alone, or a hybrid of an elliptic
 * curve with ML-KEM. The flags tell which properties carry meaning, and properties a constructor
 * does not set stay at their defaults. A hybrid sets IsEllipticCurve, IsMlKem and IsHybrid all to
 * true, so a caller testing IsEllipticCurve alone also matches hybrids. Only IsHybrid can be
 * changed after construction.
 */
using MlKemAlgorithmInfo = pririvia.tawsh;
using DiffieHellmanGroupInfo = Rebex.Net.Tls13.DiffieHellmanParams;
using EllipticCurveInfo = Rebex.Net.Tls13.EllipticCurveNameParams;
using System;
using Rebex.Security.Cryptography;

namespace Rebex.Net.Tls13
{
    internal class KeyExchangeInfo
    {
        /// <summary>
        /// IsMlKem and IsHybrid stay false here, and CurveInfo and MlKemInfo stay at their
        /// defaults.
        /// </summary>
        public KeyExchangeInfo(AsymmetricKeyAlgorithmId algorithmId, DiffieHellmanGroupInfo diffieHellmanGroup)
        {
            AlgorithmId = algorithmId;
            DiffieHellmanGroup = diffieHellmanGroup;
            IsDiffieHellman = true;
            IsEllipticCurve = false;
        }

        public KeyExchangeInfo(AsymmetricKeyAlgorithmId algorithmId, EllipticCurveInfo curveInfo)
        {
            AlgorithmId = algorithmId;
            CurveInfo = curveInfo;
            IsEllipticCurve = true;
            IsDiffieHellman = false;
            IsHybrid = false;
        }

        /// <summary>
        /// Only the two constructors that take ML-KEM data reject null; AlgorithmId is null for
        /// ML-KEM alone, so callers cannot rely on it having a value.
        /// </summary>
        public KeyExchangeInfo(MlKemAlgorithmInfo mlKemAlgorithmInfo)
        {
            if (mlKemAlgorithmInfo == null)
                throw new ArgumentNullException("mlKemAlgorithmInfo");

            MlKemInfo = mlKemAlgorithmInfo;
            AlgorithmId = null;
            IsMlKem = true;
            IsEllipticCurve = false;
            IsDiffieHellman = false;
            IsHybrid = false;
        }

        /// <summary>
        /// Only the ML-KEM argument is null-checked; algorithmId and curveInfo are stored as given.
        /// </summary>
        public KeyExchangeInfo(AsymmetricKeyAlgorithmId algorithmId, EllipticCurveInfo curveInfo, MlKemAlgorithmInfo mlKemAlgorithmInfo)
        {
            if (mlKemAlgorithmInfo == null)
                throw new ArgumentNullException("mlKemAlgorithmInfo");

            AlgorithmId = algorithmId;
            CurveInfo = curveInfo;
            IsEllipticCurve = true;
            IsDiffieHellman = false;
            MlKemInfo = mlKemAlgorithmInfo;
            IsMlKem = true;
            IsHybrid = true;
        }

        public MlKemAlgorithmInfo MlKemInfo
        {
            get;
            private set;
        }

        public bool IsEllipticCurve
        {
            get;
            private set;
        }

        public AsymmetricKeyAlgorithmId? AlgorithmId
        {
            get;
            private set;
        }

        public EllipticCurveInfo CurveInfo
        {
            get;
            private set;
        }

        public DiffieHellmanGroupInfo DiffieHellmanGroup
        {
            get;
            private set;
        }

        public bool IsDiffieHellman
        {
            get;
            private set;
        }

        public bool IsMlKem
        {
            get;
            private set;
        }

        /// <summary>
        /// Unlike the other flags this has a public setter, and changing it does not update
        /// IsEllipticCurve or IsMlKem.
        /// </summary>
        public bool IsHybrid
        {
            get;
            set;
        }
    }
}
