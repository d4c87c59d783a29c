/*
 * The native BCRYPT_OAEP_PADDING_INFO of an RSA encryption: the CNG name of the hash and the
 * label. The block is handed to CNG as the padding info handle, which stays owned by this object.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace pririvia
{
	internal sealed class bkgpv : IDisposable
	{
		private IntPtr algorithmName;

		private IntPtr label;

		private readonly BCryptNative.SafeHGlobalHandle info;

		public bkgpv(HashingAlgorithmId hashAlgorithm, byte[] labelData)
		{
			algorithmName = Marshal.StringToHGlobalUni(hashAlgorithm.ToString());
			BCryptNative.OaepPaddingInfo padding = new BCryptNative.OaepPaddingInfo();
			padding.AlgorithmId = algorithmName;
			if (labelData != null && labelData.Length != 0)
			{
				label = Marshal.AllocHGlobal(labelData.Length);
				Marshal.Copy(labelData, 0, label, labelData.Length);
				padding.Label = label;
				padding.LabelLength = labelData.Length;
			}
			info = new BCryptNative.SafeHGlobalHandle(Marshal.AllocHGlobal(Marshal.SizeOf(typeof(BCryptNative.OaepPaddingInfo))));
			Marshal.StructureToPtr(padding, info.DangerousGetHandle(), false);
		}

		public static explicit operator BCryptNative.SafeHGlobalHandle(bkgpv value)
		{
			return value.info;
		}

		/// <summary>
		/// The CNG name of a signature hash.
		/// </summary>
		internal static string GetCngHashName(SignatureHashAlgorithm hashAlgorithm)
		{
			switch (hashAlgorithm)
			{
			case SignatureHashAlgorithm.MD5:
				return "MD5";
			case SignatureHashAlgorithm.SHA1:
				return "SHA1";
			case SignatureHashAlgorithm.SHA256:
				return "SHA256";
			case SignatureHashAlgorithm.SHA384:
				return "SHA384";
			case SignatureHashAlgorithm.SHA512:
				return "SHA512";
			default:
				throw new CryptographicException("Hash algorithm is not supported for this key.");
			}
		}

		public void Dispose()
		{
			info.Dispose();
			if (label != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(label);
				label = IntPtr.Zero;
			}
			if (algorithmName != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(algorithmName);
				algorithmName = IntPtr.Zero;
			}
		}
	}
}
