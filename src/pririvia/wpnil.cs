/*
 * Base of the keys held by Windows NCrypt (ncrypt.dll): a provider handle and a key handle, both
 * freed on Dispose. Signing and verification hand the input to NCryptSignHash and
 * NCryptVerifySignature, with the ML-DSA context from the signature parameters when one is
 * given; key properties and exported key blobs are read through NCryptGetProperty and
 * NCryptExportKey. A key from a certificate store tells its key container through the
 * getCspParameters callback.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
	[SecuritySafeCritical]
	[tjodl("windows")]
	internal abstract class wpnil : ISignerInternal, IDisposable
	{
		private const int StatusSuccess = 0;

		private const int StatusBadSignature = unchecked((int)0x80090006);

		private const int StatusInvalidParameter = unchecked((int)0x80090027);

		private const int StatusBufferTooSmall = unchecked((int)0x80090028);

		private readonly AsymmetricKeyAlgorithmId algorithm;

		private readonly Func<CspParameters> getCspParameters;

		private readonly bool isPrivateKey;

		private IntPtr providerHandle;

		private IntPtr keyHandle;

		private bool disposed;

		protected wpnil(AsymmetricKeyAlgorithmId algorithm, IntPtr providerHandle, IntPtr keyHandle, Func<CspParameters> getCspParameters, bool isPrivateKey)
		{
			if (keyHandle == IntPtr.Zero)
			{
				throw new ArgumentNullException("keyHandle");
			}
			this.algorithm = algorithm;
			this.providerHandle = providerHandle;
			this.keyHandle = keyHandle;
			this.getCspParameters = getCspParameters;
			this.isPrivateKey = isPrivateKey;
		}

		public AsymmetricKeyAlgorithmId AlgorithmId
		{
			get { return algorithm; }
		}

		public abstract PublicKeyInfo GetPublicKeyInfo();

		public virtual PrivateKeyInfo GetPrivateKeyInfo(bool exportable)
		{
			throw new CryptographicException("Private key export is not supported for this key.");
		}

		public virtual CspParameters GetCapiParameters()
		{
			gxiiz();
			return (getCspParameters != null) ? getCspParameters() : null;
		}

		public virtual bool obvtf(SignatureParameters parameters)
		{
			gxiiz();
			return isPrivateKey;
		}

		public virtual byte[] SignHash(byte[] hash, SignatureParameters parameters)
		{
			return hflmr(hash, parameters);
		}

		public virtual bool VerifyHash(byte[] hash, byte[] signature, SignatureParameters parameters)
		{
			return mbmyp(hash, signature, parameters);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposed)
			{
				return;
			}
			disposed = true;
			if (keyHandle != IntPtr.Zero)
			{
				NCryptFreeObject(keyHandle);
				keyHandle = IntPtr.Zero;
			}
			if (providerHandle != IntPtr.Zero)
			{
				NCryptFreeObject(providerHandle);
				providerHandle = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Throws when the key was disposed.
		/// </summary>
		protected void gxiiz()
		{
			if (disposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
		}

		/// <summary>
		/// Reads a string property of the key, e.g. "ParameterSetName".
		/// </summary>
		protected string xrwxl(string propertyName)
		{
			gxiiz();
			int size;
			CheckStatus(NCryptGetProperty(keyHandle, propertyName, null, 0, out size, 0));
			byte[] value = new byte[size];
			CheckStatus(NCryptGetProperty(keyHandle, propertyName, value, value.Length, out size, 0));
			return Encoding.Unicode.GetString(value, 0, size).TrimEnd('\0');
		}

		/// <summary>
		/// Exports a key blob of the given type; a private one needs the private key. The buffer
		/// starts at sizeHint bytes and grows when NCrypt asks for more.
		/// </summary>
		protected byte[] vvvdo(bool publicPart, string blobType, BCryptNative.BCryptBufferDesc? parameters, int sizeHint)
		{
			gxiiz();
			if (!publicPart && !isPrivateKey)
			{
				throw new InvalidOperationException("Private key not available.");
			}

			IntPtr parameterList = IntPtr.Zero;
			try
			{
				if (parameters.HasValue)
				{
					parameterList = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(BCryptNative.BCryptBufferDesc)));
					Marshal.StructureToPtr(parameters.Value, parameterList, false);
				}

				byte[] blob = new byte[sizeHint];
				int size;
				int status = NCryptExportKey(keyHandle, IntPtr.Zero, blobType, parameterList, blob, blob.Length, out size, 0);
				if (status == StatusBufferTooSmall)
				{
					blob = new byte[size];
					status = NCryptExportKey(keyHandle, IntPtr.Zero, blobType, parameterList, blob, blob.Length, out size, 0);
				}
				CheckStatus(status);
				if (size != blob.Length)
				{
					Array.Resize(ref blob, size);
				}
				return blob;
			}
			finally
			{
				if (parameterList != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(parameterList);
				}
			}
		}

		/// <summary>
		/// Signs the input as it is.
		/// </summary>
		protected byte[] hflmr(byte[] data, SignatureParameters parameters)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			gxiiz();
			if (!isPrivateKey)
			{
				throw new InvalidOperationException("Private key not available.");
			}

			using (bzleg padding = CreatePadding(parameters))
			{
				IntPtr paddingPointer = (padding != null) ? padding.txhyh() : IntPtr.Zero;
				int flags = (padding != null) ? (int)BCryptNative.PadPqDsa : 0;
				int size;
				CheckStatus(NCryptSignHash(keyHandle, paddingPointer, data, data.Length, null, 0, out size, flags));
				byte[] signature = new byte[size];
				CheckStatus(NCryptSignHash(keyHandle, paddingPointer, data, data.Length, signature, signature.Length, out size, flags));
				if (size != signature.Length)
				{
					Array.Resize(ref signature, size);
				}
				return signature;
			}
		}

		/// <summary>
		/// Verifies a signature of the input as it is.
		/// </summary>
		protected bool mbmyp(byte[] data, byte[] signature, SignatureParameters parameters)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			if (signature == null)
			{
				throw new ArgumentNullException("signature");
			}
			gxiiz();

			using (bzleg padding = CreatePadding(parameters))
			{
				IntPtr paddingPointer = (padding != null) ? padding.txhyh() : IntPtr.Zero;
				int flags = (padding != null) ? (int)BCryptNative.PadPqDsa : 0;
				int status = NCryptVerifySignature(keyHandle, paddingPointer, data, data.Length, signature, signature.Length, flags);
				if (status == StatusBadSignature || status == StatusInvalidParameter)
				{
					return false;
				}
				CheckStatus(status);
				return true;
			}
		}

		private static bzleg CreatePadding(SignatureParameters parameters)
		{
			if (parameters != null && parameters.Context != null)
			{
				return fhhzj.tthvc(parameters.Context);
			}
			return null;
		}

		private static void CheckStatus(int status)
		{
			if (status != StatusSuccess)
			{
				throw new CryptographicException(status);
			}
		}

		[DllImport("ncrypt.dll")]
		private static extern int NCryptFreeObject(IntPtr hObject);

		[DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
		private static extern int NCryptGetProperty(IntPtr hObject, string pszProperty, [Out] byte[] pbOutput, int cbOutput, out int pcbResult, int dwFlags);

		[DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
		private static extern int NCryptExportKey(IntPtr hKey, IntPtr hExportKey, string pszBlobType, IntPtr pParameterList, [Out] byte[] pbOutput, int cbOutput, out int pcbResult, int dwFlags);

		[DllImport("ncrypt.dll")]
		private static extern int NCryptSignHash(IntPtr hKey, IntPtr pPaddingInfo, byte[] pbHashValue, int cbHashValue, [Out] byte[] pbSignature, int cbSignature, out int pcbResult, int dwFlags);

		[DllImport("ncrypt.dll")]
		private static extern int NCryptVerifySignature(IntPtr hKey, IntPtr pPaddingInfo, byte[] pbHashValue, int cbHashValue, byte[] pbSignature, int cbSignature, int dwFlags);
	}
}
