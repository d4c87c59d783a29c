using System;
using Rebex;

namespace pririvia
{
	/// <summary>
	/// The nodes that take incoming handshake messages and the results of their handshake steps,
	/// logging them for this end's role.
	/// </summary>
	internal static class excld
	{
		public static Func<flzud<hzdzu>, VoidResult, prhbq, crlac<VoidResult, flzud<hzdzu>>> jaqqx(aihpx role)
		{
			if (role == null)
			{
				throw new ArgumentNullException("role");
			}
			return delegate(flzud<hzdzu> message, VoidResult state, prhbq context)
			{
				if (message.uuzwo && context != null && iegiq.eucat(context.rkdhy, LogLevel.Debug) && !message.swmhi.tgtud)
				{
					iegiq.sxnlz(context.rkdhy, LogLevel.Debug, "TLS", "The {0} processes {1}.", role.gmkam, message.swmhi.bctmp());
				}
				return mywqf.ynlfr<flzud<hzdzu>, VoidResult>(state, message);
			};
		}

		public static Func<flzud<rmjbh>, VoidResult, prhbq, crlac<VoidResult, flzud<rmjbh>>> lfrex(aihpx role)
		{
			if (role == null)
			{
				throw new ArgumentNullException("role");
			}
			return delegate(flzud<rmjbh> result, VoidResult state, prhbq context)
			{
				if (result.uuzwo && context != null && iegiq.eucat(context.rkdhy, LogLevel.Debug))
				{
					iegiq.sxnlz(context.rkdhy, LogLevel.Debug, "TLS", "The {0} handshake is in state {1}.", role.gmkam, result.swmhi.iflct);
				}
				return mywqf.ynlfr<flzud<rmjbh>, VoidResult>(state, result);
			};
		}
	}
}
