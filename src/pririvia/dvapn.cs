using System;
using System.Runtime.CompilerServices;
using Rebex.Security.Cryptography;

namespace pririvia
{
	internal class dvapn
	{
		static dvapn()
		{
			dvapn.evmlh = new dvapn(jhimg.djkrs, tzply<byte>.mlqfs, tzply<byte>.mlqfs, tzply<byte>.mlqfs, nxyxe.tnmgc, null, snefs<njqrw>.mxgcc, 0);
		}

		public dvapn(jhimg type, tzply<byte> contentBytes, tzply<byte> completeRecord, tzply<byte> context, nxyxe contentType, bool? emptyRecord, snefs<njqrw> recordHeader, int missingBytesToReadInRecordsCount = 0)
		{
			if (type == default(jhimg))
			{
				throw new System.ArgumentNullException("type");
			}
			this.gindu = type;
			this.dzngn = contentBytes;
			this.uizqx = completeRecord;
			this.nzgfi = context;
			this.ajzmt = contentType;
			this.yoeks = emptyRecord;
			this.asdut = missingBytesToReadInRecordsCount;
			this.cxdck = recordHeader;
		}

		public snefs<njqrw> cxdck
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

		public tzply<byte> dzngn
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

		public nxyxe ajzmt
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

		public tzply<byte> uizqx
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

		public tzply<byte> nzgfi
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

		public static dvapn evmlh
		{
			get
			{
				return dvapn.empty;
			}
			private set
			{
				dvapn.empty = value;
			}
		}

		public dvapn ipuss()
		{
			if (this.ajzmt != nxyxe.lcxqf)
			{
				throw new InvalidOperationException();
			}
			this.ixsgk = true;
			return this;
		}

		public override string ToString()
		{
			return StringUtil.pyzlz("DeserializeRecordResult - ContentType: {0}, FragmentStart: {1}, IsKnownFragmentedHandshakeRecord: {2}, Type: {3}", new object[]
			{
				this.ajzmt,
				this.nzgfi,
				this.ixsgk,
				this.gindu
			});
		}

		public static dvapn zuyts(tzply<byte> bytes)
		{
			return new dvapn(jhimg.djkrs, tzply<byte>.mlqfs, tzply<byte>.mlqfs, bytes, default(nxyxe), null, snefs<njqrw>.mxgcc, 0);
		}

		private snefs<njqrw> recordHeader;

		private int missingBytesToReadInRecordsCount;

		private bool? emptyRecord;

		private bool isKnownFragmentedHandshakeRecord;

		private jhimg type;

		private tzply<byte> contentBytes;

		private nxyxe contentType;

		private tzply<byte> completeRecord;

		private tzply<byte> context;

		private static dvapn empty;
	}
}
