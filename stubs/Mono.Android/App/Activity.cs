// Plain stand-in for Android.App (Activity and its lifecycle, Application.Context, the
// Activity / IntentFilter attributes, Result), written from the Droid code's callers. Activities
// live on the main loop (Android.OS.MainLoop); when the last one finishes, the app quits and the
// loop stops. SystemPicker stands for the system's pickers and choosers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    public class Activity : Context
    {
        private static readonly object sync = new object();
        private static readonly List<Activity> running = new List<Activity>();
        private static int pendingStarts;

        public virtual Intent Intent { get; set; }

        public bool IsFinishing { get; private set; }

        /// <summary>The activities started and not finished, oldest first (not an Android API).</summary>
        public static IReadOnlyList<Activity> Running
        {
            get { lock (sync) return running.ToArray(); }
        }

        /// <summary>The activity on top, the one the user sees (not an Android API).</summary>
        public static Activity Foreground
        {
            get { lock (sync) return running.LastOrDefault(); }
        }

        /// <summary>
        /// The user presses the back button: the foreground activity's OnBackPressed runs on the
        /// main loop, and this waits for it (not an Android API).
        /// </summary>
        public static void PressBack()
        {
            MainLoop.Invoke(() =>
            {
                var activity = Foreground;
                Console.WriteLine("Activity: back button" + (activity == null ? "" : " on " + activity.GetType().FullName));
                activity?.OnBackPressed();
            });
        }

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnDestroy()
        {
        }

        protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        /// <summary>Finishes this activity, as the system does on back.</summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            lock (sync)
                running.Remove(this);
            Console.WriteLine("Activity: finish " + GetType().FullName);
            OnDestroy();
            QuitIfNoneLeft();
        }

        /// <summary>
        /// An implicit intent (a file picker in a chooser) is the system picker: it is printed
        /// and stays pending in SystemPicker until a caller answers it with a file or cancels.
        /// An explicit one starts its activity.
        /// </summary>
        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            if (intent.ActivityType != null)
                Start(intent);
            else
                SystemPicker.Add(this, intent, requestCode);
        }

        internal static void Start(Intent intent)
        {
            if (intent == null)
                throw new ArgumentNullException(nameof(intent));
            var type = intent.ActivityType;
            if (type == null)
            {
                SystemPicker.RecordImplicit(intent);
                return;
            }
            if (!typeof(Activity).IsAssignableFrom(type))
                throw new ArgumentException(type.FullName + " is not an activity");
            lock (sync)
                pendingStarts++;
            MainLoop.Post(() =>
            {
                try
                {
                    var activity = (Activity)Activator.CreateInstance(type);
                    activity.Intent = intent;
                    lock (sync)
                        running.Add(activity);
                    Console.WriteLine("Activity: start " + type.FullName +
                        (intent.Action != null || intent.Data != null ? " with " + intent : ""));
                    activity.OnCreate(null);
                }
                finally
                {
                    lock (sync)
                        pendingStarts--;
                    QuitIfNoneLeft();
                }
            });
        }

        private static void QuitIfNoneLeft()
        {
            lock (sync)
            {
                if (running.Count > 0 || pendingStarts > 0)
                    return;
            }
            Console.WriteLine("Activity: no activity left, the app quits");
            MainLoop.Quit();
        }
    }

    public class Application : Context
    {
        /// <summary>The app's context; its StartActivity starts activities like an activity's.</summary>
        public static Context Context { get; } = new Application();
    }

    /// <summary>
    /// The system's pickers and choosers (not an Android API). A pick request stays pending
    /// until a caller, playing the user, answers it with a file or cancels it; an implicit
    /// intent started (the share chooser) is recorded.
    /// </summary>
    public static class SystemPicker
    {
        public sealed class Request
        {
            internal Request(Activity activity, Intent intent, int requestCode)
            {
                Activity = activity;
                Intent = intent;
                RequestCode = requestCode;
            }

            public Activity Activity { get; }

            public Intent Intent { get; }

            public int RequestCode { get; }
        }

        private static readonly object sync = new object();
        private static readonly List<Request> pending = new List<Request>();
        private static readonly List<Intent> implicitIntents = new List<Intent>();

        /// <summary>Pick requests not yet answered, oldest first.</summary>
        public static IReadOnlyList<Request> Pending
        {
            get { lock (sync) return pending.ToArray(); }
        }

        public static bool HasPending
        {
            get { lock (sync) return pending.Count > 0; }
        }

        /// <summary>Implicit intents started, e.g. the share chooser, oldest first.</summary>
        public static IReadOnlyList<Intent> ImplicitIntents
        {
            get { lock (sync) return implicitIntents.ToArray(); }
        }

        /// <summary>
        /// The user picks the file at <paramref name="path"/> in the oldest pending picker: its
        /// activity gets OnActivityResult(code, Result.Ok, intent with Data = the file's Uri) on
        /// the main loop.
        /// </summary>
        public static void Answer(string path)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("Picker: no such file", path);
            var request = Take();
            var data = new Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(Path.GetFullPath(path))));
            Console.WriteLine($"Picker: answered {request.RequestCode} with {data.DataString}");
            MainLoop.Post(() => request.Activity.OnActivityResult(request.RequestCode, Result.Ok, data));
        }

        /// <summary>The user leaves the oldest pending picker: OnActivityResult(code, Result.Canceled, null).</summary>
        public static void Cancel()
        {
            var request = Take();
            Console.WriteLine($"Picker: cancelled {request.RequestCode}");
            MainLoop.Post(() => request.Activity.OnActivityResult(request.RequestCode, Result.Canceled, null));
        }

        /// <summary>Forgets pending requests and recorded intents.</summary>
        public static void Clear()
        {
            lock (sync)
            {
                pending.Clear();
                implicitIntents.Clear();
            }
        }

        internal static void Add(Activity activity, Intent intent, int requestCode)
        {
            lock (sync)
                pending.Add(new Request(activity, intent, requestCode));
            Console.WriteLine($"Picker: request {requestCode} {intent}");
        }

        internal static void RecordImplicit(Intent intent)
        {
            lock (sync)
                implicitIntents.Add(intent);
            Console.WriteLine("Activity: implicit " + intent);
        }

        private static Request Take()
        {
            lock (sync)
            {
                if (pending.Count == 0)
                    throw new InvalidOperationException("Picker: no pick request is pending.");
                var request = pending[0];
                pending.RemoveAt(0);
                return request;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Icon { get; set; }

        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public bool NoHistory { get; set; }

        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }

        public string[] Categories { get; set; }

        public string DataScheme { get; set; }

        public string DataHost { get; set; }

        public string DataMimeType { get; set; }

        public string[] DataMimeTypes { get; set; }

        public string DataPathPattern { get; set; }
    }
}
