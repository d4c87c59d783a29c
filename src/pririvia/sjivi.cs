using System.Runtime.CompilerServices;

namespace pririvia
{
	internal struct sjivi
	{
		public sjivi(tzply<byte> record, ulong counter)
		{
			this.record = record;
			this.counter = counter;
		}

		public tzply<byte> ytpad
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
		private tzply<byte> record;

		[ommug]
		private ulong counter;
	}
}
