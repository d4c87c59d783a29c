/*
 * Holds a shared Diffie-Hellman secret paired with the DiffieHellmanParams it belongs to. The
 * constructor requires the key to be exactly NumberOfBytes long and marks it as set; a default
 * instance stays unset. Unlike IV, EnsureIsSet runs in every build, and the implicit conversion to
 * a byte slice calls it, so converting an unset value throws.
 */
using EarlyDisposable = pririvia.ommugAttribute;
using System;

namespace Rebex.Net.Tls13
{
	internal struct PreMasterSecret : IEquatable<PreMasterSecret>
	{
		[EarlyDisposable]
		private pririvia.ArraySlice<byte> key;
		[EarlyDisposable]
		private readonly DiffieHellmanParams cipherParams;
		[EarlyDisposable]
		private bool isSet;

		public PreMasterSecret(pririvia.ArraySlice<byte> key, DiffieHellmanParams diffieHellmanParams)
		{
			// The length must match exactly; this constructor pads nothing.
			if (key.Length != diffieHellmanParams.NumberOfBytes)
				throw new ArgumentException("key");
			this.key = key;
			cipherParams = diffieHellmanParams;
			isSet = true;
		}

		public bool IsSet
		{
			get
			{
				return isSet;
			}
		}

		public pririvia.ArraySlice<byte> Key
		{
			get
			{
				return key;
			}
		}

		public DiffieHellmanParams Parameters
		{
			get
			{
				return cipherParams;
			}
		}

		public void EnsureIsSet()
		{
			if (!IsSet)
				pririvia.ThrowHelper.ThrowMisuseOfStruct<PreMasterSecret>();
		}

		#region Implicit conversion
		public static implicit operator pririvia.ArraySlice<byte>(PreMasterSecret key)
		{
			key.EnsureIsSet();
			return key.Key;
		}
		#endregion

		#region Equals

		public bool Equals(PreMasterSecret other)
		{
			// isSet takes no part in equality; a default instance compares by its default key and
			// parameters.
			return key.Equals(other.key) && cipherParams.Equals(other.cipherParams);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
			return obj is PreMasterSecret && Equals((PreMasterSecret)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return (key.GetHashCode() * 397) ^ cipherParams.GetHashCode();
			}
		}
		#endregion
	}
}
