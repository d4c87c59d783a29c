using System;

namespace pririvia
{
	/// <summary>
	/// Input keying material of HKDF-Extract: a pre-shared key or an agreed secret. It may be empty
	/// when there is no pre-shared key.
	/// </summary>
	internal struct fpvae
	{
		[ommug]
		private ArraySlice<byte> value;

		[ommug]
		private bool isValid;

		public fpvae(ArraySlice<byte> value)
		{
			this.value = value;
			this.isValid = true;
		}

		public ArraySlice<byte> hnfdr
		{
			get { return this.value; }
		}

		public bool kvopw
		{
			get { return this.isValid; }
		}
	}
}
