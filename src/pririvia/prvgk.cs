namespace pririvia
{
	using System;
	using Rebex.Net;
	using DateTime = System.DateTime;
	using DateTimeKind = System.DateTimeKind;
	using stdx = System.Collections.Generic;
	using TimeSpan = System.TimeSpan;

	internal static class prvgk
	{
		private static readonly Func<DateTime> utcNowProvider = () => DateTime.UtcNow;
		public static Func<DateTime> fqmoo()
		{
			return utcNowProvider;
		}
	}
}
