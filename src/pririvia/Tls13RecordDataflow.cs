/*
 * Receives, deserializes, validates and sends TLS records as dataflow steps. hfcod reads one
 * record at a time from a channel into a pooled buffer, header first and then body. qonau turns
 * those bytes into DeserializeRecordResult values and passes each one to euwix on the ftqrp
 * carried by the dataflow context. lknnc checks each result against the handshake task and the
 * record processed before it, and eltky serializes outgoing requests with the version chosen by
 * tozgj.oaoli. Each step returns a StepResult that pairs the next step state with a Tls13Result,
 * so most failures travel on as values rather than as exceptions.
 */
using System;
using System.Threading.Tasks;
using Rebex;
using Rebex.Net;
using Rebex.Net.Tls13;

namespace pririvia
{
	internal static class hfcod
	{
		/// <summary>
		/// Record header size: content type, two version bytes and two big-endian length bytes.
		/// </summary>
		private const int HeaderLength = 5;
		/// <summary>
		/// Capacity of the buffer rented for each record, header included.
		/// </summary>
		public const int tomxv = 16640;
		/// <summary>
		/// Offsets of the header's length and version bytes; the receive loops below index these
		/// bytes with literals.
		/// </summary>
		private const int LengthHighByteOffset = 3;
		private const int LengthLowByteOffset = 4;
		private const int VersionHighByteOffset = 1;
		private const int VersionLowByteOffset = 2;
		/// <summary>
		/// The returned step wraps every receive in TaskTimeout.zywzy, using the timeout values
		/// from the ftqrp it is given.
		/// </summary>
		public static Func<ftqrp, klrzh, DataflowContext, Task<StepResult<klrzh, Tls13Result<ArraySlice<byte>>>>> hdwsc(afufr receiveChannel)
		{
			if (receiveChannel == null)
			{
				throw new ArgumentNullException("receiveChannel");
			}

			Func<ftqrp, klrzh, DataflowContext, Task<StepResult<klrzh, Tls13Result<ArraySlice<byte>>>>> asyncReceiveFunc = null;

			// Runs only on the first receive, and then overwrites the captured asyncReceiveFunc so
			// that later calls go straight to the chosen receive method. On that first call the
			// caller's state is ignored and a fresh klrzh with the header check still pending is
			// used.
			asyncReceiveFunc = (channelInputState, ignoredState, cancellationToken) =>
			{
				npcug asyncSocketChannel = null;

				// An npcug is looked for only when caubj.wiadw is set: first unwrapped from a
				// qnova wrapper, then by casting the channel directly. If none is found, reads go
				// through afufr.ReceiveAsync.
				if (caubj.wiadw)
				{
					var wrappedChannel = receiveChannel as qnova;
					if (wrappedChannel != null) asyncSocketChannel = wrappedChannel.scfau<npcug>();
					if (asyncSocketChannel == null) asyncSocketChannel = receiveChannel as npcug;
				}

				asyncReceiveFunc = asyncSocketChannel == null
					? new Func<ftqrp, klrzh, DataflowContext, Task<StepResult<klrzh, Tls13Result<ArraySlice<byte>>>>>(ReceiveCoreAsyncNonblockingChannelBased)
					: ReceiveCoreAsyncBlockingChannelBased;

				var receiveState = new klrzh(receiveChannel, asyncSocketChannel, false);

				return asyncReceiveFunc(channelInputState, receiveState, cancellationToken);
			};

			return (channelInputState, receiveState, cancellationToken) =>
				TaskTimeout.zywzy(asyncReceiveFunc(channelInputState, receiveState, cancellationToken), channelInputState.zxvhm, channelInputState.zdrcs);
		}

        public static bool khmpz(Tls13Result<ftqrp> isFirstRecord, DataflowContext cancellationToken)
        {
	        return isFirstRecord.IsError || isFirstRecord.Value.bjovb > 0 || !isFirstRecord.Value.mdxwp;
        }

		/// <summary>
		/// Per-connection receive state that is handed from one receive step to the next. The
		/// constructor sets mgiiv, so a default instance, such as the one returned after the
		/// channel closes, has mgiiv false.
		/// </summary>
		internal struct klrzh
	    {
			[ommug]
			public bool mgiiv;

			[ommug]
            public npcug zywpm;

			[ommug]
			public afufr dbvav;

