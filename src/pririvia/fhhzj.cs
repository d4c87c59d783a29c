/*
 * Static helpers around CNG calls made through BCryptNative. They read integer or structure
 * properties from handles, convert between bits and bytes, and map DSA group sizes to hash
 * algorithms. They also build the unmanaged buffer used for AES key wrap, and pack or verify
 * post-quantum key blobs made of a magic, a UTF-16 parameter-set name and the key. Native status
 * codes all pass through BCryptNative.CheckStatus. The only shared state is the static lvkas
 * handle.
 */
namespace pririvia
{
    /// <summary>
    /// Helper routines for hashing and algorithm properties.
    /// </summary>
    [global::System.Security.SecuritySafeCritical]
    internal static class fhhzj
    {
        /// <summary>
        /// Byte lengths of a DSA group (Q) that fdnxg maps to hash algorithms: 20, 32 and 64.
        /// </summary>
        public const int itmwa = 0x14;

        public const int kinpl = 0x20;

        public const int rgpdp = 0x40;

        /// <summary>
        /// Converts bytes to bits.
        /// </summary>
        /// <param name="bytes">Bytes.</param>
        public static int mgqif(
            int bytes)
        {
            // For example, 32 bytes gives 256. There is no overflow check, so very large inputs
            // wrap around.
            return bytes * 8;
        }

        /// <summary>
        /// Reads a property into a fixed 4-byte buffer and converts it with BitConverter, which
        /// uses machine byte order. The length returned in size is ignored, so the property must
        /// fit in four bytes; ObjectLength, as used by guyot and ichpt, is one such property. A
        /// null handle throws ArgumentNullException naming "objHandle".
        /// </summary>
        public static int aqcqz(
            string propertyName,
            global::System.Runtime.InteropServices.SafeHandle handle)
        {
            if (handle == null)
            {
                throw new global::System.ArgumentNullException("objHandle");
            }

            byte[] buffer = new byte[4];
            int size = 0;
            global::pririvia.BCryptNative.CheckStatus(global::pririvia.BCryptNative.BCryptGetProperty(
                handle,
                propertyName,
                buffer,
                buffer.Length,
                ref size,
                0));
            return System.BitConverter.ToInt32(buffer, 0);
        }

        public static global::pririvia.BCryptNative.KeyLengths cjvpt(
            global::pririvia.qlomz algorithmHandle)
        {
            // Reads the AuthTagLength property as a KeyLengths structure through QueryProperty.
            return global::pririvia.fhhzj.QueryProperty<global::pririvia.BCryptNative.KeyLengths>("AuthTagLength", algorithmHandle);
        }

        public static global::System.Security.Cryptography.KeySizes[] ksqea(
            global::pririvia.qlomz algorithmHandle)
        {
            // Produces a single KeySizes entry built from the KeyLengths property's minimum,
            // maximum and increment.
            global::pririvia.BCryptNative.KeyLengths keyLengths = global::pririvia.fhhzj.QueryProperty<global::pririvia.BCryptNative.KeyLengths>("KeyLengths", algorithmHandle);
            return new global::System.Security.Cryptography.KeySizes[] { global::pririvia.fhhzj.ycvkv(keyLengths) };
        }

        public static global::System.Security.Cryptography.KeySizes ycvkv(
            global::pririvia.BCryptNative.KeyLengths keyLengths)
        {
            return new global::System.Security.Cryptography.KeySizes(keyLengths.MinLength, keyLengths.MaxLength, keyLengths.Increment);
        }

        public static global::pririvia.BCryptNative.DsaHashAlgorithm fdnxg(
            int hashSize)
        {
            // Example: a 32-byte Q selects Sha256. Lengths other than 20, 32 and 64, such as 28,
            // throw ArgumentOutOfRangeException.
            switch (hashSize)
            {
                case global::pririvia.fhhzj.itmwa:
                    return global::pririvia.BCryptNative.DsaHashAlgorithm.Sha1;
                case global::pririvia.fhhzj.kinpl:
                    return global::pririvia.BCryptNative.DsaHashAlgorithm.Sha256;
                case global::pririvia.fhhzj.rgpdp:
                    return global::pririvia.BCryptNative.DsaHashAlgorithm.Sha512;
            }
            throw new global::System.ArgumentOutOfRangeException("hashSize");
        }

