/*
 * Extension-info message: a count followed by name/value pairs, kept in a dictionary keyed by
 * name. Only the server-sig-algs extension has typed access, as a comma-separated ASCII list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;
using pririvia;

namespace Rebex.Net.Protocol
{
	internal class MSG_EXT_INFO : Packet
	{
		private const string ServerSigAlgsExtension = "server-sig-algs";

		private readonly UnorderedDictionary<string, byte[]> extensions = new UnorderedDictionary<string, byte[]>();

		/// <summary>
		/// Returns null when the extension is absent. Otherwise splits on commas, so "a,b" gives
		/// [a, b] and an empty value gives one empty entry.
		/// </summary>
		public string[] GetServerSignatureAlgorithms()
		{
			byte[] value;
			if (!this.extensions.TryGetValue(ServerSigAlgsExtension, out value))
			{
				return null;
			}
			return EncodingTools.ASCII.GetString(value).Split(new char[]
			{
				','
			});
		}

		/// <summary>
		/// Replaces any earlier value; a null array throws ArgumentNullException from string.Join.
		/// </summary>
		public void SetServerSignatureAlgorithms(string[] algs)
		{
			this.extensions[ServerSigAlgsExtension] = Encoding.ASCII.GetBytes(string.Join(",", algs));
		}

		protected override void InnerSerialize(PacketBuffer writer)
		{
			// The count written is the number of distinct names held, so it always matches the
			// number of pairs that follow.
			writer.WriteInt32(this.extensions.Count);
			using (UnorderedDictionary<string, byte[]>.Enumerator enumerator = this.extensions.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, byte[]> keyValuePair = enumerator.Current;
					writer.WriteSsh2String(keyValuePair.Key);
					writer.WriteSsh2BinaryString(keyValuePair.Value);
				}
			}
		}

		public MSG_EXT_INFO() : base(PacketType.ExtInfo)
		{
		}

		public MSG_EXT_INFO(PacketBuffer reader) : base(PacketType.ExtInfo)
		{
			try
			{
				// A zero or negative count reads no pairs. Repeated names overwrite earlier
				// values, so the last occurrence wins.
				int num = reader.ReadInt32();
				while (num-- > 0)
				{
					string key = reader.ReadSsh2String();
					byte[] value = reader.ReadSsh2BinaryString();
					this.extensions[key] = value;
				}
			}
			catch (ReaderException ex)
			{
				throw new SshException(false, SshProblem.PacketParseError, "Error while parsing packet.", ex);
			}
		}
	}
}
