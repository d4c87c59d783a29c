/*
 * Gathers the optional details of one directory entry from nullable arguments. For each argument
 * that has a value, the constructor sets a matching bit in the flags and stores the value,
 * converting times to UTC, while absent values keep their field defaults. Callers must read Flags
 * to tell a supplied zero, null or DateTime.MinValue from a value never given. After construction
 * only Owner, LastWriteTime and Marked can change, and none of them touches the flags.
 */
using Rebex.IO;

namespace pririvia
{
    /// <summary>
    /// Holds optional information about a directory entry together with flags
    /// telling which of the values were specified.
    /// </summary>
    internal class ItemProperties
    {
        /// <summary>
        /// One bit per supplied value, combined with bitwise OR; only the constructor writes it, so
        /// it records what was known at construction.
        /// </summary>
        jlhdt flags;
        Rebex.IO.ItemType itemType;
        jucjj itemAttributes;
        string itemOwner;
        long itemLength;
        /// <summary>
        /// The three times hold UTC values when set through the constructor and default(DateTime)
        /// when their flag is clear.
        /// </summary>
        System.DateTime itemCreationTime;
        System.DateTime itemLastWriteTime;
        System.DateTime itemLastAccessTime;
        bool marked;

        /// <summary>
        /// Gets the flags telling which values were specified.
        /// </summary>
        public jlhdt Flags
        {
            get { return flags; }
        }

        /// <summary>
        /// Gets the item type.
        /// </summary>
        public Rebex.IO.ItemType Type
        {
            get { return itemType; }
        }

        /// <summary>
        /// Gets the item attributes.
        /// </summary>
        public jucjj Attributes
        {
            get { return itemAttributes; }
        }

        /// <summary>
        /// Gets or sets the item owner.
        /// </summary>
        public string Owner
        {
            get { return itemOwner; }
            // Setting the owner here leaves the flags unchanged, so an owner assigned after
            // construction is not reported as supplied.
            set { itemOwner = value; }
        }

        /// <summary>
        /// Gets the item length.
        /// </summary>
        public long Length
        {
            get { return itemLength; }
        }

        /// <summary>
        /// Gets the creation time (UTC).
        /// </summary>
        public System.DateTime CreationTime
        {
            get { return itemCreationTime; }
        }

        /// <summary>
        /// Gets or sets the last write time (UTC).
        /// </summary>
        public System.DateTime LastWriteTime
        {
            get { return itemLastWriteTime; }
            // Unlike the constructor, this setter stores the value as given, without a UTC
            // conversion and without setting the flag.
            set { itemLastWriteTime = value; }
        }

        /// <summary>
        /// Gets the last access time (UTC).
        /// </summary>
        public System.DateTime LastAccessTime
        {
            get { return itemLastAccessTime; }
        }

        /// <summary>
        /// Creates a new instance of this type.
        /// </summary>
        public ItemProperties(System.Nullable<Rebex.IO.ItemType> type, System.Nullable<jucjj> attributes, string owner, System.Nullable<long> length,
            System.Nullable<System.DateTime> creationTime, System.Nullable<System.DateTime> lastWriteTime, System.Nullable<System.DateTime> lastAccessTime)
        {
            if (type.HasValue)
            {
                flags |= jlhdt.wdlkj;
                itemType = type.Value;
            }

            if (attributes.HasValue)
            {
                flags |= jlhdt.lonpu;
                itemAttributes = attributes.Value;
            }

            // Only null means absent here, so an empty owner string still sets the flag.
            if (owner != null)
            {
                flags |= jlhdt.kmdcz;
                itemOwner = owner;
            }

            if (length.HasValue)
            {
                flags |= jlhdt.iogui;
                itemLength = length.Value;
            }

            if (creationTime.HasValue)
            {
                flags |= jlhdt.bvqwf;
                // ToUniversalTime treats a DateTime of unspecified kind as local time, so such
                // inputs are shifted by the local offset.
                itemCreationTime = creationTime.Value.ToUniversalTime();
            }

            if (lastWriteTime.HasValue)
            {
                flags |= jlhdt.roksd;
                itemLastWriteTime = lastWriteTime.Value.ToUniversalTime();
            }

            if (lastAccessTime.HasValue)
            {
                flags |= jlhdt.jqnsz;
                itemLastAccessTime = lastAccessTime.Value.ToUniversalTime();
            }

            // INITIALIZE VARIABLES

            marked = false;
        }

        /// <summary>
        /// A free flag for callers, false after construction and independent of Flags.
        /// </summary>
        internal bool Marked
        {
            get { return marked; }
            set { marked = value; }
        }
    }
}