        public static int sfeyj(
            int bits)
        {
            // The right shift by three drops any partial byte, so both 256 and 257 give 32.
            return bits >> 3;
        }

        public static bool eydpq(
            int first,
            int second,
            int third)
        {
            // Passes the three values through unchanged to tzsqa.ktvlz.
            return global::pririvia.tzsqa.ktvlz(first, second, third);
        }

        /// <summary>
        /// Gets native memory buffer for retrieving the data required for CNG operations on the hash.
        /// </summary>
        /// <param name="hashAlgorithmHandle">Hash algorithm handle.</param>
        public static global::System.Tuple<global::pririvia.BCryptNative.SafeHGlobalHandle, int> guyot(
            global::pririvia.qlomz hashAlgorithmHandle)
        {
            // Returns null without allocating when neither ArgumentChecks.aexsr nor
            // ArgumentChecks.syhcw is set, and callers must handle that null. Otherwise the caller
            // receives an unmanaged block of ObjectLength bytes together with that length, and
            // must dispose the block.
            if (!global::pririvia.ArgumentChecks.aexsr && !global::pririvia.ArgumentChecks.syhcw)
            {
                return null;
            }

            // query required hash size
            int objectLength = global::pririvia.fhhzj.aqcqz("ObjectLength", hashAlgorithmHandle);

            // hash memory for the opened hash algorithm
            return global::System.Tuple.Create<global::pririvia.BCryptNative.SafeHGlobalHandle, int>(
                new global::pririvia.BCryptNative.SafeHGlobalHandle(global::System.Runtime.InteropServices.Marshal.AllocHGlobal(objectLength)),
                objectLength);
        }

        /// <summary>
        /// Helper routine that queries the CNG property and returns its value.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        /// <param name="handle">Handle to use.</param>
        private static TR QueryProperty<TR>(
            string propertyName,
            global::System.Runtime.InteropServices.SafeHandle handle)
        {
            if (handle == null)
            {
                throw new global::System.ArgumentNullException("algHandle");
            }

            // Null and invalid handles are both rejected before any unmanaged memory is allocated.
            if (handle.IsInvalid)
            {
                throw new global::System.ArgumentException("algHandle");
            }

            global::System.Type type = typeof(TR);
            // The marshalled size of TR is used both for the allocation and as the buffer size
            // passed to BCryptGetProperty. TR must therefore be a marshalable structure that
            // matches the property's native layout.
            int size = global::System.Runtime.InteropServices.Marshal.SizeOf(type);

            using (global::pririvia.BCryptNative.SafeHGlobalHandle buffer = new global::pririvia.BCryptNative.SafeHGlobalHandle(global::System.Runtime.InteropServices.Marshal.AllocHGlobal(size)))
            {
                int resultLength = 0;

                global::pririvia.BCryptNative.CheckStatus(global::pririvia.BCryptNative.BCryptGetProperty(
                    handle,
                    propertyName,
                    buffer.DangerousGetHandle(),
                    size,
                    ref resultLength,
                    0));

                // The structure is copied into a managed TR before the using block frees the
                // unmanaged buffer.
                return (TR)global::System.Runtime.InteropServices.Marshal.PtrToStructure(buffer.DangerousGetHandle(), type);
            }
        }

