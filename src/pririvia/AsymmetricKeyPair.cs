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

		public abstract AsymmetricKeyPair siqcx(pririvia.ArraySlice<byte> otherPartyPublicKey, NamedGroup p, ConnectionEnd connectionEnd);

		protected AsymmetricKeyPair(pririvia.ArraySlice<byte> publicKey)
		{
			this.publicKey = publicKey;
			algorithm = SafeAccessorFactory.bbten<AsymmetricKeyAlgorithm>();
			publicOnly = false;
			hasPrivateKey = publicKey.Count > 0;
			isPostQuantum = false;
			disposed = false;
		}

		public bool kwvod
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

		public pririvia.ArraySlice<byte> xfnjs
		{
			get
			{
				return publicKey;
			}
		}

		public pririvia.Optional<AsymmetricKeyAlgorithm> jhkju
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

		public pririvia.Optional<PqKem> xzaik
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

		public bool jdpju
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

		public bool hubhl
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


		public virtual void acjkn()
		{
		}

		public void Dispose()
		{
			if (disposed)
				return;
			lgftd(true);
			disposed = true;
		}

		public virtual pririvia.ArraySlice<byte> njwdx(AsymmetricKeyPair otherPartyKeys, NamedGroup namedGroup)
		{
			if (otherPartyKeys == null)
				throw new ArgumentNullException("serverPrivatePublicKeyPair");
			return otherPartyKeys.xfnjs;
		}

		protected virtual void lgftd(bool disposing)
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
				ThrowHelper.xfdoq(typeof(AsymmetricKeyPair));
		}
	}
}
