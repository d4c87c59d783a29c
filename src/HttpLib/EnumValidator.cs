using System;

namespace HttpLib
{
	/// <summary>
	/// Checks that enumeration values are among the declared ones.
	/// </summary>
	internal static class EnumValidator
	{
		/// <summary>
		/// Throws ArgumentOutOfRangeException for a value that the enumeration does not declare.
		/// </summary>
		public static void ThrowIfNotDefined<T>(T value) where T : struct, Enum
		{
			if (!Enum.IsDefined(value))
			{
				throw new ArgumentOutOfRangeException("value", value, typeof(T).Name + " value is not defined.");
			}
		}
	}
}
