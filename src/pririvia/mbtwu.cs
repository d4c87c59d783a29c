/*
 * Parses one TLS record from the front of a byte buffer and, when record protection is given,
 * AEAD-decrypts it and strips the inner padding and content-type byte. lkepp is the entry point.
 * Deserialize reads or reuses the 5-byte header and cuts out the record body. It chains the body
 * through decryptRecord, the plaintext size check, the empty-content check and CreateResult using
 * Tls13ResultHelper. The read counter is advanced after each accepted record unless its result
 * type is hauqx. Input that is too short gives a wnlol result rather than an error.
 */
using AeadAdditionalData = Rebex.Net.Tls13.AeadAdditionalData;
using AuthTag = Rebex.Net.Tls13.AuthTag;
using TlsUtils = Rebex.Net.Tls13.TlsUtils;
using System;
using System.Runtime.CompilerServices;
using Rebex;

namespace pririvia
{
	internal class mbtwu : fxgul
	{
		public mbtwu(momci bigEndianReaderPool)
		{
			if (bigEndianReaderPool == null)
			{
				throw new ArgumentNullException("bigEndianReaderPool");
			}
			// The delegate is bound to the virtual sfsoe once, so an override of sfsoe in a
			// subclass is also the one Deserialize calls.
			this.decryptRecord = new Func<ArraySlice<byte>, Optional<IReadIVSetter>, dkfdl, ContentType, Tls13Result<mbtwu.agdnh>>(this.sfsoe);
			this.bigEndianReaderPool = bigEndianReaderPool;
		}

		public Tls13Result<DeserializeRecordResult> lkepp(ArraySlice<byte> bytes, Optional<njqrw> recordHeader, Optional<IReadIVSetter> recordProtection, dkfdl readRecordCounter)
		{
			Tls13Result<DeserializeRecordResult> result;
			try
			{
				// Empty input returns evmlh without touching the header or the counter. Any
				// exception from parsing or decryption becomes a failure result instead of
				// escaping.
				result = ((!bytes.IsEmpty) ? this.Deserialize(bytes, recordHeader, recordProtection, readRecordCounter) : ((Tls13Result<DeserializeRecordResult>)DeserializeRecordResult.evmlh));
			}
			catch (Exception x)
			{
				result = DataflowFailure.oeipm(x);
			}
			return result;
		}

		protected virtual Tls13Result<mbtwu.agdnh> sfsoe(ArraySlice<byte> dataRecord, Optional<IReadIVSetter> recordProtection, dkfdl readRecordCounter, ContentType contentType)
		{
			// Without record protection the body is returned unchanged and marked as not
			// decrypted.
			if (!recordProtection.HasValue)
			{
				return new mbtwu.agdnh(dataRecord, contentType, false);
			}
			return this.rtgvj(dataRecord, recordProtection.GetValue(), readRecordCounter, contentType);
		}

		protected virtual Tls13Result<mbtwu.agdnh> rtgvj(ArraySlice<byte> dataRecord, otnfj cipherSuite, dkfdl readRecordCounter, ContentType contentType)
		{
			// Two cases pass through undecrypted even when protection is set: an xgrru record of
			// exactly 2 bytes, and any hauqx record.
			if (contentType == ContentType.xgrru && dataRecord.Count == 2)
			{
				return new mbtwu.agdnh(dataRecord, contentType, false);
			}
			if (contentType == ContentType.hauqx)
			{
				return new mbtwu.agdnh(dataRecord, contentType, false);
			}
			// The additional data uses the full ciphertext length, tag included. The tag is the
			// last ivzqc bytes of the record.
			AeadAdditionalData additionalData = ishli.akerd(dataRecord.Count, contentType, cipherSuite.kszpc());
			AuthTag tag = new AuthTag(dataRecord.Skip(dataRecord.Count - (int)cipherSuite.ivzqc), cipherSuite.ivzqc);
			// mvtep.adifu gets swrlq, lhnju and the counter value before gdahg runs, and gdahg
			// then receives lhnju, so this call must come first.
			mvtep.adifu(cipherSuite.swrlq, cipherSuite.lhnju, readRecordCounter.eccag);
			// The record minus its tag is decrypted in place, because the same slice is passed as
			// both input and output.
			ArraySlice<byte> plainText = dataRecord.Slice(0, dataRecord.Count - (int)cipherSuite.ivzqc).tjirn();
			try
			{
				cipherSuite.gdahg(plainText, plainText, cipherSuite.lhnju, tag, additionalData);
			}
			catch (Exception ex)
			{
				ThrowHelper.urqrt(ex);
				return DataflowFailure.yunbb(ex);
			}
			// The inner plaintext may hold 16384 content bytes plus one content-type byte, hence
			// the 16385 limit.
			if (plainText.Count > 16385)
			{
				return DataflowFailure.pilbc("RecordDeserializer/DecryptRecord - TLS inner plain text max size exceeded. The length MUST NOT exceed  2 ^ 14 + 1  bytes.");
			}
			// Scans back over trailing zero padding to the last non-zero byte, which is the inner
			// content type. For A B T 0 0, num stops at 2, T becomes the type and A B the content.
			int num = plainText.Count - 1;
			while (num >= 0 && plainText[num] == 0)
			{
				num--;
			}
			// A plaintext made only of zeros has no content-type byte and is rejected.
			if (num < 0)
			{
				return DataflowFailure.dmlcd("RecordDeserializer/DecryptRecord - Clear text contains only zero bytes (padding).");
			}
			ArraySlice<byte> bytes = plainText.Slice(0, num + 1);
			ContentType innerContentType = (ContentType)bytes[bytes.Count - 1];
			Tls13Result<VoidResult> contentTypeCheck = this.kmdln(innerContentType);
			if (contentTypeCheck.IsError)
			{
				return contentTypeCheck.Error;
			}
			// Only this path sets the decrypted flag to true.
			return new mbtwu.agdnh(bytes.Slice(0, bytes.Count - 1), innerContentType, true);
		}

