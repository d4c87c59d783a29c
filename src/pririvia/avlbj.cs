/*
 * Turns the termination result of a TLS 1.3 dataflow into an alert on the wire. wnwvq builds an
 * async step that passes successful results straight through. For qualifying failures it logs
 * them, serializes the matching alert with the given serializer, starts writing it to the main
 * channel and then reports the failure to the error handler. The write is not awaited; WriteAlert
 * attaches a continuation that sends only write faults to that same handler. Every path, including
 * caught exceptions, ends by returning the unchanged termination data with VoidResult.tayck as
 * state.
 */
using Rebex;
using Rebex.Net;
using Rebex.Net.Tls13;
using System;
using System.Threading.Tasks;

namespace pririvia
{
	internal static class avlbj
	{
		public static Func<Tls13Result<TRight>, VoidResult, DataflowContext, Task<StepResult<VoidResult, Tls13Result<TRight>>>> wnwvq<TRight>(uiixp mainChannel, Func<DataflowFailure, DataflowContext, Task> onError, pgucq alertSerializer, Logger log)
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
			// A null onError becomes a no-op that returns an already completed task, so later code
			// can always invoke a handler.
			Func<DataflowFailure, DataflowContext, Task> handler = onError ?? ((DataflowFailure _, DataflowContext __) => TaskHelper.CompletedTask);
			// Wrapped once here, outside the delegate, so every run of the returned step and every
			// alert-write continuation share the same wrapped handler.
			Func<DataflowFailure, DataflowContext, Task> safeHandler = rnjtp.tiszk<DataflowFailure, DataflowContext>(handler);
			return async delegate(Tls13Result<TRight> terminationData, VoidResult state, DataflowContext context)
			{
				Exception failure = null;
				try
				{
					if (terminationData.IsValue)
					{
						return mywqf.ynlfr<Tls13Result<TRight>, VoidResult>(VoidResult.tayck, terminationData);
					}
					DataflowFailure error = terminationData.Error;
					// Failures that do not satisfy both wzjae() and zvtks() are passed on without
					// logging or sending an alert.
					if (!error.wzjae() || !error.zvtks())
					{
						return mywqf.ynlfr<Tls13Result<TRight>, VoidResult>(VoidResult.tayck, terminationData);
					}
					avlbj.LogError(log, error);
					// When cujmu() is true the failure is logged but no alert is written.
					if (error.cujmu())
					{
						return mywqf.ynlfr<Tls13Result<TRight>, VoidResult>(VoidResult.tayck, terminationData);
					}
					Tls13Alert alert = error.qlcza();
					bool isClosure = error.pqufu();
					avlbj.WriteAlert(avlbj.SerializeAlert(alert, alertSerializer), alert, mainChannel, isClosure, safeHandler);
					// Runs right after the alert write is started, not after it finishes.
					await TaskExtensions.ConfigureAwait(safeHandler(error, context), false);
				}
				catch (Exception ex)
				{
					ThrowHelper.urqrt(ex);
					failure = ex;
				}
				// The handler is awaited after the catch block has exited, with the caught
				// exception cast to DataflowFailure.
				if (failure != null)
				{
					await TaskExtensions.ConfigureAwait(safeHandler((DataflowFailure)failure, context), false);
				}
				return mywqf.ynlfr<Tls13Result<TRight>, VoidResult>(VoidResult.tayck, terminationData);
			};
		}

		private static void LogError(Logger log, DataflowFailure error)
		{
			// Nothing is logged when Error level is disabled or when pqufu() is true, the same
			// flag that is passed as isClosure for the alert.
			if (!iegiq.ShouldLog(log, LogLevel.Error) || error.pqufu())
			{
				return;
			}
			if (!string.IsNullOrEmpty(error.rszvx))
			{
				iegiq.Log(log, LogLevel.Error, "TLS", "An error occurred: {0}", error.rszvx);
			}
			if (error.nriii.HasValue)
			{
				// Same message text, but it is logged at Debug instead of Error when afjyd() is
				// true.
				LogLevel level = (!error.afjyd()) ? LogLevel.Error : LogLevel.Debug;
				iegiq.Log(log, level, "TLS", "An error occurred: {0}", error.nriii.GetValue());
			}
			else if (error.pmgrk.HasValue)
			{
				iegiq.Log(log, LogLevel.Error, "TLS", "An error occurred: {0}.", error.pmgrk.GetValue());
			}
		}

		private static void WriteAlert(ArraySlice<byte> data, Tls13Alert alert, uiixp channel, bool isClosure, Func<DataflowFailure, DataflowContext, Task> onError)
		{
			// Both key schedule arguments are None, so the alert record is written without any key
			// change.
			TaskExtensions.ContinueOnDefault<int, Task>(channel.xmofr(new zdajc(data, ContentType.Alert, alert), Optional<KeyScheduleResult>.None, Optional<KeyScheduleResult>.None, isClosure), async delegate(Task<int> writeTask)
			{
				if (writeTask.IsFaulted)
				{
					ThrowHelper.urqrt(writeTask.Exception);
					// The continuation has no dataflow context of its own, so iolih.jxlxe is
					// passed instead.
					await TaskExtensions.ConfigureAwait(onError((DataflowFailure)writeTask.Exception, iolih.jxlxe), false);
				}
			});
		}

		private static ArraySlice<byte> SerializeAlert(Tls13Alert alert, pgucq alertSerializer)
		{
			using (PacketStream stream = lcclm.frcfx.jdilj())
			{
				alertSerializer.mojwk(alert, stream);
				// The slice is taken before the using block disposes the stream.
				return stream.bsiil();
			}
		}
	}
}
