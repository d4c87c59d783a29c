/*
 * Records how a remote command ended: either a numeric exit code, or a signal name with a
 * core-dump flag and an error message, depending on which constructor is used.
 */
namespace Rebex.Net {
    public class SshChannelExitStatus {
        private int exitCode;
        private string signalName;
        private bool coreDumped;
        private string errorMessage;

        public long ExitCode {
            get {
                return exitCode;
            }
        }

        public string SignalName {
            get {
                return signalName;
            }
        }

        public bool CoreDumped {
            get {
                return coreDumped;
            }
        }

        public string ErrorMessage {
            get {
                return errorMessage;
            }
        }

        internal SshChannelExitStatus(uint exitCode) {
            // The cast to int wraps codes above int.MaxValue, and ExitCode widens the signed
            // value, so 4294967295 reads back as -1. A status built from a signal keeps ExitCode
            // at 0.
            this.exitCode = (int)exitCode;
        }

        internal SshChannelExitStatus(string signalName, bool coreDumped, string errorMessage) {
            this.signalName = signalName;
            this.coreDumped = coreDumped;
            this.errorMessage = errorMessage;
        }
    }
}
