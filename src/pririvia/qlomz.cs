/*
 * An open CNG algorithm provider, by algorithm name. It stands wherever CNG wants the provider
 * handle, and closes the provider on Dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace pririvia
{
	[tjodl("windows")]
	internal sealed class qlomz : IDisposable
	{
		private readonly BCryptNative.SafeAlgorithmHandle handle;

		public qlomz(string algorithm)
		{
			BCryptNative.CheckStatus(BCryptNative.BCryptOpenAlgorithmProvider(out handle, algorithm, null, 0));
		}

		public static implicit operator BCryptNative.SafeAlgorithmHandle(qlomz value)
		{
			return (value != null) ? value.handle : null;
		}

		public static implicit operator SafeHandle(qlomz value)
		{
			return (value != null) ? value.handle : null;
		}

		public void Dispose()
		{
			handle.Dispose();
		}
	}
}
