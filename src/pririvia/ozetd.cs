using System;
using System.Collections.Generic;

namespace pririvia {
    //
    // Summary:
    //     This class is used for providing both interactive and non-interactive user authentication
    //     options.
    internal class ozetd {
        private qqkjw authenticationProvider;

        private bool additionalAuthenticationRequired;

        private IEnumerable<string> remainingMethods;

        private object authenticationState;

        //
        // Summary:
        //     Gets an instance of a class providing a user authentication mechanism.
        public qqkjw yarlj {
            get {
                return authenticationProvider;
            }
            private set {
                authenticationProvider = value;
            }
        }

        //
        // Summary:
        //     Returns true whether there is some additional authentication required.
        public bool vrkgp {
            get {
                return additionalAuthenticationRequired;
            }
            private set {
                additionalAuthenticationRequired = value;
            }
        }

        //
        // Summary:
        //     Gets a collection of strings representing any authentication methods that are
        //     still required for successful authentication.
        public IEnumerable<string> ldonl {
            get {
                return remainingMethods;
            }
            private set {
                remainingMethods = value;
            }
        }

        //
        // Summary:
        //     Initializes a session authentication instance with a user authentication mechanism.
        //
        // Parameters:
        //   provider:
        //     A class providing a user authentication mechanism.
        public ozetd(qqkjw provider) {
            if (provider == null) {
                throw new ArgumentNullException("provider");
            }
            yarlj = provider;
        }

        //
        // Summary:
        //     Initializes a session authentication instance.
        //
        // Parameters:
        //   additionalAuthenticationMethods:
        //     List of methods required by server to complete authentication.
        //
        //   authenticationState:
        //     The optional user authentication state.
        //
        // Exceptions:
        //   System.ArgumentNullException:
        //     Thrown when additionalAuthenticationMethods is null.
        //
        //   System.ArgumentException:
        //     Throws when additionalAuthenticationMethods does not specify any authentication
        //     method.
        public ozetd(IList<string> additionalAuthenticationMethods, object authenticationState) {
            if (additionalAuthenticationMethods == null) {
                throw new ArgumentNullException("additionalAuthenticationMethods");
            }
            if (additionalAuthenticationMethods.Count == 0) {
                throw new ArgumentException("No additional authentication method specified.");
            }
            ldonl = additionalAuthenticationMethods;
            vrkgp = true;
            this.authenticationState = authenticationState;
        }

        internal bool mabdp(out Func<string, System.Threading.Tasks.Task<bool?>> answerCallbackAsync, out IDictionary<string, object> info) {
            qqkjw provider = yarlj;
            hfama handler = ((provider != null) ? provider.maimp() : authenticationState) as hfama;
            info = null;
            answerCallbackAsync = ((handler == null) ? null : handler.epeud(out info));
            return answerCallbackAsync != null;
        }
    }
}
