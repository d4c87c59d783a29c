/*
 * Decrypts incoming TLS 1.3 records by wrapping an AeadDecryptor, with the IV and nonce storage
 * inherited from RecordProtector. SetIV stores the traffic IV and sizes the nonce buffer.
 * UpdateNonce then has a helper fill that buffer from the IV and a value from the read statistics.
 * Decrypt and the interface members only forward to the AEAD decryptor, reordering arguments.
 * Disposal releases the decryptor and then the base class's additional-data buffer.
 */
using IRecordDecryption = pririvia.otnfj;
using IReadIVSetter = pririvia.IReadIVSetter;
using IRecordProtector = pririvia.npesy;
using TrafficIV = pririvia.cuusc;
using ReadRecordStatistics = pririvia.dkfdl;
using System;

namespace Rebex.Net.Tls13
{
	internal class RecordDecryptor : RecordProtector, IRecordDecryption, IReadIVSetter, IRecordProtector, IDisposable, IReadNonceSource
	{
		private readonly AeadDecryptor aeadDecryptor;

		public RecordDecryptor(AeadDecryptor aeadDecryptor)
		{
			// The null check keeps the field non-null for Decrypt and disposal.
			if (aeadDecryptor == null)
				throw new ArgumentNullException("aeadDecryptor");
			this.aeadDecryptor = aeadDecryptor;
		}

		public void UpdateNonce(ReadRecordStatistics readRecordStatistics)
		{
			CheckStatistics(readRecordStatistics);
			// Call SetIV first; before that, Iv and NonceBuffer are default slices.
			pririvia.mvtep.adifu(Iv, NonceBuffer, readRecordStatistics.eccag);
		}

		public void SetIV(IV p)
		{
			ApplyIV((pririvia.ArraySlice<byte>)p);
		}

		public void SetIV(TrafficIV p)
		{
			ApplyIV((pririvia.ArraySlice<byte>)p);
		}

		public int Decrypt(pririvia.ArraySlice<byte> data, pririvia.ArraySlice<byte> additionalData,
			pririvia.ArraySlice<byte> encryptedData, pririvia.ArraySlice<byte> iv, pririvia.ArraySlice<byte> tag)
		{
			return aeadDecryptor.Decrypt(data, additionalData, encryptedData, iv, tag);
		}

		MessageLength IRecordDecryption.ivzqc
		{
			// The length reported here is the AEAD tag length.
			get { return new MessageLength(aeadDecryptor.TagLength); }
		}

		int IRecordDecryption.gdahg(pririvia.ArraySlice<byte> encryptedData, pririvia.ArraySlice<byte> data, pririvia.ArraySlice<byte> nonce, AuthTag tag, AeadAdditionalData additionalData)
		{
			// The interface passes encrypted data first, while Decrypt takes the output buffer
			// first, so the two are swapped here.
			return Decrypt(data, additionalData, encryptedData, nonce, tag);
		}

		void pririvia.jvepg.jjroq(TrafficIV p)
		{
			SetIV(p);
		}

		void IReadIVSetter.glbro(IV p)
		{
			SetIV(p);
		}

		#region Implementation of IDisposable
		/// <summary>
		/// The decryptor is disposed only on an explicit dispose, but the base call always runs to
		/// release the additional-data buffer.
		/// </summary>
		protected override void OnDispose(bool disposing)
		{
			if (disposing)
				aeadDecryptor.Dispose();
			base.OnDispose(disposing);
		}
		#endregion

		private static void CheckStatistics(ReadRecordStatistics readRecordStatistics)
		{
			if (readRecordStatistics == null)
				throw new ArgumentNullException("readRecordStatistics");
		}
	}
}
