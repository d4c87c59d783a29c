using System.Security.Cryptography;

namespace pririvia
{
	internal static class xhbyf
	{
		public static bool semjs
		{
			get
			{
				return AesGcm.IsSupported;
			}
		}

		public static bool kwsqm(int keySize, int tagSize)
		{
			if (!AesGcm.IsSupported)
			{
				return false;
			}
			if (keySize != 16 && keySize != 24 && keySize != 32)
			{
				return false;
			}
			KeySizes sizes = AesGcm.TagByteSizes;
			return tagSize >= sizes.MinSize && tagSize <= sizes.MaxSize;
		}
	}
}
