/*
 * Keeps its own copy of a slice of extended channel data together with its type code, so the
 * caller's buffer can be reused after the event is raised.
 */
using System;

namespace Rebex.Net
{
    [Serializable]
    public class SshExtendedDataReceivedEventArgs : EventArgs
    {
        private readonly byte[] data;
        private readonly int typeCode;

        /// <summary>
        /// Returns the stored array itself rather than a copy, so changes a handler makes are
        /// visible to later handlers.
        /// </summary>
        public byte[] GetData()
        {
            return data;
        }

        public int Length
        {
            get
            {
                return data.Length;
            }
        }

        public int TypeCode
        {
            get
            {
                return typeCode;
            }
        }

        internal SshExtendedDataReceivedEventArgs(int typecode, byte[] data, int ofs, int count)
        {
            typeCode = typecode;
            // Copies count bytes starting at ofs; for example, ofs 4 and count 10 copy data[4]
            // through data[13]. Ranges that fall outside the source make Array.Copy throw.
            this.data = new byte[count];
            Array.Copy(data, ofs, this.data, 0, count);
        }
    }
}
