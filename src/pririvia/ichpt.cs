/*
 * Computes one-shot hashes with a CNG hash algorithm handle that the caller has already opened and
 * continues to own. Each enmqj call allocates memory for the hash object, creates a hash over that
 * memory, feeds in the whole input, asks the hash for its digest length and finishes into a new
 * array. The hash handle and its memory are both released before returning, so no state carries
 * over between calls.
 */
namespace pririvia
{
    /// <summary>
    /// Hashing engine.
    /// </summary>
    [global::System.Security.SecuritySafeCritical]
    internal class ichpt : global::System.IDisposable
    {
        private readonly global::pririvia.qlomz algorithmHandle;

        /// <summary>
        /// Sets up the object.
        /// </summary>
        /// <param name="hashAlgHandle">Already opened hash algorithm handle.</param>
        public ichpt(
            global::pririvia.qlomz hashAlgHandle)
        {
            if (hashAlgHandle == null)
            {
                throw new global::System.ArgumentNullException("hashAlgHandle");
            }
            this.algorithmHandle = hashAlgHandle;
        }

        /// <summary>
        /// Releases nothing; the algorithm handle stays with whoever opened it.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Computes a hash of the specified data.
        /// </summary>
        /// <param name="inputData">Input data to hash.</param>
        public byte[] enmqj(
            byte[] inputData)
        {
            // Only null is rejected. An empty array is hashed normally.
            if (inputData == null)
            {
                throw new global::System.ArgumentNullException("inputData");
            }

            // The object length is queried on every call rather than cached.
            int objectLength = global::pririvia.fhhzj.aqcqz("ObjectLength", this.algorithmHandle);

            // hash memory for the opened hash algorithm
            using (global::pririvia.BCryptNative.SafeHGlobalHandle hashObject = new global::pririvia.BCryptNative.SafeHGlobalHandle(global::System.Runtime.InteropServices.Marshal.AllocHGlobal(objectLength)))
            {
                global::pririvia.BCryptNative.SafeHashHandle hashHandle;
                global::pririvia.BCryptNative.CheckStatus(global::pririvia.BCryptNative.BCryptCreateHash(this.algorithmHandle, out hashHandle, hashObject, objectLength, null, 0, 0));

                // The hash handle is disposed inside the using block for hashObject, so it is
                // released before the memory it was created over is freed.
                using (hashHandle)
                {
                    // hash data
                    global::pririvia.BCryptNative.CheckStatus(global::pririvia.BCryptNative.BCryptHashData(hashHandle, inputData, inputData.Length, 0));

                    // get the size of the hash
                    byte[] lengthBuffer = new byte[] { 0, 0, 0, 0 };
                    int resultLength = 0;

                    // The digest length is read from the hash handle itself; a SHA-256 handle, for
                    // example, yields 32.
                    global::pririvia.BCryptNative.CheckStatus(global::pririvia.BCryptNative.BCryptGetProperty(hashHandle, "HashDigestLength", lengthBuffer, lengthBuffer.Length, ref resultLength, 0));
                    int hashLength = global::System.BitConverter.ToInt32(lengthBuffer, 0);

                    // output parameter
                    byte[] hash = new byte[hashLength];

                    // finalize
                    global::pririvia.BCryptNative.CheckStatus(global::pririvia.BCryptNative.BCryptFinishHash(hashHandle, hash, hashLength, 0));
                    return hash;
                }
            }
        }
    }
}
