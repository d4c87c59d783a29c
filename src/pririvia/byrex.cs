/*
 * Connects to a local key agent over a named pipe and moves raw bytes to and from it. gfbyy picks
 * the pipe name. The OpenSSH agent type uses a fixed name. Any other type uses a name that cmdzu
 * builds once from the signed-in user's name and a SHA-256 hash of a memory-protected block. After
 * gfbyy succeeds, yvjfz and bnwuh write and read through the single stored PipeStream, and cmpkk
 * or Dispose closes it. Both transfer methods need a prior successful gfbyy, because the pipe
 * field stays null until then.
 */
namespace pririvia {
    using System;
    using System.Collections.Concurrent;
    using System.IO.Pipes;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Security.Principal;
    using System.Text;
    using System.Threading;
    /// <summary>
    /// As a struct, every copy holds its own pipe field, and all of them refer to the same stream.
    /// Closing through one copy clears only that copy's field, so the other copies keep a reference
    /// to a closed stream.
    /// </summary>
    internal struct byrex : AgentMessage, IDisposable {

        /// <summary>
        /// Builds the agent pipe name through Win32 calls, in the form given by abcyf: the fixed
        /// prefix, then the user name, then the hash text.
        /// </summary>
        [SuppressUnmanagedCodeSecurity]
        internal static class cmdzu {
            internal const uint rypdu = 234;
            public const int dqump = 122;
            public const int knjhm = 8;
            public const int kvohd = 16;
            public const int ztefl = 1;
            public const string xviwd = "pageant";
            public const string abcyf = "pageant.{0}.{1}";

            [ommug]
            public static ArraySlice<byte> ewfyy = (ArraySlice<byte>)System.Text.Encoding.ASCII.GetBytes("Pageant");
            /// <summary>
            /// Sets the size of the buffer that gets protected: ewfyy's length plus one, rounded up
            /// to a multiple of 16, the block size CryptProtectMemory requires. For the seven bytes
            /// of "Pageant" this gives 7 + 1 + 15 = 23, and 23 &amp; ~15 = 16.
            /// </summary>
            public static readonly int jhuvp = cmdzu.ewfyy.Count + 1 + 16 - 1 & ~(16 - 1);

            [DllImport("secur32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetUserNameExW", ExactSpelling = true, SetLastError = true)]
            public static extern byte GetUserNameExW(int nameFormat, [Out] char[] lpNameBuffer, ref uint nSize);

            [DllImport("crypt32.dll", EntryPoint = "CryptProtectMemory", ExactSpelling = true, SetLastError = true)]
            public static extern int CryptProtectMemory(IntPtr pDataIn, uint cbDataIn, uint dwFlags);

