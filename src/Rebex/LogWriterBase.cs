using System;
using System.Globalization;
using System.Text;
using Rebex.Net.Logging;

namespace Rebex
{
	/// <summary>
	/// Base class of the log writers: filters the messages by level and formats each of them into
	/// one text line (a message with data also gets a hex dump of the data) for <see cref="WriteMessage"/>.
	/// </summary>
	public abstract class LogWriterBase : ILogWriter, IDisposable
	{
		private const int BytesPerDumpLine = 16;

		private LogLevel level = LogLevel.Info;

		/// <summary>
		/// Gets or sets the lowest level of the messages that are logged.
		/// </summary>
		public LogLevel Level
		{
			get
			{
				return this.level;
			}
			set
			{
				this.level = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the writer is closed; a closed writer logs nothing.
		/// </summary>
		protected virtual bool IsClosed
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Writes a message if its level is not below <see cref="Level"/>.
		/// </summary>
		public void Write(LogLevel level, Type objectType, int objectId, string area, string message)
		{
			if (level < this.level || this.IsClosed)
			{
				return;
			}

			StringBuilder line = new StringBuilder();
			AppendLine(line, level, objectType, objectId, area, message);
			this.WriteMessage(line.ToString());
		}

		/// <summary>
		/// Writes a message followed by a hex dump of the data if its level is not below <see cref="Level"/>.
		/// </summary>
		public void Write(LogLevel level, Type objectType, int objectId, string area, string message, byte[] buffer, int offset, int length)
		{
			if (level < this.level || this.IsClosed)
			{
				return;
			}

			StringBuilder lines = new StringBuilder();
			AppendLine(lines, level, objectType, objectId, area, message);
			for (int start = 0; start < length; start += BytesPerDumpLine)
			{
				int count = Math.Min(BytesPerDumpLine, length - start);
				lines.Append(' ').Append(start.ToString("X4", CultureInfo.InvariantCulture)).Append(" |");
				for (int i = 0; i < BytesPerDumpLine; i++)
				{
					lines.Append(i < count ? buffer[offset + start + i].ToString("X2", CultureInfo.InvariantCulture) : "  ");
					lines.Append(i < BytesPerDumpLine - 1 ? " " : "| ");
				}
				for (int i = 0; i < count; i++)
				{
					byte b = buffer[offset + start + i];
					lines.Append(b >= 0x20 && b < 0x7F ? (char)b : '.');
				}
				lines.AppendLine();
			}
			this.WriteMessage(lines.ToString());
		}

		private static void AppendLine(StringBuilder line, LogLevel level, Type objectType, int objectId, string area, string message)
		{
			line.AppendFormat(
				CultureInfo.InvariantCulture,
				"{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}({3}) {4}: {5}",
				DateTime.Now,
				level,
				objectType != null ? objectType.Name : null,
				objectId,
				area,
				message);
			line.AppendLine();
		}

		/// <summary>
		/// Writes one formatted message (one or more lines, each ended by a new line) to the output.
		/// </summary>
		/// <param name="message">The formatted message.</param>
		protected abstract void WriteMessage(string message);

		/// <summary>
		/// Closes the writer.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases the resources of the writer.
		/// </summary>
		/// <param name="disposing">True when called from <see cref="Dispose()"/>.</param>
		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Puts the object's log writer into its registered source in place of the source's previous writer,
		/// and puts it in place of that writer among the observers of the object's log as well.
		/// </summary>
		internal static void SwapWriters(ILogWriter writer, LogWriterSource source, LogWriterHandle handle, Type objectType, LogObserverCollection observers)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			ILogWriter previous = source.Writer;
			source.Handle = handle;
			source.ObjectType = objectType;
			source.Writer = writer;

			if (observers == null)
			{
				return;
			}

			if (previous != null)
			{
				observers.Remove(previous);
			}
			if (writer != null && !observers.Contains(writer))
			{
				observers.Add(writer);
			}
		}
	}
}
