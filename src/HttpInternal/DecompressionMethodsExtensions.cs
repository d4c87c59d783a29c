/*
 * Builds a header value naming the compression schemes set in a DecompressionMethods flag value.
 */
using System;
using System.Linq;
using System.Net;

namespace HttpInternal
{
	internal static class DecompressionMethodsExtensions
	{
		private static Tuple<DecompressionMethods, string>[] Encodings = new Tuple<DecompressionMethods, string>[2]
		{
			new Tuple<DecompressionMethods, string>(DecompressionMethods.GZip, "gzip"),
			new Tuple<DecompressionMethods, string>(DecompressionMethods.Deflate, "deflate")
		};

		public static string ToEncodingList(this DecompressionMethods methods)
		{
			// Order follows the Encodings array, so GZip|Deflate gives "gzip, deflate"; None gives
			// an empty string.
			return string.Join(", ", (from t in Encodings
				where methods.HasFlag(t.Item1)
				select t.Item2).ToArray());
		}
	}
}