		protected virtual Tls13Result<VoidResult> ibqnh(ushort cipherTextLength)
		{
			// The ciphertext length limit itself is decided by njqrw.uenuk; this method only turns
			// a refusal into a failure.
			if (!njqrw.uenuk(cipherTextLength))
			{
				return DataflowFailure.pilbc("RecordDeserializer/CheckMaxCipherTextLength - TLS cipher text max size exceeded. The length MUST NOT exceed 2 ^ 14 + 256 bytes.");
			}
			return VoidResult.tayck;
		}

		protected virtual Tls13Result<VoidResult> kmdln(ContentType contentType)
		{
			if (TlsUtils.IsContentType(contentType))
			{
				return VoidResult.tayck;
			}
			return DataflowFailure.dmlcd("RecordDeserializer/CheckContentType - Unknown record content type.");
		}

		private Tls13Result<DeserializeRecordResult> Deserialize(ArraySlice<byte> bytes, Optional<njqrw> recordHeader, Optional<IReadIVSetter> recordProtection, dkfdl readRecordCounter)
		{
			ArraySlice<byte> input = bytes;
			// Fewer than 5 bytes cannot hold a header. The whole input is returned in the field
			// that otherwise holds the bytes after the record, with a missing count of 0.
			if (input.Count < 5)
			{
				return new DeserializeRecordResult(jhimg.wnlol, ArraySlice<byte>.Empty, ArraySlice<byte>.Empty, input, default(ContentType), null, Optional<njqrw>.None, 0);
			}
			njqrw header;
			// A header supplied by the caller is used as is, so the content-type and length checks
			// done when reading the header here are skipped.
			if (recordHeader.IsEmpty)
			{
				ContentType contentType;
				TlsProtocolVersion version;
				ushort length;
				using (BigEndianDataReader reader = this.bigEndianReaderPool.eavur(input))
				{
					// The header is read as a 1-byte content type, a 2-byte version and a 2-byte
					// length.
					contentType = (ContentType)reader.chgzi();
					Tls13Result<VoidResult> contentTypeCheck = this.kmdln(contentType);
					if (contentTypeCheck.IsError)
					{
						return contentTypeCheck.Error;
					}
					version = (TlsProtocolVersion)reader.ReadUInt16();
					length = reader.ReadUInt16();
				}
				Tls13Result<VoidResult> lengthCheck = this.ibqnh(length);
				if (lengthCheck.IsError)
				{
					return lengthCheck.Error;
				}
				header = new njqrw(contentType, version, length);
			}
			else
			{
				header = recordHeader.GetValue();
			}
			ArraySlice<byte> body = input.Skip(5);
			// If the body is short, the result says how many bytes are still missing. A header
			// length of 100 with 60 body bytes gives 40.
			if (body.Count < header.mjcgp)
			{
				int cb = header.mjcgp - body.Count;
				return new DeserializeRecordResult(jhimg.wnlol, ArraySlice<byte>.Empty, ArraySlice<byte>.Empty, input, header.nnfrk, null, header, cb);
			}
			ArraySlice<byte> rest = body.Skip(header.mjcgp);
			// CreateResult receives the bytes after this record as its completeRecord argument and
			// the whole input as context.
			Tls13Result<DeserializeRecordResult> result = Tls13ResultHelper.enaoq<mbtwu.agdnh, njqrw, ArraySlice<byte>, ArraySlice<byte>, DeserializeRecordResult>(Tls13ResultHelper.hwpzu<mbtwu.agdnh, mbtwu.agdnh>(Tls13ResultHelper.hwpzu<mbtwu.agdnh, mbtwu.agdnh>(this.decryptRecord(body.Slice(0, header.mjcgp), recordProtection, readRecordCounter, header.nnfrk), mbtwu.checkMaxPlainTextSize), mbtwu.checkContentTypeAndContentRules), mbtwu.createResult, header, rest, input);
			// A record whose result type is hauqx does not advance the read counter, just as rtgvj
			// passes hauqx records through undecrypted.
			if (result.IsValue && result.Value.ajzmt != ContentType.hauqx)
			{
				readRecordCounter.pfsvp();
			}
			// On failure, any bytes after this record are attached to the error through ssyxq.
			if (result.IsError && !rest.IsEmpty)
			{
				result = result.Error.ssyxq(rest);
			}
			return result;
		}

