// Plain stand-in for Android.Content.Intent and ActivityFlags, written from the Droid code's
// callers. An intent naming an activity class is explicit; one without is implicit (a share
// chooser, a picker).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.Content
{
    /// <summary>
    /// Explicit intents carry an activity class for Activity.Start, implicit ones go to
    /// SystemPicker, and ToString gives the one-line form the stubs print.
    /// </summary>
    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x00000001,
        ClearTop = 0x04000000,
        NewTask = 0x10000000,
        NoHistory = 0x40000000
    }

    public class Intent
    {
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraMimeTypes = "android.intent.extra.MIME_TYPES";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        private readonly List<string> categories = new List<string>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        /// <summary>An explicit intent: it starts the given activity class.</summary>
        public Intent(Context packageContext, Type type)
        {
            ActivityType = type;
        }

        public Intent(string action, Android.Net.Uri uri, Context packageContext, Type type)
        {
            Action = action;
            Data = uri;
            ActivityType = type;
        }

        public string Action { get; private set; }

        public Android.Net.Uri Data { get; set; }

        public string DataString => Data?.ToString();

        public string Type { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public ICollection<string> Categories => categories;

        /// <summary>
        /// Extras is never null in this stub, unlike Android, where an intent with no extras gives
        /// null.
        /// </summary>
        public Bundle Extras { get; } = new Bundle();

        /// <summary>The activity class of an explicit intent (stands for Android's component).</summary>
        public Type ActivityType { get; }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        /// <summary>
        /// Data and Type are independent here, unlike Android, whose setData clears the type and
        /// setType clears the data.
        /// </summary>
        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent AddCategory(string category)
        {
            if (!categories.Contains(category))
                categories.Add(category);
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            Extras.Put(name, value);
            return this;
        }

        public Intent PutExtra(string name, string[] value)
        {
            Extras.Put(name, value);
            return this;
        }

        public Intent PutExtra(string name, Android.Net.Uri value)
        {
            Extras.Put(name, value);
            return this;
        }

        public Intent PutExtra(string name, Intent value)
        {
            Extras.Put(name, value);
            return this;
        }

        public string[] GetStringArrayExtra(string name) => Extras.Get(name) as string[];

        public object GetParcelableExtra(string name) => Extras.Get(name);

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        /// <summary>One line, e.g. Intent { act=android.intent.action.VIEW dat=file:///a.oms }.</summary>
        public override string ToString()
        {
            // The cmp= part shows the class's full name and every extra is printed with its value,
            // unlike Android's toString, which shows package/class and only notes that extras
            // exist.
            var parts = new List<string>();
            if (Action != null)
                parts.Add("act=" + Action);
            if (categories.Count > 0)
                parts.Add("cat=[" + string.Join(",", categories) + "]");
            if (Data != null)
                parts.Add("dat=" + Data);
            if (Type != null)
                parts.Add("typ=" + Type);
            if (Flags != 0)
                parts.Add("flg=0x" + ((int)Flags).ToString("x"));
            if (ActivityType != null)
                parts.Add("cmp=" + ActivityType.FullName);
            foreach (var key in Extras.KeySet())
            {
                var value = Extras.Get(key);
                var shown = value is string[] list ? "[" + string.Join(",", list) + "]"
                    : value is string s ? "\"" + s + "\"" : value?.ToString() ?? "null";
                parts.Add(key.Replace("android.intent.extra.", "extra.") + "=" + shown);
            }
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }
}
