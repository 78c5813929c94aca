// Plain stand-in for Android.Content.Context, ContentResolver, Android.Database.ICursor,
// Android.Provider.OpenableColumns and Android.Content.PM's enums, written from the Droid
// code's callers. The app's files are under the storage root (see Android.OS.Environment).
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.Content
{
    public abstract class Context
    {
        private ContentResolver contentResolver;

        public ContentResolver ContentResolver => contentResolver ?? (contentResolver = new ContentResolver());

        /// <summary>&lt;storage root&gt;/files (created when asked for).</summary>
        public Java.IO.File FilesDir => Folder("files");

        /// <summary>&lt;storage root&gt;/cache (created when asked for).</summary>
        public Java.IO.File CacheDir => Folder("cache");

        public string PackageName => "com.cardgame.pexeso";

        /// <summary>
        /// An explicit intent starts its activity on the main loop; an implicit one (a share
        /// chooser) is printed and recorded in SystemPicker.ImplicitIntents.
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            Android.App.Activity.Start(intent);
        }

        private static Java.IO.File Folder(string name)
        {
            var path = Path.Combine(Android.OS.Environment.StorageRoot, name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }

    public class ContentResolver
    {
        /// <summary>Opens a file:// (or plain path) URI for reading.</summary>
        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            if (uri.Scheme != null && uri.Scheme != "file")
                throw new FileNotFoundException("No content provider: " + uri);
            return new FileStream(uri.Path, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        /// <summary>One row: the display name (the last path segment) and, for a file, its size.</summary>
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var row = new Dictionary<string, string>
            {
                [Android.Provider.OpenableColumns.DisplayName] = uri.LastPathSegment
            };
            if ((uri.Scheme == null || uri.Scheme == "file") && File.Exists(uri.Path))
                row[Android.Provider.OpenableColumns.Size] = new FileInfo(uri.Path).Length.ToString();
            return new Android.Database.RowCursor(row);
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        int Count { get; }

        bool MoveToFirst();

        bool MoveToNext();

        int GetColumnIndex(string columnName);

        string GetString(int columnIndex);

        long GetLong(int columnIndex);

        void Close();
    }

    /// <summary>A cursor over at most one row.</summary>
    internal sealed class RowCursor : ICursor
    {
        private readonly List<string> columns;
        private readonly List<string> values;
        private int position = -1;

        public RowCursor(Dictionary<string, string> row)
        {
            columns = new List<string>(row.Keys);
            values = new List<string>(row.Values);
        }

        public int Count => 1;

        public bool MoveToFirst()
        {
            position = 0;
            return true;
        }

        public bool MoveToNext()
        {
            position++;
            return position == 0;
        }

        public int GetColumnIndex(string columnName) => columns.IndexOf(columnName);

        public string GetString(int columnIndex)
        {
            if (position != 0 || columnIndex < 0 || columnIndex >= values.Count)
                throw new IndexOutOfRangeException("Cursor index out of range");
            return values[columnIndex];
        }

        public long GetLong(int columnIndex) => long.TryParse(GetString(columnIndex), out var n) ? n : 0;

        public void Close()
        {
        }

        public void Dispose()
        {
        }
    }
}

namespace Android.Provider
{
    public static class OpenableColumns
    {
        public const string DisplayName = "_display_name";
        public const string Size = "_size";
    }
}
