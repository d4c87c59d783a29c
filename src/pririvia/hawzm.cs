/*
 * The native BCRYPT_PSS_PADDING_INFO of an RSA signature: the CNG name of the hash and the salt
 * length in bytes.
 */
using System;
using System.Runtime.InteropServices;
using Rebex.Security.Certificates;

namespace pririvia
{
	internal sealed class hawzm : IDisposable
	{
		private IntPtr algorithmName;

		private IntPtr info;

		public hawzm(SignatureHashAlgorithm hashAlgorithm, int saltLength)
		{
			algorithmName = Marshal.StringToHGlobalUni(bkgpv.GetCngHashName(hashAlgorithm));
			BCryptNative.PssPaddingInfo padding = new BCryptNative.PssPaddingInfo();
			padding.AlgorithmId = algorithmName;
			padding.SaltLength = saltLength;
			info = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(BCryptNative.PssPaddingInfo)));
			Marshal.StructureToPtr(padding, info, false);
		}

		/// <summary>
		/// Gets the address of the padding info.
		/// </summary>
		public IntPtr dvpds()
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
