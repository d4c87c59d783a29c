using System.Globalization;

namespace Rebex
{
	/// <summary>
	/// Text helpers.
	/// </summary>
	internal static class Utils
	{
		/// <summary>
		/// Formats the text with the current culture.
		/// </summary>
		public static string FormatCurrent(string format, params object[] args)
		{
			return string.Format(CultureInfo.CurrentCulture, format, args);
		}
	}
}
