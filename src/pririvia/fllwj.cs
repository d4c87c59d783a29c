/*
 * Finds the Windows CNG finite-field Diffie-Hellman keys: bipva makes a key for a modulus length
 * that CNG's DH provider takes (its KeyLengths property, read once), gexmg tells whether the
 * provider is there at all. Off Windows there is none.
 */
using System;
using System.Security.Cryptography;
using System.Threading;

namespace pririvia
{
	[tjodl("windows")]
	internal static class fllwj
	{
		private static readonly Lazy<KeySizes> keySizes = new Lazy<KeySizes>(new Func<KeySizes>(QueryKeySizes), LazyThreadSafetyMode.ExecutionAndPublication);

		/// <summary>
		/// A new key for the modulus length, or null when CNG cannot make one.
		/// </summary>
		public static wnqrb bipva(int modulusLength)
		{
			KeySizes sizes = keySizes.Value;
			if (sizes == null || !fhhzj.eydpq(modulusLength, sizes.MinSize, sizes.MaxSize))
			{
				return null;
			}
			if ((sizes.SkipSize == 0) ? (modulusLength != sizes.MinSize) : ((modulusLength - sizes.MinSize) % sizes.SkipSize != 0))
			{
				return null;
			}
			return new wnqrb(ejjws.ForDiffieHellman(modulusLength));
		}

		/// <summary>
		/// Tells whether CNG has a Diffie-Hellman provider.
		/// </summary>
		public static bool gexmg()
		{
			return keySizes.Value != null;
		}

		private static KeySizes QueryKeySizes()
		{
			if (!ArgumentChecks.jfwhh)
			{
				return null;
			}
			try
			{
				using (qlomz provider = new qlomz(BCryptNative.AlgDh))
				{
					return fhhzj.ksqea(provider)[0];
				}
			}
			catch (CryptographicException)
			{
				return null;
			}
		}
	}
}
