using System;
using System.IO;
using System.Threading;

namespace pririvia
{
	/// <summary>
	/// Facts about the runtime and the platform, and checks and helpers that depend on them.
	/// </summary>
	internal static class ArgumentChecks
	{
		/// <summary>
		/// The wildcard characters of a path.
		/// </summary>
		public static readonly char[] uiowz = new char[] { '*', '?' };

		/// <summary>
		/// The directory separators of local paths on this platform.
		/// </summary>
		public static readonly char[] zhmcd = Path.DirectorySeparatorChar == Path.AltDirectorySeparatorChar
			? new char[] { Path.DirectorySeparatorChar }
			: new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };

		/// <summary>
		/// The character that follows the drive letter in a local path.
		/// </summary>
		public static readonly char llvtu = Path.VolumeSeparatorChar;

		/// <summary>
		/// Gets whether the code runs on Mono. This runtime is not Mono.
		/// </summary>
		public static bool juqah
		{
			get { return false; }
		}

		/// <summary>
		/// Gets whether the code runs on Windows.
		/// </summary>
		public static bool tvafg
		{
			get { return OperatingSystem.IsWindows(); }
		}

		/// <summary>
		/// Gets whether the Windows CNG (bcrypt.dll) algorithms are available: on Windows only.
		/// </summary>
		public static bool jfwhh
		{
			get { return OperatingSystem.IsWindows(); }
		}

		/// <summary>
		/// Gets whether CNG hash objects can be created: on Windows only.
		/// </summary>
		public static bool aexsr
		{
			get { return OperatingSystem.IsWindows(); }
		}

		/// <summary>
		/// Gets whether CNG hash objects can be reused: on Windows only.
		/// </summary>
		public static bool syhcw
		{
			get { return OperatingSystem.IsWindows(); }
		}

		/// <summary>
		/// Returns true where certificate chain building reports unsupported keys with a
		/// CryptographicException: on the non-Windows platforms of this runtime.
		/// </summary>
		public static bool cwuvh()
		{
			return !OperatingSystem.IsWindows();
		}

		/// <summary>
		/// Gets a monotonic clock in milliseconds.
		/// </summary>
		public static long abaxq
		{
			get { return Environment.TickCount64; }
		}

		/// <summary>
		/// Disposes the object if it is disposable; null is ignored.
		/// </summary>
		public static void mczso(object value)
		{
			IDisposable disposable = value as IDisposable;
			if (disposable != null)
				disposable.Dispose();
		}

		/// <summary>
		/// Checks a buffer, offset and count argument triple.
		/// </summary>
		public static void CheckRange(byte[] buffer, int offset, int count)
		{
			pklrb(buffer, "buffer", offset, "offset", count, "count");
		}

		/// <summary>
		/// Checks that offset and count describe a range inside the array.
		/// </summary>
		public static void pklrb(Array array, string arrayName, int offset, string offsetName, int count, string countName)
		{
			if (array == null)
				throw new ArgumentNullException(arrayName);
			if (offset < 0 || offset > array.Length)
				throw new ArgumentOutOfRangeException(offsetName, offset, "Offset is out of range.");
			if (count < 0 || count > array.Length - offset)
				throw new ArgumentOutOfRangeException(countName, count, "Count is out of range.");
		}

		/// <summary>
		/// Calls the callback once after the delay, on a thread-pool thread; an exception thrown by
		/// the callback goes to the error handler.
		/// </summary>
		public static void uljnz(Action callback, Action<Exception> error, TimeSpan delay)
		{
			Timer timer = null;
			// The timer callback refers to the timer, which keeps the timer alive until it fires.
			timer = new Timer(_ =>
			{
				timer.Dispose();
				try
				{
					callback();
				}
				catch (Exception ex)
				{
					error(ex);
				}
			}, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
			timer.Change(delay, Timeout.InfiniteTimeSpan);
		}
	}
}
