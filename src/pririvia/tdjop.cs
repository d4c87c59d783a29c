/*
 * Represents a TLS ClientHello message in both directions: one constructor parses received bytes,
 * in either the regular layout or the SSL 2.0-style layout, and the other builds an outgoing hello
 * from protocol, cipher-suite and parameter settings. The raw fields are kept as byte arrays, and
 * everything after the compression methods is held as one block in the base member lmvvd. rjine
 * and ihbac compute the encoded size, and soemo writes the message into a buffer of at least that
 * size, adding a server name entry and padding when needed. The other methods read a parsed hello:
 * they pick a protocol version, check a server's chosen version and suite against this offer, and
 * pull out groups, renegotiation data, ALPN protocols and the server name.
 */
using lgsrb = pririvia.yjfte;
using Rebex;
using static Rebex.EncodingTools;
using Rebex.Net;
using Rebex.Net.Tls13;
using Rebex.Security.Cryptography;
using System;
using System.Collections.Generic;
using System.IO;
namespace pririvia
{
	internal class tdjop : lgsrb
	{
		/// <summary>
		/// The two-byte version as it appears on the wire, high byte first; xwgxf compares it with
		/// 768, 769 and 770 (0x0300 to 0x0302).
		/// </summary>
		private int protocolVersion;
		private byte[] random;
		private byte[] sessionId;
		/// <summary>
		/// Suite IDs packed as big-endian two-byte pairs, exactly as sent; AnyCipherSuite walks
		/// them two bytes at a time.
		/// </summary>
		private byte[] cipherSuites;
		private byte[] compressionMethods;
		/// <summary>
		/// ASCII host name bytes; only the building constructor sets this, and only for TLS 1.0 and
		/// later.
		/// </summary>
		private byte[] hostName;
		/// <summary>
		/// Null until known; set true when the builder adds 0x00FF, or filled lazily by bxvwr from
		/// the parsed suite list.
		/// </summary>
		private bool? secureRenegotiation;
		/// <summary>
		/// Target encoded size for padding, or -1 when padding is off, which makes ihbac equal
		/// rjine.
		/// </summary>
		private readonly int paddedLength;
		/// <summary>
		/// The size soemo will fill. Padding needs at least four bytes, so a size just short of the
		/// target overshoots it: with paddedLength 512, rjine 300 gives 512, while rjine 510 gives
		/// max(512, 514) = 514.
		/// </summary>
		public override int ihbac
		{
			get
			{
				int a = rjine;
				if (a >= this.paddedLength)
				{
					return a;
				}
				int b = a + 4;
				return Math.Max(this.paddedLength, b);
			}
		}
		public int rjine
		{
			get
			{
				// Two bytes for the extensions-block length, present only when there is something
				// after the compression methods.
				int num2 = (this.hostName == null && this.lmvvd == null) ? 0 : 2;
				// The nine bytes are the server name entry's overhead: 2 type, 2 entry length, 2
				// list length, 1 name type, 2 name length.
				int num3 = (this.hostName == null) ? 0 : (this.hostName.Length + 9);
				int num4 = (this.lmvvd == null) ? 0 : this.lmvvd.Length;
				// 42 is the fixed part: 4 header, 2 version, 32 random, 1 session ID length, 2
				// suite list length, 1 compression list length.
				return 42 + this.sessionId.Length + this.cipherSuites.Length + this.compressionMethods.Length + num2 + num3 + num4;
			}
		}
		public int lcooj
		{
			get
			{
				return this.protocolVersion;
			}
		}
		public byte[] rpouo
		{
			get
			{
				return this.random;
			}
		}
		public byte[] vltjx
		{
			get
			{
				return this.sessionId;
			}
		}
		/// <summary>
		/// Validates the server's reply p0 against this hello. A lower version is accepted only if
		/// enabled in p1, and a higher one is rejected. The suite must be non-zero, not the
		/// renegotiation signal, present in this hello's list, and known to TlsCipher. Suites in
		/// the first mask (SHA-256/384 and AEAD) are refused below TLS 1.2. The second mask, plus
		/// any exportable cipher, is refused from TLS 1.1 up.
		/// </summary>
		public TlsCipher seoif(mzqld p0, TlsVersion p1)
		{
			TlsProtocol tlsProtocol = (TlsProtocol)p0.xejaf;
			if ((int)tlsProtocol != this.protocolVersion)
			{
				if (p0.xejaf > this.protocolVersion)
				{
					throw new TlsException(tcpcj.Fatal, TlsAlertDescription.ProtocolVersion, "Server is trying to use a higher version of the TLS/SSL protocol that requested by the client.", null);
				}
				bool flag = false;
				switch (tlsProtocol)
				{
				case TlsProtocol.SSL30:
					if ((p1 & TlsVersion.SSL30) != TlsVersion.None)
					{
						flag = true;
					}
					break;
				case TlsProtocol.TLS10:
					if ((p1 & TlsVersion.TLS10) != TlsVersion.None)
					{
						flag = true;
					}
					break;
				case TlsProtocol.TLS11:
					if ((p1 & TlsVersion.TLS11) != TlsVersion.None)
					{
						flag = true;
					}
					break;
				case TlsProtocol.TLS12:
					if ((p1 & TlsVersion.TLS12) != TlsVersion.None)
					{
						flag = true;
					}
					break;
				default:
				{
					string message = "Server is trying to use a version of TLS/SSL protocol that is not supported by the client.";
					throw new TlsException(tcpcj.Fatal, TlsAlertDescription.ProtocolVersion, message, null);
				}
				}
				if (!flag)
				{
					string message2 = StringUtil.Format("Server is trying to use {0} protocol that is not enabled at the client.", TlsCipher.ilabt(tlsProtocol));
					throw new TlsException(tcpcj.Fatal, TlsAlertDescription.ProtocolVersion, message2, null);
				}
			}
			TlsCipherSuiteId tlsCipherSuiteId = (TlsCipherSuiteId)p0.zbmbq;
			if (tlsCipherSuiteId == TlsCipherSuiteId.EMPTY_RENEGOTIATION_INFO_SCSV || tlsCipherSuiteId == 0)
			{
				throw new TlsException(TlsAlertDescription.HandshakeFailure, "Unsupported cipher suite.");
			}
			if (!this.drbeh(tlsCipherSuiteId))
			{
				throw new TlsException(TlsAlertDescription.HandshakeFailure, "Unexpected cipher suite.");
			}
			TlsCipherSuite tlsCipherSuite = TlsCipher.GetCipherSuiteInternal(tlsCipherSuiteId);
			if (tlsCipherSuite == 0)
			{
				throw new TlsException(TlsAlertDescription.HandshakeFailure, "Unsupported cipher suite.");
			}
			TlsCipher tlsCipher = TlsCipher.rfkaq(tlsCipherSuiteId, (int)tlsProtocol);
			if (tlsCipher == null)
			{
				throw new TlsException(TlsAlertDescription.HandshakeFailure, "Unsupported cipher suite.");
			}
			if (tlsProtocol < TlsProtocol.TLS12)
			{
				if ((tlsCipherSuite & (TlsCipherSuite.RSA_WITH_AES_128_CBC_SHA256 | TlsCipherSuite.RSA_WITH_AES_256_CBC_SHA256 | TlsCipherSuite.DHE_DSS_WITH_AES_128_CBC_SHA256 | TlsCipherSuite.DHE_RSA_WITH_AES_128_CBC_SHA256 | TlsCipherSuite.DHE_DSS_WITH_AES_256_CBC_SHA256 | TlsCipherSuite.DHE_RSA_WITH_AES_256_CBC_SHA256 | TlsCipherSuite.ECDHE_RSA_WITH_AES_128_CBC_SHA256 | TlsCipherSuite.ECDHE_RSA_WITH_AES_256_CBC_SHA384 | TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_CBC_SHA256 | TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_CBC_SHA384 | TlsCipherSuite.RSA_WITH_AES_128_GCM_SHA256 | TlsCipherSuite.RSA_WITH_AES_256_GCM_SHA384 | TlsCipherSuite.DHE_RSA_WITH_AES_128_GCM_SHA256 | TlsCipherSuite.DHE_RSA_WITH_AES_256_GCM_SHA384 | TlsCipherSuite.DHE_DSS_WITH_AES_128_GCM_SHA256 | TlsCipherSuite.DHE_DSS_WITH_AES_256_GCM_SHA384 | TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_GCM_SHA256 | TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_GCM_SHA384 | TlsCipherSuite.ECDHE_RSA_WITH_AES_128_GCM_SHA256 | TlsCipherSuite.ECDHE_RSA_WITH_AES_256_GCM_SHA384 | TlsCipherSuite.ECDHE_RSA_WITH_CHACHA20_POLY1305_SHA256 | TlsCipherSuite.ECDHE_ECDSA_WITH_CHACHA20_POLY1305_SHA256 | TlsCipherSuite.DHE_RSA_WITH_CHACHA20_POLY1305_SHA256)) != 0)
				{
					throw new TlsException(TlsAlertDescription.HandshakeFailure, "Unexpected cipher suite.");
				}
			}
			if (tlsProtocol >= TlsProtocol.TLS11 && ((tlsCipherSuite & (TlsCipherSuite.RSA_EXPORT_WITH_RC4_40_MD5 | TlsCipherSuite.RSA_WITH_RC4_128_MD5 | TlsCipherSuite.RSA_EXPORT_WITH_RC2_CBC_40_MD5 | TlsCipherSuite.RSA_EXPORT_WITH_DES40_CBC_SHA | TlsCipherSuite.RSA_WITH_DES_CBC_SHA | TlsCipherSuite.RSA_EXPORT1024_WITH_DES_CBC_SHA | TlsCipherSuite.RSA_EXPORT1024_WITH_RC4_56_SHA | TlsCipherSuite.DHE_DSS_EXPORT_WITH_DES40_CBC_SHA | TlsCipherSuite.DHE_DSS_WITH_DES_CBC_SHA | TlsCipherSuite.DHE_DSS_EXPORT1024_WITH_DES_CBC_SHA | TlsCipherSuite.DHE_DSS_EXPORT1024_WITH_RC4_56_SHA | TlsCipherSuite.DHE_RSA_WITH_DES_CBC_SHA | TlsCipherSuite.DH_anon_WITH_RC4_128_MD5 | TlsCipherSuite.DH_anon_WITH_DES_CBC_SHA)) != 0 || tlsCipher.Exportable))
			{
				throw new TlsException(TlsAlertDescription.HandshakeFailure, "Unexpected cipher suite.");
			}
			return tlsCipher;
		}
		public NamedCurve mxgsi(TlsParameters p0, TlsProtocol p1)
		{
			// Returns the first listed curve for which p0.rgjwg accepts p1, or default(NamedCurve)
			// if none is accepted.
			return this.FindSupportedGroup<NamedCurve>((NamedCurve p2) => (!p0.rgjwg(p2, p1)) ? default(NamedCurve) : p2, default(NamedCurve));
		}
		public bool kzedx(NamedCurve p0)
		{
			return this.FindSupportedGroup<bool>((NamedCurve p1) => p1 == p0, false);
		}
		/// <summary>
		/// Reads the segment ntqbb returns for kbdjy.dwdwf as a two-byte length followed by
		/// two-byte curve codes. It returns the first callback result that differs from p1. For
		/// bytes 00 04 00 17 00 1D, num = 6 and codes 0x0017 and 0x001D are tried in that order. A
		/// length that is odd or runs past the data yields p1 without looking at any entries.
		/// </summary>
		private T FindSupportedGroup<T>(Func<NamedCurve, T> p0, T p1)
		{
			byte[] array = this.ntqbb(kbdjy.dwdwf, false).ToArray();
			if (array.Length < 2)
			{
				return p1;
			}
			int num = 2 + (array[0] * 256 + array[1]);
			// Keeping num even guarantees that i + 1 stays inside the array in the loop.
			if ((num & 1) != 0 || num > array.Length)
			{
				return p1;
			}
			for (int i = 2; i < num; i += 2)
			{
				NamedCurve arg = (NamedCurve)(array[i] * 256 + array[i + 1]);
				T t = p0(arg);
				if (!p1.Equals(t))
				{
					return t;
				}
			}
			return p1;
		}
		/// <summary>
		/// Picks the highest version that is both enabled in p0 and not above the client's version.
		/// A client offering TLS 1.2 or later while TLS 1.2 is disabled falls through to the older
		/// checks and is served TLS 1.1 or below.
		/// </summary>
		public TlsProtocol xwgxf(TlsVersion p0)
		{
			if (this.protocolVersion > 770 && (p0 & TlsVersion.TLS12) != TlsVersion.None)
			{
				ArraySlice<byte> tlvSegment = this.ntqbb(kbdjy.bybzk, false);
				if (!tlvSegment.IsEmpty)
				{
					if (tlvSegment.Count < 2)
					{
						throw new TlsException(TlsAlertDescription.HandshakeFailure, "Invalid extension data.");
					}
					// The segment is a one-byte length followed by two-byte versions, so the total
					// count must be odd and match exactly; for example 04 a b c d gives num = 5
					// and two entries.
					int num = 1 + tlvSegment[0];
					if ((num & 1) != 1 || num != tlvSegment.Count)
					{
						throw new TlsException(TlsAlertDescription.HandshakeFailure, "Invalid extension data.");
					}
					bool flag = false;
					bool flag2 = false;
					for (int i = 1; i < num; i += 2)
					{
						TlsProtocol tlsProtocol = (TlsProtocol)(tlvSegment[i] * 256 + tlvSegment[i + 1]);
						if (tlsProtocol == TlsProtocol.TLS12)
						{
							flag = true;
						}
						else if (tlsProtocol == TlsProtocol.TLS13)
						{
							flag2 = true;
						}
					}
					// An absent segment skips this check, and TLS 1.2 is chosen from
					// protocolVersion alone.
					if (!flag)
					{
						if (flag2)
						{
							throw new TlsException(TlsAlertDescription.ProtocolVersion, "Client only supports TLS 1.3 protocol.");
						}
						throw new TlsException(TlsAlertDescription.ProtocolVersion, "Client is trying to use a version of TLS/SSL protocol that is not enabled at the server.");
					}
				}
				return TlsProtocol.TLS12;
			}
			if (this.protocolVersion > 769 && (p0 & TlsVersion.TLS11) != TlsVersion.None)
			{
				return TlsProtocol.TLS11;
			}
			if (this.protocolVersion > 768 && (p0 & TlsVersion.TLS10) != TlsVersion.None)
			{
				return TlsProtocol.TLS10;
			}
			if (this.protocolVersion == 768 && (p0 & TlsVersion.SSL30) != TlsVersion.None)
			{
				return TlsProtocol.SSL30;
			}
			throw new TlsException(TlsAlertDescription.ProtocolVersion, "Client is trying to use a version of TLS/SSL protocol that is not enabled at the server.");
		}
		public bool drbeh(TlsCipherSuiteId p0)
		{
			return this.AnyCipherSuite((TlsCipherSuiteId p1) => p1 == p0);
		}
		/// <summary>
		/// Collects every offered suite ID in order; the callback always returns false, so
		/// AnyCipherSuite never stops early.
		/// </summary>
		public ArraySlice<ushort> cvdnv()
		{
			List<ushort> data = new List<ushort>();
			this.AnyCipherSuite(delegate (TlsCipherSuiteId p2)
			{
				data.Add((ushort)p2);
				return false;
			});
			return ArrayUtil.AsMemory<ushort>(data.ToArray());
		}
		private bool AnyCipherSuite(Func<TlsCipherSuiteId, bool> p0)
		{
			for (int i = 0; i < this.cipherSuites.Length; i += 2)
			{
				TlsCipherSuiteId arg = (TlsCipherSuiteId)((this.cipherSuites[i] << 8) + this.cipherSuites[i + 1]);
				if (p0(arg))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Returns the raw segment for kbdjy.ikdwa when present. Otherwise, if the suite list holds
		/// the renegotiation signal, it returns a single zero byte, which stands for empty
		/// renegotiation data, and null if the signal is absent. The signal lookup runs once and is
		/// cached in secureRenegotiation.
		/// </summary>
		public byte[] bxvwr()
		{
			ArraySlice<byte> tlvSegment = this.ntqbb(kbdjy.ikdwa, false);
			if (!tlvSegment.IsEmpty)
			{
				return tlvSegment.ToArray();
			}
			if (!this.secureRenegotiation.HasValue)
			{
				this.secureRenegotiation = new bool?(this.drbeh(TlsCipherSuiteId.EMPTY_RENEGOTIATION_INFO_SCSV));
			}
			if (this.secureRenegotiation.Value)
			{
				return new byte[1];
			}
			return null;
		}
		public bool dctmk()
		{
			ArraySlice<byte> tlvSegment = this.ntqbb(kbdjy.defdb, true);
			// True only when the segment is exactly two zero bytes; any other content or length
			// gives false.
			return tlvSegment.Count == 2 && tlvSegment[0] == 0 && tlvSegment[1] == 0;
		}
		/// <summary>
		/// Writes the message at p1 in the order that rjine counts it, leaving the first four bytes
		/// to base.soemo. The padding amount is taken before any writing, and it is added into the
		/// extensions-block length so that the block still covers the padding written last. p0 must
		/// hold at least ihbac bytes from p1.
		/// </summary>
		public override void soemo(byte[] p0, int p1)
		{
			int num = this.ihbac - this.rjine;
			base.soemo(p0, p1);
			p0[p1 + 4] = (byte)(this.protocolVersion >> 8 & 255);
			p0[p1 + 5] = (byte)(this.protocolVersion & 255);
			p1 += 6;
			this.random.CopyTo(p0, p1);
			p1 += this.random.Length;
			p0[p1] = (byte)this.sessionId.Length;
			this.sessionId.CopyTo(p0, p1 + 1);
			p1 += 1 + this.sessionId.Length;
			p0[p1] = (byte)(this.cipherSuites.Length >> 8);
			p0[p1 + 1] = (byte)(this.cipherSuites.Length & 255);
			this.cipherSuites.CopyTo(p0, p1 + 2);
			p1 += 2 + this.cipherSuites.Length;
			p0[p1] = (byte)this.compressionMethods.Length;
			this.compressionMethods.CopyTo(p0, p1 + 1);
			p1 += 1 + this.compressionMethods.Length;
			// The length field is written even when only padding follows, which keeps it
			// consistent with ihbac.
			if (this.hostName != null || this.lmvvd != null || num > 0)
			{
				int num2 = ((this.hostName == null) ? 0 : (this.hostName.Length + 9)) + ((this.lmvvd == null) ? 0 : this.lmvvd.Length) + num;
				p0[p1] = (byte)(num2 >> 8);
				p0[p1 + 1] = (byte)(num2 & 255);
				p1 += 2;
			}
			if (this.hostName != null)
			{
				// For an 11-byte name the entry length is 16, the list length 14 and the name
				// length 11, so 20 bytes are used, which is 11 + 9.
				int num3 = this.hostName.Length;
				p0[p1] = 0;
				p0[p1 + 1] = 0;
				p0[p1 + 2] = (byte)(num3 + 5 >> 8);
				p0[p1 + 3] = (byte)(num3 + 5 & 255);
				p0[p1 + 4] = (byte)(num3 + 3 >> 8);
				p0[p1 + 5] = (byte)(num3 + 3 & 255);
				p0[p1 + 6] = 0;
				p0[p1 + 7] = (byte)(num3 >> 8);
				p0[p1 + 8] = (byte)(num3 & 255);
				this.hostName.CopyTo(p0, p1 + 9);
				p1 += 9 + this.hostName.Length;
			}
			if (this.lmvvd != null)
			{
				this.lmvvd.CopyTo(p0, p1);
				p1 += this.lmvvd.Length;
			}
			// The remaining num bytes are produced by ycfkp.ckzez through a PacketStream over p0
			// starting at the current offset.
			if (num > 0)
			{
				using (PacketStream writer = lcclm.frcfx.ehtzr(ArrayUtil.AsMemory<byte>(p0, p1)))
				{
					ycfkp.ckzez(writer, num);
				}
			}
		}
		/// <summary>
		/// Parses the SSL 2.0-compatible layout: a version at +1, then the cipher-spec, session-ID
		/// and challenge lengths as two-byte values, with data from +9 onward. Cipher specs are
		/// three bytes each. Only those whose first byte is zero are kept, as two-byte suite IDs.
		/// </summary>
		private void ParseSsl2Hello(byte[] p0, int p1, int p2)
		{
			if (p2 < 9 || p1 < 0 || p1 > p0.Length - p2)
			{
				throw new TlsException(TlsAlertDescription.DecodeError, StringUtil.Format("Invalid {0} message.", "ClientHello"));
			}
			this.protocolVersion = (p0[p1 + 1] << 8) + p0[p1 + 2];
			int num = (p0[p1 + 3] << 8) + p0[p1 + 4];
			int num2 = (p0[p1 + 5] << 8) + p0[p1 + 6];
			int num3 = (p0[p1 + 7] << 8) + p0[p1 + 8];
			if (num % 3 != 0 || 9 + num + num2 + num3 > p2)
			{
				throw new TlsException(TlsAlertDescription.DecodeError, StringUtil.Format("Invalid {0} message.", "ClientHello"));
			}
			MemoryStream memoryStream = new MemoryStream();
			int num4 = p1 + 9;
			for (int i = 0; i < num; i += 3)
			{
				if (p0[num4] == 0)
				{
					memoryStream.WriteByte(p0[num4 + 1]);
					memoryStream.WriteByte(p0[num4 + 2]);
				}
				num4 += 3;
			}
			this.cipherSuites = memoryStream.ToArray();
			this.sessionId = new byte[num2];
			Array.Copy(p0, num4, this.sessionId, 0, num2);
			num4 += num2;
			// The challenge is right-aligned into the 32-byte random. A 16-byte challenge fills
			// random[16..31] and leaves the first 16 bytes zero, and one longer than 32 keeps only
			// its last 32 bytes.
			this.random = new byte[32];
			if (num3 > 0)
			{
				if (num3 <= 32)
				{
					Array.Copy(p0, num4, this.random, 32 - num3, num3);
				}
				else
				{
					Array.Copy(p0, num4 + num3 - 32, this.random, 0, 32);
				}
			}
			num4 += num3;
			this.compressionMethods = new byte[0];
		}
		/// <summary>
		/// Parses a received hello body that starts at p0[p1] and runs for p2 bytes, header
		/// included.
		/// </summary>
		public tdjop(byte[] p0, int p1, int p2) : base(HandshakeType.ClientHello)
		{
			// A second byte of 2 or more selects the SSL 2.0-style layout, where that byte is the
			// high byte of the version.
			if (p0[p1 + 1] >= 2)
			{
				this.ParseSsl2Hello(p0, p1, p2);
				return;
			}
			// 39 bytes reach the session ID length byte: 4 header, 2 version, 32 random.
			if (p2 < 39)
			{
				throw new TlsException(TlsAlertDescription.DecodeError, StringUtil.Format("Invalid {0} message.", "ClientHello"));
			}
			// The session ID may be at most 32 bytes, and the 42 fixed bytes plus the ID must fit
			// in p2.
			if (p0[p1 + 4 + 32 + 2] < 0 || p0[p1 + 4 + 32 + 2] > 32 || p2 - p0[p1 + 4 + 32 + 2] - 42 < 0)
			{
				throw new TlsException(TlsAlertDescription.DecodeError, "Message with invalid SessionID.");
			}
			int num = p1 + p2;
			this.protocolVersion = (p0[p1 + 4] << 8) + p0[p1 + 5];
			this.random = new byte[32];
			Array.Copy(p0, p1 + 4 + 2, this.random, 0, 32);
			p1 += 32 + 6;
			int num2 = p0[p1];
			this.sessionId = new byte[num2];
			p1++;
			if (num2 > 0)
			{
				Array.Copy(p0, p1, this.sessionId, 0, num2);
				p1 += num2;
			}
			num2 = (p0[p1] << 8) + p0[p1 + 1];
			this.cipherSuites = new byte[num2];
			p1 += 2;
			if (num2 > 0)
			{
				Array.Copy(p0, p1, this.cipherSuites, 0, num2);
				p1 += num2;
			}
			num2 = p0[p1];
			this.compressionMethods = new byte[num2];
			p1++;
			if (num2 > 0)
			{
				Array.Copy(p0, p1, this.compressionMethods, 0, num2);
				p1 += num2;
			}
			// Anything after the compression methods is optional. If at least two bytes remain,
			// they give the length of a block that is copied whole into lmvvd, without the length
			// prefix.
			if (num >= p1 + 2)
			{
				num2 = (p0[p1] << 8) + p0[p1 + 1];
				p1 += 2;
				if (num < p1 + num2)
				{
					throw new TlsException(TlsAlertDescription.DecodeError, StringUtil.Format("Invalid {0} message.", "ClientHello"));
				}
				this.lmvvd = new byte[num2];
				Array.Copy(p0, p1, this.lmvvd, 0, num2);
				p1 += num2;
			}
		}
		/// <summary>
		/// Builds an outgoing hello. p4 is the session ID to resume, or null for none. p2 requests
		/// the renegotiation signal. p5 is a host name and p6 is a prebuilt block of further
		/// extensions. Setting p7 turns padding off.
		/// </summary>
		public tdjop(TlsProtocol p0, TlsCipherSuite p1, bool p2, TlsParameters p3, byte[] p4, string p5, byte[] p6, bool p7 = false) : base(HandshakeType.ClientHello)
		{
			this.paddedLength = ((p0 == TlsProtocol.TLS12 && !p7 && (p3.Options & TlsOptions.DisableClientHelloPadding) == TlsOptions.None) ? p3.kplyx : -1);
			this.protocolVersion = (int)p0;
			// The first four random bytes hold the current Unix time in seconds, big-endian. The
			// other 28 bytes stay random.
			TimeSpan timeSpan = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1);
			long num = (long)timeSpan.TotalSeconds;
			this.random = CryptoHelper.GetRandomBytes(32);
			this.random[0] = (byte)(num >> 24 & 255L);
			this.random[1] = (byte)(num >> 16 & 255L);
			this.random[2] = (byte)(num >> 8 & 255L);
			this.random[3] = (byte)(num & 255L);
			if (p4 == null)
			{
				this.sessionId = new byte[0];
			}
			else
			{
				this.sessionId = p4;
			}
			ICollection<TlsCipherSuite> preferredSuites = p3.GetPreferredSuites();
			ICollection<TlsCipherSuite> collection = TlsCipher.fxgtx(p1, preferredSuites);
			MemoryStream memoryStream = new MemoryStream();
			foreach (TlsCipherSuite current in collection)
			{
				int num2 = (int)TlsCipher.pfjqh(current);
				memoryStream.WriteByte((byte)(num2 >> 8));
				memoryStream.WriteByte((byte)(num2 & 255));
			}
			// 0x00FF is the empty renegotiation info signal suite, added after the ordered suite
			// list.
			if (p2 && p0 >= TlsProtocol.TLS10)
			{
				int value = 255;
				memoryStream.WriteByte((byte)(value >> 8));
				memoryStream.WriteByte((byte)(value & 255));
				this.secureRenegotiation = new bool?(true);
			}
			this.cipherSuites = memoryStream.ToArray();
			// A single zero byte offers only compression method 0.
			this.compressionMethods = new byte[1];
			// Host name and extra extensions are added only for TLS 1.0 and later, so an SSL 3.0
			// hello carries no extensions block.
			if (p0 >= TlsProtocol.TLS10)
			{
				if (!string.IsNullOrEmpty(p5))
				{
					this.hostName = ASCII.GetBytes(p5);
				}
				if (p6 != null && p6.Length != 0)
				{
					this.lmvvd = p6;
				}
			}
		}
		/// <summary>
		/// Returns the ALPN protocol list from the segment for kbdjy.hprtz, or an empty list when
		/// it is absent. It must be a request with at least one protocol. A Tls13Exception during
		/// parsing is turned into a DecodeError.
		/// </summary>
		public OneOrMany<string> wxzba()
		{
			ArraySlice<byte> tlvSegment = this.ntqbb(kbdjy.hprtz, true);
			if (tlvSegment.IsEmpty)
			{
				return (OneOrMany<string>)ArraySlice<string>.Empty;
			}
			try
			{
				ApplicationLayerProtocolNegotiationExtension alpnExtension = TlsExtension.Create(ExtensionType.ttuvh, tlvSegment, HandshakeType.ClientHello).As<ApplicationLayerProtocolNegotiationExtension>();
				if (!alpnExtension.IsRequest || alpnExtension.Protocols.IsEmpty)
				{
					throw new TlsException(TlsAlertDescription.IllegalParameter, StringUtil.Format("ClientHello.ApplicationLayerProtocolNegotiation extension is invalid.", new object[0]));
				}
				return alpnExtension.Protocols;
			}
			catch (Tls13Exception)
			{
			}
			throw new TlsException(TlsAlertDescription.DecodeError, StringUtil.Format("Invalid {0} message.", "ClientHello.ApplicationLayerProtocolNegotiation extension"));
		}
		/// <summary>
		/// Returns the first name from the server name segment, or null when absent. An entry that
		/// fails ivzid or fqjqv raises IllegalParameter, and a parsing Tls13Exception becomes a
		/// DecodeError.
		/// </summary>
		public string heekh()
		{
			ArraySlice<byte> tlvSegment = this.ntqbb(kbdjy.pnnbx, true);
			if (tlvSegment.IsEmpty)
			{
				return null;
			}
			try
			{
				yxgxg serverNameExtension = TlsExtension.Create(ExtensionType.jnhcz, tlvSegment, HandshakeType.ClientHello).As<yxgxg>();
				if (serverNameExtension.ivzid() || !serverNameExtension.fqjqv)
				{
					throw new TlsException(TlsAlertDescription.IllegalParameter, StringUtil.Format("ClientHello.ServerName extension is invalid.", new object[0]));
				}
				OneOrMany<ServerName> supportedNameList = serverNameExtension.oaiep;
				return (string)supportedNameList[0];
			}
			catch (Tls13Exception)
			{
			}
			throw new TlsException(TlsAlertDescription.DecodeError, StringUtil.Format("Invalid {0} message.", "ClientHello.ServerName extension"));
		}
	}
}
