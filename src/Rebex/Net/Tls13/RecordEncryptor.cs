using System;

namespace Rebex.Net.Tls13
{
	internal class RecordEncryptor : RecordProtector, IRecordEncryption, IWriteIVSetter, IRecordProtector, IDisposable, IWriteNonceSource
	{
		private readonly AeadEncryptor aeadEncryptor;

		public RecordEncryptor(AeadEncryptor aeadEncryptor)
		{
			this.aeadEncryptor = aeadEncryptor;
		}

		public void SetIV(TrafficIV p)
		{
			ApplyIV((pririvia.tzply<byte>)p);
		}

		public void SetIV(IV p)
		{
			ApplyIV((pririvia.tzply<byte>)p);
		}

		public void UpdateNonce(WriteRecordStatistics writeRecordStatistics)
		{
			CheckStatistics(writeRecordStatistics);
			NonceHelper.ComputeNonce(Iv, NonceBuffer, writeRecordStatistics.SequenceNumber);
		}

		public int Encrypt(pririvia.tzply<byte> data, pririvia.tzply<byte> additionalData, pririvia.tzply<byte> iv, pririvia.tzply<byte> encryptedData, pririvia.tzply<byte> tagSpace)
		{
			return aeadEncryptor.Encrypt(data, additionalData, iv, encryptedData, tagSpace);
		}

		#region Implementation of IDisposable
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
