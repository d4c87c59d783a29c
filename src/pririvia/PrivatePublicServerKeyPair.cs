/*
 * Ties an AsymmetricKeyPair to the named group it was made for; this is what the key-pair factory
 * returns. GetSharedSecret rejects a pair from a different group before delegating to the key
 * pair. WithOtherPartyPublicKey wraps, under the same group, the pair derived from the peer's
 * public key. The KeyPair and NamedGroup getters throw after disposal, while the shortcut
 * properties read the inner pair directly.
 */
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

		public AsymmetricKeyPair KeyPair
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

		/// <summary>
		/// These shortcuts skip the disposal check and go straight to the inner pair.
		/// </summary>
		public pririvia.Optional<Rebex.Security.Cryptography.AsymmetricKeyAlgorithm> Algorithm { get { return keyPair.Algorithm; } }
		public pririvia.ArraySlice<byte> PublicKey { get { return keyPair.PublicKey; } }
		public bool HasPrivateKey { get { return keyPair.HasPrivateKey; } }
		public bool IsPostQuantum { get { return keyPair.IsPostQuantum; } }

		/// <summary>
		/// This runs before Dispose sets the flag, so the KeyPair getter's check still passes here.
		/// </summary>
		protected virtual void OnDispose(bool disposing)
		{
			if (disposing)
				KeyPair.Dispose();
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
				ThrowHelper.ThrowObjectDisposed(typeof(PrivatePublicServerKeyPair));
		}

		public PrivatePublicServerKeyPair WithOtherPartyPublicKey(pririvia.ArraySlice<byte> otherPartyPublicKey, ConnectionEnd connectionEnd)
		{
			// The field namedGroup drives generation, while the NamedGroup property used for the
			// result throws if this wrapper is already disposed.
			return new PrivatePublicServerKeyPair(keyPair.GenerateForNamedGroup(otherPartyPublicKey, namedGroup, connectionEnd), NamedGroup);
		}

		public pririvia.ArraySlice<byte> GetSharedSecret(PrivatePublicServerKeyPair privatePublicServerKeys)
		{
			if (privatePublicServerKeys == null)
				throw new ArgumentNullException("privatePublicServerKeys");
			// For example, an x25519 pair and a secp256r1 pair throw here instead of yielding a
			// secret. Reading the other side's NamedGroup also throws if that wrapper was
			// disposed.
			if (namedGroup != privatePublicServerKeys.NamedGroup)
				throw new ArgumentException(PublicPartOfTheKeysDoesNotMatchFormat, "privatePublicServerKeys");
			return keyPair.GetSharedSecret(privatePublicServerKeys.KeyPair, namedGroup);
		}
	}
}
