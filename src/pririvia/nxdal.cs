/*
 * Mirrors header changes into a WebHeaderCollection. The constructor copies the wrapped
 * collection's entries into the base collection. After that, each add, set, remove or clear
 * override forwards the same change to the wrapped collection.
 */
using System.Net;

namespace pririvia
{
    /// <summary>
    /// Header collection that passes each change on to a wrapped
    /// <see cref="WebHeaderCollection"/> once it has been initialized.
    /// </summary>
    internal class nxdal : fqtja
    {
        private readonly WebHeaderCollection headers;
        private readonly bool initialized;

        public nxdal(WebHeaderCollection col, bool asReadOnly)
        {
            headers = col;

            // In read-only mode the jnccs entry is copied first, and the loop below skips keys for
            // which StringUtil.EqualsIgnoreCase(key, jnccs) holds.
            if (asReadOnly)
                awjgu(jnccs, col[jnccs]);

            foreach (string key in col.AllKeys)
            {
                if (!asReadOnly || !StringUtil.EqualsIgnoreCase(key, jnccs))
                    awjgu(key, col[key]);
            }

            // This is set last, so while the entries above are being copied, any override these
            // calls reach returns early and writes nothing back into col.
            initialized = true;
        }


        protected override void pkubv(string name, string value)
        {
            if (!initialized) return;

            headers.Add(name, value);
        }

        protected override void dygjm(string name, string value)
        {
            if (!initialized) return;

            headers[name] = value;
        }


        protected override void pfzvd(string name)
        {
            if (!initialized) return;

            headers.Remove(name);
        }

        protected override void xphop()
        {
            if (!initialized) return;

            headers.Clear();
        }
    }
}
