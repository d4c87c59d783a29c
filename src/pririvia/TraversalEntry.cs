using System;
using System.IO;
using Rebex.IO;

namespace pririvia
{
    /// <summary>
    /// Class representing items which should be processed by recursive enumeration.
    /// </summary>
    internal class TraversalEntry
    {
        private const char LinkChainTerminator = '\uFFFF';

        private bxisz _fileSet;

        private WrappedFileSystemItem _item;

        private string _destinationPath;

        private string _linkChain;

        public bool IsProcessed;

        public bool IsRetrieved;

        public bool IsCompleted;

        public int Depth;

        public WrappedFileSystemItem Item => _item;

        public bxisz FileSet => _fileSet;

        public string Path => _item.Path;

        public string DestinationPath
        {
            get
            {
                return _destinationPath;
            }
            set
            {
                _destinationPath = value;
            }
        }

        public string LinkChain => _linkChain;

        public TraversalEntry(WrappedFileSystemItem item, bxisz fileSet, string linkChain)
        {
            _item = item;
            _fileSet = fileSet;
            _linkChain = linkChain;
        }

        public bool Matches(char[] separators, FileSetMatchMode mode)
        {
            return _fileSet.dwvbw(_item.Path, separators, mode);
        }

        public void UpdateItem(WrappedFileSystemItem item)
        {
            _item = item;
            // The chain starts only once, from the first link item, and later updates leave it
            // alone.
            if (item.IsLink && _linkChain == null)
            {
                _linkChain = item.Path;
            }
        }

        public void TerminateLinkChain(char[] separators)
        {
            _linkChain = _linkChain.TrimEnd(separators);
            // The marker is appended unless the trimmed chain already ends with it, so repeated
            // calls add it once. The chain must be non-null here.
            if (_linkChain.Length == 0 || _linkChain[_linkChain.Length - 1] != LinkChainTerminator)
            {
                _linkChain += LinkChainTerminator;
            }
        }

        public bool HasRepeatedLinkCycle(char[] separators)
        {
            // Splits the chain at the index from StringUtil.LastIndexOfAny and looks for the tail repeated twice
            // just before it. Example with that index at 8 in "/a/b/a/b/a": the tail "/a" is last
            // found at 4, giving "/a/b", and then at 0, giving "/a/b" again, so the result is
            // true.
            int num = StringUtil.LastIndexOfAny(_linkChain, separators);
            if (num <= 0)
            {
                return false;
            }
            string value = _linkChain.Substring(num);
            string text = _linkChain.Substring(0, num);
            int num2 = text.LastIndexOf(value, StringComparison.Ordinal);
            if (num2 <= 0)
            {
                return false;
            }
            string value2 = text.Substring(num2);
            string text2 = text.Substring(0, num2);
            int num3 = text2.LastIndexOf(value, StringComparison.Ordinal);
            if (num3 < 0)
            {
                return false;
            }
            string value3 = text2.Substring(num3);
            return value2 == value3;
        }

        public override string ToString()
        {
            return _item.Path;
        }
    }
}
