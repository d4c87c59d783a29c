using System;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Rebex.Net
{
    [Serializable]
    public class WebClientProgressChangedEventArgs : System.ComponentModel.ProgressChangedEventArgs
    {
        /**
         * <summary>
         * Gets the number of bytes transferred so far.
         * </summary>
         */
        public long BytesTransferred
        {
            get;
            private set;
        }

        /**
         * <summary>
         * Gets the total number of bytes to transfer.
         * Returns null if the size is unknown.
         * </summary>
         */
        public long? BytesTotal
        {
            get;
            private set;
        }

        internal WebClientProgressChangedEventArgs(long bytesTransferred, long bytesTotal)
            : base(CalculatePercentage(bytesTransferred, bytesTotal), null)
        {
            BytesTransferred = bytesTransferred;
            BytesTotal = (bytesTotal >= 0) ? bytesTotal : (long?)null;
        }

        private static int CalculatePercentage(long bytesTransferred, long bytesTotal)
        {
            if (bytesTotal < 0)
                return 0;

            return (int)((bytesTransferred * 100.0) / bytesTotal);
        }
    }
}