			/// <summary>
			/// Once true, the protocol version in later record headers is no longer checked.
			/// </summary>
			[ommug]
			public bool ycspe;

			public klrzh(afufr receiveChannel, npcug asyncSocketChannel, bool sslV2HelloReceived = false)
			{
				// Clears every field before the null check, which a struct constructor needs
				// before it may throw or assign.
				this = default(klrzh);

				if (receiveChannel == null)
				{
					throw new ArgumentNullException("receiveChannel");
				}

				mgiiv = true;

				this.zywpm = asyncSocketChannel;
				this.dbvav = receiveChannel;
				ycspe = sslV2HelloReceived;
			}
	    }

		/// <summary>
		/// Reads one whole record through the npcug's jmdxm. The first pass fills the five header
		/// bytes. The length taken from the header then becomes the new remaining count, and the
		/// body is read right after the header in the same buffer. Example: header 17 03 03 00 20
		/// gives version 0x0303 and length 32, so reads go into buffer.Slice(5, 32) until received
		/// reaches 37.
		/// </summary>
		private static async Task<StepResult<klrzh, Tls13Result<ArraySlice<byte>>>> ReceiveCoreAsyncBlockingChannelBased(ftqrp receiveParams, klrzh receiveState, DataflowContext cancellationToken)
		{
			int remaining = HeaderLength;
			bool readingHeader = true;

			var buffer = ArrayUtil.AsMemory(SharedArrayPool<byte>.Shared.ammrv(tomxv), 0, tomxv);
			int received = 0;

			var segment = buffer.Slice(0, remaining);
			var socketChannel = receiveState.zywpm;

			while (remaining > 0)
			{
				int count = await socketChannel.jmdxm(segment);
				received += count;
				remaining -= count;
				// A zero-byte read means the peer closed the channel, so the step fails with a
				// closed-channel exception and a default state.
				if (count == 0)
				{
					var closedError = new DataflowFailure(SafeAccessorFactory.Empty<Tls13Alert>(), (Optional<Exception>)new Tls13ReceiveChannelClosedException(), true);
					return mywqf.ynlfr(default(klrzh), Tls13ResultHelper.rsrod<ArraySlice<byte>>(closedError));
				}
				// Partial reads are allowed; the segment advances past what arrived, and the loop
				// keeps reading until remaining reaches zero.
				segment = segment.Skip(count);
				if (readingHeader && remaining == 0)
				{
					readingHeader = false;
					// Only the first record's version is checked, and the state is marked checked
					// before the check, so the error result already carries the updated state.
					if (!receiveState.ycspe)
					{
						receiveState = new klrzh(receiveState.dbvav, receiveState.zywpm, true);
						if (!TlsUtils.IsSupportedVersion((TlsProtocolVersion) (ushort) (buffer[1] << 8 | buffer[2])))
						{
							return mywqf.ynlfr(receiveState, CreateUnsupportedVersionError(buffer));
						}
					}
					ushort length = (ushort) (buffer[3] << 8 | buffer[4]);
					// When njqrw.uenuk rejects the length, the loop ends and the result holds only
					// the five header bytes, without any body.
					if (!njqrw.uenuk(length))
					{
						break;
					}
					remaining = length;
					segment = buffer.Slice(received, remaining);
				}
			}

			// Clears bjovb before success is returned; khmpz reads it when it is above zero.
			receiveParams.bjovb = 0;

			var info = Tls13ResultHelper.pnsdd<ArraySlice<byte>>(buffer.Slice(0, received));
			return mywqf.ynlfr(receiveState, info);
		}

