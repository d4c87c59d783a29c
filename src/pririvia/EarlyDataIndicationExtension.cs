using HandshakeType = Rebex.Net.HandshakeType;
#if !REBEX_PUBLIC
using System;

using Rebex.Net.Tls13;

namespace pririvia
{
	/// <summary>
	/// Early data indicator extension.
	/// </summary>
	internal class EarlyDataIndicationExtension : TlsExtension, IEquatable<EarlyDataIndicationExtension>
	{
		[ommug]
		private ConcealedEarlyData earlyData; // Early data.

		// Resources.
		private ushort totalLength;

		// Constants.
		public const int MinDataLength = 1;
		public const int MaxDataLength = 65535;

		/// <summary>
		/// Initializes a new instances of <see cref="EarlyDataIndicationExtension"/> class.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="role"></param>
		public EarlyDataIndicationExtension(ConcealedEarlyData data, HandshakeType role)
			: base(ExtensionType.tqzzd, role)
		{
			earlyData = data;
		}

		public EarlyDataIndicationExtension(ArraySlice<byte> data, HandshakeType role)
			: base(ExtensionType.tqzzd, data, role)
		{
			Decode();
		}

		/// <summary>
		/// Gets data holder for a concealed message.
		/// </summary>
		/// <returns></returns>
		public ArraySlice<byte> EarlyData
		{
			get { return earlyData.Data; }
		}

		private void Decode()
		{
			using (var reader = lcclm.cdvvz.eavur(Data))
			{
				if (reader.ReadUInt16() < 2)
				{
					ThrowInvalidData();
				}
				var length = reader.ReadUInt16();
				if (length < MinDataLength || length > MaxDataLength)
				{
					ThrowInvalidData();
				}
				earlyData = new ConcealedEarlyData(reader.pcoid(length));
				if (!gmdog.wsobb(reader))
				{
					ThrowInvalidData();
				}
			}
		}

		/// <summary>
		/// Indicates whether this instance and a specified object are equal.
		/// </summary>
		/// <returns>true if <paramref name="other"/> and this instance represent the same value; otherwise, false.</returns>
		/// <param name="other">Another object to compare to.</param>
		public bool Equals(EarlyDataIndicationExtension other)
		{
			return EarlyData.Equals(other.EarlyData);
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
		/// <param name="obj">The object to compare with the current object. </param>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is EarlyDataIndicationExtension && Equals((EarlyDataIndicationExtension)obj);
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>
		/// A 32-bit signed integer that is the hash code for this instance.
		/// </returns>
		public override int GetHashCode()
		{
			return EarlyData.GetHashCode();
		}

		protected override void EncodeContent(PacketStream stream)
		{
			stream.WriteUInt16(totalLength);
			stream.WriteUInt16((ushort)earlyData.Data.Count);
			ayice.pggai(stream, earlyData.Data);
		}

		protected override ushort ComputeLength()
		{
			totalLength = (ushort)(earlyData.Data.Count + 2); // DataLength + HeaderLength
			return totalLength;
		}
	}
}
#endif