            [DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetUserNameW", ExactSpelling = true, SetLastError = true)]
            public static extern Int32 GetUserNameW([Out] char[] lpBuffer, ref uint nSize);

            /// <summary>
            /// Built at most once, on the first read of Value from gfbyy, with one thread running
            /// BuildPipeName while others wait. In this mode an exception from the factory is
            /// cached and thrown again on every later read.
            /// </summary>
            public static Lazy<string> fflpp = new Lazy<string>(cmdzu.BuildPipeName, LazyThreadSafetyMode.ExecutionAndPublication);

            private static string BuildPipeName() {
                // When ArgumentChecks.tvafg is false, no user lookup or hashing takes place.
                if (!ArgumentChecks.tvafg) {
                    return string.Empty;
                }
                string userName = cmdzu.GetPrincipalUserName();
                string userHash = cmdzu.ComputeProtectedHash();
                return string.Format(cmdzu.abcyf, userName, userHash);
            }

            /// <summary>
            /// Returns the text form of a SHA-256 hash over two inputs in this order: a four-byte
            /// value written from the buffer length, then the buffer after CryptProtectMemory has
            /// changed it in place with flag 1. jaqwi.wzhun and ewfyy.CopyTo prepare the buffer
            /// before protection. Changing the order, the length or the contents changes the pipe
            /// name that results.
            /// </summary>
            [System.Security.SecuritySafeCritical]
            private static string ComputeProtectedHash() {
                ArraySlice<byte> buffer = ArraySlice<byte>.Empty;
                ArraySlice<byte> lengthPrefix = ArraySlice<byte>.Empty;
                try {
                    buffer = ArrayUtil.AsMemory<byte>(SharedArrayPool<byte>.Shared.ammrv(cmdzu.jhuvp), 0, cmdzu.jhuvp);
                    jaqwi.wzhun<byte>(buffer);
                    ewfyy.CopyTo(buffer);
                    // Pinning keeps the array at a fixed address for the native call, and tnctw
                    // releases the pin even if that call throws.
                    ppdke pinned = (ppdke)buffer;
                    try {
                        cmdzu.CryptProtectMemory(pinned.wcevq(), (uint)pinned.rdvxw, (uint)1);
                    }
                    finally {
                        pinned.tnctw();
                    }
                    using (Rebex.Security.Cryptography.HashingAlgorithm hashAlgorithm = new Rebex.Security.Cryptography.HashingAlgorithm(Rebex.Security.Cryptography.HashingAlgorithmId.SHA256)) {
                        using (Rebex.Security.Cryptography.IHashTransform transform = hashAlgorithm.CreateTransform()) {
                            // The four-byte value is hashed before the buffer itself.
                            lengthPrefix = ArrayUtil.AsMemory<byte>(SharedArrayPool<byte>.Shared.ammrv(4), 0, 4);
                            ByteUtil.xcfps(lengthPrefix.Array, 0, buffer.Count);
                            transform.Process(lengthPrefix.Array, 0, lengthPrefix.Count);
                            transform.Process(buffer.Array, buffer.Offset, buffer.Count);
                            return StringUtil.ToHex(transform.GetHash());
                        }
                    }
                }
                finally {
                    // Both pooled arrays go back through awylk even when hashing throws; IsEmpty
                    // covers the case where the allocation never happened.
                    if (!buffer.IsEmpty) {
                        SharedArrayPool<byte>.Shared.awylk(buffer.Array, true);
                    }

                    if (!lengthPrefix.IsEmpty) {
                        SharedArrayPool<byte>.Shared.awylk(lengthPrefix.Array, true);
                    }
                }
            }

            /// <summary>
            /// Tries GetUserNameExW with format 8 first. Calling it with a null buffer and a size
            /// of 0 only asks for the needed length. Any last error other than 234 sends the lookup
            /// to GetPlainUserName. If the second call returns zero, SshException reports the error
            /// as eight hex digits.
            /// </summary>
            [System.Security.SecuritySafeCritical]
            private static string GetPrincipalUserName() {
                ArraySlice<char> nameBuffer = ArraySlice<char>.Empty;
                try {
                    uint size = 0u;
                    cmdzu.GetUserNameExW(8, null, ref size);
                    if (Marshal.GetLastWin32Error() != 234L) {
                        return cmdzu.GetPlainUserName();
                    }
                    nameBuffer = ArrayUtil.AsMemory<char>(SharedArrayPool<char>.Shared.ammrv((int)size), 0, (int)size);
                    byte result = cmdzu.GetUserNameExW(8, nameBuffer.Array, ref size);
                    int error = Marshal.GetLastWin32Error();
                    if (result == 0) {
                        throw new Rebex.Net.SshException(StringUtil.Format("Cannot connect to Pageant pipe. Method GetUserNameExW failed with error: '{0:x8}'.", error));
                    }
                    // Keeps only the part before the first '@', so "user@domain" yields "user".
                    // Without an '@', the buffer's final slot is dropped.
                    int atIndex = Array.IndexOf<char>(nameBuffer.Array, '@');
                    ArraySlice<char> userPart = atIndex > -1 ? nameBuffer.Slice(0, atIndex) : nameBuffer.Slice(0, nameBuffer.Count - 1);
                    return new string(userPart.Array, userPart.Offset, userPart.Count);
                }
                finally {
                    if (!nameBuffer.IsEmpty) {
                        SharedArrayPool<char>.Shared.awylk(nameBuffer.Array, true);
                    }
                }
            }

            /// <summary>
            /// Runs the same two-step size query with GetUserNameW. Any error other than 122 from
            /// the size query throws SshException, as does a zero result from the second call. The
            /// returned string leaves out the buffer's last character.
            /// </summary>
            [System.Security.SecuritySafeCritical]
            private static string GetPlainUserName() {
                ArraySlice<char> nameBuffer = ArraySlice<char>.Empty;
                try {
                    uint size = 0u;
                    cmdzu.GetUserNameW(null, ref size);
                    int error = Marshal.GetLastWin32Error();
                    if (error != 122) {
                        throw new Rebex.Net.SshException(StringUtil.Format("Cannot connect to Pageant pipe. Method GetUserName failed with error: '{0:x8}'.", error));
                    }
                    nameBuffer = ArrayUtil.AsMemory<char>(SharedArrayPool<char>.Shared.ammrv((int)size), 0, (int)size);
                    if (cmdzu.GetUserNameW(nameBuffer.Array, ref size) == 0) {
                        int lastError = Marshal.GetLastWin32Error();
                        throw new Rebex.Net.SshException(StringUtil.Format("Cannot connect to Pageant pipe. Method GetUserName failed with error: '{0:x8}'.", lastError));
                    }
                    return new string(nameBuffer.Array, nameBuffer.Offset, nameBuffer.Count - 1);
                }
                finally {
                    if (!nameBuffer.IsEmpty) {
                        SharedArrayPool<char>.Shared.awylk(nameBuffer.Array, true);
                    }
                }
            }
        }
        private PipeStream pipe;