		/// <summary>
		/// Same record-reading logic as the method above, but each read goes through the afufr's
		/// ReceiveAsync with ConfigureAwait(false).
		/// </summary>
		private static async Task<StepResult<klrzh, Tls13Result<ArraySlice<byte>>>> ReceiveCoreAsyncNonblockingChannelBased(ftqrp receiveParams, klrzh receiveState, DataflowContext cancellationToken)
		{
			int remaining = HeaderLength;
			bool readingHeader = true;

			var buffer = ArrayUtil.AsMemory(SharedArrayPool<byte>.Shared.ammrv(tomxv), 0, tomxv);
			int received = 0;

			var segment = buffer.Slice(0, remaining);

			while (remaining > 0)
			{
				int count = await TaskExtensions.ConfigureAwait<int>(receiveState.dbvav.ReceiveAsync(segment), false);
				received += count;
				remaining -= count;
				if (count == 0)
				{
					var closedError = new DataflowFailure(SafeAccessorFactory.Empty<Tls13Alert>(), (Optional<Exception>)new Tls13ReceiveChannelClosedException(), true);
					return mywqf.ynlfr(default(klrzh), Tls13ResultHelper.rsrod<ArraySlice<byte>>(closedError));
				}
				segment = segment.Skip(count);
				if (readingHeader && remaining == 0)
				{
					readingHeader = false;
					if (!receiveState.ycspe)
					{
						receiveState = new klrzh(receiveState.dbvav, receiveState.zywpm, true);
						if (!TlsUtils.IsSupportedVersion((TlsProtocolVersion) (ushort) (buffer[1] << 8 | buffer[2])))
						{
							return mywqf.ynlfr(receiveState, CreateUnsupportedVersionError(buffer));
						}
					}
					ushort length = (ushort) (buffer[3] << 8 | buffer[4]);
					if (!njqrw.uenuk(length))
					{
						break;
					}
					remaining = length;
					segment = buffer.Slice(received, remaining);
				}
			}

			receiveParams.bjovb = 0;

			var info = Tls13ResultHelper.pnsdd<ArraySlice<byte>>(buffer.Slice(0, received));
			return mywqf.ynlfr(receiveState, info);
		}

		/// <summary>
		/// Builds a failure carrying alert krnfa. On its exception branch, the exception is cast to
		/// TlsException and given the buffer bytes with offset 0 and count 4 through zkpvo. The
		/// cast throws if the exception is of any other type.
		/// </summary>
		private static Tls13Result<ArraySlice<byte>> CreateUnsupportedVersionError(ArraySlice<byte> bytes)
		{
			var result = DataflowFailure.dnghv("Client is trying to use a version of TLS/SSL protocol that is not supported by the server.", Tls13AlertDescription.krnfa, null);

            result.nriii.allxi(delegate(Exception exception)
            {
                ((TlsException) exception).zkpvo(bytes.ToArray(), 0, 4);
            }, delegate { });
			return result;
		}
	}

	internal static class qonau
	{
        public class kcspd
        {
            #region fields
            private bool limitExceeded;
            #endregion

            #region constructors and destructors
            public kcspd()
            {
                fdzvt = false;
            }
            #endregion

            #region properties

            public bool fdzvt
            {
                get
                {
                    return limitExceeded;
                }

                set
                {
                    limitExceeded = value;
                }
            }

            #endregion
        }

        /// <summary>
        /// The returned step needs the context's tmvfy to be an ftqrp; otherwise channelInputState
        /// is null and dereferencing it throws. A null state is replaced by a fresh kcspd on the
        /// first record.
        /// </summary>
        public static Func<ArraySlice<byte>, kcspd, DataflowContext, StepResult<kcspd, Tls13Result<DeserializeRecordResult>>> rvccj(fxgul deserializer, Logger log)
		{
			if (deserializer == null)
			{
				throw new ArgumentNullException("deserializer");
			}
			if (log == null)
			{
				throw new ArgumentNullException("log");
			}

			return (recordBytes, resultValue, cancellationToken) =>
			{
				if (resultValue == null)
				{
					resultValue = new kcspd();
				}
                var channelInputState = cancellationToken.tmvfy as ftqrp;
			    
                Tls13Result<DeserializeRecordResult> result;

				if ((result = deserializer.lkepp(recordBytes, Optional<njqrw>.None, channelInputState.ujmxr, channelInputState.xbyqd)).IsValue && channelInputState.frvxm)
				{
				    // the number of 0-RTT bytes received exceeded the limit, turning the rest bytes (starting at this record) into 1-RTT bytes
					resultValue.fdzvt = true;
				}

				// fdzvt is set only after a successful deserialize, so a failing record here sees
				// the flag left by earlier records. The failure is logged at Info but still
				// returned unchanged.
				if (channelInputState.frvxm && !resultValue.fdzvt && result.IsError && zupzv.wrcsn(result.Error))
				{
					log.mqlaf(LogLevel.Info, "TLS", "Error while decrypting data (skipping O-RTT data).");
				}

				if (result.IsValue)
				{
					var message = result.Value;
					// Every successfully deserialized record is handed to the ftqrp before the
					// result moves on to the next step.
					channelInputState.euwix(message);

					if (log.ShouldLog(LogLevel.Verbose))
					{
						LogReceivedRecord(log, message);
					}
				}

				return mywqf.ynlfr<Tls13Result<DeserializeRecordResult>, kcspd>(resultValue, result);
			};
		}

