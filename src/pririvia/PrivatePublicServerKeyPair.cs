using System;

namespace pririvia
{
	internal class PrivatePublicServerKeyPair : IDisposable
	{
		private const string PublicPartOfTheKeysDoesNotMatchFormat = "The named group of the provided keys does not match the named group of this instance.";
		private readonly AsymmetricKeyPair keyPair;
		private readonly NamedGroup namedGroup;
		private bool disposed;

		public PrivatePublicServerKeyPair(AsymmetricKeyPair keyPair, NamedGroup namedGroup)
		{
			this.keyPair = keyPair;
			this.namedGroup = namedGroup;
			disposed = false;
		}

		public AsymmetricKeyPair qqrfb
		{
			get
			{
				OnDisposeCheck();
				return keyPair;
			}
		}

		public NamedGroup NamedGroup
		{
			get
			{
				OnDisposeCheck();
				return namedGroup;
			}
		}

		public pririvia.Optional<Rebex.Security.Cryptography.AsymmetricKeyAlgorithm> Algorithm { get { return keyPair.jhkju; } }
		public pririvia.ArraySlice<byte> wrtrm { get { return keyPair.xfnjs; } }
		public bool HasPrivateKey { get { return keyPair.jdpju; } }
		public bool IsPostQuantum { get { return keyPair.hubhl; } }

		protected virtual void OnDispose(bool disposing)
		{
			if (disposing)
				qqrfb.Dispose();
		}

		public void Dispose()
		{
			if (disposed)
				return;
			OnDispose(true);
			disposed = true;
		}

		protected virtual void OnDisposeCheck()
		{
			if (disposed)
				ThrowHelper.xfdoq(typeof(PrivatePublicServerKeyPair));
		}

		public PrivatePublicServerKeyPair WithOtherPartyPublicKey(pririvia.ArraySlice<byte> otherPartyPublicKey, ConnectionEnd connectionEnd)
		{
			return new PrivatePublicServerKeyPair(keyPair.siqcx(otherPartyPublicKey, namedGroup, connectionEnd), NamedGroup);
		}

		public pririvia.ArraySlice<byte> GetSharedSecret(PrivatePublicServerKeyPair privatePublicServerKeys)
		{
			if (privatePublicServerKeys == null)
				throw new ArgumentNullException("privatePublicServerKeys");
			if (namedGroup != privatePublicServerKeys.NamedGroup)
				throw new ArgumentException(PublicPartOfTheKeysDoesNotMatchFormat, "privatePublicServerKeys");
			return keyPair.njwdx(privatePublicServerKeys.qqrfb, namedGroup);
		}
	}
}
