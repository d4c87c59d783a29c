/*
 * Holds the state of one transfer operation: the action, the item it concerns, two paths and a set
 * of counters, plus static factories that build it for uploads, downloads, stream transfers and
 * listings. sqery picks a real LocalItem when an upload has a local path and otherwise a
 * placeholder umbch, and copies the item's length into pqxay. cvawg builds on sqery and then
 * corrects the length from an open seekable stream. ruheq makes a shallow copy, so copies share
 * the same Item and emeud objects.
 */
using System.IO;
using Rebex.IO;

namespace pririvia
{
    internal class mgkjt
    {
        public bool ceqhb { get; private set; }

        public bool lbltr { get; private set; }

        public TransferAction qchda { get; private set; }

        public FileSystemItem Item { get; private set; }

        /// <summary>
        /// For items built by sqery this is the destination: gvhiw holds its remote path and gpkid
        /// its local path, so uploads yield the remote path and other actions the local one.
        /// </summary>
        public string tryui
        {
            get
            {
                if (qchda == TransferAction.Uploading)
                    return gvhiw;
                else
                    return gpkid;
            }
        }

        public string gpkid { get; set; }

        public string gvhiw { get; set; }

        public long pqxay { get; set; }

        public long dmyhl { get; set; }

        public int duaey { get; set; }

        public int mjymm { get; set; }

        public int wmkud { get; set; }

        public long rdycf { get; set; }

        public long djelq { get; set; }

        public long myjwf { get; set; }

        public long fzoma { get; set; }

        public object emeud { get; set; }

        public bool ygocm { get { return qchda == TransferAction.Uploading; } }
        public bool ojtgy { get { return qchda == TransferAction.Downloading; } }
        public bool uijgu { get { return qchda == TransferAction.Deleting; } }
        public bool yvahd { get { return qchda == TransferAction.Listing; } }

        public mgkjt(TransferAction action, bool stepIncreaseAllowed, bool busyState)
        {
            this.qchda = action;
            this.ceqhb = stepIncreaseAllowed;
            this.lbltr = busyState;
        }

        /// <summary>
        /// MemberwiseClone copies fields only, so reference members stay shared between the
        /// original and the copy.
        /// </summary>
        public mgkjt ruheq()
        {
            return (mgkjt)this.MemberwiseClone();
        }

        public void bazlr(FileSystemItem item, string localPath, string remotePath)
        {
            this.Item = item;
            this.gvhiw = localPath;
            this.gpkid = remotePath;
        }

        public void hqkol(bool busyState)
        {
            lbltr = busyState;
        }

        /// <summary>
        /// bazlr receives remotePath before localPath here, so gvhiw gets the remote path and gpkid
        /// the local path; duaey starts at 1.
        /// </summary>
        public static mgkjt sqery(TransferAction action, string remotePath, string localPath, char[] separators)
        {
            mgkjt item = new mgkjt(action, true, true);
            item.duaey = 1;
            if (action == TransferAction.Uploading)
            {
                // With no local path, the upload source is a placeholder with null path and name
                // and length -1.
                if (localPath == null)
                    item.bazlr(umbch.lpheg(null, null, -1), remotePath, localPath);
                else
                    item.bazlr(new LocalItem(localPath), remotePath, localPath);
            }
            else
            {
                item.bazlr(umbch.lpheg(remotePath, GetFileName(remotePath, separators), -1), remotePath, localPath);
            }
            // pqxay is -1 whenever the placeholder was used, because its length was given as -1.
            item.pqxay = item.Item.Length;
            return item;
        }

        /// <summary>
        /// Returns null for a null stream; otherwise the local path comes from nqsfk.vjesq and may
        /// be null.
        /// </summary>
        public static mgkjt cvawg(TransferAction action, string remotePath, Stream stream, bool isClosed, char[] separators)
        {
            if (stream == null)
                return null;

            string localPath = nqsfk.vjesq(stream);
            mgkjt item = mgkjt.sqery(action, remotePath, localPath, separators);

            // The cast holds because an upload with a null local path is exactly the case where
            // sqery created an umbch; a closed or non-seekable stream keeps length -1.
            if (action == TransferAction.Uploading && localPath == null && !isClosed && stream.CanSeek)
            {
                ((umbch)item.Item).egwyq(stream.Length);
                // pqxay was copied before the length changed, so it must be read again.
                item.pqxay = item.Item.Length;
            }

            return item;
        }

        public static mgkjt sjebg(string localPath, char[] separators)
        {
            mgkjt item = new mgkjt(TransferAction.Listing, true, true);
            item.bazlr(umbch.qyzyh(localPath, mgkjt.GetFileName(localPath, separators)), localPath, null);
            item.duaey = 1;
            return item;
        }

        /// <summary>
        /// Same as sjebg except that duaey is left at its default of 0.
        /// </summary>
        public static mgkjt dljin(string localPath, char[] separators)
        {
            mgkjt item = new mgkjt(TransferAction.Listing, true, true);
            item.bazlr(umbch.qyzyh(localPath, mgkjt.GetFileName(localPath, separators)), localPath, null);
            return item;
        }

        /// <summary>
        /// busyState is stored inverted, and the action is the enum's default value.
        /// </summary>
        public static mgkjt bmcuk(bool busyState)
        {
            return new mgkjt(default(TransferAction), true, !busyState);
        }

        /// <summary>
        /// Returns the text after the index from StringUtil.LastIndexOfAny, or the whole path when that index is
        /// negative; for example, index 3 in "dir/f.txt" gives "f.txt".
        /// </summary>
        private static string GetFileName(string path, char[] separators)
        {
            if (path == null)
                return null;

            int lastNdx = StringUtil.LastIndexOfAny(path, separators);
            if (lastNdx < 0)
                return path;
           
            return path.Substring(lastNdx + 1);
        }
    }
}
