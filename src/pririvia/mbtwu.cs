using tocrq = Rebex.Net.Tls13.AeadAdditionalData;
using nocpt = Rebex.Net.Tls13.AuthTag;
using mqvco = Rebex.Net.Tls13.TlsUtils;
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
			this.decryptRecord = new Func<tzply<byte>, snefs<bratk>, dkfdl, nxyxe, flzud<mbtwu.agdnh>>(this.sfsoe);
			this.bigEndianReaderPool = bigEndianReaderPool;
		}

		public flzud<dvapn> lkepp(tzply<byte> bytes, snefs<njqrw> recordHeader, snefs<bratk> recordProtection, dkfdl readRecordCounter)
		{
			flzud<dvapn> result;
			try
			{
				result = ((!bytes.ejzto) ? this.Deserialize(bytes, recordHeader, recordProtection, readRecordCounter) : ((flzud<dvapn>)dvapn.evmlh));
			}
			catch (Exception x)
			{
				result = tydyl.oeipm(x);
			}
			return result;
		}

		protected virtual flzud<mbtwu.agdnh> sfsoe(tzply<byte> dataRecord, snefs<bratk> recordProtection, dkfdl readRecordCounter, nxyxe contentType)
		{
			if (!recordProtection.nfdht)
			{
				return new mbtwu.agdnh(dataRecord, contentType, false);
			}
			return this.rtgvj(dataRecord, recordProtection.bxzeb(), readRecordCounter, contentType);
		}

		protected virtual flzud<mbtwu.agdnh> rtgvj(tzply<byte> dataRecord, otnfj cipherSuite, dkfdl readRecordCounter, nxyxe contentType)
		{
			if (contentType == nxyxe.xgrru && dataRecord.igxxi == 2)
			{
				return new mbtwu.agdnh(dataRecord, contentType, false);
			}
			if (contentType == nxyxe.hauqx)
			{
				return new mbtwu.agdnh(dataRecord, contentType, false);
			}
			tocrq additionalData = ishli.akerd(dataRecord.igxxi, contentType, cipherSuite.kszpc());
			nocpt tag = new nocpt(dataRecord.jlatj(dataRecord.igxxi - (int)cipherSuite.ivzqc), cipherSuite.ivzqc);
			mvtep.adifu(cipherSuite.swrlq, cipherSuite.lhnju, readRecordCounter.eccag);
			tzply<byte> plainText = dataRecord.etzdn(0, dataRecord.igxxi - (int)cipherSuite.ivzqc).tjirn();
			try
			{
				cipherSuite.gdahg(plainText, plainText, cipherSuite.lhnju, tag, additionalData);
			}
			catch (Exception ex)
			{
				ThrowHelper.urqrt(ex);
				return tydyl.yunbb(ex);
			}
			if (plainText.igxxi > 16385)
			{
				return tydyl.pilbc("RecordDeserializer/DecryptRecord - TLS inner plain text max size exceeded. The length MUST NOT exceed  2 ^ 14 + 1  bytes.");
			}
			int num = plainText.igxxi - 1;
			while (num >= 0 && plainText[num] == 0)
			{
				num--;
			}
			if (num < 0)
			{
				return tydyl.dmlcd("RecordDeserializer/DecryptRecord - Clear text contains only zero bytes (padding).");
			}
			tzply<byte> bytes = plainText.etzdn(0, num + 1);
			nxyxe innerContentType = (nxyxe)bytes[bytes.igxxi - 1];
			flzud<vyelb> contentTypeCheck = this.kmdln(innerContentType);
			if (contentTypeCheck.xphpp)
			{
				return contentTypeCheck.dubsm;
			}
			return new mbtwu.agdnh(bytes.etzdn(0, bytes.igxxi - 1), innerContentType, true);
		}

		protected virtual flzud<vyelb> ibqnh(ushort cipherTextLength)
		{
			if (!njqrw.uenuk(cipherTextLength))
			{
				return tydyl.pilbc("RecordDeserializer/CheckMaxCipherTextLength - TLS cipher text max size exceeded. The length MUST NOT exceed 2 ^ 14 + 256 bytes.");
			}
			return vyelb.tayck;
		}

		protected virtual flzud<vyelb> kmdln(nxyxe contentType)
		{
			if (mqvco.IsContentType(contentType))
			{
				return vyelb.tayck;
			}
			return tydyl.dmlcd("RecordDeserializer/CheckContentType - Unknown record content type.");
		}

		private flzud<dvapn> Deserialize(tzply<byte> bytes, snefs<njqrw> recordHeader, snefs<bratk> recordProtection, dkfdl readRecordCounter)
		{
			tzply<byte> input = bytes;
			if (input.igxxi < 5)
			{
				return new dvapn(jhimg.wnlol, tzply<byte>.mlqfs, tzply<byte>.mlqfs, input, default(nxyxe), null, snefs<njqrw>.mxgcc, 0);
			}
			njqrw header;
			if (recordHeader.wihny)
			{
				nxyxe contentType;
				sfjwy version;
				ushort length;
				using (zzbec reader = this.bigEndianReaderPool.eavur(input))
				{
					contentType = (nxyxe)reader.chgzi();
					flzud<vyelb> contentTypeCheck = this.kmdln(contentType);
					if (contentTypeCheck.xphpp)
					{
						return contentTypeCheck.dubsm;
					}
					version = (sfjwy)reader.nuioy();
					length = reader.nuioy();
				}
				flzud<vyelb> lengthCheck = this.ibqnh(length);
				if (lengthCheck.xphpp)
				{
					return lengthCheck.dubsm;
				}
				header = new njqrw(contentType, version, length);
			}
			else
			{
				header = recordHeader.bxzeb();
			}
			tzply<byte> body = input.jlatj(5);
			if (body.igxxi < header.mjcgp)
			{
				int cb = header.mjcgp - body.igxxi;
				return new dvapn(jhimg.wnlol, tzply<byte>.mlqfs, tzply<byte>.mlqfs, input, header.nnfrk, null, header, cb);
			}
			tzply<byte> rest = body.jlatj(header.mjcgp);
			flzud<dvapn> result = aadvv.enaoq<mbtwu.agdnh, njqrw, tzply<byte>, tzply<byte>, dvapn>(aadvv.hwpzu<mbtwu.agdnh, mbtwu.agdnh>(aadvv.hwpzu<mbtwu.agdnh, mbtwu.agdnh>(this.decryptRecord(body.etzdn(0, header.mjcgp), recordProtection, readRecordCounter, header.nnfrk), mbtwu.checkMaxPlainTextSize), mbtwu.checkContentTypeAndContentRules), mbtwu.createResult, header, rest, input);
			if (result.uuzwo && result.swmhi.ajzmt != nxyxe.hauqx)
			{
				readRecordCounter.pfsvp();
			}
			if (result.xphpp && !rest.ejzto)
			{
				result = result.dubsm.ssyxq(rest);
			}
			return result;
		}

		private static flzud<dvapn> CreateResult(mbtwu.agdnh decryptRecordResult, njqrw header, tzply<byte> completeRecord, tzply<byte> context)
		{
			return new dvapn(jhimg.bbsac, context.etzdn(0, 5 + decryptRecordResult.nwgvk.igxxi), decryptRecordResult.nwgvk, completeRecord, decryptRecordResult.ptpde, new bool?(decryptRecordResult.nseal), header, 0);
		}

		private static flzud<mbtwu.agdnh> CheckContentTypeAndContentRules(mbtwu.agdnh dataDecrypted)
		{
			return (!dataDecrypted.nwgvk.ejzto || (dataDecrypted.ptpde != nxyxe.xgrru && dataDecrypted.ptpde != nxyxe.lcxqf)) ? ((flzud<mbtwu.agdnh>)dataDecrypted) : tydyl.dmlcd("RecordDeserializer/checkContentTypeAndContentRules - Handshake and alert protocols does not allow empty record.");
		}

		private static flzud<mbtwu.agdnh> CheckMaxPlainTextSize(mbtwu.agdnh dataDecrypted)
		{
			return (dataDecrypted.nwgvk.igxxi <= 16384) ? ((flzud<mbtwu.agdnh>)dataDecrypted) : tydyl.pilbc("RecordDeserializer/checkMaxPlainTextSize - TLS plain text max size exceeded. The length MUST NOT exceed 16384 bytes.");
		}

		private static void CheckReadRecordCounter(dkfdl readRecordCounter)
		{
			if (readRecordCounter == null)
			{
				throw new ArgumentNullException("readRecordCounter");
			}
		}

		private readonly Func<tzply<byte>, snefs<bratk>, dkfdl, nxyxe, flzud<mbtwu.agdnh>> decryptRecord;

		private readonly momci bigEndianReaderPool;

		public const string mrbpo = "TLS cipher text max size exceeded. The length MUST NOT exceed 2 ^ 14 + 256 bytes.";

		public const string runoe = "TLS plain text max size exceeded. The length MUST NOT exceed 16384 bytes.";

		public const string psrih = "TLS inner plain text max size exceeded. The length MUST NOT exceed  2 ^ 14 + 1  bytes.";

		public const string pxgvq = "Clear text contains only zero bytes (padding).";

		public const string izkag = "Unknown record content type.";

		public const string gozeh = "Handshake and alert protocols does not allow empty record.";

		private static readonly shihk<mbtwu.agdnh, flzud<mbtwu.agdnh>> checkMaxPlainTextSize = new shihk<mbtwu.agdnh, flzud<mbtwu.agdnh>>(mbtwu.CheckMaxPlainTextSize);

		private static readonly shihk<mbtwu.agdnh, flzud<mbtwu.agdnh>> checkContentTypeAndContentRules = new shihk<mbtwu.agdnh, flzud<mbtwu.agdnh>>(mbtwu.CheckContentTypeAndContentRules);

		private static readonly Func<mbtwu.agdnh, njqrw, tzply<byte>, tzply<byte>, flzud<dvapn>> createResult = new Func<mbtwu.agdnh, njqrw, tzply<byte>, tzply<byte>, flzud<dvapn>>(mbtwu.CreateResult);

		protected struct agdnh
		{
			public agdnh(tzply<byte> nwgvk, nxyxe ptpde, bool nseal)
			{
				this = default(mbtwu.agdnh);
				this.nwgvk = nwgvk;
				this.ptpde = ptpde;
				this.nseal = nseal;
			}

			[ommug]
			public tzply<byte> nwgvk;

			[ommug]
			public nxyxe ptpde;

			[ommug]
			public bool nseal;
		}
	}
}
