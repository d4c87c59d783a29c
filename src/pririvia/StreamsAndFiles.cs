/*
 * Provides stream plumbing shared by the HTTP code. StreamBase routes both synchronous and
 * asynchronous disposal through one shared dispose state, and turns Begin/End read and write calls
 * into task-based calls when the subclass offers them. StreamExtensions copies streams through an
 * 8 KB buffer and cuts a stream into fixed-size segments passed to a callback, with pooled buffers
 * returned in finally blocks. FileStreamSource keeps the parameters needed to open a file and seek
 * to an offset, and opens it either at once or on first use. NativeMethods declares kernel32 file
 * calls and converts between DateTime and the native 64-bit file time.
 */
namespace pririvia
{
    internal abstract class StreamBase : System.IO.Stream, ytzxs
    {
        /// <summary>
        /// ThrowIfDisposed, DisposeInternalAsync and Dispose(bool) all consult this one object, so
        /// whichever disposal path passes the TrySet() check first decides which cleanup runs.
        /// </summary>
        private readonly AtomicFlag disposeState = new AtomicFlag();

        protected StreamBase()
        {
        }

        protected void ThrowIfDisposed()
        {
            if (disposeState.IsSet)
            {
                throw new System.ObjectDisposedException(this.GetType().Name);
            }
        }

        /// <summary>
        /// Runs the async cleanup first, then Dispose(false) so the base stream finishes its own
        /// disposal without re-entering OnDispose, which only runs when disposing is true; finally
        /// SuppressFinalize stops a later finalizer call.
        /// </summary>
        public virtual async System.Threading.Tasks.Task DisposeAsync()
        {
            try
            {
                await DisposeInternalAsync().ConfigureAwait(false);
            }
            finally
            {
                Dispose(false);
                System.GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Cleanup runs only when disposeState.TrySet() returns true, the same check Dispose(bool)
        /// uses, so the async and sync paths share one gate rather than each tracking its own.
        /// </summary>
        protected async System.Threading.Tasks.Task DisposeInternalAsync()
        {
            if (disposeState.TrySet())
            {
                // A false result from OnDisposeAsync means the override did not handle cleanup
                // asynchronously, so the synchronous OnDispose runs instead.
                if (!await OnDisposeAsync().ConfigureAwait(false))
                {
                    OnDispose();
                }
            }
        }

        /// <summary>
        /// Overrides that release their resources asynchronously should return a task with true;
        /// returning false sends DisposeInternalAsync on to OnDispose.
        /// </summary>
        protected virtual System.Threading.Tasks.Task<bool> OnDisposeAsync()
        {
            return TaskHelper.FalseTask;
        }

        /// <summary>
        /// Called from both disposal paths, so an override must not depend on being called with
        /// disposing true or from a particular thread.
        /// </summary>
        protected virtual void OnDispose()
        {
        }

        /// <summary>
        /// Hides Stream.Close with new rather than overriding it, so a call through a Stream
        /// reference still reaches Stream.Close; both end in Dispose(true).
        /// </summary>
        public new void Close()
        {
            base.Close();
        }

        /// <summary>
        /// When the stream implements AsyncReadStream and its SupportsAsyncRead flag is set, the read runs as a task and
        /// HttpLib.AsyncTask.ToAsyncResult wraps it as the IAsyncResult; otherwise the base Stream implementation is
        /// used.
        /// </summary>
        public override System.IAsyncResult BeginRead(byte[] buffer, int offset, int count, System.AsyncCallback callback, object state)
        {
            AsyncReadStream readable = (object)this as AsyncReadStream;
            if (readable != null && readable.SupportsAsyncRead)
            {
                System.Threading.Tasks.Task<int> task = readable.ReadAsync(buffer, offset, count, System.Threading.CancellationToken.None);
                return HttpLib.AsyncTask.ToAsyncResult(callback, state, task);
            }
            return base.BeginRead(buffer, offset, count, callback, state);
        }

        /// <summary>
        /// Must make the same AsyncReadStream/SupportsAsyncRead test as BeginRead, because the result has to be taken by
        /// the same mechanism that created it; the flag must not change between the Begin and End
        /// calls.
        /// </summary>
        public override int EndRead(System.IAsyncResult asyncResult)
        {
            AsyncReadStream readable = (object)this as AsyncReadStream;
            if (readable != null && readable.SupportsAsyncRead)
            {
                return HttpLib.AsyncTask.ExtractResult<int>(asyncResult);
            }
            return base.EndRead(asyncResult);
        }

        /// <summary>
        /// Same routing as BeginRead, for writes: streams implementing AsyncWriteStream with SupportsAsyncWrite set go
        /// through WriteAsync with no cancellation, and others fall back to the base Stream.
        /// </summary>
        public override System.IAsyncResult BeginWrite(byte[] buffer, int offset, int count, System.AsyncCallback callback, object state)
        {
            AsyncWriteStream writable = (object)this as AsyncWriteStream;
            if (writable != null && writable.SupportsAsyncWrite)
            {
                System.Threading.Tasks.Task task = writable.WriteAsync(buffer, offset, count, System.Threading.CancellationToken.None);
                return HttpLib.AsyncTask.ToAsyncResult(callback, state, task);
            }
            return base.BeginWrite(buffer, offset, count, callback, state);
        }

        /// <summary>
        /// Mirrors the AsyncWriteStream/SupportsAsyncWrite test of BeginWrite so the IAsyncResult is completed by the same
        /// path that produced it.
        /// </summary>
        public override void EndWrite(System.IAsyncResult asyncResult)
        {
            AsyncWriteStream writable = (object)this as AsyncWriteStream;
            if (writable != null && writable.SupportsAsyncWrite)
            {
                HttpLib.AsyncTask.ExtractResult(asyncResult);
                return;
            }
            base.EndWrite(asyncResult);
        }

        /// <summary>
        /// OnDispose runs only for explicit disposal (disposing true) and only when the shared gate
        /// allows it; the base call always runs so Stream's own state is released either way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && disposeState.TrySet())
            {
                OnDispose();
            }
            base.Dispose(disposing);
        }
    }
}
namespace pririvia
{
    internal static class StreamExtensions
    {
        /// <summary>
        /// Shared by AsSegmentSource so unreadable streams fail with a consistent
        /// NotSupportedException text.
        /// </summary>
        public const string StreamNotReadableMessage = "Stream is not readable.";

