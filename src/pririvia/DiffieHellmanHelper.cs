/*
 * Supplies key-exchange group parameters by bit length or by wgapn value, checks peer public keys
 * by range and length, and builds or exports key-exchange objects. CreateKeyExchange is the
 * central path. An explicit fqokp choice returns at once; otherwise policy checks run, then a CNG
 * provider via CreateCngProvider, then DiffieHellmanCryptoServiceProvider, then a managed object.
 * The static cspUsable flag, guarded by syncRoot, is shared across calls so that a failed
 * capability probe is not repeated. ExportParameters dispatches on whichever concrete type
 * CreateKeyExchange returned.
 */
using System.Security;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// Diffie-Hellman-related constants and utilities.
	/// </summary>
	internal static class DiffieHellmanHelper
	{
		#region Modulus length constants

		public const int Modulus1536 = 1536;
		public const int Modulus2048 = 2048;
		public const int Modulus3072 = 3072;
		public const int Modulus4096 = 4096;
		public const int Modulus6144 = 6144;
		public const int Modulus8192 = 8192;

		#endregion

		// Caches whether DiffieHellmanCryptoServiceProvider can be used to import parameters.
		private static bool? cspUsable;
		/// <summary>
		/// Guards every read and write of cspUsable. Null means not yet probed; false means the
		/// provider path is skipped for the rest of the process.
		/// </summary>
		private static readonly object syncRoot = new object();

		/// <summary>
		/// Returns whether Diffie-Hellman is usable with the current FIPS policy.
		/// </summary>
		public static bool IsSupported()
		{
			// Only strict-compliance mode can make this false, and then only when myzat.kesjr()
			// also returns false.
			if (CryptoHelper.UseFipsAlgorithmsOnly && !myzat.kesjr())
				return false;

			return true;
		}

		/// <summary>
		/// Gets the predefined Oakley group parameters.
		/// </summary>
		public static DiffieHellmanParameters GetOakleyGroup(int modulusLength)
		{
			// The value 2 is treated as a group selector, not a bit length; any other value is
			// passed to GetOakleyGroupParameters as a modulus length.
			if (modulusLength == 2)
			{
				return new DiffieHellmanParameters
				{
					// group 2
					P = DiffieHellman.GetOakleyGroup2(),
					G = DiffieHellman.GetOakleyGenerator(),
				};
			}

			// other group
			return DiffieHellman.GetOakleyGroupParameters(modulusLength);
		}

		/// <summary>
		/// Creates Diffie-Hellman group parameters.
		/// </summary>
		/// <returns><b>true</b> if group is available, <b>false</b> otherwise.</returns>
		public static bool TryGetGroup(int modulusLength, out DiffieHellmanParameters parameters)
		{
			parameters = new DiffieHellmanParameters();
			// Only the six listed lengths yield a group. For example, 1024 hits default and
			// returns false while parameters holds an empty instance, so callers must test the
			// result.
			switch (modulusLength)
			{
				// The 1536-bit group is refused in strict-compliance mode; 2048 and above are
				// always offered.
				case Modulus1536:
					if (!CryptoHelper.UseFipsAlgorithmsOnly)
						parameters.P = hpchp.gcznv;
					else
						return false;

					break;
				case Modulus2048:
					parameters.P = hpchp.pcmyk;
					break;
				case Modulus3072:
					parameters.P = hpchp.ansmk;
					break;
				case Modulus4096:
					parameters.P = hpchp.pijkg;
					break;
				case Modulus6144:
					parameters.P = hpchp.flkzv;
					break;
				case Modulus8192:
					parameters.P = hpchp.slyvs;
					break;
				default:
					return false;
			}

			// Every group here shares one generator, which is set only after a prime was chosen.
			parameters.G = hpchp.zpfif;
			return true;
		}

		/// <summary>
		/// Maps a wgapn value to the same primes as the length-based overload, 2048 through 8192.
		/// With no 1536 mapping, the compliance mode never changes the outcome here.
		/// </summary>
		public static bool TryGetGroup(wgapn exchange, out DiffieHellmanParameters parameters)
		{
			parameters = new DiffieHellmanParameters();
			switch (exchange)
			{
				case wgapn.gowmg:
					parameters.P = hpchp.pcmyk;
					break;
				case wgapn.twlks:
					parameters.P = hpchp.ansmk;
					break;
				case wgapn.zfwep:
					parameters.P = hpchp.pijkg;
					break;
				case wgapn.ddoyt:
					parameters.P = hpchp.flkzv;
					break;
				case wgapn.zpqqc:
					parameters.P = hpchp.slyvs;
					break;
				default:
					return false;
			}

			parameters.G = hpchp.zpfif;
			return true;
		}

		/// <summary>
		/// Gets the parameters of an RFC 7919 group, which TLS 1.3 names ffdhe2048 to ffdhe8192.
		/// </summary>
		/// <returns><b>true</b> if group is available, <b>false</b> otherwise.</returns>
		public static bool TryGetGroup(Rebex.Net.Tls13.FfdheGroup group, out DiffieHellmanParameters parameters)
		{
			parameters = new DiffieHellmanParameters();
			switch (group)
			{
				case Rebex.Net.Tls13.FfdheGroup.Ffdhe2048:
					parameters.P = hpchp.flvzy;
					break;
				case Rebex.Net.Tls13.FfdheGroup.Ffdhe3072:
					parameters.P = hpchp.jilhr;
					break;
				case Rebex.Net.Tls13.FfdheGroup.Ffdhe4096:
					parameters.P = hpchp.xvigq;
					break;
				case Rebex.Net.Tls13.FfdheGroup.Ffdhe6144:
					parameters.P = hpchp.andqm;
					break;
				case Rebex.Net.Tls13.FfdheGroup.Ffdhe8192:
					parameters.P = hpchp.cdszw;
					break;
				default:
					return false;
			}

			parameters.G = hpchp.zpfif;
			return true;
		}

		/// <summary>
		/// Validates the public key.
		/// </summary>
		public static void ValidatePublicKey(byte[] Y, byte[] P)
		{
			// Both arrays are converted with BigInteger.iqxta so the overload below can compare them as
			// numbers.
			BigInteger BY = BigInteger.iqxta(Y);
			BigInteger BP = BigInteger.iqxta(P);
			ValidatePublicKey(BY, BP);
		}

		/// <summary>
		/// Validates the public key.
		/// </summary>
		public static void ValidatePublicKey(BigInteger Y, BigInteger P)
		{
			// although one would want to check that BigInteger.ModPow(Y,Q,P) == 1,
			// it requires (P-1) is divisible by (Q),
			// thus checking only for valid range

			BigInteger upper = P - BigInteger.One;
			// Throws rather than returning a flag when Y is at or below BigInteger.One, or at or
			// above P minus BigInteger.One.
			if (Y <= BigInteger.One || Y >= upper)
				throw new CryptographicException("Public key is invalid.");
		}

		/// <summary>
		/// Non-throwing check that also requires Y.Count to equal P's byte length, so an in-range
		/// value of a different length still fails.
		/// </summary>
		public static bool IsValidPublicKey(DiffieHellmanParameters parameters, ArraySlice<byte> Y)
		{
			byte[] P = parameters.P;

			BigInteger BP = BigInteger.iqxta(P);
			BigInteger BY = BigInteger.iqxta(Y.ToArray());

			// The range test keeps 1 < Y < P - 1; for P = 23 that allows 2 to 21.
			bool validLength = Y.Count == P.Length;
			bool validRange = BY > (BigInteger)1 &&
			                  BY < BP - (BigInteger)1;

			return validLength && validRange;
		}

		/// <summary>
		/// The generator is matched first via ByteUtil.hjjqi, then P is matched against ten fixed
		/// primes. Any match returns true, so the order of the checks does not change the result.
		/// </summary>
		public static bool IsApprovedGroup(byte[] P, byte[] G)
		{
			// G must be 2
			if (!ByteUtil.hjjqi(G, hpchp.zpfif))
				return false;

			if (ByteUtil.hjjqi(P, hpchp.pcmyk))
				return true;

			if (ByteUtil.hjjqi(P, hpchp.ansmk))
				return true;

			if (ByteUtil.hjjqi(P, hpchp.pijkg))
				return true;

			if (ByteUtil.hjjqi(P, hpchp.flkzv))
				return true;

			if (ByteUtil.hjjqi(P, hpchp.slyvs))
				return true;

			if (ByteUtil.hjjqi(P, hpchp.flvzy))
				return true;

			if (ByteUtil.hjjqi(P, hpchp.jilhr))
				return true;

			if (ByteUtil.hjjqi(P, hpchp.xvigq))
				return true;

			if (ByteUtil.hjjqi(P, hpchp.andqm))
				return true;

			if (ByteUtil.hjjqi(P, hpchp.cdszw))
				return true;

			return false;
		}

		/// <summary>
		/// Lower bound in bits: 2048 under strict compliance, otherwise 512.
		/// </summary>
		internal static int GetMinimumModulusLength()
		{
			if (CryptoHelper.UseFipsAlgorithmsOnly)
				return DiffieHellmanHelper.Modulus2048;
			else
				return 512;
		}

		internal static int GetMaximumModulusLength()
		{
			if (!CryptoHelper.UseFipsAlgorithmsOnly)
			{
				// Without strict compliance, 8192 is allowed only when ArgumentChecks.jfwhh is set or
				// ArgumentChecks.tvafg is clear; every other case caps at 4096.
				if (ArgumentChecks.jfwhh || !ArgumentChecks.tvafg)
					return DiffieHellmanHelper.Modulus8192;
			}

			return DiffieHellmanHelper.Modulus4096;
		}

		internal static DiffieHellmanParameters GenerateParameters(int modulusLength)
		{
			// Generation is refused outright in strict-compliance mode, before any provider is
			// touched.
			if (CryptoHelper.UseFipsAlgorithmsOnly)
				throw new CryptographicException("Diffie-Hellman key generation is not allowed in FIPS-compliant mode.");

			// CNG supports key gen
			if (ArgumentChecks.jfwhh && myzat.kesjr() && modulusLength < DiffieHellmanHelper.Modulus2048)
			{
				// This path is taken only for moduli below 2048 bits. A null from fllwj.bipva
				// falls through to the providers below instead of failing.
				using (wnqrb nCNGProvider = fllwj.bipva(modulusLength))
				{
					if (nCNGProvider != null)
					{
						DiffieHellmanParameters parameters = nCNGProvider.uqmrp(false);
						// Y is cleared so only the group values leave this method.
						parameters.Y = null;
						return parameters;
					}
				}
			}

			DiffieHellman keyExchange = null;
			try
			{
				// DiffieHellmanCryptoServiceProvider.ffhcy decides whether that provider takes the
				// size; otherwise imujt.rndtt supplies an object and lckbz receives the length.
				if (DiffieHellmanCryptoServiceProvider.ffhcy(modulusLength))
				{
					keyExchange = new DiffieHellmanCryptoServiceProvider(modulusLength);
				}

				if (keyExchange == null)
				{
					keyExchange = imujt.rndtt();
					if (keyExchange == null)
					{
						throw new CryptographicException("Diffie-Hellman key generation is not supported on this platform.");
					}

					keyExchange.lckbz(modulusLength);
				}

				DiffieHellmanParameters generated = keyExchange.ExportParameters(false);

				generated.Y = null;

				// The result is rejected when P's length from ByteUtil.pbzgo, times eight, differs
				// from the request. For example, asking for 3072 and getting 256 bytes gives 2048,
				// which throws.
				if (modulusLength != ByteUtil.pbzgo(generated.P) * 8)
				{
					throw new CryptographicException("Diffie-Hellman CSP is unable to generate a " + modulusLength + "-bit modulus.");
				}

				return generated;
			}
			finally
			{
				// The object is disposed on every path, including the length-mismatch throw,
				// because only the exported values are returned.
				if (keyExchange != null)
					keyExchange.Dispose();
			}
		}

		internal static IAsymmetricKeyInternal CreateKeyExchange(DiffieHellmanParameters parameters, fqokp implementation)
		{
			DiffieHellman kx = null;

			if (parameters.P == null)
				throw new CryptographicException("Missing prime modulus.");

			if (parameters.G == null)
				throw new CryptographicException("Missing generator.");

			// The bit length is the byte count of P after ByteUtil.glgah times eight, so a 256-byte P
			// gives 2048.
			byte[] G = ByteUtil.glgah(parameters.G);
			byte[] P = ByteUtil.glgah(parameters.P);

			int modulusLength = P.Length * 8;

			// An explicit fqokp choice skips every policy and capability check below. Only ncrqu
			// throws when CNG fails.
			if (implementation == fqokp.iocqg)
			{
				kx = new DiffieHellmanManaged();
				kx.ImportParameters(parameters);
				return kx;
			}
			else if (implementation == fqokp.mldye)
			{
				kx = new DiffieHellmanCryptoServiceProvider();
				kx.ImportParameters(parameters);
				return kx;
			}
			else if (implementation == fqokp.ncrqu)
			{
				return CreateCngProvider(modulusLength, parameters, true);
			}

			// host implementation

			// check policy settings

			bool fips = CryptoHelper.UseFipsAlgorithmsOnly;

			// Strict compliance requires at least 2048 bits and an approved group, and both are
			// checked before any provider is created.
			if (fips)
			{
				if (modulusLength < DiffieHellmanHelper.Modulus2048)
					throw new CryptographicException("Diffie-Hellman key exchange using " + modulusLength + "-bit modulus is not allowed in FIPS-compliant mode.");

				// check group
				if (!DiffieHellmanHelper.IsApprovedGroup(P, G))
				{
					throw new CryptographicException("Diffie-Hellman key exchange using non-approved group is not allowed in FIPS-compliant mode.");
				}
			}

			// Try CNG first.
			if (ArgumentChecks.jfwhh && myzat.kesjr())
			{
				// With fips true, CreateCngProvider throws instead of returning null, so the code
				// that follows runs only without strict compliance.
				IAsymmetricKeyInternal test = CreateCngProvider(modulusLength, parameters, fips);
				if (test != null)
				{
					return test;
				}
			}

			// CNG not available. CNG is a preferred FIPS-compliant implementation.

			if (fips)
				throw new CryptographicException("FIPS-compliant Diffie-Hellman provider is not available.");

			// sense our private key
			if (parameters.X == null)
			{
				// With no X supplied, DiffieHellman.pvavb produces one under the same condition
				// GetMaximumModulusLength uses. A new instance is assigned locally, so the
				// caller's object is not modified.
				if (ArgumentChecks.jfwhh || !ArgumentChecks.tvafg)
					parameters = new DiffieHellmanParameters { P = parameters.P, G = parameters.G, X = DiffieHellman.pvavb(modulusLength) };
			}

			// Check impl supported by CAPI.
			if (ArgumentChecks.tvafg)
			{
				bool? usable;
				lock (syncRoot)
				{
					usable = cspUsable;
					// A failed vmdic.vhkmo probe is stored as false once, so later calls skip this
					// branch without probing again.
					if (!usable.HasValue && !vmdic.vhkmo())
					{
						usable = false;
						cspUsable = false;
					}
				}

				// Both null (unknown) and true go on to the import attempt.
				if (usable != false)
				{
					int generatorLength = ByteUtil.pbzgo(parameters.G);
					bool skip = false;

					// Any of these conditions sends the call to the managed path. For example,
					// 1000 bits fails the multiple-of-64 test, and a 2048-bit P with a clear top
					// bit in P[0] fails the high-bit test.
					int maxModulusLength = vmdic.uidzp();
					if (maxModulusLength == 0)
						skip = true;

					if (modulusLength > maxModulusLength)
					{
						// Maximum supported key size exceeded.
						skip = true;
					}
					else if (modulusLength % 64 != 0)
					{
						// Prime must be a multiple of 64 bits.
						skip = true;
					}
					else if ((P[0] & 0x80) == 0)
					{
						// High bit must be 1.
						skip = true;
					}
					else if (generatorLength > P.Length)
					{
						// Generator length cannot be greater than prime length.
						skip = true;
					}

					if (!skip)
					{
						bool succeeded = false;
						try
						{
							kx = new DiffieHellmanCryptoServiceProvider();
							kx.ImportParameters(parameters);
							usable = true;
							succeeded = true;
						}
						catch (CryptographicException)
						{
							// A CryptographicException rejects only these parameters, so the
							// provider is still marked usable and the managed path follows. A
							// SecurityException marks it unusable for later calls.
							usable = true;
						}
						catch (SecurityException)
						{
							usable = false;
						}

						// Save bool state.
						if (usable.HasValue)
						{
							lock (syncRoot)
							{
								cspUsable = usable;
							}
						}

						if (succeeded)
							return kx;

						if (kx != null)
							kx.Dispose();
					}
				}
			}

			// Managed impl
			int limit = DiffieHellmanManaged.fxxca();
			// Last resort, bounded by DiffieHellmanManaged.fxxca(). An object from imujt.rndtt is
			// preferred when one is returned.
			if (modulusLength <= limit)
			{
				kx = imujt.rndtt() ?? new DiffieHellmanManaged();
				kx.ImportParameters(parameters);
				return kx;
			}

			throw new CryptographicException("Diffie-Hellman key is too long (" + modulusLength + " bits).");
		}

		/// <summary>
		/// Tries creating platform code implementation.
		/// </summary>
		private static IAsymmetricKeyInternal CreateCngProvider(int modulusLength, DiffieHellmanParameters parameters, bool exceptionIfFailed)
		{
			// A null from fllwj.bipva means no provider for this size; fllwj.gexmg then decides
			// which of the two messages is thrown.
			wnqrb provider = fllwj.bipva(modulusLength);
			if (provider == null)
			{
				if (exceptionIfFailed)
				{
					if (!fllwj.gexmg())
						throw new CryptographicException("Windows CNG Diffie-Hellman provider for is not available.");
					else
						throw new CryptographicException("Windows CNG Diffie-Hellman provider does not support the specified modulus size.");
				}
				return null;
			}

			try
			{
				provider.bqoow(parameters);
			}
			catch (CryptographicException ex)
			{
				// With exceptionIfFailed false, import errors become null so that
				// CreateKeyExchange can try the next provider.
				provider.Dispose();
				if (exceptionIfFailed)
					throw new CryptographicException("Windows CNG Diffie-Hellman provider does not support the specified parameters.", ex);

				// Let native code fallbacks to try.
				return null;
			}

			return provider;
		}

		internal static DiffieHellmanParameters ExportParameters(IAsymmetricKeyInternal key, bool includePrivateParameters)
		{
			// wnqrb is tested first, then DiffieHellman; any other IAsymmetricKeyInternal throws.
			wnqrb provider = key as wnqrb;
			if (provider != null)
				return provider.uqmrp(includePrivateParameters);

			var nDiffieHellman = key as DiffieHellman;
			if (nDiffieHellman != null)
				return nDiffieHellman.ExportParameters(includePrivateParameters);

			throw new CryptographicException("Not a Diffie-Hellman algorithm.");
		}
	}
}
