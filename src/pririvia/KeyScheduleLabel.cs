/*
 * Pairs a label string with its byte encoding, computed once in the constructor through a shared
 * encoder delegate. Only the constructor marks a label valid; a default instance has no string or
 * bytes, and converting it to bytes throws through qkoxz. Equality compares label text, while the
 * hash comes from the encoded bytes.
 */
using System;
using Rebex;

namespace pririvia
{
	internal struct KeyScheduleLabel : IEquatable<KeyScheduleLabel>
	{
		static KeyScheduleLabel()
		{
			KeyScheduleLabel.encodeLabel = new Func<string, ArraySlice<byte>>(KeyScheduleLabel.EncodeAscii);
			// The plain ASCII encoder is passed through rnjtp.uzfpf, and the delegate it returns
			// is what every constructor call uses.
			KeyScheduleLabel.encodeLabel = rnjtp.uzfpf<ArraySlice<byte>, string>(KeyScheduleLabel.encodeLabel);
		}

		public KeyScheduleLabel(string rawLabel)
		{
			this = default(KeyScheduleLabel);
			if (rawLabel == null)
			{
				throw new ArgumentNullException("rawLabel");
			}
			this.rawLabel = rawLabel;
			this.value = KeyScheduleLabel.encodeLabel(rawLabel);
			this.isValid = true;
		}

		[ommug]
		private static Func<string, ArraySlice<byte>> encodeLabel;

		[ommug]
		private string rawLabel;

		[ommug]
		private ArraySlice<byte> value;

		[ommug]
		private bool isValid;

		public bool lgfpe
		{
			get
			{
				return this.isValid;
			}
		}

		public ArraySlice<byte> succi
		{
			get
			{
				return this.value;
			}
		}

		public string infso
		{
			get
			{
				// A default instance reports "<Null>" here, so two default instances compare
				// equal.
				return this.rawLabel ?? "<Null>";
			}
		}

		public static implicit operator ArraySlice<byte>(KeyScheduleLabel label)
		{
			label.qkoxz();
			return label.succi;
		}

		public bool Equals(KeyScheduleLabel other)
		{
			return this.infso.Equals(other.infso);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			return obj is KeyScheduleLabel && this.Equals((KeyScheduleLabel)obj);
		}

		public override int GetHashCode()
		{
			return this.succi.GetHashCode();
		}

		public void qkoxz()
		{
			if (!this.lgfpe)
			{
				ThrowHelper.ThrowMisuseOfStruct<KeyScheduleLabel>();
			}
		}

		private static ArraySlice<byte> EncodeAscii(string label)
		{
			// Characters outside ASCII become '?' (0x3F); for example "key" gives 0x6B 0x65 0x79.
			return System.Text.Encoding.ASCII.GetBytes(label);
		}

		public override string ToString()
		{
			return StringUtil.Format("IsValid: {0}, RawLabel: {1}, Value: {2}", this.lgfpe, this.infso, this.succi);
		}
	}
}
