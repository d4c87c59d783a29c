/*
 * Extensions that wrap a channel. jileb wraps it in a zwwqv seeded with initialData and calls
 * qycft only for the botwi role. htcoj wraps it in a quivn that holds back dispose and shutdown
 * while the flag is set.
 */
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using System;
using pririvia;

namespace pririvia
{
	internal static class ojbao
	{
		
		
		public static ISocketChannel jileb(this ISocketChannel channel, ArraySlice<byte> initialData, ConnectionEnd role)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			zwwqv wrapped = new zwwqv(channel, initialData);
			if (role == ConnectionEnd.botwi)
			{
				wrapped.qycft();
			}
			return wrapped;
		}
		
		
		public static ISocketChannel htcoj(this ISocketChannel channel, AtomicFlag suppressCleanupSwitch)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return new quivn(channel, suppressCleanupSwitch);
		}
	}
}
