using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// Reads TLS 1.3 Certificate messages (RFC 8446, 4.4.2): X.509 entries, each with its extensions.
	/// </summary>
	internal class inlxk : HandshakeMessageReader<hvhzr>
	{
		public inlxk(onidu versions, momci readers) : base(versions, readers)
		{
		}

		protected override HandshakeType MessageType
		{
			get { return HandshakeType.Certificate; }
		}

		protected override hvhzr Read(BigEndianDataReader reader, ArraySlice<byte> encoded)
		{
			ArraySlice<byte> context = ReadVector8(reader);
			int end = ReadLength24(reader) + reader.nkkoq;
			if (end > reader.kmzrg)
			{
				throw new System.InvalidOperationException("Not enough data.");
			}
			System.Collections.Generic.List<CertificateEntry> entries = new System.Collections.Generic.List<CertificateEntry>();
			try
			{
				while (reader.nkkoq < end)
				{
					ArraySlice<byte> data = reader.pcoid(ReadLength24(reader));
					if (data.Count == 0)
					{
						throw new System.InvalidOperationException("Empty certificate.");
					}
					rkqxa extensions = ReadExtensions(reader, HandshakeType.Certificate);
					entries.Add(new CertificateEntry(vqcoy.X509, ArraySlice<byte>.Empty, data, extensions));
				}
				if (reader.nkkoq != end)
				{
					throw new System.InvalidOperationException("Invalid certificate list.");
				}
			}
			catch
			{
				foreach (CertificateEntry entry in entries)
				{
					entry.Dispose();
				}
				throw;
			}
			return new hvhzr(context, entries.ToArray(), encoded);
		}

		private static int ReadLength24(BigEndianDataReader reader)
		{
			int high = reader.chgzi();
			return (high << 16) | reader.ReadUInt16();
		}
	}
}
