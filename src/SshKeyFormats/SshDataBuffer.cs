using Rebex.Net.Protocol;

namespace SshKeyFormats
{
    /// <summary>
    /// The SSH packet buffer under the names the key formats use.
    /// </summary>
    internal class SshDataBuffer : PacketBuffer
    {
        public SshDataBuffer()
        {
        }

        public SshDataBuffer(byte[] data) : base(data)
        {
        }

        public byte[] ReadBlob()
        {
            return ReadSsh2BinaryString();
        }

        public void SkipBlob()
        {
            ReadSsh2BinaryString();
        }

        public byte[] ReadMpint()
        {
            return ReadMpInt();
        }

        public void WriteString(string value)
        {
            WriteSsh2String(value);
        }

        public void WriteBytes(byte[] data)
        {
            WriteSsh2BinaryString(data);
        }

        public void WriteMpint(byte[] value)
        {
            WriteMpInt(value);
        }
    }
}
