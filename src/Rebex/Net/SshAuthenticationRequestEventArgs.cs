/*
 * Gives handlers one round of server prompts: its name, its instructions, and items built from
 * parallel prompt and echo arrays. A handler answers through Items, sets Cancel, or calls Ignore;
 * the library then reads IsIgnored and Cancel to decide what happens next.
 */
using System;

namespace Rebex.Net
{
    [Serializable]
    public class SshAuthenticationRequestEventArgs : EventArgs
    {
        private readonly string name;
        private readonly string instructions;
        /// <summary>
        /// Has three states: false means continue with the answers, true means cancel, and null
        /// means ignored. The constructor starts it at false.
        /// </summary>
        private bool? cancel;
        private SshAuthenticationRequestItemCollection items;

        public string Name
        {
            get
            {
                return name;
            }
        }

        public string Instructions
        {
            get
            {
                return instructions;
            }
        }

        public bool Cancel
        {
            get
            {
                // Ignore makes this getter return false, so only IsIgnored can tell an ignored
                // request from one that continues.
                return cancel == true;
            }
            set
            {
                cancel = value;
            }
        }

        internal bool IsIgnored
        {
            get
            {
                return !cancel.HasValue;
            }
        }

        public void Ignore()
        {
            // Setting Cancel after calling this replaces the null again, which undoes the ignore.
            cancel = null;
        }

        public SshAuthenticationRequestItemCollection Items
        {
            get
            {
                return items;
            }
        }

        internal SshAuthenticationRequestEventArgs(string name, string instructions, string[] prompts, bool[] echo)
        {
            cancel = false;
            this.name = name;
            this.instructions = instructions;
            items = new SshAuthenticationRequestItemCollection(prompts, echo);
        }
    }
}
