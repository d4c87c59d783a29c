/*
 * Encrypts outgoing TLS 1.3 records. It mirrors RecordDecryptor on the write side, wrapping an
 * AeadEncryptor and using RecordProtector for IV, nonce and additional-data storage. SetIV stores
 * the traffic IV and resizes the nonce buffer when needed. UpdateNonce fills that buffer from the
 * IV and a value from the write statistics, and Encrypt and the interface members forward to the
 * encryptor.
 */
using IRecordEncryption = pririvia.oihmz;
using IWriteIVSetter = pririvia.IWriteIVSetter;
using IRecordProtector = pririvia.npesy;
using TrafficIV = pririvia.cuusc;
using WriteRecordStatistics = pririvia.pcoaz;
using System;

namespace Rebex.Net.Tls13
{
	internal class RecordEncryptor : RecordProtector, IRecordEncryption, IWriteIVSetter, IRecordProtector, IDisposable, IWriteNonceSource
	{
		private readonly AeadEncryptor aeadEncryptor;

		public RecordEncryptor(AeadEncryptor aeadEncryptor)
		{
			// No null check is made here, so a null encryptor fails only when it is first used or
			// disposed.
			this.aeadEncryptor = aeadEncryptor;
		}

		public void SetIV(TrafficIV p)
		{
			ApplyIV((pririvia.ArraySlice<byte>)p);
		}

		public void SetIV(IV p)
		{
			ApplyIV((pririvia.ArraySlice<byte>)p);
		}

		public void UpdateNonce(WriteRecordStatistics writeRecordStatistics)
		{
			CheckStatistics(writeRecordStatistics);
			// SetIV must run first so that NonceBuffer has the IV's length.
			pririvia.mvtep.adifu(Iv, NonceBuffer, writeRecordStatistics.pmcuv);
		}

		public int Encrypt(pririvia.ArraySlice<byte> data, pririvia.ArraySlice<byte> additionalData, pririvia.ArraySlice<byte> iv, pririvia.ArraySlice<byte> encryptedData, pririvia.ArraySlice<byte> tagSpace)
		{
			return aeadEncryptor.Encrypt(data, additionalData, iv, encryptedData, tagSpace);
		}

		MessageLength IRecordEncryption.ivzqc
		{
			get { return new MessageLength(aeadEncryptor.TagLength); }
		}

		int IRecordEncryption.xvebf(pririvia.ArraySlice<byte> data, pririvia.ArraySlice<byte> encryptedData, pririvia.ArraySlice<byte> nonce, pririvia.ArraySlice<byte> tagSpace, AeadAdditionalData additionalData)
		{
			// The interface order (data, encryptedData, nonce, tagSpace, additionalData) is
			// remapped to Encrypt's order (data, additionalData, iv, encryptedData, tagSpace).
			return Encrypt(data, additionalData, nonce, encryptedData, tagSpace);
		}

		void pririvia.isycf.ntdoi(TrafficIV p)
		{
			SetIV(p);
		}

		void pririvia.bchqb.nhcgg(IV p)
		{
			SetIV(p);
		}

		#region Implementation of IDisposable
		/// <summary>
		/// The encryptor is released first, then the base releases the additional-data buffer.
		/// </summary>
		protected override void OnDispose(bool disposing)
		{
			if (disposing)
				aeadEncryptor.Dispose();
			base.OnDispose(disposing);
		}
		#endregion

		private static void CheckStatistics(WriteRecordStatistics writeRecordStatistics)
		{
			if (writeRecordStatistics == null)
				throw new ArgumentNullException("writeRecordStatistics");
		}
	}
}