		private static Tls13Result<DeserializeRecordResult> CreateResult(mbtwu.agdnh decryptRecordResult, njqrw header, ArraySlice<byte> completeRecord, ArraySlice<byte> context)
		{
			// The consumed slice is the first 5 + content-length bytes of the input, where content
			// length is measured on the decrypted content, not the ciphertext.
			return new DeserializeRecordResult(jhimg.bbsac, context.Slice(0, 5 + decryptRecordResult.nwgvk.Count), decryptRecordResult.nwgvk, completeRecord, decryptRecordResult.ptpde, new bool?(decryptRecordResult.nseal), header, 0);
		}

		private static Tls13Result<mbtwu.agdnh> CheckContentTypeAndContentRules(mbtwu.agdnh dataDecrypted)
		{
			// Empty content is refused only for the xgrru and lcxqf types. Any other type may be
			// empty.
			return (!dataDecrypted.nwgvk.IsEmpty || (dataDecrypted.ptpde != ContentType.xgrru && dataDecrypted.ptpde != ContentType.lcxqf)) ? ((Tls13Result<mbtwu.agdnh>)dataDecrypted) : DataflowFailure.dmlcd("RecordDeserializer/checkContentTypeAndContentRules - Handshake and alert protocols does not allow empty record.");
		}

		private static Tls13Result<mbtwu.agdnh> CheckMaxPlainTextSize(mbtwu.agdnh dataDecrypted)
		{
			// This check runs after padding and the inner type byte are removed, so the limit is
			// 16384 rather than 16385.
			return (dataDecrypted.nwgvk.Count <= 16384) ? ((Tls13Result<mbtwu.agdnh>)dataDecrypted) : DataflowFailure.pilbc("RecordDeserializer/checkMaxPlainTextSize - TLS plain text max size exceeded. The length MUST NOT exceed 16384 bytes.");
		}

		private static void CheckReadRecordCounter(dkfdl readRecordCounter)
		{
			if (readRecordCounter == null)
			{
				throw new ArgumentNullException("readRecordCounter");
			}
		}

		private readonly Func<ArraySlice<byte>, Optional<IReadIVSetter>, dkfdl, ContentType, Tls13Result<mbtwu.agdnh>> decryptRecord;

		private readonly momci bigEndianReaderPool;

		public const string mrbpo = "TLS cipher text max size exceeded. The length MUST NOT exceed 2 ^ 14 + 256 bytes.";

		public const string runoe = "TLS plain text max size exceeded. The length MUST NOT exceed 16384 bytes.";

		public const string psrih = "TLS inner plain text max size exceeded. The length MUST NOT exceed  2 ^ 14 + 1  bytes.";

		public const string pxgvq = "Clear text contains only zero bytes (padding).";

		public const string izkag = "Unknown record content type.";

		public const string gozeh = "Handshake and alert protocols does not allow empty record.";

		private static readonly shihk<mbtwu.agdnh, Tls13Result<mbtwu.agdnh>> checkMaxPlainTextSize = new shihk<mbtwu.agdnh, Tls13Result<mbtwu.agdnh>>(mbtwu.CheckMaxPlainTextSize);

		private static readonly shihk<mbtwu.agdnh, Tls13Result<mbtwu.agdnh>> checkContentTypeAndContentRules = new shihk<mbtwu.agdnh, Tls13Result<mbtwu.agdnh>>(mbtwu.CheckContentTypeAndContentRules);

		private static readonly Func<mbtwu.agdnh, njqrw, ArraySlice<byte>, ArraySlice<byte>, Tls13Result<DeserializeRecordResult>> createResult = new Func<mbtwu.agdnh, njqrw, ArraySlice<byte>, ArraySlice<byte>, Tls13Result<DeserializeRecordResult>>(mbtwu.CreateResult);

		/// <summary>
		/// Output of the decrypt step: the content bytes, their content type, and whether they came
		/// from AEAD decryption.
		/// </summary>
		protected struct agdnh
		{
			public agdnh(ArraySlice<byte> nwgvk, ContentType ptpde, bool nseal)
			{
				this = default(mbtwu.agdnh);
				this.nwgvk = nwgvk;
				this.ptpde = ptpde;
				this.nseal = nseal;
			}

			[ommug]
			public ArraySlice<byte> nwgvk;

			[ommug]
			public ContentType ptpde;

			[ommug]
			public bool nseal;
		}
	}
}
