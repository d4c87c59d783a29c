using System;
using Rebex;

namespace pririvia
{
	internal struct mvtgn : IEquatable<mvtgn>
	{
		static mvtgn()
		{
			mvtgn.encodeLabel = new Func<string, tzply<byte>>(mvtgn.EncodeAscii);
			mvtgn.encodeLabel = rnjtp.uzfpf<tzply<byte>, string>(mvtgn.encodeLabel);
		}

		public mvtgn(string rawLabel)
		{
			this = default(mvtgn);
			if (rawLabel == null)
			{
				throw new ArgumentNullException("rawLabel");
			}
			this.rawLabel = rawLabel;
			this.value = mvtgn.encodeLabel(rawLabel);
			this.isValid = true;
		}

		[ommug]
		private static Func<string, tzply<byte>> encodeLabel;

		[ommug]
		private string rawLabel;

		[ommug]
		private tzply<byte> value;

		[ommug]
		private bool isValid;

		public bool lgfpe
		{
			get
			{
				return this.isValid;
			}
		}

		public tzply<byte> succi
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
				return this.rawLabel ?? "<Null>";
			}
		}

		public static implicit operator tzply<byte>(mvtgn label)
		{
			label.qkoxz();
			return label.succi;
		}

		public bool Equals(mvtgn other)
		{
			return this.infso.Equals(other.infso);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			bool flag = obj is mvtgn;
			return flag && this.Equals((mvtgn)obj);
		}

		public override int GetHashCode()
		{
			return this.succi.GetHashCode();
		}

		public void qkoxz()
		{
			bool flag = !this.lgfpe;
			if (flag)
			{
				ThrowHelper.ndxuc<mvtgn>();
			}
		}

		private static tzply<byte> EncodeAscii(string label)
		{
			return System.Text.Encoding.ASCII.GetBytes(label);
		}

		public override string ToString()
		{
			return StringUtil.kzskv("IsValid: {0}, RawLabel: {1}, Value: {2}", this.lgfpe, this.infso, this.succi);
		}
	}
}
