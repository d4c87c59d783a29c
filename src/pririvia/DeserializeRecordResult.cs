/*
 * Holds the outcome of decoding one record: its kind, content bytes, the whole record, a context
 * slice, the content type, an optional header and a count of missing bytes. The constructor sets
 * every value and the private setters keep them fixed, except the fragmented-handshake flag, which
 * only ipuss can raise. evmlh is one shared instance built in the static constructor with empty
 * slices, and zuyts builds a result that carries only a context slice.
 */
using System;
using System.Runtime.CompilerServices;
using Rebex.Security.Cryptography;

namespace pririvia
{
	internal class DeserializeRecordResult
	{
		static DeserializeRecordResult()
		{
			// Created once and handed out by evmlh, so every caller receives the same object.
			DeserializeRecordResult.evmlh = new DeserializeRecordResult(jhimg.djkrs, ArraySlice<byte>.Empty, ArraySlice<byte>.Empty, ArraySlice<byte>.Empty, ContentType.tnmgc, null, Optional<njqrw>.None, 0);
		}

		public DeserializeRecordResult(jhimg type, ArraySlice<byte> contentBytes, ArraySlice<byte> completeRecord, ArraySlice<byte> context, ContentType contentType, bool? emptyRecord, Optional<njqrw> recordHeader, int missingBytesToReadInRecordsCount = 0)
		{
			// A type equal to the enum's default value is rejected as if it were missing, so every
			// result carries an explicit kind.
			if (type == default(jhimg))
			{
				throw new System.ArgumentNullException("type");
			}
			this.gindu = type;
			this.dzngn = contentBytes;
			this.uizqx = completeRecord;
			this.nzgfi = context;
			this.ajzmt = contentType;
			// Null leaves the empty-record state unstated; evmlh and zuyts both pass null.
			this.yoeks = emptyRecord;
			this.asdut = missingBytesToReadInRecordsCount;
			this.cxdck = recordHeader;
		}

		public Optional<njqrw> cxdck
		{
			get
			{
				return this.recordHeader;
			}
			private set
			{
				this.recordHeader = value;
			}
		}

		public int asdut
		{
			get
			{
				return this.missingBytesToReadInRecordsCount;
			}
			private set
			{
				this.missingBytesToReadInRecordsCount = value;
			}
		}

		public bool? yoeks
		{
			get
			{
				return this.emptyRecord;
			}
			private set
			{
				this.emptyRecord = value;
			}
		}

		public bool ixsgk
		{
			get
			{
				return this.isKnownFragmentedHandshakeRecord;
			}
			private set
			{
				this.isKnownFragmentedHandshakeRecord = value;
			}
		}

		public jhimg gindu
		{
			get
			{
				return this.type;
			}
			private set
			{
				this.type = value;
			}
		}

		public ArraySlice<byte> dzngn
		{
			get
			{
				return this.contentBytes;
			}
			private set
			{
				this.contentBytes = value;
			}
		}

		public ContentType ajzmt
		{
			get
			{
				return this.contentType;
			}
			private set
			{
				this.contentType = value;
			}
		}

		public ArraySlice<byte> uizqx
		{
			get
			{
				return this.completeRecord;
			}
			private set
			{
				this.completeRecord = value;
			}
		}

		public ArraySlice<byte> nzgfi
		{
			get
			{
				return this.context;
			}
			private set
			{
				this.context = value;
			}
		}

		public static DeserializeRecordResult evmlh
		{
			get
			{
				return DeserializeRecordResult.empty;
			}
			private set
			{
				DeserializeRecordResult.empty = value;
			}
		}

		/// <summary>
		/// Raises the flag on this same instance and returns it for chaining; it throws unless the
		/// content type is lcxqf, so the flag is only ever true for that content type.
		/// </summary>
		public DeserializeRecordResult ipuss()
		{
			if (this.ajzmt != ContentType.lcxqf)
			{
				throw new InvalidOperationException();
			}
			this.ixsgk = true;
			return this;
		}

		/// <summary>
		/// The context slice is printed under the FragmentStart label; content, complete record,
		/// header and missing-byte count are left out.
		/// </summary>
		public override string ToString()
		{
			return StringUtil.Format("DeserializeRecordResult - ContentType: {0}, FragmentStart: {1}, IsKnownFragmentedHandshakeRecord: {2}, Type: {3}", new object[]
			{
				this.ajzmt,
				this.nzgfi,
				this.ixsgk,
				this.gindu
			});
		}

		/// <summary>
		/// Differs from evmlh only in the context slice and in using the default ContentType.
		/// </summary>
		public static DeserializeRecordResult zuyts(ArraySlice<byte> bytes)
		{
			return new DeserializeRecordResult(jhimg.djkrs, ArraySlice<byte>.Empty, ArraySlice<byte>.Empty, bytes, default(ContentType), null, Optional<njqrw>.None, 0);
		}

		private Optional<njqrw> recordHeader;

		private int missingBytesToReadInRecordsCount;

		private bool? emptyRecord;

		private bool isKnownFragmentedHandshakeRecord;

		private jhimg type;

		private ArraySlice<byte> contentBytes;

		private ContentType contentType;

		private ArraySlice<byte> completeRecord;

		private ArraySlice<byte> context;

		private static DeserializeRecordResult empty;
	}
}
