using System.IO;

namespace HttpLib.Impl
{
    /// <summary>
    /// Stream held in memory; its reads and writes complete at once,
    /// so <see cref="StreamExtensions"/> calls them synchronously.
    /// </summary>
    internal class MemoryBufferStream : MemoryStream
    {
    }
}
