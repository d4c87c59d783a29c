using HandshakeType = Rebex.Net.HandshakeType;
using System;
using HttpLib;

namespace pririvia
{
	/// <summary>
	/// The pre_shared_key extension (RFC 8446, 4.2.11): the offered identities and their binders in
	/// the ClientHello, the selected identity in the ServerHello.
	/// </summary>
	internal class pwhdy : TlsExtension
	{
		[ommug]
		private OfferedPskEntry offered;

		[ommug]
		private ushort selectedIdentity;

		/// <summary>
		/// Makes the ClientHello form with the offered identities and binders.
		/// </summary>
		public pwhdy(OfferedPskEntry offeredPsks, HandshakeType role) : base(ExtensionType.bdmnd, role)
		{
			if (!offeredPsks.IsInitialized)
			{
				throw new ArgumentException("offeredPsks");
			}
			offered = offeredPsks;
		}

		/// <summary>
		/// Makes the ServerHello form with the index of the identity the server chose.
		/// </summary>
		public pwhdy(ushort selected, HandshakeType role) : base(ExtensionType.bdmnd, role)
		{
			selectedIdentity = selected;
		}

		public pwhdy(ArraySlice<byte> data, HandshakeType role) : base(ExtensionType.bdmnd, data, role)
		{
			Decode();
		}

		/// <summary>
		/// The offered identities and binders (ClientHello form).
		/// </summary>
		public OfferedPskEntry Offered => offered;

		/// <summary>
		/// The index of the chosen identity (ServerHello form).
		/// </summary>
		public ushort SelectedIdentity => selectedIdentity;

		/// <summary>
		/// The encoded length of the binders list, its two-byte length included: the part of the
		/// ClientHello that the binders hash leaves out.
		/// </summary>
		public int aucuy()
		{
			return offered.GetBindersRawLength();
		}

		private void Decode()
		{
			using (var reader = lcclm.cdvvz.eavur(Data))
			{
				var length = reader.ReadUInt16();
				if (length + 2 != Data.Count)
				{
					ThrowInvalidData();
				}
				if (Role == HandshakeType.ClientHello)
				{
					offered = OfferedPskEntry.ReadFrom(reader);
				}
				else
				{
					selectedIdentity = reader.ReadUInt16();
				}
				if (!gmdog.wsobb(reader))
				{
					ThrowInvalidData();
				}
			}
		}

		protected override ushort ComputeLength()
		{
			return Role == HandshakeType.ClientHello ? (ushort)offered.GetRawLength() : (ushort)2;
		}

		protected override void EncodeContent(PacketStream stream)
		{
			stream.WriteUInt16(ComputeLength());
			if (Role == HandshakeType.ClientHello)
			{
				offered.PackTo(stream);
			}
			else
			{
				stream.WriteUInt16(selectedIdentity);
			}
		}
	}
}