		private static void LogReceivedRecord(Logger log, DeserializeRecordResult message)
		{
			iegiq.gaqur(log, LogLevel.Verbose, "TLS", StringUtil.Format("Received TLS packet ({0}):", TlsUtils.ToString(message.ajzmt)), message.uizqx);
		}
	}

	internal static class eltky
	{
		/// <summary>
		/// The returned function logs and serializes one request, then maps a successful
		/// serialization through fksba with its ytpad. lcpul runs in finally, so it is called even
		/// when serialization throws.
		/// </summary>
		public static shihk<qrwuv, Tls13Result<qrwuv>> ypacs(uflfq recordSerializer, dwcfb channelSettings, Logger log)
		{
		    if (recordSerializer == null)
			{
				throw new ArgumentNullException("recordSerializer");
			}
		    if (channelSettings == null)
		    {
                throw new ArgumentNullException("channelSettings");
		    }
			if (log == null)
			{
				throw new ArgumentNullException("log");
			}

			return sendDataRequest =>
			{
				try
				{
					Log(log, sendDataRequest);

					// The value passed to qxdan is the record version picked by oaoli, not a
					// cipher object.
					var symmetricCipher = sendDataRequest.oaoli(channelSettings);

					return Tls13ResultHelper.xrvzh(
						recordSerializer.qxdan(
							sendDataRequest.vopyh,
							sendDataRequest.symfh,
							symmetricCipher,
							sendDataRequest.wpmtl,
							sendDataRequest.zyfcq
						),
						serialized => sendDataRequest.fksba(serialized.ytpad));
				}
				finally
				{
					sendDataRequest.lcpul();
				}

			};
		}

		/// <summary>
		/// Returns at once unless Verbose logging is on. Alert and lcxqf-type payloads are also
		/// logged, but only when oqxwy(null) yields the expected message type.
		/// </summary>
		private static void Log(Logger log, qrwuv sendDataRequest)
		{
		    if (!log.ShouldLog(LogLevel.Verbose))
		    {
		        return;
		    }

			iegiq.gaqur(log, LogLevel.Verbose, "TLS", StringUtil.Format("Sending TLS packet ({0}):", TlsUtils.ToString(sendDataRequest.symfh)), sendDataRequest.vopyh);

			if (sendDataRequest.symfh == ContentType.xgrru)
			{
				var message = sendDataRequest.obdou.oqxwy(null) as Tls13Alert;

				if (message != null)
				{
					log.Log(LogLevel.Verbose, "TLS", "Sending {0}.", message);
				}
			}
			else if (sendDataRequest.symfh == ContentType.lcxqf)
			{
				var message = sendDataRequest.obdou.oqxwy(null) as mziyi;

				if (message != null)
				{
					log.Log(LogLevel.Verbose, "TLS", "Sending {0}.", message.ngwki.ToString());
				}
			}
		}
	}

	internal static class lknnc
	{
		/// <summary>
		/// Message texts of the validation failures; the validators embed the same wording in their
		/// own failure strings.
		/// </summary>
		public const string qoqcg = "ChangeCipherSpec record is not allowed.";

		public const string ydkbs = "Handshake messages must not be interleaved with other record types.";

		public const string uxllp = "Application data record is not allowed." +
									"Reason: Handshake is not completed or/and application data are not protected.";
		/// <summary>
		/// Method-group delegates created once per type and reused by every validation step.
		/// </summary>
		private static readonly Func<DeserializeRecordResult, Func<Task>, Tls13Result<DeserializeRecordResult>> applicationDataValidator = ValidateApplicationData;

		private static readonly Func<DeserializeRecordResult, Func<Task>, Tls13Result<DeserializeRecordResult>> changeCipherSpecValidator = ValidateChangeCipherSpec;

		private static readonly Func<DeserializeRecordResult, DeserializeRecordResult, Tls13Result<DeserializeRecordResult>> interleavingValidator = ValidateNotInterleaved;


