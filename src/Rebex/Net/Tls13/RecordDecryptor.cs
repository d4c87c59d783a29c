using System;

namespace Rebex.Net.Tls13
{
	internal class RecordDecryptor : RecordProtector, IRecordDecryption, IReadIVSetter, IRecordProtector, IDisposable, IReadNonceSource
	{
		private readonly AeadDecryptor aeadDecryptor;

		public RecordDecryptor(AeadDecryptor aeadDecryptor)
		{
			if (aeadDecryptor == null)
				throw new ArgumentNullException("aeadDecryptor");
			this.aeadDecryptor = aeadDecryptor;
		}

		public void UpdateNonce(ReadRecordStatistics readRecordStatistics)
		{
			CheckStatistics(readRecordStatistics);
			NonceHelper.ComputeNonce(Iv, NonceBuffer, readRecordStatistics.SequenceNumber);
		}

		public void SetIV(IV p)
		{
			ApplyIV((pririvia.tzply<byte>)p);
		}

		public void SetIV(TrafficIV p)
		{
			ApplyIV((pririvia.tzply<byte>)p);
		}

		public int Decrypt(pririvia.tzply<byte> data, pririvia.tzply<byte> additionalData,
			pririvia.tzply<byte> encryptedData, pririvia.tzply<byte> iv, pririvia.tzply<byte> tag)
		{
			return aeadDecryptor.Decrypt(data, additionalData, encryptedData, iv, tag);
		}

		#region Implementation of IDisposable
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
