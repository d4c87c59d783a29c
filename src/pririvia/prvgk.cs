/*
 * Hands out one shared delegate that reads the current UTC clock each time it is invoked.
 */
namespace pririvia
{
	using System;
	using Rebex.Net;
	using stdx = System.Collections.Generic;

	internal static class prvgk
	{
		private static readonly Func<DateTime> utcNowProvider = () => DateTime.UtcNow;
		public static Func<DateTime> fqmoo()
		{
			return utcNowProvider;
		}
	}
}