        public static void WriteBytes(this System.IO.Stream stream, byte[] buffer)
        {
            stream.Write(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// The position counter passed by ref starts at zero and is dropped afterwards, so callers
        /// see only the filled buffer, not how far it advanced.
        /// </summary>
        public static void ReadExact(this System.IO.Stream stream, byte[] buffer, int offset, int count)
        {
            long position = 0L;
            svpxm.dzqbc(stream, buffer, offset, count, ref position);
        }

        /// <summary>
        /// The three overloads only fill in defaults: no cancellation and a freshly allocated
        /// buffer unless told otherwise.
        /// </summary>
        public static System.Threading.Tasks.Task CopyStreamAsync(this System.IO.Stream source, System.IO.Stream destination)
        {
            return CopyStreamAsync(source, destination, System.Threading.CancellationToken.None, false);
        }

        public static System.Threading.Tasks.Task CopyStreamAsync(this System.IO.Stream source, System.IO.Stream destination, bool useBufferPool)
        {
            return CopyStreamAsync(source, destination, System.Threading.CancellationToken.None, useBufferPool);
        }

        public static System.Threading.Tasks.Task CopyStreamAsync(this System.IO.Stream source, System.IO.Stream destination, System.Threading.CancellationToken cancellationToken)
        {
            return CopyStreamAsync(source, destination, cancellationToken, false);
        }

        /// <summary>
        /// Cancellation is checked before the buffer is taken, after every read and after every
        /// write, so a cancelled copy stops within one 8192-byte chunk. With full reads a
        /// 20,000-byte source copies in chunks of 8192, 8192 and 3616, and a fourth read returning
        /// 0 ends the loop.
        /// </summary>
        public static async System.Threading.Tasks.Task CopyStreamAsync(this System.IO.Stream source, System.IO.Stream destination, System.Threading.CancellationToken cancellationToken, bool useBufferPool)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // A pooled buffer may be longer than requested, so reads use buffer.Length rather than
            // 8192.
            byte[] buffer = useBufferPool ? SharedArrayPool<byte>.Shared.ammrv(8192) : new byte[8192];
            try
            {
                int read;
                while ((read = await HttpLib.Impl.StreamExtensions.AsyncRead(source, buffer, 0, buffer.Length, cancellationToken).ConfigureAwait(false)) > 0)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    await HttpLib.Impl.StreamExtensions.AsyncWrite(destination, buffer, 0, read, cancellationToken).ConfigureAwait(false);
                    cancellationToken.ThrowIfCancellationRequested();
                }
            }
            finally
            {
                // Only pooled buffers go back to the pool; the finally block returns them even
                // when a read, write or cancellation throws.
                if (useBufferPool)
                {
                    SharedArrayPool<byte>.Shared.awylk(buffer, true);
                }
            }
        }