        /// <summary>
        /// Copies the data buffer to a securely allocated AES key wrap operation buffer.
        /// </summary>
        /// <param name="data">Data from where to take the AES wrap data.</param>
        public static global::pririvia.bzleg tthvc(
            byte[] data)
        {
            // structure of AES wrap buffer:
            // - address to input data
            // - size of input data
            // - reserved bytes
            // - input value

            int headerSize = global::System.IntPtr.Size * 3;
            // Let P stand for IntPtr.Size. The pointer at offset 0 holds the data address, offset
            // P holds the 4-byte data length, offset 2P holds a zero pointer, and the data starts
            // at 3P. Example on 64-bit with 16 data bytes: a 40-byte buffer whose first pointer is
            // base + 24.
            global::pririvia.bzleg buffer = new global::pririvia.bzleg(headerSize + data.Length);

            // pointer to value
            buffer.rhber(0, new global::System.IntPtr(buffer.txhyh().ToInt64() + headerSize));

            // value size
            buffer.vibta(global::System.IntPtr.Size, data.Length);

            // On 64-bit the length slot spans 8 bytes but the length fills only 4, so the 4 bytes
            // at offset 12 are zeroed explicitly.
            if (global::System.IntPtr.Size == 8)
            {
                // padding for x64 pointer alignment
                buffer.vibta(global::System.IntPtr.Size + 4, 0);
            }

            // reserved pointer
            buffer.rhber(global::System.IntPtr.Size * 2, global::System.IntPtr.Zero);

            // copy value to the pointed location
            buffer.ssaru(data, 0, data.Length, headerSize);
            return buffer;
        }

        /// <summary>
        /// Builds a PQC key blob consisting of a header, the parameter set name and the key.
        /// </summary>
        public static byte[] srvtm(
            int magic,
            string parameterSet,
            byte[] key)
        {
            // The name is stored as UTF-16 with a terminating null character.
            byte[] nameBytes = global::System.Text.Encoding.Unicode.GetBytes(parameterSet + "\0");

            // The header is three 4-byte fields: the magic, the name byte count and the key byte
            // count. Example: parameter set "AB" with a 32-byte key gives 6 name bytes and a blob
            // of 12 + 6 + 32 = 50 bytes, with the key starting at offset 18.
            byte[] blob = new byte[12 + nameBytes.Length + key.Length];
            global::pririvia.ByteUtil.tomtz(blob, 0, magic);
            global::pririvia.ByteUtil.tomtz(blob, 4, nameBytes.Length);
            global::pririvia.ByteUtil.tomtz(blob, 8, key.Length);

            nameBytes.CopyTo(blob, 12);
            key.CopyTo(blob, 12 + nameBytes.Length);

            return blob;
        }

        public static byte[] phwvp(
            int magic,
            string parameterSet,
            byte[] blob)
        {
            PacketStream reader = new PacketStream(blob);

            // magic
            if (reader.opjgf() != magic)
            {
                throw new global::System.Security.Cryptography.CryptographicException("Unexpected PQC blob.");
            }

            int nameLength = reader.opjgf();
            // The name byte count must be even, as UTF-16 requires, and between 2 and 254
            // inclusive; this leaves room for at least the 2-byte terminator.
            if (nameLength > 255 || nameLength < 2 || ((nameLength & 0x01) != 0))
            {
                throw new global::System.Security.Cryptography.CryptographicException("Unexpected PQC parameter set.");
            }

            // key length
            int keyLength = reader.opjgf();
            // The key length must be 1 to 65535 bytes. It is checked before the key array is
            // allocated.
            if (keyLength == 0 || keyLength > 65535)
            {
                throw new global::System.Security.Cryptography.CryptographicException("Unexpected PQC key data.");
            }

            byte[] nameBytes = new byte[nameLength];
            reader.krvov(nameBytes, 0, nameLength);

            // The last two bytes, where srvtm puts the terminator, are dropped before an exact,
            // case-sensitive comparison with the expected name.
            if (global::System.Text.Encoding.Unicode.GetString(nameBytes, 0, nameLength - 2) != parameterSet)
            {
                throw new global::System.Security.Cryptography.CryptographicException("Unexpected PQC parameter set.");
            }

            // key
            byte[] key = new byte[keyLength];
            reader.krvov(key, 0, keyLength);

            // After the key has been read, reader.nkkoq must equal reader.kmzrg, or the blob is
            // rejected with the blob-data error.
            if (reader.nkkoq != reader.kmzrg)
            {
                throw new global::System.Security.Cryptography.CryptographicException("Unexpected PQC blob data.");
            }

            return key;
        }

        /// <summary>
        /// A single static handle over IntPtr.Zero, shared by every user of this field. It refers
        /// to no allocated memory.
        /// </summary>
        public static global::pririvia.BCryptNative.SafeHGlobalHandle lvkas = new global::pririvia.BCryptNative.SafeHGlobalHandle(global::System.IntPtr.Zero);
    }
}
