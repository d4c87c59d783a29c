/*
 * Result of serializing a payload: the written record bytes, and how many records were written,
 * taken by uflfq.CreateResult from the increase in the write counter.
 */
using System.Runtime.CompilerServices;

namespace pririvia
{
	internal struct sjivi
	{
		public sjivi(ArraySlice<byte> record, ulong counter)
		{
			this.record = record;
			this.counter = counter;
		}

		public ArraySlice<byte> ytpad
		{
			get
			{
				return this.record;
			}
		}

		public ulong ruprf
		{
			get
			{
				return this.counter;
			}
		}

		[ommug]
		private ArraySlice<byte> record;

		[ommug]
		private ulong counter;
	}
}
