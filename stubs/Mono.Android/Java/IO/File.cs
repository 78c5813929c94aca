// Plain stand-in for Java.IO.File (and IOException), written from the Droid code's callers:
// a path on this machine's file system.
using System.IO;

namespace Java.IO
{
    public class File
    {
        public static readonly string Separator = "/";

        public File(string pathname)
        {
            Path = pathname ?? throw new System.ArgumentNullException(nameof(pathname));
        }

        public File(string parent, string child)
            : this(string.IsNullOrEmpty(parent) ? child : parent.TrimEnd('/') + Separator + child)
        {
        }

        public File(File parent, string child) : this(parent?.Path, child)
        {
        }

        public string Path { get; }

        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        /// <summary>The part after the last separator, e.g. "deck.oms".</summary>
        public string Name => Path.Substring(Path.LastIndexOf('/') + 1);

        public string Parent
        {
            get
            {
                var i = AbsolutePath.TrimEnd('/').LastIndexOf('/');
                return i > 0 ? AbsolutePath.Substring(0, i) : (i == 0 ? "/" : null);
            }
        }

        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);

        public bool IsDirectory => Directory.Exists(Path);

        public bool IsFile => System.IO.File.Exists(Path);

        /// <summary>Creates this folder only, as Java does: false if it exists or its parent doesn't.</summary>
        public bool Mkdir()
        {
            if (Exists() || Parent == null || !Directory.Exists(Parent))
                return false;
            Directory.CreateDirectory(AbsolutePath);
            return true;
        }

        /// <summary>Creates this folder and any missing parents.</summary>
        public bool Mkdirs()
        {
            if (Exists())
                return false;
            Directory.CreateDirectory(AbsolutePath);
            return true;
        }

        public override string ToString() => Path;
    }
}

namespace Java.IO
{
    public class IOException : System.IO.IOException
    {
        public IOException(string message) : base(message)
        {
        }
    }
}
