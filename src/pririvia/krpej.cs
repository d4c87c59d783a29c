using System;
using System.Globalization;
using System.Text;

namespace pririvia
{
	/// <summary>
	/// Builds the text of a value through a formatter.
	/// </summary>
	internal static class krpej
	{
		/// <summary>
		/// Returns a builder holding the text that the formatter makes of the value.
		/// </summary>
		public static StringBuilder gahpy<T>(T value, ICustomFormatter formatter)
		{
			if (formatter == null)
			{
				throw new ArgumentNullException("formatter");
			}
			return new StringBuilder(formatter.Format(null, value, CultureInfo.InvariantCulture));
		}
	}
}
