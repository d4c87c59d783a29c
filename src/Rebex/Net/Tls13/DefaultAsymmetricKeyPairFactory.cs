using NamedGroup = pririvia.ihvgf;
using System;
using Rebex.Net.Tls13.PostQuantum;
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
			if (parameters.IsHybrid)
				return new PrivatePublicServerKeyPair(CreateHybrid(namedGroup, parameters, connectionEnd), namedGroup);
			if (parameters.IsPostQuantum)
				return new PrivatePublicServerKeyPair(CreatePostQuantum(namedGroup, parameters, connectionEnd), namedGroup);
			return new PrivatePublicServerKeyPair(CreateClassic(namedGroup, parameters), namedGroup);
		}

		public bool IsOtherPartyKeyValid(ConnectionEnd connectionEnd, NamedGroup namedGroup, pririvia.tzply<byte> otherPartyKey)
		{
			OnDisposeCheck();
			switch (namedGroup)
			{
				case NamedGroup.ffdhe2048:
				case NamedGroup.ffdhe3072:
				case NamedGroup.ffdhe4096:
				case NamedGroup.ffdhe6144:
				case NamedGroup.ffdhe8192:
					DiffieHellmanParameters diffieHellmanParameters;
					if (!FfdheHelper.TryGetDefaultParameters(namedGroup.ToFfdheGroup(), out diffieHellmanParameters))
						return false;
					return FfdheHelper.IsKeyValid(diffieHellmanParameters, otherPartyKey);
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

		public void Dispose()
		{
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
				ThrowHelper.ThrowObjectDisposed(GetType());
		}

		private static ClassicKeyPair CreateClassic(NamedGroup namedGroup, NamedGroupParams namedGroupParams)
		{
			var key = new AsymmetricKeyAlgorithm();
			byte[] publicKey;
			var algorithm = namedGroupParams.Algorithm;
			if (algorithm == AsymmetricKeyAlgorithmId.DiffieHellman && namedGroupParams.IsDiffieHellman)
			{
				DiffieHellmanParameters ffdheParams;
				if (!FfdheHelper.TryGetDefaultParameters(namedGroup.ToFfdheGroup(), out ffdheParams))
					throw new Tls13HandshakeException(UnsupportedFFDHEgroup);
				key.ImportKey(ffdheParams);
				publicKey = key.tewpl();
				var byteCount = ffdheParams.P.Length;
				if (publicKey.Length < byteCount)
					publicKey = publicKey.LeftPad(byteCount);
			}
			else if (namedGroupParams.IsEllipticCurve)
			{
				key.GenerateKey(algorithm.Value, (string)namedGroupParams.NamedCurve);
				publicKey = key.tewpl();
			}
			else
			{
				throw new Tls13HandshakeException(UnsupportedGroup);
			}
			return new ClassicKeyPair(key.Algorithm,
				key.PublicOnly ? pririvia.snefs<AsymmetricKeyAlgorithm>.None : (pririvia.snefs<AsymmetricKeyAlgorithm>)key, (pririvia.tzply<byte>)publicKey);
		}

		private static HybridKeyPair CreateHybrid(NamedGroup namedGroup, NamedGroupParams namedGroupParams, ConnectionEnd connectionEnd)
		{
			var classicKeyPair = CreateClassic(namedGroup, namedGroupParams);
			var postQuantumKeyPair = CreatePostQuantum(namedGroup, namedGroupParams, connectionEnd);
			pririvia.tzply<byte> publicKey;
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
			var pqParams = namedGroupParams.PostQuantumKem;
			if (pqParams == null)
				throw new Tls13HandshakeException(UnsupportedGroup);
			var kem = SafeAccessorFactory.Empty<PqKem>();
			if (connectionEnd == ConnectionEnd.Client)
				kem = (pririvia.snefs<PqKem>)PqKemFactory.Create(pqParams.KemAlgorithm);
			var publicKey = kem.HasValue ? (pririvia.tzply<byte>)kem.GetValue().GeneratePublicKey() : pririvia.tzply<byte>.Empty;
			return new PostQuantumKeyPair(pqParams, kem, publicKey, pririvia.tzply<byte>.Empty, pririvia.tzply<byte>.Empty);
		}
	}
}
