/*
 * Base class for the record encryptor and decryptor. It owns the current IV, a nonce buffer sized
 * to match the IV, and a 5-byte additional-data buffer registered with SecureBufferRegistry.
 * Subclasses set the IV through ApplyIV and compute the nonce into NonceBuffer; disposal releases
 * the additional-data buffer.
 */
using IRecordProtector = pririvia.npesy;
using System;
using System.Diagnostics;

namespace Rebex.Net.Tls13
{
	internal class RecordProtector : IRecordProtector, IDisposable
	{
		private readonly SecureBuffer additionalData;
		private pririvia.ArraySlice<byte> iv;
		private bool disposed;
		private pririvia.ArraySlice<byte> nonce;

		public RecordProtector()
		{
			// Five bytes is the size of a TLS record header, which TLS 1.3 uses as AEAD additional
			// data.
			additionalData = SecureBufferRegistry.Instance.Register((pririvia.ArraySlice<byte>)new byte[5]);
			disposed = false;
		}

		protected pririvia.ArraySlice<byte> NonceBuffer
		{
			get { return nonce; }
			set { nonce = value; }
		}

		public pririvia.ArraySlice<byte> Iv
		{
			get { return iv; }
			set { iv = value; }
		}

		public SecureBuffer GetAdditionalData()
		{
			return additionalData;
		}

		public pririvia.ArraySlice<byte> Nonce
		{
			get { return nonce; }
		}

		public void Dispose()
		{
			if (disposed)
				return;
			OnDispose(true);
			disposed = true;
		}

		/// <summary>
		/// Each read builds a new state object instead of returning a stored one.
		/// </summary>
		public RecordProtectorState State { get { return new RecordProtectorState(16); } }

		pririvia.ArraySlice<byte> IRecordProtector.swrlq { get { return iv; } }

		pririvia.ArraySlice<byte> IRecordProtector.lhnju { get { return nonce; } }

		SecureBuffer IRecordProtector.kszpc()
		{
			return additionalData;
		}

		protected virtual void OnDispose(bool disposing)
		{
			SecureBufferRegistry.Instance.Release(additionalData);
		}

		[Conditional("DEBUG")]
		protected virtual void OnDisposeCheck()
		{
			if (disposed)
				pririvia.ThrowHelper.ThrowObjectDisposed(GetType());
		}

		protected void ApplyIV(pririvia.ArraySlice<byte> p)
		{
			iv = p;
			// The nonce is reallocated only when the IV length changes. Moving from one 12-byte IV
			// to another keeps the same buffer and its old bytes until the nonce is recomputed.
			if (nonce.Count != iv.Count)
				nonce = (pririvia.ArraySlice<byte>)new byte[iv.Count];
		}
	}
}
