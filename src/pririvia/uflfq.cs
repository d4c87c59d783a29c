/*
 * Splits a payload into TLS records of at most 16384 content bytes each and writes them, plain or
 * AEAD-protected, into one pooled buffer. yhckz repeats CreateHeader, CreateRecord, WriteRecord
 * and SkipWritten until the payload is used up or a step fails. The write counter advances once
 * per written record. An empty payload still produces one record because the loop body runs at
 * least once. The result holds the written bytes and the number of records, and qxdan turns
 * exceptions into failure results.
 */
using AeadAdditionalData = Rebex.Net.Tls13.AeadAdditionalData;
using System;
using System.Runtime.CompilerServices;
using Rebex;

namespace pririvia
{
	internal class uflfq : iecez, IDisposable
	{
		public uflfq(nfahe randomBytesGenerator)
		{
			if (randomBytesGenerator == null)
			{
				throw new ArgumentNullException("randomBytesGenerator");
			}
			this.randomBytesGenerator = randomBytesGenerator;
		}

		public Tls13Result<sjivi> otsox(ArraySlice<byte> payload, ContentType contentType, Optional<IWriteIVSetter> recordProtection, pcoaz writeRecordCounter)
		{
			// Uses ksvou as the record version.
			return this.qxdan(payload, contentType, TlsProtocolVersion.ksvou, recordProtection, writeRecordCounter);
		}

		public Tls13Result<sjivi> qxdan(ArraySlice<byte> payload, ContentType contentType, TlsProtocolVersion version, Optional<IWriteIVSetter> recordProtection, pcoaz writeRecordCounter)
		{
			Tls13Result<sjivi> result;
			try
			{
				result = this.yhckz(payload, contentType, recordProtection, writeRecordCounter, version);
			}
			catch (Exception x)
			{
				result = DataflowFailure.oeipm(x);
			}
			return result;
		}

		protected virtual Tls13Result<sjivi> yhckz(ArraySlice<byte> payload, ContentType contentType, Optional<IWriteIVSetter> recordProtection, pcoaz writeRecordCounter, TlsProtocolVersion version)
		{
			// The buffer allows each record 256 bytes of expansion plus its 5-byte header. A
			// 20000-byte payload gives 2 records and 20000 + 512 + 10 = 20522 bytes. An empty
			// payload reserves 4096 + 256 + 5 = 4357 bytes, where 4096 matches maxPaddingLength.
			int recordCount = (payload.Count >> 14) + 1;
			int size = checked((payload.Count == 0 ? 4096 : payload.Count) + (recordCount << 8) + recordCount * 5);
			byte[] buffer = SharedArrayPool<byte>.Shared.ammrv(size);
			using (PacketStream bigEndianWriter = lcclm.frcfx.ehtzr((ArraySlice<byte>)buffer))
			{
				Tls13Result<ArraySlice<byte>> remaining = Tls13ResultHelper.pnsdd<ArraySlice<byte>>(payload);
				// Saved so that CreateResult can report how many records this call wrote.
				ulong previousCounter = writeRecordCounter.pmcuv;
				ArraySlice<byte> rest;
				do
				{
					remaining = Tls13ResultHelper.izgdt<nitrb, ArraySlice<byte>, ArraySlice<byte>>(Tls13ResultHelper.enaoq<nitrb, Optional<IWriteIVSetter>, pcoaz, PacketStream, nitrb>(Tls13ResultHelper.izgdt<vbduc, nfahe, nitrb>(uflfq.createHeader(remaining.Value, contentType, version), uflfq.createRecord, this.randomBytesGenerator), uflfq.writeRecord, recordProtection, writeRecordCounter, bigEndianWriter), uflfq.skipWritten, remaining.Value);
					if (remaining.IsValue)
					{
						// The counter advances only after a record is written, so the next
						// protected record uses the next counter value.
						writeRecordCounter.intqi();
					}
					if (!remaining.IsValue)
					{
						break;
					}
					rest = remaining.Value;
				}
				while (!rest.IsEmpty);
				return remaining.IsValue ? ((Tls13Result<sjivi>)uflfq.CreateResult(writeRecordCounter, bigEndianWriter, size, buffer, previousCounter)) : new Tls13Result<sjivi>(remaining.Error);
			}
		}

		private static Tls13Result<ArraySlice<byte>> SkipWritten(nitrb r, ArraySlice<byte> payload)
		{
			// Moves past the jzplc bytes this record's header took, which CreateHeader capped at
			// 16384.
			return payload.Skip(r.ecqte.jzplc);
		}

		private static void WriteHeaderStart(PacketStream stagingWriter, ContentType contentType, TlsProtocolVersion version)
		{
			stagingWriter.zzlll((byte)contentType);
			stagingWriter.WriteUInt16((ushort)version);
		}

		private static sjivi CreateResult(pcoaz writeRecordCounter, PacketStream bigEndianWriter, int n, byte[] array, ulong previousCounter)
		{
			ArraySlice<byte> record = bigEndianWriter.bsiil();
			ulong a = writeRecordCounter.pmcuv - previousCounter;
			return new sjivi(record, a);
		}

