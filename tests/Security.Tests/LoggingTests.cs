using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using pririvia;
using Rebex;
using Xunit;

namespace Security.Tests
{
	public class LoggingTests
	{
		private const string Stamp = @"\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}";

		private sealed class CapturingListener : TraceListener
		{
			public readonly StringBuilder Text = new StringBuilder();
			public int Flushes;

			public override void Write(string message)
			{
				lock (this.Text)
				{
					this.Text.Append(message);
				}
			}

			public override void WriteLine(string message)
			{
				this.Write(message + Environment.NewLine);
			}

			public override void Flush()
			{
				this.Flushes++;
			}
		}

		private sealed class ListWriter : LogWriterBase
		{
			public readonly List<string> Messages = new List<string>();

			protected override void WriteMessage(string message)
			{
				this.Messages.Add(message);
			}
		}

		[Fact]
		public void TraceLogWriterSendsFormattedLinesAtItsLevelAndFlushesOnce()
		{
			string tag = Guid.NewGuid().ToString("N");
			var listener = new CapturingListener();
			Trace.Listeners.Add(listener);
			try
			{
				var writer = new TraceLogWriter(LogLevel.Debug);
				writer.Write(LogLevel.Verbose, typeof(LoggingTests), 7, "TEST", "below " + tag);
				writer.Write(LogLevel.Debug, typeof(LoggingTests), 7, "TEST", "at " + tag);
				writer.Write(LogLevel.Error, typeof(LoggingTests), 8, "TLS", "above " + tag);

				writer.Dispose();
				writer.Dispose();
				writer.Write(LogLevel.Error, typeof(LoggingTests), 7, "TEST", "closed " + tag);

				string[] lines = listener.Text.ToString().Split(Environment.NewLine);
				var mine = Array.FindAll(lines, line => line.EndsWith(tag));
				Assert.Equal(2, mine.Length);
				Assert.Matches("^" + Stamp + " Debug LoggingTests\\(7\\) TEST: at " + tag + "$", mine[0]);
				Assert.Matches("^" + Stamp + " Error LoggingTests\\(8\\) TLS: above " + tag + "$", mine[1]);
				Assert.Equal(1, listener.Flushes);
			}
			finally
			{
				Trace.Listeners.Remove(listener);
			}
		}

		[Fact]
		public void DataIsDumpedAsHexAndTextSixteenBytesALine()
		{
			var writer = new ListWriter { Level = LogLevel.Verbose };
			byte[] data = Encoding.ASCII.GetBytes("__Hello, world!\r\n123456");

			writer.Write(LogLevel.Verbose, typeof(LoggingTests), 1, "SSH", "Sent packet data:", data, 2, 20);
			// Packet data at level 0 stays out unless the writer's level is below Verbose.
			writer.Write((LogLevel)0, typeof(LoggingTests), 1, "SSH", "Hidden data:", data, 0, 4);

			string message = Assert.Single(writer.Messages);
			string[] lines = message.Split(Environment.NewLine);
			Assert.Equal(4, lines.Length);
			Assert.Matches("^" + Stamp + " Verbose LoggingTests\\(1\\) SSH: Sent packet data:$", lines[0]);
			Assert.Equal(" 0000 |48 65 6C 6C 6F 2C 20 77 6F 72 6C 64 21 0D 0A 31| Hello, world!..1", lines[1]);
			Assert.Equal(" 0010 |32 33 34 35                                    | 2345", lines[2]);
			Assert.Equal(string.Empty, lines[3]);
		}

		[Fact]
		public void InternalLoggerPassesOnlyEnabledMessagesToItsWriter()
		{
			var log = new Logger(typeof(LoggingTests));
			Assert.False(log.ShouldLog(LogLevel.Error));
			log.mqlaf(LogLevel.Error, "TLS", "no writer yet");
			Assert.False(iegiq.ShouldLog(null, LogLevel.Error));
			iegiq.Log(null, LogLevel.Error, "TLS", "no logger {0}", 1);

			var writer = new ListWriter { Level = LogLevel.Debug };
			log.Writer = writer;
			Assert.False(log.ShouldLog(LogLevel.Verbose));
			log.mqlaf(LogLevel.Verbose, "TLS", "too detailed");
			iegiq.Log(log, LogLevel.Verbose, "TLS", "too detailed {0}", 1);
			log.Log(LogLevel.Debug, "TLS", "Sending {0}.", 42);
			log.WriteLine(LogLevel.Info, "Service started.");
			iegiq.fwcon(log, LogLevel.Error, "TLS", "An error occurred:", new InvalidOperationException("boom"));
			iegiq.gaqur(log, LogLevel.Debug, "TLS", "Received:", new ArraySlice<byte>(new byte[] { 1, 2, 0x41, 4 }, 1, 2));

			Assert.Equal(4, writer.Messages.Count);
			Assert.Matches("^" + Stamp + " Debug LoggingTests\\(\\d+\\) TLS: Sending 42\\.\r?\n$", writer.Messages[0]);
			Assert.Matches(" Info LoggingTests\\(\\d+\\) Info: Service started\\.\r?\n$", writer.Messages[1]);
			Assert.Contains("TLS: An error occurred: System.InvalidOperationException: boom", writer.Messages[2]);
			Assert.EndsWith(" 0000 |02 41                                          | .A" + Environment.NewLine, writer.Messages[3]);
		}
	}
}
