using System;
using System.Globalization;
using System.Threading;
using Rebex;

namespace pririvia
{
	/// <summary>
	/// The logger of one object: passes the object's messages, marked with its type and number,
	/// to the log writer its owner assigned, if any, when the writer's level lets them through.
	/// It is a log writer itself, so the objects its owner creates can log through it.
	/// </summary>
	internal class Logger : ILogWriter
	{
		private static int lastObjectId;

		private bool sensitiveDataAllowed;

		private readonly Type objectType;

		private readonly int objectId;

		private ILogWriter writer;

		public Logger(Type objectType)
		{
			this.objectType = objectType;
			this.objectId = Interlocked.Increment(ref lastObjectId);
		}

		private Logger(Type objectType, int objectId, ILogWriter writer)
		{
			this.objectType = objectType;
			this.objectId = objectId;
			this.writer = writer;
		}

		/// <summary>
		/// Creates the logger of another object, with the given number when there is one, writing to this logger's writer.
		/// </summary>
		public Logger bgsir(Type objectType, int? objectId)
		{
			if (objectId == null)
			{
				Logger logger = new Logger(objectType);
				logger.writer = this.writer;
				return logger;
			}
			return new Logger(objectType, objectId.Value, this.writer);
		}

		/// <summary>
		/// Gets or sets the log writer; null logs nothing.
		/// </summary>
		public ILogWriter Writer
		{
			get
			{
				return this.writer;
			}
			set
			{
				this.writer = value;
			}
		}

		/// <summary>
		/// Gets or sets the level of the assigned writer; with none, only errors pass.
		/// </summary>
		public LogLevel Level
		{
			get
			{
				ILogWriter writer = this.writer;
				return writer != null ? writer.Level : LogLevel.Error;
			}
			set
			{
				ILogWriter writer = this.writer;
				if (writer != null)
				{
					writer.Level = value;
				}
			}
		}

		void ILogWriter.Write(LogLevel level, Type objectType, int objectId, string area, string message)
		{
			ILogWriter writer = this.writer;
			if (writer != null && writer.Level <= level)
			{
				writer.Write(level, objectType, objectId, area, message);
			}
		}

		void ILogWriter.Write(LogLevel level, Type objectType, int objectId, string area, string message, byte[] buffer, int offset, int length)
		{
			ILogWriter writer = this.writer;
			if (writer != null && writer.Level <= level)
			{
				writer.Write(level, objectType, objectId, area, message, buffer, offset, length);
			}
		}

		/// <summary>
		/// Gets or sets whether sensitive data, such as authentication packets, may be logged.
		/// </summary>
		public bool edbtj
		{
			get
			{
				return this.sensitiveDataAllowed;
			}
			set
			{
				this.sensitiveDataAllowed = value;
			}
		}

		public bool ShouldLog(LogLevel level)
		{
			ILogWriter writer = this.writer;
			return writer != null && writer.Level <= level;
		}

		public void mqlaf(LogLevel level, string area, string message)
		{
			ILogWriter writer = this.writer;
			if (writer != null && writer.Level <= level)
			{
				writer.Write(level, this.objectType, this.objectId, area, message);
			}
		}

		public void Log(LogLevel level, string area, string format, params object[] args)
		{
			if (this.ShouldLog(level))
			{
				this.mqlaf(level, area, string.Format(CultureInfo.InvariantCulture, format, args));
			}
		}

		public void Write(LogLevel level, string area, string message)
		{
			this.mqlaf(level, area, message);
		}

		public void WriteFormat(LogLevel level, string area, string format, params object[] args)
		{
			this.Log(level, area, format, args);
		}

		/// <summary>
		/// Writes a message of the general "Info" area.
		/// </summary>
		public void WriteLine(LogLevel level, string message)
		{
			this.mqlaf(level, "Info", message);
		}

		/// <summary>
		/// Writes a formatted message of the general "Info" area.
		/// </summary>
		public void WriteLine(LogLevel level, string format, params object[] args)
		{
			if (this.ShouldLog(level))
			{
				this.WriteLine(level, string.Format(CultureInfo.InvariantCulture, format, args));
			}
		}

		/// <summary>
		/// Writes a message followed by a block of data.
		/// </summary>
		public void drvoq(LogLevel level, string area, string message, byte[] buffer, int offset, int count)
		{
			ILogWriter writer = this.writer;
			if (writer != null && writer.Level <= level)
			{
				writer.Write(level, this.objectType, this.objectId, area, message, buffer, offset, count);
			}
		}
	}
}
