using HandshakeType = Rebex.Net.HandshakeType;
#if !REBEX_PUBLIC
using System;

using Rebex.Net.Tls13;

namespace pririvia
{
	/// <summary>
	/// Early data size extension.
	/// </summary>
	internal class EarlyDataSizeExtension : TlsExtension, IEquatable<EarlyDataSizeExtension>
	{
		[ommug]
		private uint? maxEarlyDataSize; // Maximum size of differed 0-RTT data.

		// Resources.
		private ushort contentLength;

		/// <summary>
		/// Initializes a new instance of the <see cref="EarlyDataSizeExtension"/> class.
		/// </summary>
		/// <param name="maxSize">Maximum size of the data receivable in the early data phase.</param>
		/// <param name="role"></param>
		public EarlyDataSizeExtension(uint? maxSize, HandshakeType role) : base(ExtensionType.naneb, role)
		{
			maxEarlyDataSize = maxSize;
		}

		public EarlyDataSizeExtension(ArraySlice<byte> data, HandshakeType role) : base(ExtensionType.naneb, data, role)
		{
			Decode();
		}

		/// <summary>
		/// Gets maximum length of the data receivable in the early data phase.
		/// </summary>
		/// <returns></returns>
		public uint? MaxEarlyDataSize => maxEarlyDataSize;

		private void Decode()
		{
			using (var reader = lcclm.cdvvz.eavur(Data))
			{
				var length = reader.ReadUInt16();
				maxEarlyDataSize = length != 0 ? (uint?)reader.ReadUInt32() : default(uint?);
				if (!gmdog.wsobb(reader))
				{
					ThrowInvalidData();
				}
			}
		}

		/// <summary>
		/// Indicates whether this instance and a specified object are equal.
		/// </summary>
		/// <param name="other">Another object to compare to.</param>
		/// <returns>true if <paramref name="other"/> and this instance represent the same value; otherwise, false.</returns>
		public bool Equals(EarlyDataSizeExtension other)
		{
			return maxEarlyDataSize.GetValueOrDefault() == other.MaxEarlyDataSize.GetValueOrDefault() && maxEarlyDataSize.HasValue == other.MaxEarlyDataSize.HasValue;
		}

		/// <summary>
		/// Determines whether the specified object  is equal to the current object.
		/// </summary>
		/// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
		/// <param name="obj">The object to compare with the current object. </param>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is EarlyDataSizeExtension && Equals((EarlyDataSizeExtension)obj);
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>
		/// A 32-bit signed integer that is the <see cref="MaxEarlyDataSize"/> for this instance.
		/// </returns>
		public override int GetHashCode()
		{
			return MaxEarlyDataSize.GetHashCode();
		}

		protected override ushort ComputeLength()
		{
			contentLength = maxEarlyDataSize.HasValue ? (ushort)4 : (ushort)0;
			return contentLength;
		}

		protected override void EncodeContent(PacketStream stream)
		{
			stream.WriteUInt16(contentLength);
			if (maxEarlyDataSize.HasValue)
			{
				stream.WriteUInt32(maxEarlyDataSize.Value);
			}
		}
	}
}
#endif
