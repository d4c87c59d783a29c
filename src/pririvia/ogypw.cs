/*
 * The native BCRYPT_PKCS1_PADDING_INFO of an RSA signature: the CNG name of the hash, or none for
 * the bare MD5+SHA-1 hash, which is signed without a DigestInfo.
 */
using System;
using System.Runtime.InteropServices;
using Rebex.Security.Certificates;

namespace pririvia
{
	internal sealed class ogypw : IDisposable
	{
		private IntPtr algorithmName;

		private IntPtr info;

		public ogypw(SignatureHashAlgorithm hashAlgorithm)
		{
			string name = (hashAlgorithm == SignatureHashAlgorithm.MD5SHA1) ? null : bkgpv.GetCngHashName(hashAlgorithm);
			algorithmName = (name != null) ? Marshal.StringToHGlobalUni(name) : IntPtr.Zero;
			BCryptNative.Pkcs1PaddingInfo padding = new BCryptNative.Pkcs1PaddingInfo();
			padding.AlgorithmId = algorithmName;
			info = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(BCryptNative.Pkcs1PaddingInfo)));
			Marshal.StructureToPtr(padding, info, false);
		}

		/// <summary>
		/// Gets the address of the padding info.
		/// </summary>
		public IntPtr yujvl()
		{
			return info;
		}

		public void Dispose()
		{
			if (info != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(info);
				info = IntPtr.Zero;
			}
			if (algorithmName != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(algorithmName);
				algorithmName = IntPtr.Zero;
			}
		}
	}
}
