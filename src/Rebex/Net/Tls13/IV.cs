/*
 * Holds a TLS 1.3 initialization vector together with the cipher suite parameters it was built
 * for. The constructor requires the slice length to equal the suite's IVLength and marks the value
 * as set, so a default IV reports IsSet false. Equality and hashing combine the byte slice with
 * the parameters.
 */
using CipherSuiteParams = pririvia.cjfch;
using EarlyDisposable = pririvia.ommugAttribute;
using System;
using System.Diagnostics;

namespace Rebex.Net.Tls13
{
	internal struct IV : IEquatable<IV>
	{
		[EarlyDisposable]
		private pririvia.ArraySlice<byte> value;
		[EarlyDisposable]
		private readonly CipherSuiteParams cipherParams;
		[EarlyDisposable]
		private bool isSet;

		public IV(pririvia.ArraySlice<byte> value, CipherSuiteParams cipherParams) : this()
		{
			// A slice of the wrong length is rejected here, so an IV built through this
			// constructor always has exactly IVLength bytes.
			if (value.Length != cipherParams.IVLength)
				throw new ArgumentException("key");
			this.value = value;
			this.cipherParams = cipherParams;
			isSet = true;
		}

		public bool IsSet
		{
			get
			{
				return isSet;
			}
		}

		public pririvia.ArraySlice<byte> Value
		{
			get { return value; }
		}

		public CipherSuiteParams CipherParameters
		{
			get { return cipherParams; }
		}

		/// <summary>
		/// This check runs only in DEBUG builds; in release builds the calls are removed, and an
		/// unset IV passes through.
		/// </summary>
		[Conditional("DEBUG")]
		public void EnsureIsSet()
		{
			if (!IsSet)
				pririvia.ThrowHelper.ThrowMisuseOfStruct<IV>();
		}

		#region Implicit conversion

		/// <summary>
		/// The conversion does not check IsSet, so a default IV converts to a default slice.
		/// </summary>
		public static implicit operator pririvia.ArraySlice<byte>(IV iv)
		{
			return iv.Value;
		}

		#endregion

		#region Equals

		/// <summary>
		/// isSet takes no part in equality; only the bytes and the parameters are compared.
		/// </summary>
		public bool Equals(IV other)
		{
			return value.Equals(other.value) && cipherParams.Equals(other.cipherParams);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
			return obj is IV && Equals((IV)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				var hashCode = value.GetHashCode();
				hashCode = (hashCode * 397) ^ cipherParams.GetHashCode();
				return hashCode;
			}
		}
		#endregion
	}
}
