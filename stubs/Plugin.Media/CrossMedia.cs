// Stand-in for the Plugin.Media library (the device's photo picker), written from Pexeso's
// callers (GalleryControl.DoAddImage). There is no photo gallery here: a pick prints one line
// and stays pending until a caller, playing the user, answers it with a file path
// (AnswerPick) or cancels it (CancelPick).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation
    {
        private readonly object sync = new object();
        private TaskCompletionSource<MediaFile> pending;

        public bool IsPickPhotoSupported => true;

        /// <summary>True while a photo pick waits for an answer.</summary>
        public bool IsPickPending
        {
            get { lock (sync) return pending != null; }
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            TaskCompletionSource<MediaFile> previous;
            var tcs = new TaskCompletionSource<MediaFile>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (sync)
            {
                previous = pending;
                pending = tcs;
            }
            // A new request replaces one still open, as a picker shown again would.
            previous?.TrySetResult(null);
            Console.WriteLine("Media: pick photo requested");
            return tcs.Task;
        }

        /// <summary>The user picks the photo at <paramref name="path"/>.</summary>
        public void AnswerPick(string path)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("Media: no such photo", path);
            Take().TrySetResult(new MediaFile(Path.GetFullPath(path)));
            Console.WriteLine($"Media: photo picked {path}");
        }

        /// <summary>The user leaves the picker without a photo.</summary>
        public void CancelPick()
        {
            Take().TrySetResult(null);
            Console.WriteLine("Media: pick photo cancelled");
        }

        private TaskCompletionSource<MediaFile> Take()
        {
            lock (sync)
            {
                var tcs = pending ?? throw new InvalidOperationException("Media: no photo pick is pending");
                pending = null;
                return tcs;
            }
        }
    }
}
