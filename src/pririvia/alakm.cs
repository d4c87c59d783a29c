/*
 * Converts between OLE Automation values and .NET types; an OLE currency is a 64-bit integer
 * scaled by 10,000, so 12345 maps to 1.2345m and back.
 */
using System;

namespace pririvia
{
	internal static class alakm
	{
		#region Currency

		public static decimal gwskt(long currency)
		{
			return decimal.FromOACurrency(currency);
		}

		#endregion

		#region DateTime

		public static DateTime gwhuv(double variant)
		{
			return DateTime.FromOADate(variant);
		}

		public static long bhunh(decimal value)
		{
			return decimal.ToOACurrency(value);
		}

		public static double ocohj(DateTime dateTime)
		{
			return dateTime.ToOADate();
		}

		#endregion
	}
}
