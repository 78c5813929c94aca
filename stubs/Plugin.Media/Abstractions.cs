// Stand-in for the Plugin.Media library's abstractions (pick options and the picked file),
// written from Pexeso's callers.
using System;
using System.IO;

namespace Plugin.Media.Abstractions
{
    public class PickMediaOptions
    {
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        /// <summary>A new read stream on the picked file; the caller disposes it.</summary>
        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }

        public void Dispose()
        {
        }
    }
}
