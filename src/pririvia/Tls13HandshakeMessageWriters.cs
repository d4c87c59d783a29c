/*
 * Serializes handshake message values onto a PacketStream. Each writer subclasses rzeio and
 * overrides pqyon to emit the message body field by field, mostly as a length prefix followed by
 * raw bytes. Several writers finish by passing the value to the inherited xgsnu, so whatever it
 * writes follows the fixed fields. The Client Hello writer adds a cipher suite list and a
 * compression field, and the certificate writer loops over entries. tujim pairs an optional
 * message, or just its cipher, with cookie bytes.
 */
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13;
using Rebex;

namespace pririvia
{
	internal class qwglw : rzeio<ggiib>
	{
		protected override void pqyon(PacketStream writer, ggiib value)
		{
			writer.zzlll((byte)value.iyahv.Count);
			ayice.pggai(writer, value.iyahv);
			
			xgsnu(writer, value);
		}
	}

	internal class nyagi : rzeio<hvhzr>
	{
		protected override void pqyon(PacketStream writer, hvhzr value)
		{
			writer.zzlll((byte)value.usmuj.Count);
			ayice.pggai(writer, value.usmuj);

			ayice.bolqp(writer,(usbcb)dtzun.gvppe(value.uzkbw));
			// Each entry is written as a usbcb length, its data, then its own extension holder
			// through xgsnu; the finally block disposes the enumerator even if a write throws.
			ArraySlice<CertificateEntry>.krvfz enumerator = value.uzkbw.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					CertificateEntry cookie = enumerator.Current;
					ArraySlice<byte> extensionValue = cookie.GetData();
					
					ayice.bolqp(writer,(usbcb)extensionValue.Count);
					ayice.pggai(writer, extensionValue);
					
					xgsnu(writer, cookie.ExtensionHolder);
				}
			}
			finally
			{
				enumerator.Dispose();
			}
		}
	}
	
	internal class qqeel : rzeio<qiibd>
	{
		protected override void pqyon(PacketStream writer, qiibd value)
		{
			writer.WriteUInt16((ushort)value.jlnjp);
			writer.WriteUInt16((ushort)value.ptjze.Count);
			ayice.pggai(writer, value.ptjze);
		}
	}

	/// <summary>
	/// Writes the Client Hello message.
	/// </summary>
	internal class xssfv : rzeio<bnhng>
	{
		protected override void pqyon(PacketStream writer, bnhng value)
		{
			writer.WriteUInt16((ushort)value.palwr);

			ayice.pggai(writer, value.jbjal);
			
			writer.zzlll((byte)value.otemy.Count);
			ayice.pggai(writer, value.otemy);

			// The prefix counts bytes, not suites: each suite is a two-byte ushort, so three
			// suites give a prefix of 6.
			writer.WriteUInt16((ushort)(value.vknbe.Count * 2));

			ArraySlice<ushort>.krvfz enumerator = value.vknbe.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					ushort extensionValue = enumerator.Current;
					writer.WriteUInt16(extensionValue);
				}
			}
			finally
			{
				enumerator.Dispose();
			}

			// Compression method.
			writer.zzlll(1);
			// The length byte written just before is the constant 1, not ewwbk.Count.
			ayice.pggai(writer, value.ewwbk);
			
			xgsnu(writer, value);

			// Runs only after xgsnu has written its part; when iglvy holds no value, kmzrg is left
			// unchanged.
			if (value.iglvy.HasValue)
			{
				writer.kmzrg -= value.iglvy.GetValue().aucuy();
			}
		}
	}

	internal struct tujim<T0> where T0 : Tls13HandshakeMessage
	{
		[ommug]
		private Optional<vsylb> lqcky;
		[ommug]
		private Optional<T0> mxlai;
		[ommug]
		private ArraySlice<byte> mfgam;
		
		public tujim(Optional<T0> extension, ArraySlice<byte> cookie)
		{
			mxlai = extension;
			// With a message, the cipher is taken from its naimd; with no message, the cipher is
			// None.
			lqcky = extension.HasValue
				? (Optional<vsylb>)extension.GetValue().naimd
				: Optional<vsylb>.None;
			mfgam = cookie;
		}

		/// <summary>
		/// Constructs an object.
		/// </summary>
		/// <param name="cipherInfo">Cipher with info to process the extension.</param>
		/// <param name="cookie">Cookie bytes.</param>
		public tujim(Optional<vsylb> cipherInfo, ArraySlice<byte> cookie)
		{
			lqcky = cipherInfo;
			mxlai = Optional<T0>.None;
			mfgam = cookie;
		}

		/// <summary>
		/// Gets the cipher, which contains the info about the extension to process.
		/// </summary>
		public Optional<vsylb> gigkx => lqcky;

		/// <summary>
		/// Gets an extension instance.
		/// </summary>
		public Optional<T0> glner => mxlai;
		
		/// <summary>
		/// Gets the cookie.
		/// </summary>
		public ArraySlice<byte> cnbvr => mfgam;
	}

	internal class ojlbm : rzeio<kybxk>
	{
		protected override void pqyon(PacketStream writer, kybxk value)
		{
			xgsnu(writer, value);
		}
	}
	
	/// <summary>
	/// No op writer.
	/// </summary>
	internal class xvnlh : rzeio<cwezp>
	{
		protected override void pqyon(PacketStream writer, cwezp value)
		{
		}
	}
}