		private static Tls13Result<nitrb> WriteRecord(nitrb record, Optional<IWriteIVSetter> recordProtection, pcoaz writeRecordCounter, PacketStream bigEndianWriter)
		{
			if (recordProtection.HasValue)
			{
				uflfq.WriteProtectedRecord(record, recordProtection.GetValue(), writeRecordCounter, bigEndianWriter);
			}
			else
			{
				uflfq.WritePlainRecord(record.ecqte, bigEndianWriter);
			}
			return record;
		}

		private static void WritePlainRecord(vbduc header, PacketStream bigEndianWriter)
		{
			uflfq.WriteHeaderStart(bigEndianWriter, header.ttibt, header.qglqr);
			bigEndianWriter.WriteUInt16(header.jzplc);
			ayice.pggai(bigEndianWriter, header.pbefv);
		}

		private static void WriteProtectedRecord(nitrb record, oihmz cipherSuite, rnnbc counter, PacketStream bigEndianWriter)
		{
			// Worked example: for cbldz 100 and a tag size ivzqc of 16, num is 101 and num2 is
			// 117. The header length field is then 117, and the writer needs room for 5 + 117 more
			// bytes.
			int num = record.cbldz + 1;
			int num2 = num + (int)cipherSuite.ivzqc;
			int length = bigEndianWriter.nkkoq + 5 + num2;
			// Capacity is raised through kmzrg when too small, before any byte of this record is
			// written.
			if (bigEndianWriter.fjodo < length)
			{
				bigEndianWriter.kmzrg = length;
			}
			// The outer header always uses tnmgc and ksvou, whatever the inner content type is.
			uflfq.WriteHeaderStart(bigEndianWriter, ContentType.tnmgc, TlsProtocolVersion.ksvou);
			bigEndianWriter.WriteUInt16((ushort)num2);
			// This num-byte slice is taken before the inner bytes are written, and xvebf later
			// encrypts it in place.
			ArraySlice<byte> additionalData = gmdog.ynfms(bigEndianWriter, 0, num);
			ayice.pggai(bigEndianWriter, record.vysqm);
			bigEndianWriter.zzlll((byte)record.hfxyb);
			bigEndianWriter.vnakw(record.wlxdz);
			// The counter value goes to mvtep.adifu before xvebf runs, in the same order as on the
			// read side.
			mvtep.adifu(cipherSuite.swrlq, cipherSuite.lhnju, counter.pmcuv);
			AeadAdditionalData associatedData = ishli.akerd(num2, ContentType.tnmgc, cipherSuite.kszpc());
			// The ivzqc bytes after the inner data are passed where the read side passes the tag.
			// The writer position is then moved past them, since they are not written through
			// writer calls.
			ArraySlice<byte> plainText = gmdog.ynfms(bigEndianWriter, 0, (int)cipherSuite.ivzqc);
			cipherSuite.xvebf(additionalData, additionalData, cipherSuite.lhnju, plainText, associatedData);
			bigEndianWriter.nkkoq += (int)cipherSuite.ivzqc;
		}

		private static Tls13Result<nitrb> CreateRecord(vbduc header, nfahe generator)
		{
			// Only an empty payload of type tnmgc gets a length from generator.suigs, called with
			// maxPaddingLength. Every other record gets 0.
			uint emptyRecordLength = (uint)((header.pbefv.IsEmpty && header.ttibt == ContentType.tnmgc) ? ((int)generator.suigs(uflfq.maxPaddingLength)) : 0);
			return new nitrb(header, (int)emptyRecordLength);
		}

		private static Tls13Result<vbduc> CreateHeader(ArraySlice<byte> payload, ContentType contentType, TlsProtocolVersion version)
		{
			// Caps each record's content at 16384 bytes and leaves the rest for later loop passes.
			int n = Math.Min(payload.Count, 16384);
			return new vbduc(contentType, payload.Slice(0, n), version);
		}

		protected virtual void ccxot(bool disposing)
		{
			if (disposing)
			{
				// The serializer disposes the generator it was given, so callers must not use that
				// generator afterwards.
				this.randomBytesGenerator.Dispose();
			}
		}

		public void Dispose()
		{
			this.ccxot(true);
		}

		private static readonly Func<ArraySlice<byte>, ContentType, TlsProtocolVersion, Tls13Result<vbduc>> createHeader = new Func<ArraySlice<byte>, ContentType, TlsProtocolVersion, Tls13Result<vbduc>>(uflfq.CreateHeader);

		private static readonly Func<vbduc, nfahe, Tls13Result<nitrb>> createRecord = new Func<vbduc, nfahe, Tls13Result<nitrb>>(uflfq.CreateRecord);

		private static readonly Func<nitrb, Optional<IWriteIVSetter>, pcoaz, PacketStream, Tls13Result<nitrb>> writeRecord = new Func<nitrb, Optional<IWriteIVSetter>, pcoaz, PacketStream, Tls13Result<nitrb>>(uflfq.WriteRecord);

		private static readonly Func<nitrb, ArraySlice<byte>, Tls13Result<ArraySlice<byte>>> skipWritten = new Func<nitrb, ArraySlice<byte>, Tls13Result<ArraySlice<byte>>>(uflfq.SkipWritten);

		private readonly nfahe randomBytesGenerator;

		private const uint maxPaddingLength = 4096U;
	}
}
