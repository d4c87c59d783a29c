/*
 * Builds the local key share for a TLS 1.3 key exchange from a named group, and checks the share
 * the other party sent. Create looks up the group's parameters with GetParams and takes one of
 * three paths. Hybrid groups combine a classic key from CreateClassic with a post-quantum part
 * from CreatePostQuantum. ML-KEM groups get only the post-quantum part. All other groups get a
 * classic finite-field or elliptic-curve key. Each result is wrapped with its named group in a
 * PrivatePublicServerKeyPair. Create and IsOtherPartyKeyValid, and the interface members that
 * forward to them, throw once the factory is disposed.
 */
using NamedGroup = pririvia.NamedGroup;
using ConnectionEnd = pririvia.ConnectionEnd;
using IAsymmetricKeyPairFactory = pririvia.hfdbk;
using PrivatePublicServerKeyPair = pririvia.PrivatePublicServerKeyPair;
using ClassicKeyPair = pririvia.EcdsaParameterInfo;
using HybridKeyPair = pririvia.sgkzn;
using PostQuantumKeyPair = pririvia.olqcg;
using NamedGroupParams = Rebex.Net.Tls13.KeyExchangeInfo;
using System;
using PqKem = pririvia.gceld;
using Rebex.Security.Cryptography;

namespace Rebex.Net.Tls13
{
	class DefaultAsymmetricKeyPairFactory : IAsymmetricKeyPairFactory, IDisposable
	{
		private const string UnsupportedFFDHEgroup = "Unsupported FFDHE group.";
		private const string UnsupportedGroup = "Unsupported group.";

		private bool disposed;

		public DefaultAsymmetricKeyPairFactory()
		{
			disposed = false;
		}

		public PrivatePublicServerKeyPair Create(ConnectionEnd connectionEnd, NamedGroup namedGroup)
		{
			OnDisposeCheck();
			var parameters = namedGroup.GetParams();
			// The hybrid test runs before the pure ML-KEM test. Anything else goes to the classic
			// path, which throws for a group that is neither finite-field nor elliptic-curve.
			if (parameters.IsHybrid)
				return new PrivatePublicServerKeyPair(CreateHybrid(namedGroup, parameters, connectionEnd), namedGroup);
			if (parameters.IsMlKem)
				return new PrivatePublicServerKeyPair(CreatePostQuantum(namedGroup, parameters, connectionEnd), namedGroup);
			return new PrivatePublicServerKeyPair(CreateClassic(namedGroup, parameters), namedGroup);
		}

		public bool IsOtherPartyKeyValid(ConnectionEnd connectionEnd, NamedGroup namedGroup, pririvia.ArraySlice<byte> otherPartyKey)
		{
			OnDisposeCheck();
			// Only the five FFDHE groups and the three hybrid groups get a real check; every other
			// group, including plain elliptic curves, returns true.
			switch (namedGroup)
			{
				case NamedGroup.ffdhe2048:
				case NamedGroup.ffdhe3072:
				case NamedGroup.ffdhe4096:
				case NamedGroup.ffdhe6144:
				case NamedGroup.ffdhe8192:
					DiffieHellmanParameters diffieHellmanParameters;
					// A group without known FFDHE parameters is reported as invalid here instead
					// of throwing as CreateClassic does.
					if (!pririvia.DiffieHellmanHelper.TryGetGroup(namedGroup.ToFfdheGroup(), out diffieHellmanParameters))
						return false;
					return pririvia.DiffieHellmanHelper.IsValidPublicKey(diffieHellmanParameters, otherPartyKey);
				// The hybrid validators also receive connectionEnd, so the expected share can
				// differ between client and server.
				case NamedGroup.X25519MLKEM768:
					return HybridKeyPair.IsValidX25519MLKem768Key(connectionEnd, otherPartyKey);
				case NamedGroup.SecP256r1MLKEM768:
					return HybridKeyPair.IsValidSecP256r1MLKem768Key(connectionEnd, otherPartyKey);
				case NamedGroup.SecP384r1MLKEM1024:
					return HybridKeyPair.IsValidSecP384r1MLKem1024Key(connectionEnd, otherPartyKey);
				default:
					return true;
			}
		}

		PrivatePublicServerKeyPair IAsymmetricKeyPairFactory.rvjjf(ConnectionEnd connectionEnd, NamedGroup namedGroup)
		{
			return Create(connectionEnd, namedGroup);
		}

		bool IAsymmetricKeyPairFactory.cpkdd(ConnectionEnd connectionEnd, NamedGroup namedGroup, pririvia.ArraySlice<byte> otherPartyKey)
		{
			return IsOtherPartyKeyValid(connectionEnd, namedGroup, otherPartyKey);
		}

		public void Dispose()
		{
			// Calling Dispose again does nothing; the flag is set only after OnDispose, which is
			// empty here.
			if (disposed)
				return;
			OnDispose(true);
			disposed = true;
		}

