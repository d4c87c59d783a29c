/*
 * Holds a secret with the hash size it must match, and gives it out as ivwhy or as raw bytes only
 * if it was built through the constructor. axkro throws for a default instance, so both implicit
 * conversions throw for it too. Equals and GetHashCode compare secret and size without checking
 * validity.
 */
using System;
using System.Runtime.CompilerServices;

namespace pririvia
{
	internal struct slzdx : IEquatable<slzdx>
	{
		public slzdx(ivwhy secretValue, rzpls hashHashSizeInBytes)
		{
			secretValue.qduig();
			hashHashSizeInBytes.phhfq();
			this.secret = secretValue;
			this.hashSizeInBytes = hashHashSizeInBytes;
			// The constructor runs qduig and phhfq first, then requires the secret's byte count to
			// equal the hash size. isValid is set only once all of these pass.
			if (secretValue.teufm.Count != (int)hashHashSizeInBytes)
			{
				throw new ArgumentException("secret");
			}
			this.isValid = true;
		}

		public bool sjpum
		{
			get
			{
				return this.isValid;
			}
		}

		public void axkro()
		{
			if (!this.sjpum)
			{
				ThrowHelper.ThrowMisuseOfStruct<slzdx>();
			}
		}

		public ArraySlice<byte> itvzj
		{
			get
			{
				return this.secret.teufm;
			}
		}

		public rzpls xoxig
		{
			get
			{
				return this.hashSizeInBytes;
			}
		}

		public bool Equals(slzdx other)
		{
			return this.secret.Equals(other.secret) && this.hashSizeInBytes.Equals(other.hashSizeInBytes);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			return obj is slzdx && this.Equals((slzdx)obj);
		}

		public override int GetHashCode()
		{
			return this.secret.GetHashCode() * 397 ^ this.hashSizeInBytes.GetHashCode();
		}

		public override string ToString()
		{
			return StringUtil.Format("ClientSecret: HashHashSizeInBytes: {0}, Secret: {1}", this.hashSizeInBytes, this.secret);
		}

		public static implicit operator ivwhy(slzdx clientSecret)
		{
			clientSecret.axkro();
			return clientSecret.secret;
		}

		public static implicit operator ArraySlice<byte>(slzdx clientSecret)
		{
			clientSecret.axkro();
			return clientSecret.itvzj;
		}

		[ommug]
		private ivwhy secret;

		[ommug]
		private rzpls hashSizeInBytes;

		[ommug]
		private bool isValid;
	}
}