        public static System.IO.Stream Wrap(this System.IO.Stream stream)
        {
            return cyhhk.eqjzg(stream);
        }

        /// <summary>
        /// A stream that already implements uwjic&lt;byte&gt; is returned as it is, so chunkSize
        /// only applies to the wrapper built for other streams.
        /// </summary>
        public static uwjic<byte> AsSegmentSource(this System.IO.Stream stream, int chunkSize)
        {
            if (stream == null)
            {
                throw new System.ArgumentNullException("stream");
            }
            if (!stream.CanRead)
            {
                throw new System.NotSupportedException(StreamNotReadableMessage);
            }
            return (object)stream as uwjic<byte> ?? new StreamSegmentSource(stream, chunkSize);
        }

        /// <summary>
        /// Reads the wrapped stream in chunks of chunkSize and hands each one to a callback,
        /// reusing one pooled buffer for every chunk.
        /// </summary>
        private class StreamSegmentSource : uwjic<byte>
        {
            private readonly System.IO.Stream stream;
            private readonly int chunkSize;

            public StreamSegmentSource(System.IO.Stream stream, int chunkSize)
            {
                this.stream = stream;
                this.chunkSize = chunkSize;
            }

            /// <summary>
            /// Each pass fills the buffer fully before calling back, so every segment but the last
            /// holds exactly chunkSize bytes. With chunkSize 4096 and a 10,000-byte stream the
            /// callback receives 4096, 4096 and 1808 bytes. The callback must finish with the
            /// segment before its task completes, because the next pass overwrites the same buffer.
            /// </summary>
            public async System.Threading.Tasks.Task CopyToAsync(System.Func<System.ArraySegment<byte>, object, System.Threading.Tasks.Task> callback, object state)
            {
                // A MemoryStream is read with the synchronous Read; every other stream goes
                // through the awaited bkqaa.qolgg call.
                System.IO.MemoryStream memoryStream = (object)stream as System.IO.MemoryStream;
                byte[] buffer = SharedArrayPool<byte>.Shared.ammrv(chunkSize);
                try
                {
                    bool endOfStream = false;
                    do
                    {
                        int offset = 0;
                        int remaining = chunkSize;
                        int total = 0;
                        while (remaining > 0)
                        {
                            int read = memoryStream != null
                                ? memoryStream.Read(buffer, offset, remaining)
                                : await HttpLib.Impl.StreamExtensions.AsyncRead(stream, buffer, offset, remaining).ConfigureAwait(false);
                            // A zero read ends both loops after this pass. Bytes already gathered
                            // in this pass are still delivered below.
                            if (read == 0)
                            {
                                endOfStream = true;
                                break;
                            }
                            offset += read;
                            remaining -= read;
                            total += read;
                        }
                        // When the length is an exact multiple of chunkSize, the last pass reads
                        // nothing, so no empty segment is sent; an 8192-byte stream with chunkSize
                        // 4096 yields just two callbacks.
                        if (total > 0)
                        {
                            await callback(new System.ArraySegment<byte>(buffer, 0, total), state).ConfigureAwait(false);
                        }
                    }
                    while (!endOfStream);
                }
                finally
                {
                    if (buffer != null)
                    {
                        SharedArrayPool<byte>.Shared.awylk(buffer, true);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Holds everything needed to open a file at a byte offset, so the stream can be opened in the
    /// constructor or later on the first GetStream call.
    /// </summary>
    internal class FileStreamSource
    {
        private readonly System.IO.FileMode mode;
        private readonly System.IO.FileAccess access;
        private readonly System.IO.FileShare share;
        private readonly string path;
        private readonly long offset;
        private System.IO.Stream stream;
        private nqsfk.atbev options;

        /// <summary>
        /// Opens the file through nqsfk.osigd and moves forward by offset from the position it
        /// opened at; offsets of zero or less skip the seek.
        /// </summary>
        private System.IO.Stream OpenStream()
        {
            System.IO.Stream opened = nqsfk.osigd(path, mode, access, share, options);
            if (offset > 0L)
            {
                bool seeked = false;
                // If Seek throws, the seeked flag stays false and the new stream is closed before
                // the exception leaves, so a failed seek does not leave a file handle open.
                try
                {
                    opened.Seek(offset, System.IO.SeekOrigin.Current);
                    seeked = true;
                }
                finally
                {
                    if (!seeked)
                    {
                        opened.Close();
                    }
                }
            }
            return opened;
        }

        /// <summary>
        /// With deferOpen false the file opens here and open or seek errors surface from the
        /// constructor; with deferOpen true they surface from the first GetStream call.
        /// </summary>
        public FileStreamSource(string path, System.IO.FileMode mode, System.IO.FileAccess access, System.IO.FileShare share, long offset, bool deferOpen, nqsfk.atbev options)
        {
            this.options = options;
            this.mode = mode;
            this.access = access;
            this.share = share;
            this.path = path;
            this.offset = offset;
            if (!deferOpen)
            {
                stream = OpenStream();
            }
        }

        /// <summary>
        /// Wraps a stream that is already open; the path, mode and offset fields keep their
        /// defaults.
        /// </summary>
        public FileStreamSource(System.IO.Stream stream)
        {
            this.stream = stream;
        }

        /// <summary>
        /// Opens the stream on first use and returns the same instance on every later call.
        /// </summary>
        public System.IO.Stream GetStream()
        {
            if (stream == null)
            {
                stream = OpenStream();
            }
            return stream;
        }

        /// <summary>
        /// Does nothing if the stream was never opened, so closing a deferred source opens no file.
        /// </summary>
        public void Close()
        {
            if (stream != null)
            {
                stream.Close();
            }
        }
    }
    internal static class NativeMethods
    {
        /// <summary>
        /// Prefixing a path with this lets the Unicode kernel32 calls below take paths longer than
        /// the usual 260-character limit.
        /// </summary>
        public const string LongPathPrefix = "\\\\?\\";
        /// <summary>
        /// These are the Win32 access, share, creation, attribute and flag values; they are
        /// combined with bitwise OR when passed to CreateFile.
        /// </summary>
        public const uint GenericRead = 2147483648;
        public const uint GenericWrite = 1073741824;
        public const uint GenericExecute = 536870912;
        public const uint GenericAll = 268435456;
        public const uint FileShareRead = 1;
        public const uint FileShareWrite = 2;
        public const uint FileShareDelete = 4;
        public const int CreateNew = 1;
        public const int CreateAlways = 2;
        public const int OpenExisting = 3;
        public const int OpenAlways = 4;
        public const int TruncateExisting = 5;
        public const uint FileAttributeReadOnly = 1;
        public const uint FileAttributeHidden = 2;
        public const uint FileAttributeSystem = 4;
        public const uint FileAttributeDirectory = 16;
        public const uint FileAttributeArchive = 32;
        public const uint FileAttributeDevice = 64;
        public const uint FileAttributeNormal = 128;
        public const uint FileAttributeTemporary = 256;
        public const uint FileAttributeSparseFile = 512;
        public const uint FileAttributeReparsePoint = 1024;
        public const uint FileAttributeCompressed = 2048;
        public const uint FileAttributeOffline = 4096;
        public const uint FileAttributeNotContentIndexed = 8192;
        public const uint FileAttributeEncrypted = 16384;
        public const uint FileFlagWriteThrough = 2147483648;
        public const uint FileFlagOverlapped = 1073741824;
        public const uint FileFlagNoBuffering = 536870912;
        public const uint FileFlagRandomAccess = 268435456;
        public const uint FileFlagSequentialScan = 134217728;
        public const uint FileFlagDeleteOnClose = 67108864;
        public const uint FileFlagBackupSemantics = 33554432;
        public const uint FileFlagPosixSemantics = 16777216;
        public const uint FileFlagOpenReparsePoint = 2097152;
        public const uint FileFlagOpenNoRecall = 1048576;
        public const uint FileFlagFirstPipeInstance = 524288;
        public const uint AccessNone = 0;
        public const uint AccessDelete = 65536;
        public const uint AccessReadControl = 131072;
        public const uint AccessDeleteReadControl = 196608;
        public const uint AccessWriteDac = 262144;
        public const uint AccessWriteOwner = 524288;
        public const uint AccessSynchronize = 1048576;
        public const uint AccessStandardRightsAll = 2031616;
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="CreateFile", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern Microsoft.Win32.SafeHandles.SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, System.IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, System.IntPtr hTemplateFile);
        /// <summary>
        /// Each time is passed as an array so a single-element array gives a pointer to one
        /// FILETIME and null leaves that time unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="SetFileTime", SetLastError=true)]
        public static extern bool SetFileTime(Microsoft.Win32.SafeHandles.SafeFileHandle hFile, NativeMethods.FileTime[] lpCreationTime, NativeMethods.FileTime[] lpLastAccessTime, NativeMethods.FileTime[] lpLastWriteTime);
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="SetEndOfFile", SetLastError=true)]
        public static extern bool SetEndOfFile(Microsoft.Win32.SafeHandles.SafeFileHandle hFile);
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="SetFilePointerEx", SetLastError=true)]
        public static extern bool SetFilePointerEx(Microsoft.Win32.SafeHandles.SafeFileHandle hFile, long liDistanceToMove, out long lpNewFilePointer, nyhax dwMoveMethod);
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="ReadFile", SetLastError=true)]
        public static extern bool ReadFile(Microsoft.Win32.SafeHandles.SafeFileHandle hFile, System.IntPtr lpBuffer, uint nNumberOfBytesToRead, out uint lpNumberOfBytesRead, System.IntPtr lpOverlapped);
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="WriteFile", SetLastError=true)]
        public static extern bool WriteFile(Microsoft.Win32.SafeHandles.SafeFileHandle hFile, System.IntPtr lpBuffer, uint nNumberOfBytesToWrite, out uint lpNumberOfBytesWritten, System.IntPtr lpOverlapped);
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="FlushFileBuffers", SetLastError=true)]
        public static extern bool FlushFileBuffers(Microsoft.Win32.SafeHandles.SafeFileHandle hFile);
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="FindFirstFile", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern System.IntPtr FindFirstFile(string pFileName, ref NativeMethods.Win32FindData pFindFileData);
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="FindNextFile", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern bool FindNextFile(System.IntPtr hFindFile, ref NativeMethods.Win32FindData lpFindFileData);
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="FindClose", SetLastError=true)]
        public static extern bool FindClose(System.IntPtr hFindFile);
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="GetFileAttributesEx", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern bool GetFileAttributesEx(string lpFileName, NativeMethods.GetFileExInfoLevels fInfoLevelId, out NativeMethods.Win32FileAttributeData lpFileInformation);
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="DeleteFile", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern bool DeleteFile(string lpFileName);
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="RemoveDirectory", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern bool RemoveDirectory(string lpPathName);
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="CreateDirectory", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern bool CreateDirectory(string lpPathName, System.IntPtr lpSecurityAttributes);
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="MoveFileWithProgress", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern bool MoveFileWithProgress(string lpExistingFileName, string lpNewFileName, System.IntPtr lpProgressRoutine, System.IntPtr lpData, int dwFlags);
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="CopyFileEx", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern bool CopyFileEx(string lpExistingFileName, string lpNewFileName, System.IntPtr lpProgressRoutine, System.IntPtr lpData, System.IntPtr pbCancel, int dwCopyFlags);

        /// <summary>
        /// Windows file times count 100-nanosecond intervals from this instant, and DateTime ticks
        /// use the same unit, so subtracting the epoch's ticks gives the file time directly.
        /// </summary>
        private static readonly System.DateTime FileTimeEpoch = new System.DateTime(1601, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        public static readonly System.IntPtr InvalidHandleValue = new System.IntPtr(-1);

        /// <summary>
        /// Local and unspecified times are first converted to UTC. Dates before 1601 would give
        /// negative counts, so they are clamped to zero. The 64-bit count is split into halves: a
        /// count of 0x100000005 gives HighDateTime 1 and LowDateTime 5.
        /// </summary>
        public static NativeMethods.FileTime ToFileTime(System.DateTime dateTime)
        {
            long ticks = dateTime.ToUniversalTime().Ticks - FileTimeEpoch.Ticks;
            if (ticks < 0L)
            {
                ticks = 0L;
            }
            return new NativeMethods.FileTime { HighDateTime = (uint)(ticks >> 32), LowDateTime = (uint)(ticks & 4294967295L) };
        }

        /// <summary>
        /// Recombines the halves into one 64-bit count and adds it to the UTC epoch, so the result
        /// always has Kind Utc; counts beyond DateTime.MaxValue make AddTicks throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static System.DateTime FromFileTime(NativeMethods.FileTime fileTime)
        {
            long ticks = fileTime.HighDateTime;
            ticks = (ticks << 32) + fileTime.LowDateTime;
            return FileTimeEpoch.AddTicks(ticks);
        }

        /// <summary>
        /// Treats both zero and -1 as failure, because some Win32 calls return a null handle on
        /// error and others, such as FindFirstFile, return INVALID_HANDLE_VALUE.
        /// </summary>
        public static bool IsInvalidHandle(System.IntPtr handle)
        {
            long value = handle.ToInt64();
            if (value == 0L || value == -1L)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Field order must stay low part first to match the native FILETIME layout.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public struct FileTime
        {
            public uint LowDateTime;
            public uint HighDateTime;
        }

        /// <summary>
        /// Filled by GetFileAttributesEx at the standard info level. The size is (FileSizeHigh
        /// &lt;&lt; 32) | FileSizeLow, so High 1 and Low 0 means 4,294,967,296 bytes.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public struct Win32FileAttributeData
        {
            public uint FileAttributes;
            public NativeMethods.FileTime CreationTime;
            public NativeMethods.FileTime LastAccessTime;
            public NativeMethods.FileTime LastWriteTime;
            public uint FileSizeHigh;
            public uint FileSizeLow;
        }

        /// <summary>
        /// Laid out to match the Unicode WIN32_FIND_DATA, so the field order and the fixed string
        /// lengths must not change or later fields would be read from the wrong offsets.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public struct Win32FindData
        {
            public uint FileAttributes;
            public NativeMethods.FileTime CreationTime;
            public NativeMethods.FileTime LastAccessTime;
            public NativeMethods.FileTime LastWriteTime;
            public uint FileSizeHigh;
            public uint FileSizeLow;
            public uint Reserved0;
            public uint Reserved1;
            /// <summary>
            /// Fixed at 260 characters inline, the length the native structure reserves for the
            /// file name.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 260)]
            public string FileName;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 14)]
            public string AlternateFileName;
        }

        /// <summary>
        /// Only GetFileExInfoStandard is passed to GetFileAttributesEx here; the other value marks
        /// the end of the native range.
        /// </summary>
        public enum GetFileExInfoLevels : int
        {
            GetFileExInfoStandard = 0,
            GetFileExMaxInfoLevel = 1,
        }
    }
}
