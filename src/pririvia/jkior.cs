using System;
namespace pririvia
{
	sealed class jkior
	{
		/// <summary>
		/// Computes the 32-bit FNV-1a hash over each UTF-16 char, with wrapping multiplication;
		/// null returns 0.
		/// </summary>
		internal static UInt32 seqpy(string value)
			{
				UInt32 hash = 0;
				if(value != null)
					{
						hash = 2166136261;
						for(int i = 0; i < value.Length; i = i + 1)
							{
								hash = (value[i] ^ hash) * 16777619;
							}
					}
				return hash;
			}
	}
}
