/*
 * Derives a secret from a secret, a key schedule label and a context. czdqm takes its output
 * length from rnazv.yknkl for the hash and passes it to tmwyj. tmwyj encodes the label structure
 * into a pooled buffer, passes it with the secret to nhizn.pbpar, then hands the buffer to
 * vvfyb.cjowx.
 */
using Rebex.Security.Cryptography;

namespace pririvia
{
	internal static class czfez
	{
		public static ivwhy czdqm(ivwhy secret, KeyScheduleLabel label, yamrj context, HashingAlgorithmId hash)
		{
			int outLen = (int)rnazv.yknkl(hash);
			return czfez.tmwyj(secret, label, (tzupz)context, outLen, hash);
		}

		public static ivwhy tmwyj(ivwhy secret, KeyScheduleLabel label, tzupz context, int outLen, HashingAlgorithmId hash)
		{
			ArraySlice<byte> hkdfLabel = czfez.kzqgj(label, context, outLen);
			mbbih derived = nhizn.pbpar((szrfj)secret, hkdfLabel, (int)rnazv.yknkl(hash), outLen, hash);
			vvfyb.cjowx(hkdfLabel);
			return (ivwhy)derived;
		}

		/// <summary>
		/// Writes the TLS 1.3 HkdfLabel layout into a buffer of exactly the needed size: a 2-byte
		/// output length, a 1-byte label length, the label, a 1-byte context length, then the
		/// context. A 10-byte label and a 32-byte context give 4 + 10 + 32 = 46 bytes.
		/// </summary>
		private static ArraySlice<byte> kzqgj(KeyScheduleLabel label, tzupz context, int outLen)
		{
			int contextLength = context.epxml.Count;
			int labelLength = label.succi.Count;
			int num = 4 + labelLength + contextLength;
			byte[] array = SharedArrayPool<byte>.Shared.ammrv(num);
			ArraySlice<byte> hkdfLabel = ArrayUtil.AsMemory<byte>(array, 0, num);
			using (PacketStream writer = lcclm.frcfx.ehtzr(hkdfLabel))
			{
				writer.WriteUInt16((ushort)outLen);
				writer.zzlll((byte)labelLength);
				ayice.pggai(writer, label);
				writer.zzlll((byte)contextLength);
				ayice.pggai(writer, context);
			}
			return hkdfLabel;
		}
	}
}
