/*
 * Holds the two results of one key conversion, the encoded public blob and the private blob, as
 * returned together by each CreateKeyBlobs.
 */
namespace SshKeyFormats
{
    internal struct KeyBlobPair
    {
        #region Public fields

        public byte[] PublicBlob;

        public byte[] PrivateBlob;

        #endregion

        #region .ctor

        public KeyBlobPair(byte[] publicBlob, byte[] privateBlob)
        {
            PublicBlob = publicBlob;
            PrivateBlob = privateBlob;
        }

        #endregion
    }
}
