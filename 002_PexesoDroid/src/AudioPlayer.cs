using System;
using System.IO;

using Android.Media;

namespace Pexeso.Droid
{
    /// <summary>
    /// Plays a sound file through Android's MediaPlayer. A name that is not an existing file is
    /// a built-in sound (e.g. "audio_pair_yes.mp3") read from the shared assembly's resources.
    /// Duration and Position are in milliseconds.
    /// </summary>
    public class AudioPlayer : IAudioPlayer
    {
        private MediaPlayer player;
        private double volume = 1.0;

        public string Path { get; private set; }

        public double Duration => player?.Duration ?? 0;

        public double Position => player?.CurrentPosition ?? 0;

        public bool IsPlaying => player?.IsPlaying ?? false;

        public double Volume
        {
            get { return volume; }
            set
            {
                volume = value;
                player?.SetVolume((float)value, (float)value);
            }
        }

        public event EventHandler Completion;

        public bool Open(string path)
        {
            Close();
            try
            {
                var file = File.Exists(path) ? path : GetInternalAudioFile(path);
                if (file == null)
                    return false;

                player = new MediaPlayer();
                player.Completion += Player_Completion;
                player.SetDataSource(file);
                player.Prepare();
                player.SetVolume((float)volume, (float)volume);
                Path = path;
                return true;
            }
            catch (Exception)
            {
                Close();
                return false;
            }
        }

        public void Play()
        {
            player?.Start();
        }

        public void Stop()
        {
            if (player == null)
                return;
            player.Stop();
            // A stopped MediaPlayer must be prepared again before it can play.
            player.Prepare();
        }

        public void Pause()
        {
            player?.Pause();
        }

        public void Seek(double pos)
        {
            player?.SeekTo((int)pos);
        }

        public void Dispose()
        {
            Close();
        }

        private void Close()
        {
            if (player != null)
            {
                player.Completion -= Player_Completion;
                player.Release();
                player = null;
            }
            Path = null;
        }

        private void Player_Completion(object sender, EventArgs e)
        {
            Completion?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Copies the built-in sound once into the app's cache folder, as MediaPlayer plays
        /// files; null when there is no such resource.
        /// </summary>
        private static string GetInternalAudioFile(string fileName)
        {
            var resourceName = FileUtils.GetAudioPath(fileName);
            using (var stream = typeof(FileUtils).Assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                    return null;

                var file = System.IO.Path.Combine(global::Android.App.Application.Context.CacheDir.AbsolutePath, resourceName);
                if (!File.Exists(file))
                {
                    var temp = file + "." + Guid.NewGuid().ToString("N") + ".tmp";
                    using (var output = File.Create(temp))
                    {
                        stream.CopyTo(output);
                    }
                    File.Move(temp, file, true);
                }
                return file;
            }
        }
    }
}
