/*
 * Carries one text message from the server to event handlers; it is set once at construction and
 * only read afterwards.
 */
using System;

namespace Rebex.Net
{
    [Serializable]
    public class SshMessageEventArgs : EventArgs
    {
        private readonly string message;
        public string Message
        {
            get
            {
                return message;
            }
        }

        public SshMessageEventArgs(string message)
        {
            this.message = message;
        }
    }
}
