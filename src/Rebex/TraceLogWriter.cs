/*
 * Sends log messages to the system trace output, at Info level unless another level is given, and
 * flushes that output only on the first dispose; defining TRACE keeps the Trace calls compiled in.
 */
#define TRACE

using System;
using System.Diagnostics;

namespace Rebex
{
	/// <summary>
	/// Writes log messages to the trace output.
	/// </summary>
	public class TraceLogWriter : LogWriterBase
	{
		private bool isClosed;

		public TraceLogWriter()
			: this(LogLevel.Info)
		{
		}

		public TraceLogWriter(LogLevel level)
		{
			Level = level;
		}

		protected override bool IsClosed
		{
			get
			{
				return isClosed;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (!IsClosed)
			{
				Trace.Flush();
				base.Dispose(disposing);
				isClosed = true;
			}
		}

		protected override void WriteMessage(string message)
		{
			if (IsClosed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			Trace.Write(message);
		}
	}
}
