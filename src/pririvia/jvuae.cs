using System.Globalization;
using System.Text;

namespace pririvia
{
	/// <summary>
	/// StringBuilder helpers.
	/// </summary>
	internal static class jvuae
	{
		/// <summary>
		/// Appends the value formatted with the invariant culture.
		/// </summary>
		public static StringBuilder gnxor(StringBuilder builder, string format, object arg0)
		{
			return builder.AppendFormat(CultureInfo.InvariantCulture, format, arg0);
		}
	}
}
