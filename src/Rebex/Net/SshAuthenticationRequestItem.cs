/*
 * Represents one prompt of an interactive login: the text to show, whether the typed answer should
 * be hidden, and the answer the caller fills in.
 */
using System;

namespace Rebex.Net {
    [Serializable]
    public class SshAuthenticationRequestItem {
        private string prompt;
        private string response;
        private bool isSecret;

        /// <summary>
        /// Only the library creates items, and Response stays null until the caller sets it.
        /// </summary>
        internal SshAuthenticationRequestItem(string prompt, bool isSecret) {
            this.prompt = prompt;
            this.isSecret = isSecret;
        }

        // Gets the prompt.
        public string Prompt {
            get {
                return prompt;
            }
        }

        // Gets or sets the prompt response.
        public string Response {
            get {
                return response;
            }
            set {
                response = value;
            }
        }

        // Gets a value indicating whether the request is secret.
        public bool IsSecret {
            get {
                return isSecret;
            }
        }
    }
}