		/// <summary>
		/// For an error input, the step passes it through and keeps the previous record as state.
		/// Otherwise the checks run in order: application data, then ChangeCipherSpec, then
		/// interleaving, and izgdt continues only on success. The received record becomes the new
		/// state even when validation fails, so the next record is compared with it.
		/// </summary>
		public static Func<Tls13Result<DeserializeRecordResult>, DeserializeRecordResult, DataflowContext, StepResult<DeserializeRecordResult, Tls13Result<DeserializeRecordResult>>> mdxhp(Func<Task> handshakeTaskFunc)
		{
			if (handshakeTaskFunc == null)
			{
				throw new ArgumentNullException("handshakeTaskFunc");
			}

			return (received, lastProcessed, cancellationToken) =>
			{
				if (received.IsError)
				{
					return mywqf.ynlfr(lastProcessed, received);
				}

				var result = Tls13ResultHelper.izgdt(
					Tls13ResultHelper.izgdt(
						lknnc.applicationDataValidator(received.Value, handshakeTaskFunc),
						lknnc.changeCipherSpecValidator,
						handshakeTaskFunc),
					lknnc.interleavingValidator,
					lastProcessed);

				return mywqf.ynlfr(received.Value, result);
			};
		}

		private static Tls13Result<DeserializeRecordResult> ValidateChangeCipherSpec(DeserializeRecordResult info, Func<Task> handshakeTaskFunc)
		{
			// handshakeTaskFunc is invoked here and again in ValidateApplicationData, so it runs
			// twice for each record.
			var handshakeTask = handshakeTaskFunc();

			if (info.ajzmt == ContentType.hauqx)
			{
				// ChangeCipherSpec is rejected once the handshake task has completed or when yoeks
				// holds true.
				if (info.yoeks.Value || handshakeTask.IsCompleted)
				{
					return DataflowFailure
						.dmlcd("RecordValidatorNode/changeCipherSpecDataAllowed - ChangeCipherSpec record is not allowed.");
				}
			}

			return info;
		}
		/// <summary>
		/// True for any error, and for a record whose gindu equals jhimg.bbsac.
		/// </summary>
		public static bool gofkl(Tls13Result<DeserializeRecordResult> serverFuture, DataflowContext cancellationToken)
		{
			return serverFuture.homst(error => true, rec => rec.gindu == jhimg.bbsac);
		}

		private static Tls13Result<DeserializeRecordResult> ValidateNotInterleaved(DeserializeRecordResult info, DeserializeRecordResult lastProcessed)
		{
			// A null lastProcessed, as on the first record, always passes. After a record with
			// ixsgk set, only an lcxqf record is accepted.
			if (lastProcessed != null
				&& lastProcessed.ixsgk
				&& info.ajzmt != ContentType.lcxqf)
			{
				return DataflowFailure
					.dmlcd("RecordValidatorNode/isNotHandshakeRecordInterleavedWithOtherProtocolRecord - Handshake messages must not be interleaved with other record types.");
			}

			return info;
		}

		private static Tls13Result<DeserializeRecordResult> ValidateApplicationData(DeserializeRecordResult info, Func<Task> handshakeTaskFunc)
		{
			var handshakeTask = handshakeTaskFunc();

			if (info.ajzmt == ContentType.tnmgc)
			{
				// Application data passes only when the handshake task has completed and yoeks
				// holds true; for example, application data that arrives before the handshake
				// finishes fails here.
				if (!handshakeTask.IsCompleted || !info.yoeks.Value)
				{
					return DataflowFailure
						.dmlcd(
							"RecordValidatorNode/propagationOfTheAppDataAllowed  - Application data record is not allowed." +
							"Reason: Handshake is not completed or/and application data are not protected.");
				}
			}

			return info;
		}
	}

	internal static class tozgj
	{
		/// <summary>
		/// Picks rsczs only when zmyas.uhutk is set and the channel end is txvgr, and ksvou in
		/// every other case. channelSettings is not null-checked here; ypacs checks it before
		/// calling.
		/// </summary>
		public static TlsProtocolVersion oaoli(this qrwuv sendDataRequest, dwcfb channelSettings)
		{
			if (sendDataRequest == null)
			{
				throw new ArgumentNullException("sendDataRequest");
			}

			var hrm = sendDataRequest.zmyas.uhutk
					&& channelSettings.qwqay == ConnectionEnd.txvgr
				? TlsProtocolVersion.rsczs
				: TlsProtocolVersion.ksvou;
			return hrm;
		}
	}
}
