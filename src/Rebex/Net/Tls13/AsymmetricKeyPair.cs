using NamedGroup = pririvia.ihvgf;
using System;
using System.Diagnostics;
using Rebex.Net.Tls13.PostQuantum;
using Rebex.Security.Cryptography;

namespace Rebex.Net.Tls13
{
	internal abstract class AsymmetricKeyPair : IDisposable
	{
		[EarlyDisposable]
		private pririvia.tzply<byte> publicKey;
		[EarlyDisposable]
		private pririvia.snefs<AsymmetricKeyAlgorithm> algorithm;
		[EarlyDisposable]
		private pririvia.snefs<PqKem> kem;
		private bool publicOnly;
		private bool disposed;
		private bool hasPrivateKey;
		private bool isPostQuantum;

		public abstract AsymmetricKeyPair GenerateForNamedGroup(pririvia.tzply<byte> otherPartyPublicKey, NamedGroup p, ConnectionEnd connectionEnd);

		protected AsymmetricKeyPair(pririvia.tzply<byte> publicKey)
		{
			this.publicKey = publicKey;
			algorithm = SafeAccessorFactory.Empty<AsymmetricKeyAlgorithm>();
			publicOnly = false;
			hasPrivateKey = publicKey.Count > 0;
			isPostQuantum = false;
			disposed = false;
		}

		public bool PublicOnly
		{
			get
			{
				return publicOnly;
			}
			set
			{
				publicOnly = value;
			}
		}

		public pririvia.tzply<byte> PublicKey
		{
			get
			{
				return publicKey;
			}
		}

		public pririvia.snefs<AsymmetricKeyAlgorithm> Algorithm
		{
			get
			{
				return algorithm;
			}
			protected set
			{
				algorithm = value;
			}
		}

		public pririvia.snefs<PqKem> Kem
		{
			get
			{
				return kem;
			}
			set
			{
				kem = value;
			}

		}

		public bool HasPrivateKey
		{
			get
			{
				return hasPrivateKey;
			}
			protected set
			{
				hasPrivateKey = value;
			}
		}

		public bool IsPostQuantum
		{
			get
			{
				return isPostQuantum;
			}
			set
			{
				isPostQuantum = value;
			}
		}


		public virtual void Validate()
		{
		}

		public void Dispose()
		{
			if (disposed)
				return;
			OnDispose(true);
			disposed = true;
		}

		public virtual pririvia.tzply<byte> GetSharedSecret(AsymmetricKeyPair otherPartyKeys, NamedGroup namedGroup)
		{
			if (otherPartyKeys == null)
				throw new ArgumentNullException("serverPrivatePublicKeyPair");
			return otherPartyKeys.PublicKey;
		}

		protected virtual void OnDispose(bool disposing)
		{
			if (!disposing)
				return;
			if (!algorithm.wihny)
				algorithm.GetValue().Dispose();
			if (!kem.wihny)
				kem.GetValue().Dispose();
		}

		[Conditional("DEBUG")]
		protected virtual void OnDisposeCheck()
		{
			if (disposed)
				ThrowHelper.ThrowObjectDisposed(typeof(AsymmetricKeyPair));
		}
	}
}
