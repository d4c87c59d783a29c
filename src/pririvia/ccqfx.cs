namespace pririvia {
    //
    // Summary:
    //     This class contains information about authentication session advance status.
    internal class ccqfx {
        private bool isCompleted;

        private string waitingForAuthMethods;

        private int serverTimestamp;

        //
        // Summary:
        //     Gets a boolean value indicating whether the authentication process is completed
        //     successfully.
        public bool fovuv {
            get {
                return isCompleted;
            }
            private set {
                isCompleted = value;
            }
        }

        //
        // Summary:
        //     Gets a value representing components to be processed by a selected authentication
        //     provider in a composite authentication method that has not yet been successfully
        //     processed.
        public string uokjl {
            get {
                return waitingForAuthMethods;
            }
            private set {
                waitingForAuthMethods = value;
            }
        }

        //
        // Summary:
        //     Gets time stamp value (i.e. number of seconds since 00:00:00 UTC, January 1, 1970)
        //     representing date and time of the server.
        public int zyvcj {
            get {
                return serverTimestamp;
            }
            private set {
                serverTimestamp = value;
            }
        }

        //
        // Summary:
        //     Initializes a new instance of this class.
        public ccqfx(bool isCompleted) {
            fovuv = isCompleted;
        }

        //
        // Summary:
        //     Initializes a new instance of this class.
        public ccqfx(bool isCompleted, string currentlyWaitingForAuthMethods, int serverTimestamp) {
            fovuv = isCompleted;
            uokjl = currentlyWaitingForAuthMethods;
            zyvcj = serverTimestamp;
        }
    }
}
