/*
 * Holds a secret with the hash size it must match, and hands it out as ivwhy or as raw bytes only
 * if it was built through the constructor. A default instance has isValid false, so marqg and both
 * implicit conversions throw for it. Equals and GetHashCode compare secret and size without that
 * check.
 */
using System;
using System.Runtime.CompilerServices;

namespace pririvia
{
	internal struct ktknm : IEquatable<ktknm>
	{
		public ktknm(ivwhy secretValue, rzpls hashHashSizeInBytes)
		{
			secretValue.qduig();
			hashHashSizeInBytes.phhfq();
			this.secret = secretValue;
			this.hashSizeInBytes = hashHashSizeInBytes;
			// The secret's byte count must equal the hash size. isValid is set only after this
			// test passes, so a constructor that throws leaves no valid instance.
			if (secretValue.teufm.Count != (int)hashHashSizeInBytes)
			{
				throw new ArgumentException("secret");
			}
			this.isValid = true;
		}

		public bool kluun
		{
			get
			{
				return this.isValid;
			}
		}

		public void marqg()
		{
			if (!this.kluun)
			{
				ThrowHelper.ThrowMisuseOfStruct<ktknm>();
			}
		}

		public ArraySlice<byte> nectw
		{
			get
			{
				return this.secret.teufm;
			}
		}

		public rzpls lsgmm
		{
			get
			{
				return this.hashSizeInBytes;
			}
		}

		public bool Equals(ktknm other)
		{
			return this.secret.Equals(other.secret) && this.hashSizeInBytes.Equals(other.hashSizeInBytes);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			return obj is ktknm && this.Equals((ktknm)obj);
		}

		public override int GetHashCode()
		{
			return this.secret.GetHashCode() * 397 ^ this.hashSizeInBytes.GetHashCode();
		}

		public override string ToString()
		{
			return StringUtil.Format("BinderSecret: HashHashSizeInBytes: {0}, Secret: {1}", this.hashSizeInBytes, this.secret);
		}

		public static implicit operator ivwhy(ktknm binderSecret)
		{
			binderSecret.marqg();
			return binderSecret.secret;
		}

		public static implicit operator ArraySlice<byte>(ktknm binderSecret)
		{
			binderSecret.marqg();
			return binderSecret.nectw;
		}

		[ommug]
		private ivwhy secret;

		[ommug]
		private rzpls hashSizeInBytes;

		[ommug]
		private bool isValid;
	}
}
