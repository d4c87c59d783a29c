using System;

namespace Rebex.Net.Tls13
{
	/// <summary>
	/// Describes enumeration values for messages and logs.
	/// </summary>
	internal static class EnumUtil
	{
		/// <summary>
		/// Returns the name of the value followed by its number, or "none" for no value.
		/// </summary>
		public static string ToLogString<T>(this T? value) where T : struct, Enum
		{
			if (!value.HasValue)
				return "none";
			return pririvia.StringUtil.Format("{0} (0x{1:X})", value.Value, Convert.ToUInt64(value.Value));
		}
	}
}
