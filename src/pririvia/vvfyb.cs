/*
 * Hands the backing arrays of a byte ArraySlice to the shared pool's awylk with caubj.ycrza; flat
 * slices are handled directly and composite slices are walked recursively.
 */
namespace pririvia
{
    using System.Collections.Generic;
    using Hdd=System.Collections.Generic.HashSet<byte[]>;

    /// <summary>
    /// Support operation with data in <see cref="ArraySlice{T}"/>.
    /// </summary>
    internal static class vvfyb
    {
        /// <summary>
        /// Clears data in buffer.
        /// </summary>
        /// <param name="p0">The data.</param>
        public static void cjowx(this ArraySlice<byte> p0)
        {
            // Nothing happens unless caubj.hunqx is set.
            if (!caubj.hunqx) return;
            if (p0.IsEmpty) return;
            if (p0.IsFlatArray)
            {
                SharedArrayPool<byte>.Shared.awylk(p0.Array, caubj.ycrza);
            }
            else
            {
                // The set compares arrays by reference, so an array shared by several parts
                // reaches awylk only once.
                var overlaps = new Hdd();
                CollectBuffers(p0, overlaps);
                foreach (var overlap in overlaps)
                {
                    // Null backing arrays collected from parts are skipped.
                    if (overlap == null) continue;
                    SharedArrayPool<byte>.Shared.awylk(overlap, caubj.ycrza);
                }
            }
        }
        private static void CollectBuffers(ArraySlice<byte> p0, Hdd p1)
        {
            foreach (var part in p0.dmqmd)
            {
                // Parts flagged smspx are descended into instead of being added.
                if (part.smspx)
                {
                    CollectBuffers(part, p1);
                    continue;
                }
                p1.Add(part.Array);
            }
        }
    }
}
