/*
 * Abstract base for the key material held during a key exchange: a public key, an optional classic
 * key algorithm object and an optional post-quantum KEM. It also keeps flags for public-only use,
 * private-key presence and post-quantum kind. Subclasses produce the pair that matches the other
 * party's public key through GenerateForNamedGroup, and may override Validate and GetSharedSecret.
 * Disposing releases the algorithm and KEM objects the pair holds.
 */
using EarlyDisposable = pririvia.ommugAttribute;
using System;
using System.Diagnostics;
using PqKem = pririvia.gceld;
using Rebex.Security.Cryptography;

namespace pririvia
{
	internal abstract class AsymmetricKeyPair : IDisposable
	{
		[EarlyDisposable]
		private pririvia.ArraySlice<byte> publicKey;
		[EarlyDisposable]
		private pririvia.Optional<AsymmetricKeyAlgorithm> algorithm;
		[EarlyDisposable]
		private pririvia.Optional<PqKem> kem;
		private bool publicOnly;
		private bool disposed;
		private bool hasPrivateKey;
		private bool isPostQuantum;

		/// <summary>
		/// PrivatePublicServerKeyPair.WithOtherPartyPublicKey calls this and wraps the returned
		/// pair under the same group.
		/// </summary>
		public abstract AsymmetricKeyPair GenerateForNamedGroup(pririvia.ArraySlice<byte> otherPartyPublicKey, NamedGroup p, ConnectionEnd connectionEnd);

		protected AsymmetricKeyPair(pririvia.ArraySlice<byte> publicKey)
		{
			this.publicKey = publicKey;
			algorithm = SafeAccessorFactory.Empty<AsymmetricKeyAlgorithm>();
			publicOnly = false;
			// HasPrivateKey starts true whenever the public key is non-empty, so a pair built with
			// an empty slice starts without one; subclasses can change it through the protected
			// setter.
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

		public pririvia.ArraySlice<byte> PublicKey
		{
			get
			{
				return publicKey;
			}
		}

		public pririvia.Optional<AsymmetricKeyAlgorithm> Algorithm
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

		public pririvia.Optional<PqKem> Kem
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

		/// <summary>
		/// The base version only checks for null and returns the other pair's public key unchanged.
		/// </summary>
		public virtual pririvia.ArraySlice<byte> GetSharedSecret(AsymmetricKeyPair otherPartyKeys, NamedGroup namedGroup)
		{
			if (otherPartyKeys == null)
				throw new ArgumentNullException("serverPrivatePublicKeyPair");
			return otherPartyKeys.PublicKey;
		}

		/// <summary>
		/// Owned objects are freed only on an explicit dispose, and an empty Optional is skipped,
		/// so a pair without a classic key or KEM releases only what it has.
		/// </summary>
		protected virtual void OnDispose(bool disposing)
		{
			if (!disposing)
				return;
			if (!algorithm.IsEmpty)
				algorithm.GetValue().Dispose();
			if (!kem.IsEmpty)
				kem.GetValue().Dispose();
		}

		[Conditional("DEBUG")]
		protected virtual void OnDisposeCheck()
		{
			// The exception names the base type, not the runtime subclass.
			if (disposed)
				ThrowHelper.ThrowObjectDisposed(typeof(AsymmetricKeyPair));
		}
	}
}
