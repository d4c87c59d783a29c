using System;
using System.Collections.Generic;
using System.Text;

namespace pririvia
{
	/// <summary>
	/// Helpers that read lists and ranges through a BigEndianDataReader and take ranges of a PacketStream.
	/// </summary>
	internal static class gmdog
	{
		/// <summary>
		/// True when every byte of the data has been read.
		/// </summary>
		public static bool wsobb(BigEndianDataReader reader)
		{
			return reader.nkkoq == reader.kmzrg;
		}

		/// <summary>
		/// The bytes not read yet, as a range of the data; the reader moves to the end.
		/// </summary>
		public static ArraySlice<byte> znaqf(BigEndianDataReader reader)
		{
			return reader.pcoid(reader.kmzrg - reader.nkkoq);
		}

		/// <summary>
		/// Reads count items.
		/// </summary>
		public static ArraySlice<T> ykied<T>(BigEndianDataReader reader, Func<BigEndianDataReader, T> itemReader, int count)
		{
			T[] items = new T[count];
			for (int i = 0; i < count; i++)
			{
				items[i] = itemReader(reader);
			}
			return new ArraySlice<T>(items);
		}

		/// <summary>
		/// Reads items until exactly length bytes have been read; an item that runs past them
		/// throws InvalidOperationException.
		/// </summary>
		public static ArraySlice<T> mdnbo<T>(BigEndianDataReader reader, Func<BigEndianDataReader, T> itemReader, int length)
		{
			int end = reader.nkkoq + length;
			if (length < 0 || end > reader.kmzrg)
			{
				throw new InvalidOperationException("Not enough data.");
			}
			List<T> items = new List<T>();
			while (reader.nkkoq < end)
			{
				items.Add(itemReader(reader));
			}
			if (reader.nkkoq != end)
			{
				throw new InvalidOperationException("Invalid list length.");
			}
			return new ArraySlice<T>(items.ToArray());
		}

		/// <summary>
		/// Reads count bytes as ASCII text.
		/// </summary>
		public static string oyrmi(BigEndianDataReader reader, int count)
		{
			return Encoding.ASCII.GetString(reader.hczkv(count));
		}

		/// <summary>
		/// A range of the buffer that starts offset bytes after the writer's position, for data
		/// that is filled in place; the buffer grows to hold it.
		/// </summary>
		public static ArraySlice<byte> ynfms(PacketStream writer, int offset, int length)
		{
			int from = writer.nkkoq + offset;
			writer.efdvl(from + length);
			return writer.dxzmm().Slice(from, length);
		}
	}
}