        public const string oihrt = "openssh-ssh-agent";
        private const string GetUserNameExErrorFormat = "Cannot connect to Pageant pipe. Method GetUserNameExW failed with error: '{0:x8}'.";
        private const string GetUserNameErrorFormat = "Cannot connect to Pageant pipe. Method GetUserName failed with error: '{0:x8}'.";

        /// <summary>
        /// Chooses "openssh-ssh-agent" for the OpenSsh agent type and the lazily built name for
        /// every other type, so only the latter can set off the Win32 lookups and their
        /// SshException. Connect waits up to timeout milliseconds for a local server and throws if
        /// none is reached. pipe is assigned only after Connect succeeds.
        /// </summary>
        public void gfbyy(Rebex.Net.SshAuthenticationAgentType agentType, int timeout) {
            NamedPipeClientStream client = new NamedPipeClientStream(
                agentType == Rebex.Net.SshAuthenticationAgentType.OpenSsh ? byrex.oihrt : byrex.cmdzu.fflpp.Value
            );
            client.Connect(timeout);
            pipe = client;
        }
        /// <summary>
        /// Takes the stream out of the field before closing it, so a second call, or Dispose
        /// afterwards, finds null and does nothing.
        /// </summary>
        public void cmpkk() {
            PipeStream stream = pipe;
            pipe = null;

            if (stream != null) {
                stream.Close();
            }
        }
        /// <summary>
        /// Writes the whole segment in one call and reports its full length as sent.
        /// </summary>
        public int yvjfz(ArraySlice<byte> buffer) {
            pipe.Write(buffer.Array, buffer.Offset, buffer.Count);
            return buffer.Count;
        }
        /// <summary>
        /// A single Read may return fewer bytes than the segment holds, and returns zero once the
        /// other end has closed, so exact lengths need a loop.
        /// </summary>
        public int bnwuh(ArraySlice<byte> buffer) {
            return pipe.Read(buffer.Array, buffer.Offset, buffer.Count);
        }
        public void Dispose() {
            cmpkk();
        }
    }
}
