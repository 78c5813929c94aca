// Plain stand-in for Android.Media.MediaPlayer, written from the Droid AudioPlayer's calls.
// Nothing is heard: it prints what it plays. The duration comes from a WAV header (else 0), and
// Completion is raised on the main loop when the duration has elapsed (at once for 0).
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Android.OS;

namespace Android.Media
{
    /// <summary>
    /// Prints playback instead of sounding it, timing each play with a stopwatch from the position
    /// kept by Pause, SeekTo or completion. Start posts a delayed Complete tagged with the current
    /// generation, so any later start, pause, stop or seek leaves that timer doing nothing.
    /// </summary>
    public class MediaPlayer : IDisposable
    {
        private string source;
        private bool prepared;
        private int startPosition;
        private readonly Stopwatch playing = new Stopwatch();
        // Bumped on every start, pause, stop and seek, so a stale completion timer does nothing.
        private int generation;

        public event EventHandler Completion;

        /// <summary>Duration in milliseconds (0 when unknown).</summary>
        public int Duration { get; private set; }

        public bool IsPlaying { get; private set; }

        public float Volume { get; private set; } = 1f;

        /// <summary>Position in milliseconds.</summary>
        public int CurrentPosition
        {
            get
            {
                var position = startPosition + (IsPlaying ? (int)playing.ElapsedMilliseconds : 0);
                return Duration > 0 ? Math.Min(position, Duration) : position;
            }
        }

        public void SetDataSource(string path)
        {
            if (!File.Exists(path))
                throw new Java.IO.IOException("setDataSource failed: " + path);
            source = path;
            prepared = false;
        }

        /// <summary>Reads the length from the WAV header; other formats give 0.</summary>
        public void Prepare()
        {
            if (source == null)
                throw new InvalidOperationException("MediaPlayer: no data source");
            // Only a WAV header gives a length here; other formats give 0, where Android reports
            // the real duration.
            Duration = ReadWavDuration(source);
            startPosition = 0;
            prepared = true;
        }

        public void Start()
        {
            if (!prepared)
                throw new InvalidOperationException("MediaPlayer: start before prepare");
            if (Duration > 0 && startPosition >= Duration)
                startPosition = 0;
            IsPlaying = true;
            playing.Restart();
            var mine = ++generation;
            Console.WriteLine($"MediaPlayer: play {source} ({Duration} ms, volume {Volume:0.##})");
            var remaining = Math.Max(0, Duration - startPosition);
            if (MainLoop.IsPrepared)
                MainLoop.PostDelayed(() => Complete(mine), TimeSpan.FromMilliseconds(remaining));
            else if (remaining == 0)
                Complete(mine);
        }

        public void Pause()
        {
            if (!IsPlaying)
                return;
            startPosition = CurrentPosition;
            IsPlaying = false;
            generation++;
            Console.WriteLine($"MediaPlayer: pause {source} at {startPosition} ms");
        }

        public void Stop()
        {
            var was = IsPlaying;
            IsPlaying = false;
            startPosition = 0;
            // Prepared stays true, so Start works after Stop without Prepare, unlike Android,
            // which needs prepare again after stop.
            generation++;
            if (was)
                Console.WriteLine($"MediaPlayer: stop {source}");
        }

        public void SeekTo(int msec)
        {
            var wasPlaying = IsPlaying;
            if (wasPlaying)
                Pause();
            startPosition = Math.Max(0, Duration > 0 ? Math.Min(msec, Duration) : msec);
            if (wasPlaying)
                Start();
        }

        public void SetVolume(float leftVolume, float rightVolume)
        {
            // Only the louder channel is kept, where Android sets left and right separately.
            Volume = Math.Max(leftVolume, rightVolume);
        }

        public void Reset()
        {
            Stop();
            source = null;
            prepared = false;
            Duration = 0;
        }

        public void Release()
        {
            Reset();
            Completion = null;
        }

        public void Dispose()
        {
            Release();
        }

        private void Complete(int mine)
        {
            if (mine != generation || !IsPlaying)
                return;
            IsPlaying = false;
            startPosition = Duration;
            Console.WriteLine($"MediaPlayer: completed {source}");
            Completion?.Invoke(this, EventArgs.Empty);
        }

        private static int ReadWavDuration(string path)
        {
            try
            {
                using (var reader = new BinaryReader(File.OpenRead(path)))
                {
                    if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF")
                        return 0;
                    reader.ReadInt32();
                    if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "WAVE")
                        return 0;
                    int byteRate = 0;
                    while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                    {
                        var id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                        var size = reader.ReadUInt32();
                        if (id == "fmt ")
                        {
                            reader.ReadInt16();
                            reader.ReadInt16();
                            reader.ReadInt32();
                            byteRate = reader.ReadInt32();
                            reader.BaseStream.Seek(size - 12 + (size & 1), SeekOrigin.Current);
                        }
                        else if (id == "data")
                        {
                            // A streamed file may leave the size unset; then the rest of the file counts.
                            long length = size == 0 || size == uint.MaxValue
                                ? reader.BaseStream.Length - reader.BaseStream.Position
                                : size;
                            return byteRate > 0 ? (int)(length * 1000 / byteRate) : 0;
                        }
                        else
                            reader.BaseStream.Seek(size + (size & 1), SeekOrigin.Current);
                    }
                    return 0;
                }
            }
            catch (IOException)
            {
                return 0;
            }
        }
    }
}
