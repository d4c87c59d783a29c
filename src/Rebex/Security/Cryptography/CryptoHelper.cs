using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Shared cryptographic settings and services: the FIPS policy, random numbers and the
	/// platform probes.
	/// </summary>
	internal static class CryptoHelper
	{
		private static readonly object syncRoot = new object();

		/// <summary>
		/// Revision of the cryptographic configuration; callers keep the revision they built their
		/// settings for and compare it with <see cref="CheckConfigurationChanged"/>.
		/// </summary>
		private static int configurationVersion;

		private static readonly HashSet<string> unsafeAlgorithms = new HashSet<string>();

		private static readonly HashSet<Assembly> reflectionTargets = new HashSet<Assembly>();

		/// <summary>
		/// Gets a value indicating whether only FIPS-approved algorithms may be used, as the
		/// platform's policy says.
		/// </summary>
		public static bool UseFipsAlgorithmsOnly
		{
			get { return CryptoConfig.AllowOnlyFipsAlgorithms; }
		}

		/// <summary>
		/// Gets a value indicating whether the FIPS policy is enforced by the platform itself, which then
		/// also refuses to export keys in plain form. The policy above comes from the platform alone,
		/// so the two agree.
		/// </summary>
		public static bool IsStrictFipsMode
		{
			get { return CryptoConfig.AllowOnlyFipsAlgorithms; }
		}

		/// <summary>
		/// Gets a value indicating whether the Windows CNG (bcrypt.dll) functions are available.
		/// </summary>
		public static bool IsBCryptSupported
		{
			get { return OperatingSystem.IsWindows(); }
		}

		/// <summary>
		/// Tells whether the configuration changed since <paramref name="version"/>; when it did,
		/// stores the current revision in <paramref name="version"/> and returns true.
		/// </summary>
		public static bool CheckConfigurationChanged(ref int version)
		{
			int current = configurationVersion;
			if (version == current)
				return false;

			version = current;
			return true;
		}

		/// <summary>
		/// Records that an algorithm outside the platform's validated implementations was used.
		/// </summary>
		public static void RecordUnsafeAlgorithmUse(string algorithmName)
		{
			lock (syncRoot)
			{
				unsafeAlgorithms.Add(algorithmName);
			}
		}

		/// <summary>
		/// Records an assembly whose types are reached by reflection.
		/// </summary>
		public static void RegisterReflectionTarget(Assembly assembly)
		{
			lock (syncRoot)
			{
				reflectionTargets.Add(assembly);
			}
		}

		public static RandomNumberGenerator CreateRandomNumberGenerator()
		{
			return RandomNumberGenerator.Create();
		}

		/// <summary>
		/// Returns <paramref name="count"/> cryptographically strong random bytes.
		/// </summary>
		public static byte[] GetRandomBytes(int count)
		{
			return RandomNumberGenerator.GetBytes(count);
		}

		/// <summary>
		/// Fills the array with cryptographically strong random bytes.
		/// </summary>
		public static void GetRandomBytes(byte[] data)
		{
			RandomNumberGenerator.Fill(data);
		}
	}
}
