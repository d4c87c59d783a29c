/*
 * Event data for a transfer problem. The constructor records the error, action, problem type,
 * paths, items, the current reaction xpjlj, the allowed reactions pmkiv, invalid name characters,
 * a checksum algorithm and a user state. pmkiv is a bit set: ojaxz tests membership, and xkdni
 * checks a candidate reaction against it. kexjp checks a proposed new name against fqzie, and the
 * last three methods turn the stored values into Rebex types through kxtmx.
 */
using System;
using Rebex.IO;

namespace pririvia
{
    internal class qmdpa : EventArgs
    {
        public Exception qytvl { get; private set; }


        public TransferAction idubj { get; private set; }


        public TransferProblemType yktko { get; private set; }


        public string lprdg { get; private set; }


        public LocalItem wofws { get; private set; }


        public string ewjbu { get; private set; }


        public FileSystemItem puhzs { get; private set; }


        public yyfmw xpjlj { get; set; }


        public yyfmw pmkiv { get; private set; }


        public char[] fqzie { get; private set; }


        public ChecksumAlgorithm dweuu { get; private set; }


        public object xwddt { get; private set; }
      

        public string cbaae { get; set; }


        /// <summary>
        /// Only validates and does not assign; a combined flag value that is not itself a declared
        /// member fails the IsDefined check.
        /// </summary>
        public void xkdni(yyfmw action, string actionName)
        {
            if (!Enum.IsDefined(typeof(yyfmw), action))
            {
                throw new ArgumentException(StringUtil.Format("The specified value ({0}) is not a valid action.", actionName), "value");
            }
            if (!this.ojaxz(action))
            {
                throw new InvalidOperationException(StringUtil.Format("The specified action ({0}) cannot be selected in the current state.  Use the PossibleActions property or the IsActionPossible method to determine whether an action is possible.", actionName));
            }           
        }

        
        /// <summary>
        /// Rejects, in order, null, empty, and any name containing a character from fqzie.
        /// </summary>
        public void kexjp(string newName)
        {
            if (newName == null)
            {
                throw new ArgumentNullException("value", "Path cannot be null.");
            }
            if (newName.Length == 0)
            {
                throw new ArgumentException("Path cannot be empty.", "value");
            }
            if (newName.IndexOfAny(fqzie) >= 0)
            {
                throw new ArgumentException(StringUtil.Format("NewName '{0}' contains one or more invalid characters.", newName), "value");
            }
        }


        internal qmdpa(FileSystemItem fsi, Exception error, TransferAction action, TransferProblemType problemType, string remotePath, LocalItem localItem, string name, FileSystemItem remoteItem, yyfmw reaction, yyfmw possibleActions, char[] invalidChars, ChecksumAlgorithm checksumAlgorithm, object userState)
        {
            this.qytvl = error;
            this.idubj = action;
            this.yktko = problemType;
            this.lprdg = remotePath;
            this.wofws = localItem;
            this.ewjbu = name;
            this.puhzs = remoteItem;
            this.xpjlj = reaction;
            this.pmkiv = possibleActions;
            this.fqzie = invalidChars;
            this.dweuu = checksumAlgorithm;
            this.xwddt = userState;

            // cbaae is prefilled from the item's name only when reaction qoatn is allowed and an
            // item was given; otherwise it stays null.
            if (this.ojaxz(yyfmw.qoatn) && fsi != null)
            {
                cbaae = nqsfk.zosyg(fsi.Name);
            }
        }


        /// <summary>
        /// True only when every bit of action is in pmkiv; for example, with pmkiv 0b0110, action
        /// 0b0100 passes but 0b0101 fails, and 0 always passes.
        /// </summary>
        public bool ojaxz(yyfmw action)
        {
            return (action & this.pmkiv) == action;
        }
        

        public TransferProblemReaction qipov()
        {
            return kxtmx.labgd(this.xpjlj);
        }


        public TransferProblemReaction dfxmn()
        {
            return kxtmx.qltvz(pmkiv);
        }

      
        public OverwriteCondition zzida()
        {
            return kxtmx.ngskp(this.xpjlj);
        }
    }
}
