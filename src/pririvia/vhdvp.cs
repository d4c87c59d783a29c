/*
 * Holds a szrfj secret with the hash size it must match, and converts to szrfj, ivwhy or raw bytes
 * only for instances built through the constructor. The constructor runs zqtia on the secret and
 * phhfq on the size. It then requires the secret's qxtii byte count to equal the size before
 * setting isValid. A default instance fails nxoik, so all three implicit conversions throw for it.
 * Equals and GetHashCode compare secret and size without that check.
 */
using System;
using System.Runtime.CompilerServices;
using Rebex;

namespace pririvia
{
	internal struct vhdvp : IEquatable<vhdvp>
	{
		public vhdvp(szrfj secretValue, rzpls hashHashSizeInBytes)
		{
			secretValue.zqtia();
			hashHashSizeInBytes.phhfq();
			this.secret = secretValue;
			this.hashSizeInBytes = hashHashSizeInBytes;
			if (secretValue.qxtii.Count != (int)hashHashSizeInBytes)
			{
				throw new ArgumentException("secret");
			}
			this.isValid = true;
		}

		public bool tnjiu
		{
			get
			{
				return this.isValid;
			}
		}

		public void nxoik()
		{
			if (!this.tnjiu)
			{
				ThrowHelper.ThrowMisuseOfStruct<vhdvp>();
			}
		}

		public ArraySlice<byte> fgkfr
		{
			get
			{
				return this.secret.qxtii;
			}
		}

		public rzpls acyqc
		{
			get
			{
				return this.hashSizeInBytes;
			}
		}

		public bool Equals(vhdvp other)
		{
			return this.secret.Equals(other.secret) && this.hashSizeInBytes.Equals(other.hashSizeInBytes);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			return obj is vhdvp && this.Equals((vhdvp)obj);
		}

		public override int GetHashCode()
		{
			return this.secret.GetHashCode() * 397 ^ this.hashSizeInBytes.GetHashCode();
		}

		public override string ToString()
		{
			return StringUtil.Format("BaseSecret: HashHashSizeInBytes: {0}, Secret: {1}", this.hashSizeInBytes, this.secret);
		}

		public static implicit operator szrfj(vhdvp baseSecret)
		{
			baseSecret.nxoik();
			return baseSecret.secret;
		}

		public static implicit operator ArraySlice<byte>(vhdvp baseSecret)
		{
			baseSecret.nxoik();
			return baseSecret.fgkfr;
		}

		public static implicit operator ivwhy(vhdvp baseSecret)
		{
			baseSecret.nxoik();
			// Unlike the other two conversions, this one applies an explicit cast from szrfj to
			// ivwhy.
			return (ivwhy)baseSecret.secret;
		}

		[ommug]
		private szrfj secret;

		[ommug]
		private rzpls hashSizeInBytes;

		[ommug]
		private bool isValid;
	}
}
