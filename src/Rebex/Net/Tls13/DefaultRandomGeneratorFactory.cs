/*
 * Supplies random bytes and random 32-bit values to the TLS 1.3 code from CryptoHelper, and
 * refuses use after disposal. GetUInt32 draws four bytes through GetRandomBytes, and NextValue
 * reduces that value modulo the requested range.
 */
using IRandomGeneratorFactory = pririvia.nfahe;
using System;
using Rebex.Security.Cryptography;

namespace Rebex.Net.Tls13
{
	internal class DefaultRandomGeneratorFactory : IRandomGeneratorFactory, IDisposable
	{
		#region Dispose

		private bool disposed;

		#endregion

		public pririvia.ArraySlice<byte> GetRandomBytes(int numberOfBytes)
		{
			OnDisposeCheck();
			// A zero or negative count throws instead of returning an empty slice.
			if (numberOfBytes <= 0)
				throw new ArgumentOutOfRangeException("numberOfBytes");
			return (pririvia.ArraySlice<byte>)CryptoHelper.GetRandomBytes(numberOfBytes);
		}

		public UInt32 GetUInt32()
		{
			return BitConverter.ToUInt32(GetRandomBytes(sizeof(UInt32)).Array, 0);
		}

		public UInt32 NextValue(UInt32 maxDistinctValues)
		{
			// The result lies in 0 to maxDistinctValues-1, so 10 gives 0..9; a zero argument
			// throws DivideByZeroException.
			return GetUInt32() % maxDistinctValues;
		}


		uint IRandomGeneratorFactory.suigs(uint maxDistinctValues)
		{
			return NextValue(maxDistinctValues);
		}

		#region Disposable

		public void Dispose()
		{
			if (disposed)
				return;
			OnDispose(true);
			disposed = true;
		}

		protected void OnDispose(bool disposing)
		{
		}

		protected virtual void OnDisposeCheck()
		{
			if (disposed)
				pririvia.ThrowHelper.ThrowObjectDisposed(GetType());
		}
		#endregion
	}
}