		protected void OnDispose(bool disposing)
		{
		}

		protected virtual void OnDisposeCheck()
		{
			if (disposed)
				pririvia.ThrowHelper.ThrowObjectDisposed(GetType());
		}

		private static ClassicKeyPair CreateClassic(NamedGroup namedGroup, NamedGroupParams namedGroupParams)
		{
			var key = new AsymmetricKeyAlgorithm();
			byte[] publicKey;
			var algorithm = namedGroupParams.AlgorithmId;
			// This path needs both the DiffieHellman algorithm id and the IsDiffieHellman flag; if
			// either is missing, the group falls to the elliptic-curve test and then to the
			// unsupported-group error.
			if (algorithm == AsymmetricKeyAlgorithmId.DiffieHellman && namedGroupParams.IsDiffieHellman)
			{
				DiffieHellmanParameters ffdheParams;
				if (!pririvia.DiffieHellmanHelper.TryGetGroup(namedGroup.ToFfdheGroup(), out ffdheParams))
					throw new Tls13HandshakeException(UnsupportedFFDHEgroup);
				// FFDHE keys are imported from the fixed group parameters instead of being
				// generated from a curve name.
				key.ImportKey(ffdheParams);
				publicKey = key.ExportSubjectPublicKey();
				// Only a public value shorter than P is passed to the helper, with P's length as
				// the second argument; a value already that long is used unchanged.
				var byteCount = ffdheParams.P.Length;
				if (publicKey.Length < byteCount)
					publicKey = pririvia.ByteUtil.pcdvb(publicKey, byteCount);
			}
			else if (namedGroupParams.IsEllipticCurve)
			{
				// Elliptic-curve keys are generated fresh from the curve name in CurveInfo, such
				// as "secp256r1" or "curve25519" from the NamedGroups table.
				key.GenerateKey(algorithm.Value, (string)namedGroupParams.CurveInfo);
				publicKey = key.ExportSubjectPublicKey();
			}
			else
			{
				throw new Tls13HandshakeException(UnsupportedGroup);
			}
			// A key that reports PublicOnly is stored as None, so the pair holds no algorithm
			// object; otherwise the key object itself goes into the pair.
			return new ClassicKeyPair(key.Algorithm,
				key.PublicOnly ? pririvia.Optional<AsymmetricKeyAlgorithm>.None : (pririvia.Optional<AsymmetricKeyAlgorithm>)key, (pririvia.ArraySlice<byte>)publicKey);
		}

		private static HybridKeyPair CreateHybrid(NamedGroup namedGroup, NamedGroupParams namedGroupParams, ConnectionEnd connectionEnd)
		{
			var classicKeyPair = CreateClassic(namedGroup, namedGroupParams);
			var postQuantumKeyPair = CreatePostQuantum(namedGroup, namedGroupParams, connectionEnd);
			pririvia.ArraySlice<byte> publicKey;
			// The concatenation order depends on the group: for X25519MLKEM768 the ML-KEM key
			// comes first, and for the two SecP groups the curve key comes first. Any other group
			// throws, after both parts have already been built.
			switch (namedGroup)
			{
				case NamedGroup.X25519MLKEM768:
					publicKey = postQuantumKeyPair.PublicKey.ConcatWith(classicKeyPair.PublicKey);
					break;
				case NamedGroup.SecP256r1MLKEM768:
				case NamedGroup.SecP384r1MLKEM1024:
					publicKey = classicKeyPair.PublicKey.ConcatWith(postQuantumKeyPair.PublicKey);
					break;
				default:
					throw new ArgumentOutOfRangeException("namedGroup", namedGroup, null);
			}
			return new HybridKeyPair(publicKey, classicKeyPair, postQuantumKeyPair);
		}

		private static PostQuantumKeyPair CreatePostQuantum(NamedGroup namedGroup, NamedGroupParams namedGroupParams, ConnectionEnd connectionEnd)
		{
			var pqParams = namedGroupParams.MlKemInfo;
			if (pqParams == null)
				throw new Tls13HandshakeException(UnsupportedGroup);
			// Only the client creates a KEM and a public value here; on the server, kem stays
			// empty and the public key is an empty slice.
			var kem = pririvia.SafeAccessorFactory.Empty<PqKem>();
			if (connectionEnd == ConnectionEnd.Client)
				kem = (pririvia.Optional<PqKem>)pririvia.ydzqe.npkws(pqParams.Id);
			var publicKey = kem.HasValue ? (pririvia.ArraySlice<byte>)kem.GetValue().GeneratePublicKey() : pririvia.ArraySlice<byte>.Empty;
			return new PostQuantumKeyPair(pqParams, kem, publicKey, pririvia.ArraySlice<byte>.Empty, pririvia.ArraySlice<byte>.Empty);
		}
	}
}
