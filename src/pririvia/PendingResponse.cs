/*
 * Tracks one outstanding request until a response arrives or it is abandoned. Complete stores the
 * response's values and marks the request done. Abort only marks it done, so Result stays null.
 */
namespace pririvia {
    internal class PendingResponse {
        private readonly object syncRoot;
        private readonly zanoe request;
        private readonly tamli context;
        private bool completed;
        private object[] result;

        public bool IsCompleted {
            get {
                lock (syncRoot) {
                    return completed;
                }
            }
        }

        public object[] Result {
            get {
                return result;
            }
        }

        public zanoe Request {
            get {
                return request;
            }
        }

        public tamli Context {
            get {
                return context;
            }
        }

        public PendingResponse(zanoe request, tamli context) {
            syncRoot = new object();
            this.request = request;
            this.context = context;
        }

        public void Complete(iifvj response) {
            lock (syncRoot) {
                // Result is written before completed inside the same lock, so a caller that sees
                // IsCompleted true through that lock also sees the stored values.
                result = response.zihwo;
                completed = true;
            }
        }

        public void Abort() {
            lock (syncRoot) {
                completed = true;
            }
        }
    }
}
