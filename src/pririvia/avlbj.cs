using Rebex;
using Rebex.Net;
using Rebex.Net.Tls13;
using System;
using System.Threading.Tasks;

namespace pririvia
{
	internal static class avlbj
	{
		public static Func<flzud<TRight>, vyelb, prhbq, Task<crlac<vyelb, flzud<TRight>>>> wnwvq<TRight>(uiixp mainChannel, Func<tydyl, prhbq, Task> onError, pgucq alertSerializer, Logger log)
		{
			if (mainChannel == null)
			{
				throw new ArgumentNullException("mainChannel");
			}
			if (alertSerializer == null)
			{
				throw new ArgumentNullException("alertSerializer");
			}
			if (log == null)
			{
				throw new ArgumentNullException("log");
			}
			Func<tydyl, prhbq, Task> handler = onError ?? ((tydyl _, prhbq __) => TaskHelper.dxwdp);
			Func<tydyl, prhbq, Task> safeHandler = rnjtp.tiszk<tydyl, prhbq>(handler);
			return async delegate(flzud<TRight> terminationData, vyelb state, prhbq context)
			{
				Exception failure = null;
				try
				{
					if (terminationData.uuzwo)
					{
						return mywqf.ynlfr<flzud<TRight>, vyelb>(vyelb.tayck, terminationData);
					}
					tydyl error = terminationData.dubsm;
					if (!error.wzjae() || !error.zvtks())
					{
						return mywqf.ynlfr<flzud<TRight>, vyelb>(vyelb.tayck, terminationData);
					}
					avlbj.LogError(log, error);
					if (error.cujmu())
					{
						return mywqf.ynlfr<flzud<TRight>, vyelb>(vyelb.tayck, terminationData);
					}
					xxazr alert = error.qlcza();
					bool isClosure = error.pqufu();
					avlbj.WriteAlert(avlbj.SerializeAlert(alert, alertSerializer), alert, mainChannel, isClosure, safeHandler);
					await TaskExtensions.zptzx(safeHandler(error, context), false);
				}
				catch (Exception ex)
				{
					ThrowHelper.urqrt(ex);
					failure = ex;
				}
				if (failure != null)
				{
					await TaskExtensions.zptzx(safeHandler((tydyl)failure, context), false);
				}
				return mywqf.ynlfr<flzud<TRight>, vyelb>(vyelb.tayck, terminationData);
			};
		}

		private static void LogError(Logger log, tydyl error)
		{
			if (!iegiq.eucat(log, LogLevel.Error) || error.pqufu())
			{
				return;
			}
			if (!string.IsNullOrEmpty(error.rszvx))
			{
				iegiq.ravyb(log, LogLevel.Error, "TLS", "An error occurred: {0}", error.rszvx);
			}
			if (error.nriii.nfdht)
			{
				LogLevel level = (!error.afjyd()) ? LogLevel.Error : LogLevel.Debug;
				iegiq.ravyb(log, level, "TLS", "An error occurred: {0}", error.nriii.bxzeb());
			}
			else if (error.pmgrk.nfdht)
			{
				iegiq.ravyb(log, LogLevel.Error, "TLS", "An error occurred: {0}.", error.pmgrk.bxzeb());
			}
		}

		private static void WriteAlert(tzply<byte> data, xxazr alert, uiixp channel, bool isClosure, Func<tydyl, prhbq, Task> onError)
		{
			TaskExtensions.cwocw<int, Task>(channel.xmofr(new zdajc(data, nxyxe.Alert, alert), snefs<jpvze>.mxgcc, snefs<jpvze>.mxgcc, isClosure), async delegate(Task<int> writeTask)
			{
				if (writeTask.IsFaulted)
				{
					ThrowHelper.urqrt(writeTask.Exception);
					await TaskExtensions.zptzx(onError((tydyl)writeTask.Exception, (prhbq)iolih.jxlxe), false);
				}
			});
		}

		private static tzply<byte> SerializeAlert(xxazr alert, pgucq alertSerializer)
		{
			using (jxiyp stream = lcclm.frcfx.jdilj())
			{
				alertSerializer.mojwk(alert, stream);
				return stream.bsiil();
			}
		}
	}
}
