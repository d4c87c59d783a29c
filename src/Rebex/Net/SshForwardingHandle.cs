/*
 * Identifies one forwarded address and port and holds a queue of pending qtsfj items for it.
 * Address and Port can be set only inside the library, and Tag is free for the caller to use.
 * AddPending and TakePending both lock the queue, so threads that add items and threads that take
 * them can share it.
 */
namespace Rebex.Net {
    public class SshForwardingHandle {
        private string address;
        private int port;
        private object tag;
        private System.Collections.Generic.Queue<pririvia.qtsfj> pending;

        public string Address {
            get {
                return address;
            }
            internal set {
                address = value;
            }
        }

        public int Port {
            get {
                return port;
            }
            internal set {
                port = value;
            }
        }

        public object Tag {
            get {
                return tag;
            }
            set {
                tag = value;
            }
        }

        internal SshForwardingHandle() {
            pending = new System.Collections.Generic.Queue<pririvia.qtsfj>();
        }

        internal void AddPending(pririvia.qtsfj item) {
            lock (pending) {
                pending.Enqueue(item);
            }
        }

        internal pririvia.qtsfj TakePending() {
            lock (pending) {
                // Returns null instead of throwing when the queue is empty, so callers can poll
                // it.
                if (pending.Count == 0) {
                    return null;
                }
                return pending.Dequeue();
            }
        }
    }
}
