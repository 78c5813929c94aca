// Plain stand-in for the Xamarin.Forms Android platform's Forms.Init, written from the Droid
// code's calls and from what Xamarin.Forms asks of a platform: Device.PlatformServices on the
// stand-in main loop (invoke, timers, a ticker so animations run), Device.Info (a phone in
// landscape), plain text-size estimates in place of native measuring, and the system styles.
// Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        private static readonly List<Uri> openedUris = new List<Uri>();

        public static bool IsInitialized { get; private set; }

        public static global::Android.Content.Context Context { get; private set; }

        public static void Init(global::Android.Content.Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new StandInPlatformServices();
            Device.Info = new StandInDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            Device.SetFlags(new List<string>());
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new StandInResourcesProvider());
            Ticker.SetDefault(new LoopTicker());
            if (!IsInitialized)
                Console.WriteLine("Forms: init");
            IsInitialized = true;
        }

        /// <summary>URIs the app asked the system to open, oldest first (not a Forms API).</summary>
        public static IReadOnlyList<Uri> OpenedUris
        {
            get { lock (openedUris) return openedUris.ToArray(); }
        }

        internal static void OpenUri(Uri uri)
        {
            lock (openedUris)
                openedUris.Add(uri);
            Console.WriteLine("Open uri: " + uri);
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class StandInPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !MainLoop.IsMainThread;

        /// <summary>
        /// Always Light here, whereas Forms on Android reads the night-mode bits of the current
        /// configuration.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            MainLoop.Post(action);
        }

        public Ticker CreateTicker()
        {
            return new LoopTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public string GetMD5Hash(string input)
        {
            return GetHash(input);
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        /// <summary>There is no network here: remote streams are empty.</summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            // Forms on Android downloads the URI with an HTTP client; here no request is made, and
            // the task gives a null stream rather than an empty one.
            Console.WriteLine("Forms: no network for " + uri);
            return Task.FromResult<Stream>(null);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            // A plain folder under the storage root's files folder, created when the store is
            // made, in place of the application's isolated storage that Forms uses on Android.
            return new FolderStorage(Path.Combine(global::Android.OS.Environment.StorageRoot, "files", ".isolated-storage"));
        }

        public void OpenUriAction(Uri uri)
        {
            // Forms on Android starts an activity to view the URI; here the URI is only recorded
            // for OpenedUris and printed.
            Forms.OpenUri(uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            void Tick()
            {
                if (callback())
                    MainLoop.PostDelayed(Tick, interval);
            }
            MainLoop.PostDelayed(Tick, interval);
        }

        public void QuitApplication()
        {
            Console.WriteLine("Forms: quit application");
            MainLoop.Post(() =>
            {
                foreach (var activity in global::Android.App.Activity.Running.Reverse())
                    activity.Finish();
            });
        }

        /// <summary>
        /// A plain estimate in place of native measuring: text is 0.55 × font size wide a
        /// character and 1.2 × font size high a line (wrapped to the width when it wraps);
        /// buttons and entries add padding and are at least 48 high; other controls get fixed
        /// sizes.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            double fontSize = view is IFontElement font && font.FontSize > 0 ? font.FontSize : 14;
            double finiteWidth = double.IsInfinity(widthConstraint) || widthConstraint <= 0 ? -1 : widthConstraint;
            Size size;
            switch (view)
            {
                case Label label:
                    size = MeasureText(label.Text ?? label.FormattedText?.ToString(), fontSize, finiteWidth,
                        label.LineBreakMode, label.MaxLines);
                    break;
                case Button button:
                    size = MeasureText(button.Text, fontSize, finiteWidth < 0 ? -1 : finiteWidth - 32, LineBreakMode.WordWrap, -1);
                    size = new Size(Math.Max(88, size.Width + 32), Math.Max(48, size.Height + 24));
                    break;
                case InputView input:
                    var text = string.IsNullOrEmpty(input.Text) ? input.Placeholder : input.Text;
                    size = MeasureText(text, fontSize, -1, LineBreakMode.NoWrap, 1);
                    size = new Size(Math.Max(100, size.Width + 16), Math.Max(48, size.Height + 24));
                    break;
                case Picker picker:
                    size = MeasureText(picker.SelectedItem?.ToString() ?? picker.Title, fontSize, -1, LineBreakMode.NoWrap, 1);
                    size = new Size(Math.Max(100, size.Width + 16), Math.Max(48, size.Height + 24));
                    break;
                case DatePicker _:
                case TimePicker _:
                    size = new Size(120, 48);
                    break;
                case Switch _:
                    size = new Size(52, 32);
                    break;
                case CheckBox _:
                case ActivityIndicator _:
                    size = new Size(48, 48);
                    break;
                case Slider _:
                    size = new Size(finiteWidth > 0 ? finiteWidth : 200, 48);
                    break;
                case Stepper _:
                    size = new Size(104, 48);
                    break;
                case ProgressBar _:
                    size = new Size(finiteWidth > 0 ? finiteWidth : 100, 4);
                    break;
                case Image image:
                    size = image.Source == null ? Size.Zero : new Size(48, 48);
                    break;
                case ImageButton imageButton:
                    size = imageButton.Source == null ? Size.Zero : new Size(48, 48);
                    break;
                default:
                    size = new Size(40, 40);
                    break;
            }
            return new SizeRequest(size, size);
        }

        private static Size MeasureText(string text, double fontSize, double width, LineBreakMode mode, int maxLines)
        {
            if (string.IsNullOrEmpty(text))
                return new Size(0, fontSize * 1.2);
            var lines = text.Replace("\r", "").Split('\n');
            double charWidth = fontSize * 0.55;
            double natural = lines.Max(l => l.Length) * charWidth;
            int count = lines.Length;
            bool wraps = mode == LineBreakMode.WordWrap || mode == LineBreakMode.CharacterWrap;
            if (wraps && width > 0 && natural > width)
            {
                count = lines.Sum(l => Math.Max(1, (int)Math.Ceiling(l.Length * charWidth / width)));
                natural = width;
            }
            else if (mode != LineBreakMode.NoWrap && width > 0)
                natural = Math.Min(natural, width);
            if (maxLines > 0)
                count = Math.Min(count, maxLines);
            return new Size(Math.Ceiling(natural), Math.Ceiling(count * fontSize * 1.2));
        }
    }

    /// <summary>A phone in landscape: 800 × 480 units at 2 pixels a unit.</summary>
    internal sealed class StandInDeviceInfo : DeviceInfo
    {
        public StandInDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Landscape;
        }

        public override Size PixelScreenSize => new Size(ScaledScreenSize.Width * ScalingFactor, ScaledScreenSize.Height * ScalingFactor);

        public override Size ScaledScreenSize => new Size(FormsAppCompatActivity.ScreenWidth, FormsAppCompatActivity.ScreenHeight);

        /// <summary>
        /// Fixed at 2 here, whereas Forms on Android takes it from the display's density; the
        /// screen size likewise comes from FormsAppCompatActivity's ScreenWidth and ScreenHeight
        /// rather than from a device.
        /// </summary>
        public override double ScalingFactor => 2;
    }

    /// <summary>The system text styles Forms looks up, all plain.</summary>
    internal sealed class StandInResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey, Device.Styles.CaptionStyleKey })
                resources[key] = new Style(typeof(Label));
            return resources;
        }
    }

    /// <summary>Animation frames every 16 ms on the main loop while something animates.</summary>
    internal sealed class LoopTicker : Ticker
    {
        private int generation;

        protected override void EnableTimer()
        {
            var mine = ++generation;
            void Frame()
            {
                if (mine != generation)
                    return;
                SendSignals();
                if (mine == generation)
                    MainLoop.PostDelayed(Frame, TimeSpan.FromMilliseconds(16));
            }
            MainLoop.PostDelayed(Frame, TimeSpan.FromMilliseconds(16));
        }

        protected override void DisableTimer()
        {
            generation++;
        }
    }

    /// <summary>Forms' user store (its image cache) as a folder.</summary>
    internal sealed class FolderStorage : IIsolatedStorageFile
    {
        private readonly string root;

        public FolderStorage(string root)
        {
            this.root = root;
            Directory.CreateDirectory(root);
        }

        private string Full(string path) => Path.Combine(root, path);

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
            => Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }
}
